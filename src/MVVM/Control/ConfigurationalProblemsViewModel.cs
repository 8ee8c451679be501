/*
 * Collects validation errors from a storage system context and from each of its nodes into one
 * list sorted by component, for display in a dialog. Its close command ends the dialog with a true
 * result.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using DataONTAP.SystemSetup.MVVM.Framework;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Tasks;
using System.Windows.Input;
using System.Linq;

namespace DataONTAP.SystemSetup.MVVM.Control
{
   public class ConfigurationalProblemsViewModel : DialogViewModelBase
   {
      private ObservableCollection<ValidationError> _errors;
      private ICommand _closeCommand;

      public ConfigurationalProblemsViewModel()
      { }

      public ConfigurationalProblemsViewModel(IStorageSystemContext context)
      {
         var errors = new List<Tasks.ValidationError>(context.ValidationErrors.ValidationErrors);

         foreach (ControllerContextBase nodeContext in context.Nodes)
         {
            // Nodes whose ValidationErrors is null add nothing.
            if (nodeContext.ValidationErrors != null)
            {
               errors.AddRange(nodeContext.ValidationErrors.ValidationErrors);
            }
         }
         // OrderBy is a stable sort, so errors with the same Component keep their order:
         // system-level errors first, then node errors in node order.
         Errors = new ObservableCollection<ValidationError>(errors.OrderBy(err => err.Component));
      }

      #region Properties

      public ObservableCollection<ValidationError> Errors
      {
         get { return _errors; }
         set { ChangeProperty(ref _errors, value, () => Errors); }
      }

      public ICommand CloseCommand
      {
         // The command is created on first access and the same instance is reused after that.
         get { return _closeCommand ?? (_closeCommand = new RelayCommand(() => DialogResult = true)); }
      }
      #endregion
   }
}
