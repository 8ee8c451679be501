/*
 * Reads the paging fields of one get-iter reply by property name through reflection: the item
 * array, the tag for the next page and the record count. Each PropertyInfo is cached per closed
 * generic type. The setters write the same properties back into the wrapped reply.
 */
namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    using System;
    using System.Reflection;

    using GaldaLor.Ontapi;

    public class GetIterResult<TResult, TItem>
    {
        private TResult _result;
        private static PropertyInfo _attributesListProperty;
        private static PropertyInfo _nextTagProperty;
        private static PropertyInfo _numRecordsProperty;

        public GetIterResult(TResult result)
        {
            this._result = result;
        }

        public TItem[] AttributesList
        {
            get { return (TItem[])this.AttributesListProperty.GetValue(this._result, null); }
            set { this.AttributesListProperty.SetValue(this._result, value, null); }
        }

        public string NextTag
        {
            get { return (string)this.NextTagProperty.GetValue(this._result, null); }
            set { this.NextTagProperty.SetValue(this._result, value, null); }
        }

        public long? NumRecords
        {
            // A null NumRecords converts to zero, which ClusterIterator reads as a count of zero.
            get { return Convert.ToInt64(this.NumRecordsProperty.GetValue(this._result, null)); }
            set
            {
                // The long is cast when the reply declares int or int?, because reflection will
                // not narrow it.
                if (this.NumRecordsProperty.PropertyType == typeof(int?) || this.NumRecordsProperty.PropertyType == typeof(int))
                {
                    this.NumRecordsProperty.SetValue(this._result, (int?)value, null);
                }
                else
                {
                    this.NumRecordsProperty.SetValue(this._result, value, null);
                }
            }
        }

        private PropertyInfo AttributesListProperty
        {
            get
            {
                if (_attributesListProperty == null)
                {
                    _attributesListProperty = typeof(TResult).GetProperty("AttributesList");
                }

                return _attributesListProperty;
            }
        }

        private PropertyInfo NextTagProperty
        {
            get
            {
                if (_nextTagProperty == null)
                {
                    _nextTagProperty = typeof(TResult).GetProperty("NextTag");
                }

                return _nextTagProperty;
            }
        }

        private PropertyInfo NumRecordsProperty
        {
            get
            {
                if (_numRecordsProperty == null)
                {
                    _numRecordsProperty = typeof(TResult).GetProperty("NumRecords");
                }

                return _numRecordsProperty;
            }
        }
    }
}
