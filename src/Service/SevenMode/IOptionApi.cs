/*
 * Reads, sets and lists controller options by name, with values passed as strings.
 */
using System.Collections.Generic;
using GaldaLor.Ontapi;

namespace DataONTAP.SystemSetup.Service.SevenMode
{
    public interface IOptionApi
    {
        string GetOption(string name);

        void SetOption(string name, string value);

        IList<DataONTAP.Types.Options.OptionInfo> ListOptions();
    }
}
