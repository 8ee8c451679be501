/*
 * Returns a new array holding the input's elements followed by item, leaving the input array
 * unchanged.
 */
using System.Linq;

namespace DataONTAP.SystemSetup
{
    public static class ArrayExtensionMethods
    {
        public static T[] AddItem<T>(this T[] array, T item)
        {
            var list = array.ToList();
            list.Add(item);
            array = list.ToArray();
            return array;
        }
    }
}
