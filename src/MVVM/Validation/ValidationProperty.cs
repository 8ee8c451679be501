/*
 * Wraps one reflected view-model property together with its validation attributes and a
 * display-name format, reading the live value from the owning view model on each call.
 * GetUniqueName keeps same-named properties of different child view models apart. ParentViewModel
 * resolves the root that holds the shared lookups.
 */
namespace DataONTAP.SystemSetup.MVVM.Validation
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;

    public class ValidationProperty
    {
        public ValidationProperty(ValidatingViewModelBase viewModel, PropertyInfo propertyInfo)
        {
            this.ViewModel = viewModel;
            this.PropertyInfo = propertyInfo;
            this.Name = propertyInfo.Name;
            this.Attributes = propertyInfo.GetCustomAttributes(typeof(ValidationAttribute), true).Cast<ValidationAttribute>().ToList();
            var namingAttributes = propertyInfo.GetCustomAttributes(typeof(DisplayNameAttribute), true);
            this.DisplayFormat = namingAttributes.Any() ? ((DisplayNameAttribute)namingAttributes[0]).DisplayName : propertyInfo.Name;
        }

        public Object GetValue()
        {
            return this.PropertyInfo.GetValue(this.ViewModel, null);
        }

        public String GetUniqueName()
        {
            if (this.ViewModel.ParentViewModel != null)
            {
                // For a child, property "Address" on a view model with UniqueName "Node" and Index
                // 2 gives "Address_Node_2"; a root property keeps its plain name.
                return String.Format("{0}_{1}_{2}", this.Name, this.ViewModel.UniqueName, this.ViewModel.Index.ToString(CultureInfo.InvariantCulture));
            }

            return this.Name;
        }

        /// <summary>
        /// Goes up one level only; MasterViewModel walks the whole chain.
        /// </summary>
        public ValidatingViewModelBase ParentViewModel { get { return this.ViewModel.ParentViewModel ?? this.ViewModel; } }

        /// <summary>
        /// The page the property belongs to: the top of its view model's parent chain (a range's
        /// network's page), or null when that is no setup page.
        /// </summary>
        public ViewModel.SystemSetupPageViewModel MasterViewModel
        {
            get
            {
                var viewModel = this.ViewModel;
                while (viewModel.ParentViewModel != null)
                {
                    viewModel = viewModel.ParentViewModel;
                }
                return viewModel as ViewModel.SystemSetupPageViewModel;
            }
        }

        /// <summary>
        /// Formats with Index: a format of "Node {0} IP" and Index 2 gives "Node 2 IP". A format
        /// with no placeholder comes back unchanged.
        /// </summary>
        public String DisplayName { get { return String.Format(this.DisplayFormat, this.ViewModel.Index); } }
        public String Name { get; set; }
        public String DisplayFormat { get; set; }
        public ValidatingViewModelBase ViewModel { get; set; }
        public PropertyInfo PropertyInfo { get; set; }
        public IList<ValidationAttribute> Attributes { get; set; }
    }
}
