/*
 * Sets the security style of a volume given by name.
 */
using GaldaLor.Ontapi;

// ReSharper disable once CheckNamespace

namespace DataONTAP.SystemSetup.Service.SevenMode
{
    public interface IQTreeApi
    {
        void SetVolumeSecurity(string volume, SecurityStyle security);
    }
}
