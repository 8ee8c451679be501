/*
 * Lists aggregates, reads one aggregate, sets aggregate options and grows an aggregate with spare
 * disks, each through one request on the injected storage controller. AddSpareDisksToAggregate
 * checks the requested count against the controller's spare disks and reads the current disk count
 * through Get. It then sends the add request and polls Get every 500 ms until the count rises by
 * the requested amount or the timeout, in milliseconds, runs out.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using DataONTAP.Types.Aggr;
using GaldaLor.Ontapi.Filer.Aggr801;

namespace DataONTAP.SystemSetup.Service.SevenMode
{
    public class AggregateService : IAggregateService
    {
        IStorageController _controller;

        public AggregateService(IStorageController controller)
        {
            _controller = controller;
        }

        public IList<AggrInfo> GetAggregates()
        {
            var request = new AggrListInfo();

            var response = _controller.Invoke(request);

            return new List<AggrInfo>(response.Aggregates);
        }

        public void AddSpareDisksToAggregate(string aggregateName, int diskCount, int timeout)
        {
            if (diskCount<=0)
            {
                throw new ArgumentException("diskCount must be greater than 0");
            }

            if (diskCount>_controller.Disk.GetSpareDisks().Count)
            {
                throw new ArgumentException("diskCount must be less than or equal to the number of spare disks");
            }

            var startingCount = Get(aggregateName).DiskCount;
            var expectedCount = startingCount + diskCount;

            var request = new AggrAdd
                          {
                              Aggregate = aggregateName,
                              DiskCount = diskCount
                          };
            _controller.Invoke(request);

            // Example: 10 disks plus 2 gives an expected 12, and a timeout of 3000 allows six
            // reads of the count. A timeout of zero or less skips polling and throws below, since
            // the count was read before the add.
            while (startingCount < expectedCount && timeout>0)
            {
                startingCount = Get(aggregateName).DiskCount;
                Thread.Sleep(500); // Give the system some time
                timeout = timeout - 500;
            }

            if (startingCount < expectedCount)
            {
                throw new TimeoutException("Some disks were not added to the aggregate within the alloted time");
            }
        }

        public AggrInfo Get(string aggregateName)
        {
            var request = new AggrListInfo();
            request.Aggregate = aggregateName;

            var response = _controller.Invoke(request);
            // The request names one aggregate, so only the first entry is used. A response with no
            // entries throws on indexing.
            return response.Aggregates[0];
        }

        public void SetOption(string aggregate, string name, string value)
        {
            _controller.Invoke(new AggrSetOption {Aggregate = aggregate, OptionName = name, OptionValue = value});
        }

        public void SetRaidSize(string aggregate, int raidSize)
        {
            SetOption(aggregate, "raidsize", raidSize.ToString(CultureInfo.InvariantCulture));
        }
    }
}
