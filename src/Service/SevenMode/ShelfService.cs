using System.Collections.Generic;
using System.Linq;
using DataONTAP.Types.Ses;
using GaldaLor.Ontapi.Filer.Ses;

namespace DataONTAP.SystemSetup.Service.SevenMode
{
    public class ShelfService : IShelfService
    {
        private readonly IStorageController _controller;

        public ShelfService(IStorageController controller)
        {
            _controller = controller;
        }

        public IList<ShelfInfo> GetShelves()
        {
            var shelves = _controller.Invoke(new SesShelfListInfo()).Shelves;
            return shelves == null ? new List<ShelfInfo>() : shelves.ToList();
        }

        /// <summary>
        /// A shelf seen over more than one path is listed more than once; its unique id counts it
        /// once.
        /// </summary>
        public int CountUniqueShelves()
        {
            return GetShelves().Select(s => s.ShelfUid).Distinct().Count();
        }
    }
}
