/*
 * Fix the group names "IP" and "Cluster", both with the shared not-unique message.
 */
namespace DataONTAP.SystemSetup.MVVM.Validation
{
    public class UniqueIPAttribute : UniqueAttribute
    {
        public UniqueIPAttribute() : base("IP", ValidationErrors.NotUnique) { }
    }

    public class UniqueClusterAttribute : UniqueAttribute
    {
        public UniqueClusterAttribute() : base("Cluster", ValidationErrors.NotUnique) { }
    }
}
