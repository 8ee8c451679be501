using System.Threading;
using Xunit;

// The simulated controllers, the firewall stand-in and Util.Instance are shared by the whole process,
// so the test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}

namespace DataONTAP.SystemSetup.Tests
{
    internal static class TestSettings
    {
        /// <summary>
        /// The program waits 500 ms for a host-name lookup on the thread pool; with the pool's few
        /// starting threads busy with servers and runners, the lookup would queue past that.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init()
        {
            ThreadPool.SetMinThreads(64, 64);
        }
    }
}
