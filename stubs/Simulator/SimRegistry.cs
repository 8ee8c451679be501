// Stands in for the network between the program and its storage controllers: the simulated controllers
// that a run or a test sets up, filed by every address they answer on.
using System.Collections.Generic;
using System.Linq;

namespace Stubs.Simulator
{
    public static class SimRegistry
    {
        private static readonly object _lock = new object();
        private static readonly Dictionary<string, SimSystem> _byAddress = new Dictionary<string, SimSystem>();
        private static readonly List<SimSystem> _systems = new List<SimSystem>();

        public static void Register(SimSystem system)
        {
            lock (_lock)
            {
                if (!_systems.Contains(system))
                {
                    _systems.Add(system);
                }
                foreach (var address in system.Addresses)
                {
                    _byAddress[address] = system;
                }
            }
        }

        /// <summary>The system answering at the address, or null; an address the system took later is found too.</summary>
        public static SimSystem Find(string address)
        {
            if (address == null)
            {
                return null;
            }
            lock (_lock)
            {
                SimSystem system;
                if (_byAddress.TryGetValue(address, out system) && system.Addresses.Contains(address))
                {
                    return system;
                }
                return _systems.FirstOrDefault(s => s.Addresses.Contains(address));
            }
        }

        public static IEnumerable<SimSystem> All
        {
            get
            {
                lock (_lock)
                {
                    return _systems.ToList();
                }
            }
        }

        public static void Clear()
        {
            lock (_lock)
            {
                _byAddress.Clear();
                _systems.Clear();
            }
        }
    }
}
