/*
 * Writes out an EtcFile, which supplies its own name and data.
 */
namespace DataONTAP.SystemSetup.Service.SevenMode.ConfigFile
{
    public interface IConfigFileWriter
    {
        void WriteEtcFile(EtcFile file); 
   }
}
