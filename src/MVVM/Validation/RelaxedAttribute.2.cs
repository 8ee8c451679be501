/*
 * Marks a property as exempt from uniqueness within a named relaxed group, which UniqueAttribute
 * reads. Its own check always passes.
 */
namespace DataONTAP.SystemSetup.MVVM.Validation
{
    using System;

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class RelaxedAttribute : GroupAttribute
    {
        /// <summary>
        /// Registers under group "IP", so the property joins that group.
        /// </summary>
        public RelaxedAttribute(string relaxedGroupName)
            : base("IP", String.Empty)
        {
            this.RelaxedGroupName = relaxedGroupName;
        }

        public String RelaxedGroupName { get; set; }

        public override bool IsValid(ValidationProperty property)
        {
            return true;
        }
    }
}
