/*
 * Binds Windows Forms controls, grid columns and list controls to data, taking property names from
 * lambda expressions rather than string literals. Each binding method resolves its names through
 * GetMemberName. Bind and BindText, which add to a control's DataBindings, first call
 * ClearBindings for that control property so only the new binding remains. UpdateControl and
 * UpdateSource return the same Binding so they can be chained after Bind or BindText.
 */
using System;
using System.Linq.Expressions;
using System.Windows.Forms;

namespace DataONTAP.SystemSetup.UI
{
    using System.Collections.Generic;

    internal static class BindingExtensions
    {
        private const string _textPropertyName = "Text";

        /// <summary>
        /// Only the outermost node of the body counts: d =&gt; d.Address.City yields "City" and d
        /// =&gt; d.ToString() yields "ToString". When a lambda typed to return object reads a
        /// value-type member, as with Bind&lt;T&gt; for grid columns, the body is wrapped in a
        /// Convert node and throws here.
        /// </summary>
        private static string GetNodeName(Expression expression)
        {
            switch (expression.NodeType)
            {
                case ExpressionType.MemberAccess:
                    return ((MemberExpression)expression).Member.Name;
                case ExpressionType.Call:
                    return ((MethodCallExpression)expression).Method.Name;
            }

            throw new ArgumentException("Only member and call expressions may be used for binding");
        }


        public static string GetMemberName<T, T2>(Expression<Func<T, T2>> expression)
        {
            return GetNodeName(expression.Body);
        }

        public static Binding Bind<TC, TD, TP>(this TC control, Expression<Func<TC, TP>> controlProperty, TD dataSource, Expression<Func<TD, TP>> dataMember) where TC : Control
        {
            string controlPropertyName = GetMemberName(controlProperty);
            ClearBindings(control, controlPropertyName);
            return control.DataBindings.Add(controlPropertyName, dataSource, GetMemberName(dataMember));
        }

        public static void Bind<T>(this DataGridViewColumn column, Expression<Func<T, object>> dataMember)
        {
            column.DataPropertyName = GetMemberName(dataMember);
        }

        public static void BindList<TItem>(this ListControl listControl, IList<TItem> listDataSource, Expression<Func<TItem, string>> dataMember)
        {
            listControl.DataSource = listDataSource;
            listControl.DisplayMember = GetMemberName(dataMember);
        }

        public static Binding BindText<TD, TP>(this Control control, TD dataSource, Expression<Func<TD, TP>> dataMember)
        {
            ClearBindings(control, _textPropertyName);
            return control.DataBindings.Add(_textPropertyName, dataSource, GetMemberName(dataMember));
        }

        public static Binding UpdateControl(this Binding binding, ControlUpdateMode updateMode)
        {
            binding.ControlUpdateMode = updateMode;
            return binding;
        }

        public static Binding UpdateSource(this Binding binding, DataSourceUpdateMode updateMode)
        {
            binding.DataSourceUpdateMode = updateMode;
            return binding;
        }

        public static void ClearBindings(Control control, string property)
        {
            for (int i = 0; i < control.DataBindings.Count; i++)
            {
                // The while loop keeps i in place after RemoveAt, so the next binding that shifts
                // into slot i is checked too. DataBindings.Add throws if a property is already
                // bound, which is why Bind and BindText clear first.
                while (i < control.DataBindings.Count && control.DataBindings[i].PropertyName == property)
                {
                    control.DataBindings.RemoveAt(i);
                }
            }
        }
    }
}
