using System.Collections.Generic;

namespace DataONTAP.SystemSetup.Model
{
    /// <summary>
    /// The 7-mode system being set up: a single controller or an HA pair.
    /// </summary>
    public class SevenModeSystem : StorageSystemContext<ControllerContext>
    {
        /// <summary>
        /// A 7-mode system has no cluster availability units.
        /// </summary>
        public override IList<AvailabilityUnit> AvailabilityUnits
        {
            get { return new List<AvailabilityUnit>(); }
        }
    }
}
