/*
 * Holds one editable IP address range (a starting address and a count of addresses) inside a
 * Network, for a settings page. Start and Count are strings bound to the view and checked by their
 * validation attributes; each change refreshes the display text, re-raises the other property so
 * its validation runs again, and calls the network's UpdateStatus. ToEnumerable, GetCount, Owns,
 * ToString and Format all parse the two strings again on each call and return null, empty or zero
 * when parsing fails. AddRange and DeleteRange edit the owning network's Ranges list and then ask
 * the page to revalidate.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Net;
using System.Net.Sockets;
using System.Windows.Input;
using DataONTAP.SystemSetup.MVVM.Framework;
using DataONTAP.SystemSetup.MVVM.Validation;
using WinDHCP.Library;
using System.Linq;

namespace DataONTAP.SystemSetup.MVVM.ViewModel
{
    public class AddressRange : ValidatingViewModelBase
    {
        private readonly FullSteamNetworksPageViewModel _pageViewModel;
        private readonly Network _network;

        private string _start;
        private string _count;
        private string _ipAddressToolTipText;

        /// <summary>
        /// Index is one-based, so the range at list position 0 has Index 1; AddRange and
        /// DeleteRange depend on this.
        /// </summary>
        public AddressRange(FullSteamNetworksPageViewModel page, Network network, int index, string start, string count)
            : base(index + 1)
        {
            ParentViewModel = network;
            _pageViewModel = page;
            _network = network;

            Start = start;
            Count = count;
        }

        public AddressFamily AddressFamily
        {
            get { return _network.AddressFamily; }
        }

        [SameSubnetMask("Mask{1}")]
        [DisplayName("Starting address")]
        [RequiredIfAlone]
        [IP]
        [UniqueIP1("IP!")]
        [UniqueIP1("IP2")]
        public string Start
        {
            get
            {
                // Blank input is shown as null, so parsing and the RequiredIfAlone check see no
                // value rather than whitespace.
                return (_start.IsNullorWhitespace()) ? null : _start;
            }
            set
            {
                // Follow-up work runs only when ChangeProperty returns true.
                if (ChangeProperty(ref _start, value, () => Start))
                {
                    RaisePropertyChanged("Comment");
                    // Fills in a default gateway only for the network's sole range, and only when
                    // a mask exists and no gateway has been set yet; an existing gateway is never
                    // overwritten.
                    if (_network.Ranges.Count == 1 && !string.IsNullOrWhiteSpace(value) && !string.IsNullOrEmpty(_network.NetworkMask) && string.IsNullOrEmpty(_network.Gateway))
                    {
                        IPAddress ip_Start, mask;
                        // Both strings must parse and share an address family (IPv4 with IPv4);
                        // otherwise no gateway is derived.
                        if (IPAddress.TryParse(Start.Trim(), out ip_Start) &&
                            IPAddress.TryParse(_network.NetworkMask.Trim(), out mask) &&
                            ip_Start.AddressFamily == mask.AddressFamily)
                        {
                            // The gateway is the address GetNextIPAddress gives after the network
                            // address of Start under the mask.
                            _network.Gateway = IPAddressUtils.GetNextIPAddress(IPAddressUtils.GetNetworkAddress(ip_Start, mask)).ToString();
                        }
                    }
                    _network.UpdateStatus();
                    // Count's Range and Overlap checks depend on the starting address, so they are
                    // raised again.
                    RaisePropertyChanged("Count");
                }
            }
        }

        [RequiredIfAlone]
        [SameSubnetMask("Mask{1}")]
        [Range(4)]
        [Overlap]
        [DisplayName("Number of addresses")]
        public string Count
        {
            get
            {
                return (_count.IsNullorWhitespace()) ? null : _count;
            }
            set
            {
                if (ChangeProperty(ref _count, value, () => Count))
                {
                    RaisePropertyChanged("Comment");
                    RaisePropertyChanged("Start");
                    _network.UpdateStatus();
                }
            }
        }

        public string IPAddressToolTipText
        {
            get { return _ipAddressToolTipText; }
            set
            {
                ChangeProperty(ref _ipAddressToolTipText, value, () => IPAddressToolTipText);
                // Re-raising Start refreshes its bound validation display, but only when there is
                // an address to show.
                if (Start.IsNotNullEmptyOrDefault())
                    RaisePropertyChanged("Start");
            }
        }

        public bool IsValid()
        {
            // A range counts as valid when Start parses to an address and Count is a non-zero
            // number.
            return Start.ToIPAddress() != null && Count.ToUInt64() != 0;
        }

        public bool AddressFamilyIsValid
        {
            get
            {
                // False when Start is empty or does not parse, as well as when its family differs
                // from the network's.
                return !string.IsNullOrEmpty(Start) && (Start.ToIPAddress() != null && Start.ToIPAddress().AddressFamily == _network.AddressFamily);
            }
        }

        public string Comment
        {
            get
            {
                string s = ToString();
                return (string.IsNullOrEmpty(s)) ? "" : "[" + s + "]";
            }
        }

        private ICommand _addRangeCommand;
        public ICommand AddRangeCommand
        {
            get
            {
                return _addRangeCommand ?? (_addRangeCommand = new RelayCommand(delegate { AddRange(); }));
            }
        }
        private void AddRange()
        {
            // The new range gets the current list length as its index, so its one-based Index is
            // the next number in sequence.
            _network.Ranges.Add(new AddressRange(_pageViewModel, _network, _network.Ranges.Count, "", ""));
            _pageViewModel.UpdateValidationProperties();
        }

        private ICommand _deleteRangeCommand;
        public ICommand DeleteRangeCommand
        {
            get
            {
                return _deleteRangeCommand ?? (_deleteRangeCommand = new RelayCommand(delegate { DeleteRange(); }));
            }
        }
        private void DeleteRange()
        {
            // The network always keeps at least one range: the last one is only cleared, never
            // removed.
            if (_network.Ranges.Count > 1)
            {
                Count = "";
                Start = "";
                _network.Ranges.Remove(this);
                // List positions are zero-based and Index is one-based; renumbering keeps them
                // contiguous.
                for (int i = Index - 1; i < _network.Ranges.Count; i++)
                    _network.Ranges[i].Index = i + 1;
            }
            else
            {
                Start = "";
                Count = "";
            }
            _network.UpdateStatus();
            _pageViewModel.UpdateValidationProperties();
        }

        /// <summary>
        /// Returns null when Start does not parse and an empty list when Count is zero or
        /// unparseable. With withinSubnet and a parseable mask, the last address is fixed at Start
        /// plus Count minus 1, and addresses that GetValidIPAddresses leaves out are not replaced,
        /// so the result can hold fewer than Count addresses.
        /// </summary>
        public IEnumerable<IPAddress> ToEnumerable(bool withinSubnet = true)
        {
            IPAddress ip = Start.ToIPAddress();
            ulong count = Count.ToUInt64();

            if (ip == null)
                return null;

            if ((count == 0))
                return new List<IPAddress>();

            if (withinSubnet)
            {
                IPAddress mask = _network.NetworkMask.ToIPAddress();
                if (mask != null)
                {
                    IPAddress rangeEnd = IPAddressUtils.Add(ip, count - 1);
                    return IPAddressUtils.GetValidIPAddresses(ip, mask).TakeWhile(addr => IPAddressUtils.Compare(addr, rangeEnd) <= 0);
                }
            }

            // With no mask, or when withinSubnet is false, it is simply the first Count addresses
            // counted up from Start.
            return IPAddressUtils.ToEnumerable(ip).Take((int)count);
        }

        /// <summary>
        /// Applies the same subnet filtering as ToEnumerable, so the result can be smaller than
        /// Count; returns 0 when either value fails to parse.
        /// </summary>
        public long GetCount()
        {
            IPAddress ipAddress = Start.ToIPAddress();
            ulong count = Count.ToUInt64();
            if (ipAddress == null || count == 0)
                return 0;

            IPAddress ipMask = _network.NetworkMask.ToIPAddress();
            if (ipMask != null)
            {
                IPAddress rangeEnd = IPAddressUtils.Add(ipAddress, count - 1);
                return IPAddressUtils.GetValidIPAddresses(ipAddress, ipMask).TakeWhile(addr => IPAddressUtils.Compare(addr, rangeEnd) <= 0).Count();
            }

            return (long)count;
        }
        public bool Owns(IPAddress address)
        {
            if (address == null)
                return false;

            // Uses the subnet-filtered sequence, so an address inside the span that the mask
            // excludes is not owned.
            IEnumerable<IPAddress> addresses = ToEnumerable();
            return addresses != null && addresses.Contains(address);
        }

        public override string ToString()
        {
            IPAddress start = Start.ToIPAddress();
            ulong count = Count.ToUInt64();
            if (start == null || count == 0)
                return "";

            IPAddress end = IPAddressUtils.Add(start, count - 1);
            // A range whose end equals its start is shown as the bare address rather than "a - a".
            return start.Equals(end) ? string.Format("{0}", start) : string.Format("{0} - {1}", start, end);
        }

        public string Format()
        {
            IPAddress ip = Start.ToIPAddress();
            ulong count = Count.ToUInt64();

            if (ip == null || count == 0)
                return string.Empty;

            string startAddr = ip.GetAddressBytes().Select(b => b.ToString("000")).StringJoin(".");

            return startAddr + "_" + count.ToString();
        }
    }
}
