using System.Collections;

namespace DataONTAP.SystemSetup
{
    public static class ObjectExtensionMethods
    {
        /// <summary>
        /// True for null, an empty string or collection, and the type's default value (0, false...).
        /// </summary>
        public static bool IsNullEmptyOrDefault<T>(this T value)
        {
            if (value == null)
            {
                return true;
            }
            var text = value as string;
            if (text != null)
            {
                return text.Length == 0;
            }
            var collection = value as IEnumerable;
            if (collection != null)
            {
                return !collection.GetEnumerator().MoveNext();
            }
            // Callers often pass boxed values (T is object), so the default is that of the value's
            // own type.
            var type = value.GetType();
            return type.IsValueType && value.Equals(System.Activator.CreateInstance(type));
        }

        public static bool IsNotNullEmptyOrDefault<T>(this T value)
        {
            return !value.IsNullEmptyOrDefault();
        }
    }
}
