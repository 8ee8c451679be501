// Stands in for a 7-mode storage controller (a device): one head with its interfaces, /etc files,
// options, licences, disks, aggregates, volumes, protocols, clock, event log and registry. Each request
// object is applied to this state and answered from it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using DataONTAP.Types.Aggr;
using DataONTAP.Types.Disk;
using DataONTAP.Types.Lun;
using DataONTAP.Types.Net;
using DataONTAP.Types.Nfs;
using DataONTAP.Types.Options;
using DataONTAP.Types.Ses;
using DataONTAP.Types.System;
using DataONTAP.Types.Useradmin;
using DataONTAP.Types.Vfiler;
using DataONTAP.Types.Volume;
using GaldaLor.Ontapi;
using GaldaLor.Ontapi.ErrnoException;
using GaldaLor.Ontapi.Filer.Aggr801;
using GaldaLor.Ontapi.Filer.Cf;
using GaldaLor.Ontapi.Filer.Cifs733;
using GaldaLor.Ontapi.Filer.Clock73;
using GaldaLor.Ontapi.Filer.Disk;
using GaldaLor.Ontapi.Filer.Ems;
using GaldaLor.Ontapi.Filer.File;
using GaldaLor.Ontapi.Filer.Igroup;
using GaldaLor.Ontapi.Filer.Iscsi;
using GaldaLor.Ontapi.Filer.License;
using GaldaLor.Ontapi.Filer.LicenseV2820;
using GaldaLor.Ontapi.Filer.Lun73;
using GaldaLor.Ontapi.Filer.Net802;
using GaldaLor.Ontapi.Filer.Nfs73;
using GaldaLor.Ontapi.Filer.Options;
using GaldaLor.Ontapi.Filer.Ses;
using GaldaLor.Ontapi.Filer.Sis810;
using GaldaLor.Ontapi.Filer.Snapshot73;
using GaldaLor.Ontapi.Filer.System801;
using GaldaLor.Ontapi.Filer.Useradmin;
using GaldaLor.Ontapi.Filer.Vfiler;
using GaldaLor.Ontapi.Filer.Volume;

namespace Stubs.Simulator
{
    public class SimInterface
    {
        public string Name { get; set; }
        public string Address { get; set; }
        public string Netmask { get; set; }
        /// <summary>A cable is in and the link is up.</summary>
        public bool LinkUp { get; set; }
        public int SpeedMbps { get; set; }
    }

    public class SimDisk
    {
        public string Name { get; set; }
        /// <summary>"spare", "present" (in an aggregate).</summary>
        public string RaidState { get; set; }
        /// <summary>"parity", "dparity", "data"; null for a spare.</summary>
        public string RaidType { get; set; }
        public string Aggregate { get; set; }
        public long Size { get; set; }
    }

    public class SimVolume
    {
        public string Name { get; set; }
        public string Aggregate { get; set; }
        public long Size { get; set; }
        public string State { get; set; }
        public string SecurityStyle { get; set; }
        public bool AutoSize { get; set; }
        public long SnapReserve { get; set; }
        public Dictionary<string, string> Options = new Dictionary<string, string>();
    }

    public class SimSevenModeSystem : SimSystem
    {
        public const string EtcPath = "/vol/vol0/etc/";

        private readonly object _lock = new object();

        public SimSevenModeSystem(string name, string address)
        {
            Name = name;
            UserName = "root";
            Model = "FAS2240-2";
            ChassisSlot = "A";
            Interfaces.Add(new SimInterface { Name = "e0M", Address = address, Netmask = "255.255.255.0", LinkUp = true, SpeedMbps = 100 });
            foreach (var port in new[] { "e0a", "e0b", "e0c", "e0d" })
            {
                Interfaces.Add(new SimInterface { Name = port, LinkUp = port == "e0a" || port == "e0b", SpeedMbps = 1000 });
            }
            Aggregates.Add("aggr0");
            Volumes.Add(new SimVolume { Name = "vol0", Aggregate = "aggr0", Size = 160L << 30, State = "online", SecurityStyle = "unix" });
            Options["autosupport.enable"] = "on";
            Options["dns.enable"] = "off";
            Options["cf.mode"] = "";
            Vfiler0Stores.Add("/vol/vol0");
            UpdateAddresses();
        }

        // ----- state (tests set it up and read it back) -----
        public string ChassisSlot { get; set; }
        public List<SimInterface> Interfaces = new List<SimInterface>();
        public NetConfigInfo PersistentNetConfig { get; set; }
        public string DefaultGateway { get; set; }
        /// <summary>Addresses (besides the simulated systems) that answer a ping from this controller.</summary>
        public List<string> ReachableHosts = new List<string>();
        public Dictionary<string, byte[]> Files = new Dictionary<string, byte[]>();
        public Dictionary<string, string> Options = new Dictionary<string, string>();
        public bool CfEnabled { get; set; }
        public List<SimDisk> Disks = new List<SimDisk>();
        public List<string> Aggregates = new List<string>();
        public Dictionary<string, string> AggregateOptions = new Dictionary<string, string>();
        public List<SimVolume> Volumes = new List<SimVolume>();
        public List<LunInfo> Luns = new List<LunInfo>();
        public List<InitiatorGroupInfo> Igroups = new List<InitiatorGroupInfo>();
        public Dictionary<string, List<InitiatorGroupInfo>> LunMaps = new Dictionary<string, List<InitiatorGroupInfo>>();
        public string CifsState = "stopped";
        public CifsSetup CifsConfig { get; set; }
        public bool CifsGroupFileCreated { get; set; }
        public Dictionary<string, string> CifsShares = new Dictionary<string, string>();
        public bool NfsEnabled { get; set; }
        public List<ExportsRuleInfo2> NfsExports = new List<ExportsRuleInfo2>();
        public bool IscsiRunning { get; set; }
        public Dictionary<string, string> SisPaths = new Dictionary<string, string>();
        public DateTime ClockUtc = DateTime.UtcNow;
        public string TimeZone = "GMT";
        public List<EmsAutosupportLog> EmsMessages = new List<EmsAutosupportLog>();
        /// <summary>Whether an AutoSupport message sent now would reach the support site.</summary>
        public bool AutoSupportDelivers = true;
        public Dictionary<string, string> Registry = new Dictionary<string, string>();
        public bool SshEnabled { get; set; }
        public bool SshKeysSetUp { get; set; }
        public List<string> Vfiler0Stores = new List<string>();
        public List<ShelfInfo> Shelves = new List<ShelfInfo>();
        public List<string> CliHistory = new List<string>();
        public int RebootCount { get; set; }
        /// <summary>False: after a reboot the system stays Offline.</summary>
        public bool ComesBackAfterReboot = true;
        public TimeSpan RebootDuration = TimeSpan.FromMilliseconds(300);

        /// <summary>Adds count spare disks of the given size (bytes).</summary>
        public void AddSpareDisks(int count, long size)
        {
            for (int i = 0; i < count; i++)
            {
                Disks.Add(new SimDisk { Name = string.Format("0a.00.{0}", Disks.Count), RaidState = "spare", Size = size });
            }
        }

        /// <summary>Puts count disks into the aggregate: two parity disks (RAID-DP), the rest data.</summary>
        public void AddAggregateDisks(string aggregate, int count, long size)
        {
            for (int i = 0; i < count; i++)
            {
                Disks.Add(new SimDisk
                          {
                              Name = string.Format("0a.00.{0}", Disks.Count), RaidState = "present", Aggregate = aggregate, Size = size,
                              RaidType = i == 0 ? "dparity" : i == 1 ? "parity" : "data"
                          });
            }
        }

        /// <summary>The text of a file under /etc (or a full path), or null when it does not exist.</summary>
        public string ReadFile(string path)
        {
            lock (_lock)
            {
                byte[] data;
                return Files.TryGetValue(FullPath(path), out data) ? Encoding.ASCII.GetString(data) : null;
            }
        }

        public override object Handle(object request, string vserver)
        {
            lock (_lock)
            {
                return Apply(request);
            }
        }

        private object Apply(object request)
        {
            switch (request)
            {
                // ----- system, CLI, reboot -----
                case SystemCli r: return new SystemCliResult { CliOutput = RunCli(r.Args ?? new string[0]), CliResultValue = 1 };
                case SystemGetInfo r:
                    return new SystemGetInfoResult
                           {
                               SystemInfo = new SystemInfo
                                            {
                                                SystemName = Name, SystemId = SystemId, SystemSerialNumber = SerialNumber, SystemModel = Model,
                                                PartnerSystemName = PartnerName, PartnerSystemId = PartnerSystemId, ControllerAddress = ChassisSlot
                                            }
                           };
                case SystemGetVersion r: return new SystemGetVersionResult { Version = "Release " + Version + " 7-Mode" };

                // ----- network -----
                case NetIfconfigGet r: return new NetIfconfigGetResult { InterfaceConfigInfo = Interfaces.Select(ToInfo).ToArray() };
                case NetIfconfigSet r:
                    {
                        var info = r.InterfaceConfigInfo;
                        var iface = FindInterface(info.InterfaceName);
                        var address = info.V4PrimaryAddress?.AddressInfo?.Address?.Address;
                        iface.Address = (address == null || address == "0.0.0.0") ? null : address;
                        iface.Netmask = iface.Address == null ? null : (info.V4PrimaryAddress.AddressInfo.NetmaskOrPrefix ?? iface.Netmask);
                        UpdateAddresses();
                        return new NetIfconfigSetResult();
                    }
                case NetConfigGetActive r: return new NetConfigGetActiveResult { NetConfigInfo = new NetConfigInfo { Interfaces = Interfaces.Select(ToInfo).ToArray() } };
                case NetConfigSetPersistent r: PersistentNetConfig = r.NetConfigInfo; return new NetConfigSetPersistentResult();
                case NetPingInfo r:
                    {
                        int count = r.PingCount ?? 3;
                        var host = r.HostNameOrIpAddress;
                        var target = SimRegistry.Find(host);
                        bool answers = ReachableHosts.Contains(host) || Addresses.Contains(host) || (target != null && target.Online);
                        return new NetPingInfoResult { PacketsTransmitted = count, PacketsReceived = answers ? count : 0 };
                    }

                // ----- files -----
                case FileTruncateFile r:
                    if (!Files.ContainsKey(FullPath(r.Path)))
                    {
                        throw new EONTAPI_ENOENT("No such file or directory: " + r.Path);
                    }
                    Files[FullPath(r.Path)] = new byte[0];
                    return new FileTruncateFileResult();
                case FileWriteFile r:
                    {
                        var data = FromHex(r.Data);
                        byte[] old;
                        Files.TryGetValue(FullPath(r.Path), out old);
                        var offset = (int)(r.Offset ?? 0);
                        var content = new byte[Math.Max(old == null ? 0 : old.Length, offset + data.Length)];
                        if (old != null)
                        {
                            Array.Copy(old, content, old.Length);
                        }
                        Array.Copy(data, 0, content, offset, data.Length);
                        Files[FullPath(r.Path)] = content;
                        return new FileWriteFileResult { Length = data.Length };
                    }

                // ----- options -----
                case OptionsGet r:
                    {
                        string value;
                        if (!Options.TryGetValue(r.Name, out value))
                        {
                            throw new EAPIERROR("No such option: " + r.Name);
                        }
                        return new OptionsGetResult { Value = value };
                    }
                // Any option name is stored, so a later OptionsGet finds it. A real controller
                // rejects options-set for a name it does not know, as OptionsGet here does.
                case OptionsSet r: Options[r.Name] = r.Value; return new OptionsSetResult();
                case OptionsListInfo r: return new OptionsListInfoResult { Options = Options.Select(o => new OptionInfo { Name = o.Key, Value = o.Value }).ToArray() };

                // ----- licences: only those already installed; a new code is never accepted -----
                case LicenseListInfo r:
                    return new LicenseListInfoResult
                           {
                               Licenses = new[] { "cf", "cifs", "fcp", "iscsi", "nfs" }
                                   .Select(s => new LicenseInfo { Service = s, IsLicensed = Licenses.Contains(s) }).ToArray()
                           };
                case LicenseAdd r: throw new ELICENSE("Invalid license code: " + r.Code);
                case LicenseV2ListInfo r: return new LicenseV2ListInfoResult { Licenses = Licenses.Select(l => new LicenseV2Info { Package = l }).ToArray() };
                case LicenseV2Add r: throw new ELICENSE("Invalid license code: " + string.Join(",", r.Codes ?? new string[0]));

                // ----- failover -----
                case CfStatus r:
                    RequireLicense("cf");
                    return new CfStatusResult { IsEnabled = CfEnabled, PartnerName = PartnerName, PartnerId = PartnerSystemId };
                case CfServiceEnable r:
                    {
                        RequireLicense("cf");
                        CfEnabled = true;
                        var partner = Partner();
                        if (partner != null)
                        {
                            partner.CfEnabled = true;
                        }
                        return new CfServiceEnableResult();
                    }

                // ----- disks and aggregates -----
                case DiskListInfo r:
                    return new DiskListInfoResult
                           {
                               DiskDetails = Disks.Select(d => new DiskDetailInfo
                                                               {
                                                                   Name = d.Name, RaidState = d.RaidState, RaidType = d.RaidType, Aggregate = d.Aggregate,
                                                                   PhysicalSpace = d.Size
                                                               }).ToArray()
                           };
                case DiskSanownListInfo r:
                    return new DiskSanownListInfoResult
                           {
                               DiskSanownDetails = Disks.Select(d => new DiskSanownDetailInfo { Name = d.Name, Owner = Name, OwnerId = OwnerId() }).ToArray()
                           };
                case DiskSanownAssign r:
                    {
                        var disk = Disks.FirstOrDefault(d => d.Name == r.Disk);
                        if (disk == null)
                        {
                            throw new EOBJECTNOTFOUND("No such disk: " + r.Disk);
                        }
                        if (r.Owner != Name)
                        {
                            // A disk can only go to the HA partner.
                            var owner = Partner();
                            if (owner == null || owner.Name != r.Owner)
                            {
                                throw new EAPIERROR("Unknown owner: " + r.Owner);
                            }
                            if (disk.RaidState != "spare" && r.Force != true)
                            {
                                throw new EAPIERROR("Disk is in use: " + r.Disk);
                            }
                            Disks.Remove(disk);
                            lock (owner._lock)
                            {
                                owner.Disks.Add(new SimDisk { Name = disk.Name, RaidState = "spare", Size = disk.Size });
                            }
                        }
                        return new DiskSanownAssignResult();
                    }
                case AggrListInfo r:
                    {
                        var names = r.Aggregate == null ? Aggregates : Aggregates.Where(a => a == r.Aggregate).ToList();
                        if (r.Aggregate != null && names.Count == 0)
                        {
                            throw new EOBJECTNOTFOUND("No such aggregate: " + r.Aggregate);
                        }
                        return new AggrListInfoResult { Aggregates = names.Select(ToAggrInfo).ToArray() };
                    }
                case AggrAdd r:
                    {
                        RequireAggregate(r.Aggregate);
                        var spares = Disks.Where(d => d.RaidState == "spare").OrderBy(d => d.Name).Take(r.DiskCount ?? 0).ToList();
                        if (spares.Count < (r.DiskCount ?? 0))
                        {
                            throw new EAPIERROR("Not enough spare disks");
                        }
                        foreach (var disk in spares)
                        {
                            disk.RaidState = "present";
                            disk.RaidType = "data";
                            disk.Aggregate = r.Aggregate;
                        }
                        return new AggrAddResult();
                    }
                case AggrSetOption r: RequireAggregate(r.Aggregate); AggregateOptions[r.Aggregate + "." + r.OptionName] = r.OptionValue; return new AggrSetOptionResult();

                // ----- volumes, snapshots, dedup, vFiler -----
                case VolumeCreate r:
                    {
                        RequireAggregate(r.ContainingAggrName);
                        if (Volumes.Any(v => v.Name == r.Volume))
                        {
                            throw new EAPIERROR("Volume already exists: " + r.Volume);
                        }
                        var size = ParseSize(r.Size);
                        if (size > AggregateAvailable(r.ContainingAggrName))
                        {
                            throw new EAPIERROR("Not enough space in aggregate " + r.ContainingAggrName);
                        }
                        Volumes.Add(new SimVolume { Name = r.Volume, Aggregate = r.ContainingAggrName, Size = size, State = "online", SecurityStyle = "unix" });
                        Vfiler0Stores.Add("/vol/" + r.Volume);
                        return new VolumeCreateResult();
                    }
                case VolumeListInfo r:
                    return new VolumeListInfoResult
                           {
                               Volumes = (r.Volume == null ? Volumes : new List<SimVolume> { FindVolume(r.Volume) })
                                   .Select(v => new VolumeInfo { Name = v.Name, ContainingAggregate = v.Aggregate, SizeTotal = v.Size, State = v.State }).ToArray()
                           };
                case VolumeRestrict r: FindVolume(r.Name).State = "restricted"; return new VolumeRestrictResult();
                case VolumeOffline r: FindVolume(r.Name).State = "offline"; return new VolumeOfflineResult();
                case VolumeDestroy r:
                    {
                        var volume = FindVolume(r.Name);
                        if (volume.State == "online")
                        {
                            throw new EVOLUMEBUSY("Volume is online: " + r.Name);
                        }
                        Volumes.Remove(volume);
                        Vfiler0Stores.Remove("/vol/" + r.Name);
                        return new VolumeDestroyResult();
                    }
                case VolumeSetOption r: FindVolume(r.Volume).Options[r.OptionName] = r.OptionValue; return new VolumeSetOptionResult();
                case VolumeGetRootName r: return new VolumeGetRootNameResult { Volume = "vol0" };
                case VolumeAutosizeSet r: FindVolume(r.Volume).AutoSize = r.IsEnabled == true; return new VolumeAutosizeSetResult();
                case SnapshotSetReserve r: FindVolume(r.Volume).SnapReserve = r.Percentage ?? 0; return new SnapshotSetReserveResult();
                case SisEnable r: FindVolume(VolumeOfPath(r.Path)); SisPaths[r.Path] = "-"; return new SisEnableResult();
                case SisDisable r: SisPaths.Remove(r.Path); return new SisDisableResult();
                case SisSetConfig r:
                    if (!SisPaths.ContainsKey(r.Path))
                    {
                        throw new EAPIERROR("Deduplication is not enabled on " + r.Path);
                    }
                    SisPaths[r.Path] = r.Schedule;
                    return new SisSetConfigResult();
                case VfilerListInfo r:
                    if (r.Vfiler != null && r.Vfiler != "vfiler0")
                    {
                        throw new EOBJECTNOTFOUND("No such vfiler: " + r.Vfiler);
                    }
                    return new VfilerListInfoResult { Vfilers = new[] { new VfilerInfo { Name = "vfiler0", Vfstores = Vfiler0Stores.ToArray() } } };
                case VfilerAddStorage r:
                    if (r.Vfiler != "vfiler0")
                    {
                        throw new EOBJECTNOTFOUND("No such vfiler: " + r.Vfiler);
                    }
                    if (!Vfiler0Stores.Contains(r.StoragePath))
                    {
                        Vfiler0Stores.Add(r.StoragePath);
                    }
                    return new VfilerAddStorageResult();
                case SesShelfListInfo r: return new SesShelfListInfoResult { Shelves = Shelves.ToArray() };

                // ----- LUNs and igroups -----
                case LunListInfo r: return new LunListInfoResult { Luns = Luns.ToArray() };
                case IgroupListInfo r: return new IgroupListInfoResult { InitiatorGroups = Igroups.ToArray() };
                case LunMap r:
                    {
                        var group = Igroups.FirstOrDefault(g => g.InitiatorGroupName == r.InitiatorGroup);
                        if (Luns.All(l => l.Path != r.Path) || group == null)
                        {
                            throw new EOBJECTNOTFOUND("No such LUN or initiator group");
                        }
                        if (!LunMaps.ContainsKey(r.Path))
                        {
                            LunMaps[r.Path] = new List<InitiatorGroupInfo>();
                        }
                        LunMaps[r.Path].Add(group);
                        return new LunMapResult { LunIdAssigned = LunMaps.Values.Sum(g => g.Count) - 1 };
                    }
                case LunMapListInfo r:
                    return new LunMapListInfoResult { InitiatorGroups = LunMaps.ContainsKey(r.Path) ? LunMaps[r.Path].ToArray() : new InitiatorGroupInfo[0] };

                // ----- protocols -----
                case CifsSetupCreateGroupFile r: CifsGroupFileCreated = true; return new CifsSetupCreateGroupFileResult();
                case CifsSetup r:
                    RequireLicense("cifs");
                    CifsConfig = r;
                    CifsState = "started";
                    return new CifsSetupResult();
                case CifsStatus r: RequireLicense("cifs"); return new CifsStatusResult { Status = CifsState };
                case CifsListConfig r:
                    RequireLicense("cifs");
                    return new CifsListConfigResult { AuthType = CifsConfig?.AuthType, DomainName = CifsConfig?.DomainName, ServerName = CifsConfig?.ServerName };
                case CifsStart r:
                    RequireLicense("cifs");
                    if (CifsConfig == null)
                    {
                        throw new EAPIERROR("CIFS is not set up");
                    }
                    CifsState = "started";
                    return new CifsStartResult();
                case CifsStop r: CifsState = "stopped"; return new CifsStopResult();
                case CifsShareAdd r:
                    RequireLicense("cifs");
                    FindVolume(VolumeOfPath(r.Path));
                    if (CifsShares.ContainsKey(r.ShareName))
                    {
                        throw new EDUPLICATEENTRY("Share already exists: " + r.ShareName);
                    }
                    CifsShares[r.ShareName] = r.Path;
                    return new CifsShareAddResult();
                case NfsEnable r: RequireLicense("nfs"); NfsEnabled = true; return new NfsEnableResult();
                case NfsStatus r: return new NfsStatusResult { IsEnabled = NfsEnabled };
                case NfsExportfsAppendRules2 r:
                    RequireLicense("nfs");
                    foreach (var rule in r.Rules)
                    {
                        FindVolume(VolumeOfPath(rule.Pathname));
                        NfsExports.Add(rule);
                    }
                    return new NfsExportfsAppendRules2Result();
                case IscsiServiceStatus r: return new IscsiServiceStatusResult { IsAvailable = IscsiRunning };
                case IscsiServiceStart r: RequireLicense("iscsi"); IscsiRunning = true; return new IscsiServiceStartResult();

                // ----- clock, event log, users -----
                case ClockSetClock r: ClockUtc = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(r.Time ?? 0); return new ClockSetClockResult();
                // Local time and UTC time both come from ClockUtc here, and TimeZone is not
                // applied. On a real 7-mode controller, clock-get-clock gives a local time that is
                // offset by the configured time zone.
                case ClockGetClock r:
                    {
                        var seconds = (long)(ClockUtc - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
                        return new ClockGetClockResult { LocalTime = seconds, UtcTime = seconds };
                    }
                case ClockSetTimezone r: TimeZone = r.Timezone; return new ClockSetTimezoneResult();
                case EmsAutosupportLog r: EmsMessages.Add(r); return new EmsAutosupportLogResult();
                case UseradminUserList r:
                    if (r.UserName != null && r.UserName != UserName)
                    {
                        throw new EOBJECTNOTFOUND("No such user: " + r.UserName);
                    }
                    return new UseradminUserListResult
                           {
                               Useradminusers = new[] { new UseradminUserInfo { Name = UserName, Capabilities = new[] { "login-*", "cli-*", "api-*", "security-*" } } }
                           };
                case UseradminUserModifyPassword r:
                    if (r.UserName != UserName)
                    {
                        throw new EOBJECTNOTFOUND("No such user: " + r.UserName);
                    }
                    Password = r.NewPassword;
                    return new UseradminUserModifyPasswordResult();
            }
            return ApplyByName(request);
        }

        /// <summary>The registry calls are typed by the program itself, so they are known by name.</summary>
        private object ApplyByName(object request)
        {
            var type = request.GetType();
            var resultType = type.BaseType.IsGenericType ? type.BaseType.GetGenericArguments()[0] : null;
            var key = (string)type.GetProperty("RegistryKey")?.GetValue(request);
            if (type.Name == "RegistryGet")
            {
                string value;
                if (!Registry.TryGetValue(key, out value))
                {
                    throw new EONTAPI_ENOREGKEY("No such registry key: " + key);
                }
                var result = Activator.CreateInstance(resultType);
                resultType.GetProperty("RegistryValue").SetValue(result, value);
                return result;
            }
            if (type.Name == "RegistrySet")
            {
                Registry[key] = (string)type.GetProperty("RegistryValue").GetValue(request);
                return Activator.CreateInstance(resultType);
            }
            throw new EAPIERROR("Unable to find API: " + type.Name);
        }

        // ----- the command line -----

        private string RunCli(string[] args)
        {
            CliHistory.Add(string.Join(" ", args));
            if (args.Length == 0)
            {
                return "";
            }
            switch (args[0])
            {
                case "source":
                    {
                        var text = ReadFileLocked(args[1]);
                        if (text == null)
                        {
                            throw new EONTAPI_ENOENT("No such file or directory: " + args[1]);
                        }
                        SourceText(text);
                        return "";
                    }
                case "hostname":
                    if (args.Length > 1)
                    {
                        Name = args[1];
                    }
                    return Name;
                case "ifconfig":
                    Ifconfig(args);
                    return "";
                case "route":
                    if (args.Length > 3 && args[1] == "add" && args[2] == "default")
                    {
                        DefaultGateway = args[3];
                    }
                    return "";
                case "options":
                    if (args.Length > 2)
                    {
                        Options[args[1]] = args[2];
                    }
                    return "";
                case "secureadmin":
                    if (args.Length > 1 && args[1] == "setup")
                    {
                        SshKeysSetUp = true;
                    }
                    else if (args.Length > 1 && (args[1] == "enable" || args[1] == "disable"))
                    {
                        if (args[1] == "enable" && !SshKeysSetUp)
                        {
                            throw new EAPIERROR("SSH is not set up");
                        }
                        SshEnabled = args[1] == "enable";
                    }
                    return "";
                case "qtree":
                    if (args.Length > 3 && args[1] == "security")
                    {
                        FindVolume(VolumeOfPath(args[2])).SecurityStyle = args[3];
                    }
                    return "";
                case "autosupport":
                    {
                        // The delivery history of the callhome test messages.
                        bool sent = Options["autosupport.enable"] == "on" && AutoSupportDelivers;
                        return "Seq  Destination  Status\n0    http         " + (sent ? "sent-successful" : "transmission-failed") + "\n";
                    }
                case "reboot":
                    Reboot();
                    return "";
            }
            return args[0] + ": not found";
        }

        private void SourceText(string text)
        {
            foreach (var line in text.Split('\n'))
            {
                var words = line.Trim().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length > 0 && !words[0].StartsWith("#"))
                {
                    RunCli(words);
                }
            }
        }

        /// <summary>ifconfig name [inet|inet6] address [netmask mask] [mediatype m] [flowcontrol f] [partner p] [up|down]</summary>
        private void Ifconfig(string[] args)
        {
            var iface = FindInterface(args[1]);
            for (int i = 2; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "inet":
                    case "inet6":
                    case "up":
                    case "down":
                        break;
                    case "netmask":
                        iface.Netmask = args[++i];
                        break;
                    case "mediatype":
                    case "flowcontrol":
                    case "partner":
                        i++;
                        break;
                    default:
                        iface.Address = args[i] == "0.0.0.0" ? null : args[i];
                        break;
                }
            }
            UpdateAddresses();
        }

        /// <summary>Goes Offline, comes up with the saved network configuration and /etc/rc, and answers again after RebootDuration unless told to stay down.</summary>
        public void Reboot()
        {
            Online = false;
            RebootCount++;
            FactoryFresh = false;
            if (PersistentNetConfig != null)
            {
                foreach (var info in PersistentNetConfig.Interfaces)
                {
                    var iface = Interfaces.FirstOrDefault(n => n.Name == info.InterfaceName);
                    var address = info.V4PrimaryAddress?.AddressInfo?.Address?.Address;
                    if (iface != null)
                    {
                        iface.Address = address;
                        iface.Netmask = info.V4PrimaryAddress?.AddressInfo?.NetmaskOrPrefix;
                    }
                }
            }
            var rc = ReadFileLocked("/etc/rc");
            if (rc != null)
            {
                SourceText(rc);
            }
            UpdateAddresses();
            if (ComesBackAfterReboot)
            {
                System.Threading.Timer timer = null;
                timer = new System.Threading.Timer(_ =>
                {
                    Online = true;
                    timer.Dispose();
                }, null, RebootDuration, System.Threading.Timeout.InfiniteTimeSpan);
            }
        }

        // ----- helpers -----

        private string ReadFileLocked(string path)
        {
            byte[] data;
            return Files.TryGetValue(FullPath(path), out data) ? Encoding.ASCII.GetString(data) : null;
        }

        private static string FullPath(string path)
        {
            return path.StartsWith("/etc/") ? "/vol/vol0" + path : path;
        }

        private void UpdateAddresses()
        {
            Addresses = Interfaces.Where(i => i.Address != null).Select(i => i.Address).ToList();
        }

        private SimInterface FindInterface(string name)
        {
            var iface = Interfaces.FirstOrDefault(i => i.Name == name);
            if (iface == null)
            {
                throw new EOBJECTNOTFOUND("No such interface: " + name);
            }
            return iface;
        }

        private static InterfaceConfigInfo ToInfo(SimInterface i)
        {
            return new InterfaceConfigInfo
                   {
                       InterfaceName = i.Name,
                       IsEnabled = true,
                       Mediatype = string.Format("auto-{0}t-fd-{1}", i.SpeedMbps, i.LinkUp ? "up" : "down"),
                       V4PrimaryAddress = i.Address == null
                                              ? null
                                              : new V4PrimaryAddress
                                                {
                                                    AddressInfo = new IpAddressInfo { Address = new IpAddressOrHostname { Address = i.Address }, NetmaskOrPrefix = i.Netmask }
                                                }
                   };
        }

        private AggrInfo ToAggrInfo(string name)
        {
            var total = Disks.Where(d => d.Aggregate == name && d.RaidType == "data").Sum(d => d.Size);
            return new AggrInfo
                   {
                       Name = name,
                       DiskCount = Disks.Count(d => d.Aggregate == name),
                       SizeTotal = total,
                       SizeAvailable = AggregateAvailable(name)
                   };
        }

        private long AggregateAvailable(string aggregate)
        {
            var total = Disks.Where(d => d.Aggregate == aggregate && d.RaidType == "data").Sum(d => d.Size);
            return total - Volumes.Where(v => v.Aggregate == aggregate).Sum(v => v.Size);
        }

        private void RequireAggregate(string name)
        {
            if (!Aggregates.Contains(name))
            {
                throw new EOBJECTNOTFOUND("No such aggregate: " + name);
            }
        }

        private SimVolume FindVolume(string name)
        {
            var volume = Volumes.FirstOrDefault(v => v.Name == name);
            if (volume == null)
            {
                throw new EOBJECTNOTFOUND("No such volume: " + name);
            }
            return volume;
        }

        private void RequireLicense(string service)
        {
            if (!Licenses.Contains(service))
            {
                throw new ELICENSE(service + " is not licensed");
            }
        }

        private SimSevenModeSystem Partner()
        {
            return SimRegistry.All.OfType<SimSevenModeSystem>().FirstOrDefault(s => s != this && s.SystemId == PartnerSystemId);
        }

        private long? OwnerId()
        {
            long id;
            return long.TryParse(SystemId, out id) ? id : (long?)null;
        }

        private static string VolumeOfPath(string path)
        {
            var parts = (path ?? "").Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            return parts.Length > 1 && parts[0] == "vol" ? parts[1] : path;
        }

        private static long ParseSize(string size)
        {
            var unit = char.ToLowerInvariant(size[size.Length - 1]);
            var shift = unit == 'k' ? 10 : unit == 'm' ? 20 : unit == 'g' ? 30 : unit == 't' ? 40 : 0;
            var number = shift == 0 ? size : size.Substring(0, size.Length - 1);
            return long.Parse(number, CultureInfo.InvariantCulture) << shift;
        }

        private static byte[] FromHex(string hex)
        {
            var bytes = new byte[(hex ?? "").Length / 2];
            for (int i = 0; i < bytes.Length; i++)
            {
                bytes[i] = byte.Parse(hex.Substring(2 * i, 2), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
            }
            return bytes;
        }
    }
}
