/*
 * Replaces the cluster's NTP servers with the main and alternate servers from the configuration.
 * Run clears any servers an earlier run created, which it tracks with the context's
 * IsNtpConfigured flag. It then creates the main server as preferred and the alternate as
 * non-preferred, and records each one in the context.
 */
using System;
using System.Reflection;
using log4net;
using DataONTAP.SystemSetup.MVVM.View;
using DataONTAP.SystemSetup.Model;

namespace DataONTAP.SystemSetup.Tasks.ClusterMode
{
    [Task.Id(typeof (FullSteamNetworksPageView), typeof (ClusterConfigureNtpTask))]
    internal class ClusterConfigureNtpTask : Task, ITask<ClusterContext>
    {
        public string Description
        {
            get { return TaskDescription; }
        }

        public TaskResult Run(ClusterContext context)
        {
            // Runs only when an earlier run marked NTP as configured, so the servers it created
            // are cleared before new ones are made.
            if (context.IsNtpConfigured)
            {
                DeleteNtp(context);
            }
            ConfigureNtpServer(context);
            return TaskResult.Success();
        }

        public event StatusUpdateHandler StatusUpdated = (s, e) => { };

        public void Cancel()
        {
        }

        public TaskEstimate GetTaskEstimate(ClusterContext context)
        {
            return TaskEstimate.FromSeconds(5);
        }
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly StringResource TaskDescription = "Configuring NTP server";
        private static readonly StringResource NTPServerErrorDescription =
            "To continue, perform one of the following:\n- Provide the correct IP address of the NTP server." +
            "\n- Add the NTP server later using OnCommand System Manager.";

        public void DeleteNtp(ClusterContext context)
        {
            context.Service.Time.ClearNtpServers();
            context.IsNtpConfigured = false;
        }
        private void ConfigureNtpServer(ClusterContext context)
        {
            try
            {
                // The flag is set before each create call, so if the call throws it stays true and
                // the next Run clears whatever was made.
                if (context.Config.NtpServerMain.IsNotNullEmptyOrDefault())
                {
                    context.IsNtpConfigured = true;
                    context.Service.Time.CreateNtpServer(context.Config.NtpServerMain, true);
                    context.NtpServerPreferred = context.Config.NtpServerMain;
                }
                if (context.Config.NtpServerAlternate.IsNotNullEmptyOrDefault())
                {
                    context.IsNtpConfigured = true;
                    context.Service.Time.CreateNtpServer(context.Config.NtpServerAlternate, false);
                    context.NtpServerAlternate = context.Config.NtpServerAlternate;
                }
            }
            catch (Exception e)
            {
                // Any failure is rethrown as a plain Exception whose message adds the guidance
                // text after a blank line.
                throw new Exception(e.Message + "\n\n" + (string)NTPServerErrorDescription);
            }

        }
    }
}
