// Stands in for the shape shared by the controller client library's cluster "get-iter" calls (GaldaLor.Ontapi,
// not available here): query by example, paging tag, page size; answer with one page.
namespace GaldaLor.Ontapi
{
    public abstract class NcGetIter<TItem, TResult> : NaApi<TResult>
    {
        public TItem[] DesiredAttributes { get; set; }
        public long? MaxRecords { get; set; }
        public TItem[] Query { get; set; }
        public string Tag { get; set; }
    }

    public abstract class NcGetIterResult<TItem> : ApiResult
    {
        public TItem[] AttributesList { get; set; }
        public string NextTag { get; set; }
        /// <summary>Records in this answer.</summary>
        public long? NumRecords { get; set; }
    }
}
