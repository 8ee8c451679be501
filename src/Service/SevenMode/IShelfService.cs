/*
 * Lists disk shelves, and returns a count of unique shelves as an int.
 */
using System.Collections.Generic;
using DataONTAP.Types.Ses;

namespace DataONTAP.SystemSetup.Service.SevenMode
{
     public interface IShelfService
    {
        IList<ShelfInfo> GetShelves();
        int CountUniqueShelves( );
    }
}
