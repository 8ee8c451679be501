/*
 * Holds one aggregate's name, available and charged sizes, and assigned protocols during capacity
 * placement.
 */
namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    public class NameSize
    {
        public string Name { get; set; }
        public long Size { get; set; }
        public long TakenSize { get; set; }
        public ClusterValidateCapacityTask.Protocols Placement { get; set; }
    }
}
