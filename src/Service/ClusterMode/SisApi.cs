/*
 * Manages storage efficiency (sis) on the volumes of a vserver. It creates and changes policies,
 * checks whether a policy exists, has a given schedule or is set on a volume, and enables sis.
 * Every request goes through InvokeOnVServer, and a volume is addressed by the path /vol/ followed
 * by its name. SetPolicyOnVolume calls EnsureSisEnabled first, so a failed enable stops the policy
 * from being set.
 */
using System.Linq;
using DataONTAP.C.Types.Sis;
using GaldaLor.Ontapi;
using GaldaLor.Ontapi.ErrnoException;

namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    public class SisApi : ISisApi
    {
        private readonly IClusteredController _controller;

        public SisApi(IClusteredController controller)
        {
            _controller = controller;
        }

        public void CreatePolicy(string vserver, string policyName, string scheduleName, string comment = "")
        {
            // Duration and QoS policy are fixed values here; only the name, schedule and comment
            // come from the caller.
            var api = new GaldaLor.Ontapi.Filer.C.Sis820.SisPolicyCreate
            {
                PolicyName = policyName,
                Schedule = scheduleName,
                Duration = "6",
                QosPolicy = "Background",
                Comment = comment
            };

            this._controller.InvokeOnVServer(vserver, api);
        }

        public void ModifyPolicy(string vserver, string policyName, string scheduleName, string comment = "")
        {
            var api = new GaldaLor.Ontapi.Filer.C.Sis820.SisPolicyModify
            {
                PolicyName = policyName,
                Schedule = scheduleName,
                Comment = comment
            };

            // Sent on the vserver, like CreatePolicy.
            this._controller.InvokeOnVServer(vserver, api);
        }

        public bool PolicyExists(string vserver, string policyName)
        {
            // The query filters only by vserver, so any policy of the vserver may come back, and
            // the name is matched on each record below. A null AttributesList returns false.
            var api = new GaldaLor.Ontapi.Filer.C.Sis820.SisPolicyGetIter()
            {
                Query = new[]
                {
                    new SisPolicyInfo()
                    {
                        Vserver = vserver
                    }
                },
                DesiredAttributes = new[]
                {
                    new SisPolicyInfo()
                    {
                    }
                }
            };

            var result = this._controller.InvokeOnVServer(vserver, api).AttributesList;

            return result != null && result.Any(attr => attr.PolicyName == policyName);
        }

        public bool PolicyHasSchedule(string vserver, string policyName, string scheduleName)
        {
            var api = new GaldaLor.Ontapi.Filer.C.Sis820.SisPolicyGetIter()
            {
                Query = new[]
                {
                    new SisPolicyInfo()
                    {
                        Vserver = vserver
                    }
                },
                DesiredAttributes = new[]
                {
                    new SisPolicyInfo()
                    {
                        Schedule=""
                    }
                }
            };

            var attributes = this._controller.InvokeOnVServer(vserver, api).AttributesList;
            // Name and schedule must match on the same record, so a policy with the right name but
            // another schedule returns false.
            return attributes != null && attributes.Any(attr => attr.PolicyName == policyName && attr.Schedule == scheduleName);
        }

        public bool PolicySetOnVolume(string vserver, string policyName, string path)
        {
            // The path is built from the argument, so 'vol1' is queried as /vol/vol1 together with
            // the policy name. Any returned record means the policy is set there.
            var api = new GaldaLor.Ontapi.Filer.C.Sis820.SisGetIter()
            {
                Query = new[]
                {
                    new SisStatusInfo()
                    {
                        Policy = policyName,
                        Path="/vol/"+path
                    }
                },
                DesiredAttributes = new[]
                {
                    new SisStatusInfo()
                    {
                    }
                }
            };

            var attributes = this._controller.InvokeOnVServer(vserver, api).AttributesList;

            return attributes != null && attributes.Any();
        }

        public void SetPolicyOnVolume(string vserver, string policyName, string volume)
        {
            // Sis is enabled first; if that throws, no configuration request is sent.
            EnsureSisEnabled(vserver, volume);
            var api = new GaldaLor.Ontapi.Filer.C.Sis820.SisSetConfig
            {
                PolicyName = policyName,
                Path = "/vol/" + volume
            };

            this._controller.InvokeOnVServer(vserver, api);
        }

        public void EnsureSisEnabled(string vserver, string volume, bool enabled = true)
        {
            string volPath = "/vol/" + volume;

            // With enabled set to false, sis on the volume is switched off instead, and that
            // branch makes no status check.
            if (enabled)
            {
                try
                {
                    _controller.InvokeOnVServer(vserver, new GaldaLor.Ontapi.Filer.C.Sis820.SisEnable() { Path = volPath });
                }
                catch (NaException)
                {
                    // It's possible to get an error if sis is already enabled, if this sis status is active then it's ok to carry on.
                    var status = _controller.InvokeOnVServer(vserver,
                        new GaldaLor.Ontapi.Filer.C.Sis820.SisStatus()
                        { Path = volPath });

                    // The enable error is swallowed only when the status call returns a first
                    // record whose State is exactly "Enabled". A null status, an empty list or any
                    // other state rethrows the original NaException with throw;, which keeps its
                    // stack trace.
                    if (status == null || !status.SisObject.Any() || status.SisObject[0].State != "Enabled")
                    {
                        throw;
                    }
                }
            }
            else
            {
                _controller.InvokeOnVServer(vserver, new GaldaLor.Ontapi.Filer.C.Sis820.SisDisable() { Path = volPath });
            }
        }
    }
}
