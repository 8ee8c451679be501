using System;

namespace DataONTAP.SystemSetup.Tasks
{
    /// <summary>
    /// Base of the wizard tasks: the id, page name and task name come from the class's Id attribute,
    /// looked up in the Tasks registry.
    /// </summary>
    public abstract class Task
    {
        /// <summary>
        /// Names the wizard page a task runs on and the task type; together they are the key of the
        /// task's id in the Tasks registry.
        /// </summary>
        [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
        public class IdAttribute : Attribute
        {
            public IdAttribute(Type page, Type task)
            {
                PageType = page;
                TaskType = task;
            }

            public Type PageType { get; private set; }

            public Type TaskType { get; private set; }
        }

        private IdAttribute TaskIdAttribute
        {
            get
            {
                var attribute = (IdAttribute)Attribute.GetCustomAttribute(GetType(), typeof(IdAttribute), true);
                if (attribute == null)
                {
                    throw new InvalidOperationException(string.Format("Task {0} has no Id attribute", GetType().Name));
                }
                return attribute;
            }
        }

        public int Id
        {
            get { return Tasks.GetId(PageName, TaskName); }
        }

        public string PageName
        {
            get { return TaskIdAttribute.PageType.Name; }
        }

        public string TaskName
        {
            get { return TaskIdAttribute.TaskType.Name; }
        }
    }
}
