namespace DataONTAP.SystemSetup.MVVM.Validation
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Created by the root per group name. It holds the properties taking part, each at most once
    /// by unique name.
    /// </summary>
    public class ValidationGroup
    {
        public ValidationGroup(GroupAttribute attr, ValidatingViewModelBase viewModel)
        {
            this.ViewModel = viewModel;
            this.GroupName = attr.GroupName;
            this.PropertyName = String.Empty;
            this.IncludedProperties = new List<ValidationProperty>();
        }

        /// <summary>
        /// Gets the name of the group.
        /// </summary>
        /// <value>The name of the group.</value>
        public String GroupName { get; private set; }

        /// <summary>
        /// Always empty as shown.
        /// </summary>
        public String PropertyName { get; private set; }

        /// <summary>
        /// Gets the group property reference.
        /// </summary>
        /// <value>The group property reference.</value>
        public List<ValidationProperty> IncludedProperties { get; set; }

        public ValidatingViewModelBase ViewModel { get; private set; }
    }
}
