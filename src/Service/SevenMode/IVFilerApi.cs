/*
 * Looks up a vfiler by name, and adds a volume to a named vfiler's storage.
 */
using GaldaLor.Ontapi;
using DataONTAP.Types.Vfiler;

// ReSharper disable once CheckNamespace
namespace DataONTAP.SystemSetup.Service.SevenMode
{
    public interface IVFilerApi
    {
        VfilerInfo GetVFiler(string name);
        void AddStorage(string vfilerName, string volume);
    }
}
