/*
 * Reads, writes and lists controller options by name, sending one request per call.
 */
using System.Collections.Generic;
using DataONTAP.Types.Options;
using GaldaLor.Ontapi.Filer.Options;

namespace DataONTAP.SystemSetup.Service.SevenMode
{
    public class OptionApi : IOptionApi
    {
        private IStorageController _controller;

        public OptionApi(IStorageController controller)
        {
            _controller = controller;
        }
#region IOptionApi Members

        public string GetOption(string name)
        {
            var api = new OptionsGet() { Name = name };
            var result = _controller.Invoke(api);
            // Returns the value as text exactly as the controller sent it, so callers do their own
            // parsing.
            return result.Value;
        }

        public void SetOption(string name, string value)
        {
            var api = new OptionsSet() { Name = name, Value = value };
            // Nothing from the result is read after the call.
            _controller.Invoke(api);
        }

        /// <summary>
        /// Lists all the options on the controller in an OptionInfo list.
        /// </summary>
        /// <returns></returns>
        public IList<OptionInfo> ListOptions()
        {
            var api = new OptionsListInfo();
            var result = _controller.Invoke(api);
            // Returns the controller's option list as it arrived.
            return result.Options;
        }

#endregion
    }
}
