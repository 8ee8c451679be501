/*
 * Collects every item from a paged get-iter call. It builds a TCmd for each page, sends it to the
 * cluster or to one vserver, and appends the items from each reply. GetIterCommand and
 * GetIterResult reach the command's Tag and Query and the reply's AttributesList, NextTag and
 * NumRecords by reflection, so TCmd and TResult must expose those properties. The public overloads
 * differ only in whether they pass a vserver and a query.
 */
namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    using System.Collections.Generic;

    using GaldaLor.Ontapi;

    public class ClusterIterator : IClusterIterator
    {
        private IClusteredController _controller;

        public ClusterIterator(IClusteredController controller)
        {
            this._controller = controller;
        }

        public IList<TItem> GetItems<TCmd, TItem, TResult>()
            where TCmd : NaApi<TResult>, new()
        {
            return this.GetItemsInternal<TCmd, TItem, TResult>();
        }

        public IList<TItem> GetItems<TCmd, TItem, TResult>(TItem[] query)
            where TCmd : NaApi<TResult>, new()
        {
            return this.GetItemsInternal<TCmd, TItem, TResult>(null, query);
        }

        public IList<TItem> GetItems<TCmd, TItem, TResult>(TItem query)
            where TCmd : NaApi<TResult>, new()
        {
            return this.GetItemsInternal<TCmd, TItem, TResult>(null, new[] {query});
        }

        public IList<TItem> GetItemsForVserver<TCmd, TItem, TResult>(string vserver)
            where TCmd : NaApi<TResult>, new()
        {
            return this.GetItemsInternal<TCmd, TItem, TResult>(vserver);
        }

        public IList<TItem> GetItemsForVserver<TCmd, TItem, TResult>(string vserver, TItem query)
            where TCmd : NaApi<TResult>, new()
        {
            return this.GetItemsInternal<TCmd, TItem, TResult>(vserver, new[] {query});
        }

        /// <summary>
        /// Each reply's NextTag becomes the next command's Tag, so pages are requested one after
        /// another in order.
        /// </summary>
        private IList<TItem> GetItemsInternal<TCmd, TItem, TResult>(string vserver = null, TItem[] query = null)
            where TCmd : NaApi<TResult>, new()
        {
            string tag = null;
            var shares = new List<TItem>();
            long numRecords = int.MaxValue;

            do
            {
                var get = new GetIterCommand<TCmd, TItem, TResult> {Tag = tag};
                if (query != null)
                {
                    get.Query = query;
                }

                // A null vserver sends the command to the cluster; otherwise it runs in that
                // vserver's context.
                var result = vserver == null ? this._controller.Invoke(get.Command) : this._controller.InvokeOnVServer(vserver, get.Command);

                var iter = new GetIterResult<TResult, TItem>(result);
                // A page with no attributes list adds no items but still hands on its tag.
                if (iter.AttributesList != null)
                {
                    shares.AddRange(iter.AttributesList);
                }

                tag = iter.NextTag;
                // NumRecords reads as zero when the reply has none. The loop stops only when the
                // collected count has reached the latest NumRecords and no NextTag came back.
                numRecords = iter.NumRecords.GetValueOrDefault();
            } while ((shares.Count < numRecords) || (tag != null));

            return shares;
        }
    }
}
