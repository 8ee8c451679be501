using System.Collections.Generic;


namespace DataONTAP.SystemSetup.MVVM.ViewModel
{
    /// <summary>
    /// Two Key Dictionary simply nests dictionaries to create a two key dictionary.
    /// Used in these cases when the first key is the organizational key.
    /// </summary>
    /// <typeparam name="TKey1"></typeparam>
    /// <typeparam name="TKey2"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    public class TwoKeyDictionary<TKey1, TKey2, TValue> : Dictionary<TKey1, Dictionary<TKey2, TValue>>
    {
      
    }
}
