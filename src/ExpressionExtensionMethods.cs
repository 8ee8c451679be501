using System;
using System.Linq.Expressions;

namespace DataONTAP.SystemSetup
{
    public static class ExpressionExtensionMethods
    {
        /// <summary>
        /// The name of the property or field the expression reads, e.g. () => Address gives
        /// "Address".
        /// </summary>
        public static string GetMemberName<T>(this Expression<Func<T>> expression)
        {
            var body = expression.Body;
            var conversion = body as UnaryExpression;
            if (conversion != null)
            {
                body = conversion.Operand;
            }
            return ((MemberExpression)body).Member.Name;
        }
    }
}
