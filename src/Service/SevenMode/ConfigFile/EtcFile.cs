/*
 * Describes a named file whose contents can be read as bytes in a chosen encoding or as a string.
 */
using System.Text;

namespace DataONTAP.SystemSetup.Service.SevenMode.ConfigFile
{
    public interface EtcFile
    {
        string GetName();

        byte[] GetData(Encoding encoding);
        string GetDataAsString();
    }
}
