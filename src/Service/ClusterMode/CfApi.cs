/*
 * Sends cluster failover requests to a controller: enabling and disabling the failover service per
 * node, reading its status, and turning on storage failover through a CLI command. Enable and
 * Disable treat the "already in that state" errno as success and only log it, so repeating either
 * call is harmless. The CLI path checks the result instead of relying on an exception, and
 * UnableToEnableFailoverException builds its message from the CLI output.
 */
using System;
using log4net;
using GaldaLor.Ontapi;
using ErrnoException = GaldaLor.Ontapi.ErrnoException;
using GaldaLor.Ontapi.Filer.C.Cf810;
using GaldaLor.Ontapi.Filer.C.System810;

namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    public class CfApi : ICfApi
    {
        private readonly IClusteredController _controller;
        private ILog _log = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        public CfApi(IClusteredController controller)
        {
            _controller = controller;
        }

        public void Enable(string node)
        {
            var request = new CfServiceEnable()
            {
                Node = node
            };

            try
            {
                _controller.Invoke(request);
            }
            catch (ErrnoException.ESERVICEENABLED)
            {
                _log.DebugFormat("Cluster failover is already enabled");
            }
        }

        public void Disable(string node)
        {
            var request = new CfServiceDisable()
            {
                Node = node
            };

            try
            {
                _controller.Invoke(request);
            }
            catch (ErrnoException.ESERVICENOTENABLED)
            {
                _log.DebugFormat("Cluster failover is already disabled");
            }
        }

        public CfStatusResult GetStatus(string node)
        {
            var request = new CfStatus()
                              {
                                  Node = node
                              };

            var result = _controller.Invoke(request);
            return result;
        }

        public void ConfigureHaAndFailover()
        {
            // Success is read from the returned CLI result, so a failed command reaches the caller
            // only as the exception below.
            var result = _controller.System.InvokeCli(new[] { "storage", "failover", "modify", "-enabled", "true", "*" });

            if (!result.Successful())
            {
                throw new UnableToEnableFailoverException(result);
            }
        }
    }

    public class UnableToEnableFailoverException : NaException
    {
        public UnableToEnableFailoverException(SystemCliResult result)
            : base(GetMessage(result))
        {
        }

        /// <summary>
        /// Blank CLI output gives a fixed resource message. Otherwise the output is kept, with each
        /// "Error:" replaced by a resource string.
        /// </summary>
        private static string GetMessage(SystemCliResult result)
        {
            if (result.CliOutput.IsNullorWhitespace())
            {
                return ResourceStrings.UnableToEnableFailoverException0();
            }

            return result.CliOutput.Replace("Error:", ResourceStrings.UnableToEnableFailoverException1());
        }
    }
}
