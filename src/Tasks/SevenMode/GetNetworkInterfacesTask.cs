/*
 * Fetches the simple network interface list from one 7-Mode controller and stores it on that
 * controller's Info, replacing any earlier list. Run works on a single controller context, and the
 * estimate is given per node.
 */
#region

using System.Collections.Generic;
using DataONTAP.SystemSetup.Service;
using DataONTAP.SystemSetup.MVVM.View;
using DataONTAP.SystemSetup.Model;
using DataONTAP.SystemSetup.UI;
using System.Reflection;
using log4net;

#endregion

namespace DataONTAP.SystemSetup.Tasks.SevenMode
{
    /// <summary>
    /// Task: Retrieves simple network interface information from a controller.
    /// </summary>
    [Task.Id(typeof (ControllerDiscoveryWizardPage), typeof (GetNetworkInterfacesTask))]
    public class GetNetworkInterfacesTask : NodeTask<SevenModeSystem, ControllerContext>
    {
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public override string Description
        {
            get { return "Retrieving network port information"; }
        }

        public override TaskResult Run(ControllerContext context)
        {
            IList<SimpleInterface> simpleInterfaces = context.Service.Net.GetSimpleInterfaces();
            context.Info.Interfaces = simpleInterfaces;
            return TaskResult.Success();
        }

        public override TaskEstimate GetTaskEstimatePerNode(ControllerContext node)
        {
            // Each node is estimated at a tenth of a second.
            return TaskEstimate.FromSeconds(0.1);
        }
    }
}
