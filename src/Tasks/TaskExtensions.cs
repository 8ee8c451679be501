/*
 * Adds extension methods that let an ITask run only when a condition on its context holds. Each
 * method wraps the task in a private TaskWrapper, which checks the condition in Run and in
 * GetTaskEstimate. When the condition fails, the wrapper returns a plain success or a not-required
 * estimate. The description, id, names, status events and Cancel pass straight to the inner task.
 */
using System;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.Service;

namespace DataONTAP.SystemSetup.Tasks
{
  public static class TaskExtensions
  {
    private class TaskWrapper<T> : ITask<T> where T : IStorageSystemContext
    {
      private ITask<T> _task;
      private Func<T, bool> _runCondition;

      public TaskWrapper(ITask<T> task, Func<T, bool> runCondition)
      {
        _task = task;
        _runCondition = runCondition;
      }

      public string Description
      {
        get { return _task.Description; }
      }

      /// <summary>
      /// The condition is checked again on each call, so it reflects the context at run time rather
      /// than when the wrapper was built.
      /// </summary>
      public TaskResult Run(T context)
      {
        if (_runCondition(context))
        {
          return _task.Run(context);
        }
        return TaskResult.Success();
      }

      public event StatusUpdateHandler StatusUpdated
      {
        add { _task.StatusUpdated += value; }
        remove { _task.StatusUpdated -= value; }
      }

      public void Cancel()
      {
        _task.Cancel();
      }

      public TaskEstimate GetTaskEstimate(T context)
      {
        if (_runCondition(context))
        {
          return _task.GetTaskEstimate(context);
        }
        return TaskEstimate.NotRequiredEstimate();
      }

      public int Id => _task.Id;

      public string PageName => _task.PageName;

      public string TaskName => _task.TaskName;
    }
    
    public static ITask<T> IfLessThan<T>(this ITask<T> task, GaldalorVersion version) where T : IStorageSystemContext
    {
      return new TaskWrapper<T>(task, context => (context.OntapVersion < version));
    }

    public static ITask<T> IfAtLeast<T>(this ITask<T> task, GaldalorVersion version) where T : IStorageSystemContext
    {
      return new TaskWrapper<T>(task, context => (context.OntapVersion >= version));
    }

    /// <summary>
    /// Wrappers can be chained, for example task.IfAtLeast(v).IfNotVsim(); the task then runs only
    /// when every condition holds.
    /// </summary>
    public static ITask<T> IfNotVsim<T>(this ITask<T> task) where T : IStorageSystemContext
    {
      return new TaskWrapper<T>(task, context => !context.IsSimbox);
    }



  }
}
