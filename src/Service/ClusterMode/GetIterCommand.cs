/*
 * Wraps one TCmd and reads or writes its Tag, DesiredAttributes, Query and MaxRecords properties
 * by name through reflection, so a single paging loop can drive any command type with those
 * members. Each PropertyInfo is cached in a static field. C# keeps static fields separately for
 * each closed generic type, so each command type is looked up once. ClusterIterator creates one
 * wrapper per page and sends its Command.
 */
namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    using System;
    using System.Reflection;

    using GaldaLor.Ontapi;

    public class GetIterCommand<TCmd, TItem, TResult>
        where TCmd : NaApi<TResult>, new()
    {
        private TCmd _command;
        private static PropertyInfo _tagProperty;
        private static PropertyInfo _desiredAttributesProperty;
        private static PropertyInfo _queryProperty;
        private static PropertyInfo _maxRecordsProperty;

        public GetIterCommand(TCmd command)
        {
            this._command = command;
        }

        public GetIterCommand()
        {
            this._command = new TCmd();
        }

        private PropertyInfo TagProperty
        {
            get
            {
                if (_tagProperty == null)
                {
                    // TCmd must declare a public Tag property; otherwise GetProperty yields null
                    // and the Tag accessors below throw. The same rule holds for the other three
                    // lookups.
                    _tagProperty = typeof(TCmd).GetProperty("Tag");
                }

                return _tagProperty;
            }
        }

        private PropertyInfo DesiredAttributesProperty
        {
            get
            {
                if (_desiredAttributesProperty == null)
                {
                    _desiredAttributesProperty = typeof(TCmd).GetProperty("DesiredAttributes");
                }

                return _desiredAttributesProperty;
            }
        }

        private PropertyInfo QueryProperty
        {
            get
            {
                if (_queryProperty == null)
                {
                    _queryProperty = typeof(TCmd).GetProperty("Query");
                }

                return _queryProperty;
            }
        }

        private PropertyInfo MaxRecordsProperty
        {
            get
            {
                if (_maxRecordsProperty == null)
                {
                    _maxRecordsProperty = typeof(TCmd).GetProperty("MaxRecords");
                }

                return _maxRecordsProperty;
            }
        }

        public string Tag
        {
            get { return (string)this.TagProperty.GetValue(this._command, null); }
            set { this.TagProperty.SetValue(this._command, value, null); }
        }

        public TItem[] DesiredAttributes
        {
            get { return (TItem[])this.DesiredAttributesProperty.GetValue(this._command, null); }
            set { this.DesiredAttributesProperty.SetValue(this._command, value, null); }
        }

        public TItem[] Query
        {
            get { return (TItem[])this.QueryProperty.GetValue(this._command, null); }
            set { this.QueryProperty.SetValue(this._command, value, null); }
        }

        public long? MaxRecords
        {
            // Converts the stored value to a long, so a null MaxRecords reads as zero rather than
            // null.
            get { return Convert.ToInt64(this.MaxRecordsProperty.GetValue(this._command, null)); }
            set
            {
                // SetValue does not turn a long into an int, so when the command declares int or
                // int? the value is cast before setting.
                if (this.MaxRecordsProperty.PropertyType == typeof(int?) || this.MaxRecordsProperty.PropertyType == typeof(int))
                {
                    this.MaxRecordsProperty.SetValue(this._command, (int?)value, null);
                }
                else
                {
                    this.MaxRecordsProperty.SetValue(this._command, value, null);
                }
            }
        }

        public TCmd Command
        {
            get
            {
                return this._command;
            }

            set
            {
                this._command = value;
            }
        }
    }
}
