/*
 * Implements IDataErrorInfo by running a property's attributes in a fixed order: ControlledBy,
 * RequiredIf, Required, Simple, then Group. A root view model, one with no ParentViewModel,
 * gathers the attribute-bearing properties of itself and of each child held in its
 * ObservableCollection properties, builds the groups and seeds the cache. Children resolve every
 * lookup through that root. UpdateValidationProperties must run on the root before the indexer,
 * FindProperty or ValidateProperty is used.
 */
namespace DataONTAP.SystemSetup.MVVM.Validation
{
    using DataONTAP.SystemSetup.MVVM.Framework;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Linq;
    using System.Reflection;
    using System.Text;

    /// <summary>
    /// The View Model base class for the System Setup application
    /// </summary>
    /// <remarks>
    /// This class implements <see cref="IDataErrorInfo"/> to determine the validity of view models
    /// </remarks>
    public class ValidatingViewModelBase : ViewModelBase, IDataErrorInfo
    {
        /// <summary>
        /// Index defaults to 0; for a child it feeds GetUniqueName and the {0} in display names.
        /// </summary>
        public ValidatingViewModelBase(Int32 index = 0)
        {
            this.Index = index;
            this.WasActivated = false;
            this.MasterProperty = String.Empty;
            this.LastValidation = String.Empty;

            this.ValidationPropertiesByViewModel = new Dictionary<ValidatingViewModelBase, Dictionary<String, ValidationProperty>>();
            this.ValidationProperties = new Dictionary<String, ValidationAttribute>();
            this.ValidationGroups = new Dictionary<String, ValidationGroup>();
        }

        /// <summary>
        /// Rebuilds every lookup from scratch, so calling it again picks up added or removed
        /// children. Each child is marked activated and rebuilt on its own first, and then its
        /// entry, keyed by the child itself, is copied into the root.
        /// </summary>
        public void UpdateValidationProperties()
        {
            this.ValidationPropertiesByViewModel.Clear();
            // Only properties carrying at least one framework ValidationAttribute are kept, keyed
            // by property name.
            this.ValidationPropertiesByViewModel.Add(
                this,
                this.GetType().GetProperties().Where(prop => prop.GetCustomAttributes(true).OfType<ValidationAttribute>().Any()).ToDictionary(prop => prop.Name, prop => new ValidationProperty(this, prop))
            );

            if (this.ParentViewModel == null)
            {
                // The element type must strictly derive from ValidatingViewModelBase, and each
                // matching collection must be non-null here, or Count throws.
                this.GetType().GetProperties().Where(prop => prop.PropertyType.IsGenericType
                                            && prop.PropertyType.GetGenericTypeDefinition() == typeof(ObservableCollection<>)
                                            && prop.PropertyType.GetGenericArguments().First().IsSubclassOf(typeof(ValidatingViewModelBase))
                ).ToList().ForEach(
                    prop =>
                    {
                        var collection = (IList)prop.GetValue(this, null);
                        foreach (var idx in Enumerable.Range(1, collection.Count))
                        {
                            var viewModel = (ValidatingViewModelBase)collection[idx - 1];
                            viewModel.WasActivated = true;
                            viewModel.UpdateValidationProperties();
                            // Add throws if the same child view model is held twice, whether in
                            // one collection or across two.
                            this.ValidationPropertiesByViewModel.Add(viewModel, viewModel.ValidationPropertiesByViewModel[viewModel]);
                        }
                    });
            }

            this.ValidationGroups.Clear();
            this.ValidationProperties.Clear();
            foreach (var dictionary in this.ValidationPropertiesByViewModel.Values)
            {
                foreach (var property in dictionary.Values)
                {
                    // Groups are built only on the root; a child still seeds its own cache keys.
                    if (this.ParentViewModel == null)
                    {
                        foreach (GroupAttribute attribute in property.Attributes.OfType<GroupAttribute>())
                        {
                            if (!this.ValidationGroups.ContainsKey(attribute.GroupName))
                            {
                                this.ValidationGroups[attribute.GroupName] = new ValidationGroup(attribute, this);
                            }
                            var propertyList = this.ValidationGroups[attribute.GroupName].IncludedProperties;

                            // Membership goes by unique name, so a property with two attributes in
                            // one group joins it once; for example, UniqueIP and Relaxed both use
                            // "IP".
                            if (propertyList.All(prop => prop.GetUniqueName() != property.GetUniqueName()))
                            {
                                this.ValidationGroups[attribute.GroupName].IncludedProperties.Add(property);
                            }
                        }
                    }

                    // Add throws on a repeated unique name. Children need ParentViewModel set and
                    // distinct UniqueName and Index pairs before this runs; otherwise their names
                    // fall back to the plain property name and can collide.
                    this.ValidationProperties.Add(property.GetUniqueName(), null); 
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this ViewModel was activated.
        /// </summary>
        /// <value><c>true</c> if was activated; otherwise, <c>false</c>.</value>
        public Boolean WasActivated { get; protected set; }

        /// <summary>
        /// Gets or sets the name of the master property.
        /// </summary>
        /// <value>The name of the master property.</value>
        public String MasterProperty { get; private set; }
        /// <summary>
        /// Holds the result of the latest ValidateProperty on this instance; the whole-object error
        /// reads it back after triggering each property.
        /// </summary>
        public String LastValidation { get; private set; }
        public ValidatingViewModelBase ParentViewModel { get; set; }
        /// <summary>
        /// Keyed by unique name and seeded with null for each validated property;
        /// ValidateProperty's lookup throws for names that were never seeded.
        /// </summary>
        public Dictionary<String, ValidationAttribute> ValidationProperties { get; private set; }

        /// <summary>
        /// Looks up this instance's entry in the root's table, so it throws KeyNotFoundException
        /// for a name without a framework validation attribute, or before
        /// UpdateValidationProperties has run.
        /// </summary>
        public ValidationProperty FindProperty(String propertyName)
        {

            var parentViewModel = this.ParentViewModel ?? this;
            var prop = parentViewModel.ValidationPropertiesByViewModel[this][propertyName];
            return prop;
        }

        public Boolean CanValidate(String propertyName)
        {
            var parentViewModel = this.ParentViewModel ?? this;
            return parentViewModel.ValidationPropertiesByViewModel.ContainsKey(this) && parentViewModel.ValidationPropertiesByViewModel[this].ContainsKey(propertyName);
        }

        /// <summary>
        /// Validated properties are read through their wrapper; others are read by reflection,
        /// which throws for a name with no public property.
        /// </summary>
        public Object FindPropertyValue(String propertyName)
        {
            var parentViewModel = this.ParentViewModel ?? this;
             
           if (parentViewModel.ValidationPropertiesByViewModel[this].ContainsKey(propertyName))
           {
                var prop = parentViewModel.ValidationPropertiesByViewModel[this][propertyName];
                return prop.GetValue();
           }

           var val = this.GetType().GetProperty(propertyName).GetValue(this, null);
           return val;
        }

        #region IDataErrorInfo Members

        String IDataErrorInfo.Error
        {
            get { return ((IDataErrorInfo)this)[String.Empty]; }
        }

        String IDataErrorInfo.this[String propertyName]
        {
            get
            {
                // Before activation, every query reports no error.
                if (!this.WasActivated) { return String.Empty; }

                var parentViewModel = this.ParentViewModel ?? this;

                if (String.IsNullOrEmpty(propertyName))
                {
                    var builder = new StringBuilder();
                    // Walks every property of the root and its children, triggering each and
                    // collecting the root's LastValidation. For example, two failures give "Name
                    // is required", a newline, and then "Address is incorrect".
                    foreach (var dict in parentViewModel.ValidationPropertiesByViewModel.Values)
                    {
                        foreach (var prop in dict.Values)
                        {
                            parentViewModel.TriggerValidation(prop);
                            if (!String.IsNullOrEmpty(parentViewModel.LastValidation))
                            {
                                if (builder.Length > 0) { builder.Append(Environment.NewLine); }
                                builder.Append(parentViewModel.LastValidation);
                            }
                        }
                    }
                    return builder.ToString();
                }

                // A single property is validated by the root, but it is found relative to this
                // instance.
                return parentViewModel.ValidateProperty(FindProperty(propertyName));
            }
        }

        public void TriggerValidation(String propName)
        {
            var prop = this.FindProperty(propName);
            this.TriggerValidation(prop);
        }

        /// <summary>
        /// Calls RaisePropertyChanged on the view model that owns the property, which for a child
        /// property is the child rather than the root.
        /// </summary>
        public void TriggerValidation(ValidationProperty property)
        {
            property.ViewModel.RaisePropertyChanged(property.Name);
        }

        public Boolean IsValid(String propertyName)
        {
            // An empty name checks the whole object, because the indexer then validates
            // everything.
            return String.IsNullOrEmpty(((IDataErrorInfo)this)[propertyName]);
        }

        /// <summary>
        /// Runs every attribute assignable to T, subclasses included. With breakOnFirstError, the
        /// first failure's Error is returned; otherwise all failures are joined one per line. An
        /// empty string means every attribute passed.
        /// </summary>
        public String ValidateAttributes<T>(ValidationProperty property, Boolean breakOnFirstError = true)
            where T : ValidationAttribute
        {
            var result = new StringBuilder();

            foreach (var attr in property.Attributes.OfType<T>())
            {
                // The first attribute run while no master is set claims MasterProperty for its
                // call. The finally block clears it even if the attribute throws, so nested
                // validations keep seeing the original master.
                var setMasterHere = String.IsNullOrEmpty(this.MasterProperty);
                var require = attr as RequiredIfAttribute;

                try
                {
                    if (setMasterHere) { this.MasterProperty = property.GetUniqueName(); }

                    if (!attr.IsValid(property))
                    {                        
                        // prevent repetitive validation on in failed state
                        this.ValidationProperties[property.GetUniqueName()] = null;

                        if (breakOnFirstError) { return attr.Error; }

                        if (result.Length > 0) { 
                            result.AppendLine(); 
                        } 
                        result.Append(attr.Error);
                    }
                    else if ((require != null) && (!require.GroupName.Equals(property.Name)) && (require.GetValue(this, require.GroupName).IsNullEmptyOrDefault()))
                    {
                        // prevent repetitive validation on in failed state
                        this.ValidationProperties[property.GetUniqueName()] = null;

                        // Reached when a RequiredIf attribute passes but the property named by its
                        // GroupName on this instance, other than this property, is null, empty or
                        // default. The loop then stops with no error and skips the remaining
                        // RequiredIf attributes.
                        if (breakOnFirstError) { return String.Empty; }
                    }

                }
                finally
                {
                    if (setMasterHere) { this.MasterProperty = String.Empty; }
                }
            }
            return result.ToString();
        }

        public String ValidateProperty(ValidationProperty property)
        {
            ValidationAttribute.LogValidation("Validating ControlledBy attributes");
            String controlled = this.ValidateAttributes<ControlledByAttribute>(property);
            // A ControlledBy failure makes the property report no error at all and skips every
            // later check.
            if (!String.IsNullOrEmpty(controlled))
            {
                LastValidation = String.Empty;
                return this.LastValidation;
            }

            ValidationAttribute.LogValidation("Validating RequiredIf attributes");
            String require = this.ValidateAttributes<RequiredIfAttribute>(property);
            // A RequiredIf error ends validation before the Required, Simple and Group attributes
            // run.
            if (!String.IsNullOrEmpty(require))
            {
                this.LastValidation = require;
                return this.LastValidation;
            }
                       
            // Keep the ValidationAttribute in the cache to bypass the required test    
            var cachedValidationAttribute = this.ValidationProperties[property.GetUniqueName()];
            // The bypass flag is true unless the cache holds a GroupAttribute subclass. When it is
            // false, Required and Simple errors are not returned, and validation goes on to the
            // group attributes.
            var bypassOptimization = ((cachedValidationAttribute == null) || (!cachedValidationAttribute.GetType().IsSubclassOf(typeof(GroupAttribute))));

            // prevent repetitive validation on in failed state
            this.ValidationProperties[property.GetUniqueName()] = null;
            
            ValidationAttribute.LogValidation("Validating Required attribute");
            String required = this.ValidateAttributes<RequiredAttribute>(property);
            if (!String.IsNullOrEmpty(required) && bypassOptimization)
            {
                this.LastValidation = required;
                return this.LastValidation;
            }            

            ValidationAttribute.LogValidation("Validating Simple attributes");
            String simple = this.ValidateAttributes<SimpleAttribute>(property, false);
            if (!String.IsNullOrEmpty(simple) && bypassOptimization)
            {
                this.LastValidation = simple;
                return this.LastValidation;
            }

            // Group attributes all run past any failure, so every group's re-triggering happens;
            // their joined errors, or an empty string, become LastValidation.
            ValidationAttribute.LogValidation("Validating Group attributes");
            // execute all group validation, disregard first error
            this.LastValidation = this.ValidateAttributes<GroupAttribute>(property, false);
            return this.LastValidation;
        }

        #endregion

        public virtual String GetDisplayName(String propName)
        {
            var prop = this.FindProperty(propName);
            return prop.DisplayName;
        }

        /// <summary>
        /// Filled only on a root view model, keyed by group name.
        /// </summary>
        public Dictionary<String, ValidationGroup> ValidationGroups { get; private set; }
        /// <summary>
        /// Keyed by the owning view model: a root holds itself and every child, while a child holds
        /// only itself.
        /// </summary>
        public Dictionary<ValidatingViewModelBase, Dictionary<String, ValidationProperty>> ValidationPropertiesByViewModel { get; set; }

        public Int32 Index { get; set; }

        public String UniqueName { get; set; }
    }
}
