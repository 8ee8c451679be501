/*
 * Holds a named config file's text in memory. GetData encodes the text with the caller's encoding
 * on every call, and GetDataAsString returns it unchanged.
 */
using System;
using System.Text;

namespace DataONTAP.SystemSetup.Service.SevenMode.ConfigFile
{
    class DefaultEtcFile : EtcFile
    {
        private String name;
        private String data;

        public DefaultEtcFile(String name, String data)
        {
            this.name = name;
            this.data = data;
        }

        public String GetName()
        {
            return name;
        }

        public byte[] GetData(Encoding encoding)
        {
            return encoding.GetBytes(data);
        }

        public String GetDataAsString()
        {
            return data;
        }
    }
}
