using DataONTAP.SystemSetup.Tasks;

namespace DataONTAP.SystemSetup.Model
{
    /// <summary>
    /// One discovered node (7-mode controller or cluster node): what discovery found about it and
    /// the validation findings for it.
    /// </summary>
    public abstract class ControllerContextBase
    {
        public ControllerInfo Info { get; set; }

        public ValidationTaskResult ValidationErrors { get; set; }

        public abstract string Name { get; }

        public abstract string SystemId { get; }

        /// <summary>
        /// True when the node names an HA partner.
        /// </summary>
        public bool HasPartnerInfo
        {
            get { return Info != null && !string.IsNullOrEmpty(Info.PartnerSystemId); }
        }

        public override string ToString()
        {
            return (Info == null) ? base.ToString() : Info.ToString();
        }
    }
}
