using System;
using System.Diagnostics;
using System.Text;
using log4net;
using GaldaLor.Ontapi;
using GaldaLor.Ontapi.ErrnoException;
using GaldaLor.Ontapi.Filer.File;

namespace DataONTAP.SystemSetup.Service.SevenMode.ConfigFile
{
    /// <seealso cref="IStorageController"/>
    /// <remarks>
    ///   Implementation of
    ///   <see cref="IConfigFileWriter"/>
    ///   to write configuration files to 7-Mode controller.
    /// </remarks>
    public class ConfigFileWriter : IConfigFileWriter
    {
        #region Constants

        // Path for etc on the vol0 volume
        private const string ETC_PATH = "/vol/vol0/etc/";

        #endregion Constants

        #region Instance fields

        // Storage controller
        private IStorageController controller;

        #endregion Instance fields

        #region constructors

        /// <param name="controller">
        ///   Storage controller to write configuration files to.
        /// </param>
        /// <remarks>
        ///   Creates an instance to write configuration files to 7-Mode controller.
        /// </remarks>
        public ConfigFileWriter(IStorageController controller)
        {
            this.controller = controller;
        }
        #endregion constructors

        #region Methods

        /// <param name="file">
        ///   <ref name="EtcFile"/>
        /// </param>
        /// <seealso cref="EtcFile"/>
        /// <remarks>
        ///   Writes given configuration file.
        ///   Overwrites configuration file if it already exists.
        /// </remarks>
        public void WriteEtcFile(EtcFile file)
        {
            // Get the name of the file to be truncated and written to
            String etcFile = ETC_PATH + file.GetName();

            // Truncate the file
            TruncateFile(etcFile);

            // Write to the file
            FileWriteFile call = new FileWriteFile();
            call.Path = etcFile;

            // Convert the data to hex
            call.Data = EncodeBase16(file.GetData(Encoding.ASCII));
            // Writing from offset 0 after truncation makes the file hold exactly the new bytes,
            // with no tail of longer old content left behind.
            call.Offset = 0;

            // Invoke the call only if there is data to be written
            if (call.Data.Length > 0)
            {
                // When there is no data, the file has still been truncated, so an existing file is
                // left empty.
                controller.Invoke(call);
            }
        }

        #endregion Methods

        #region Helper methods

        /// <summary>
        /// The debugger steps over this helper, but its exceptions still surface to the caller.
        /// </summary>
        [DebuggerStepThrough]
        private void TruncateFile(String path)
        {
            // Initialize call to truncate
            FileTruncateFile call = new FileTruncateFile();
            call.Path = path; // Path to file to truncate

            // Only a missing file is tolerated. Any other failure propagates unchanged, aborting
            // the write.
            try
            {
                // Invoke call to truncate
                controller.Invoke(call);
            }
            catch (EONTAPI_ENOENT)
            {
                // Catch and ignore exception. This indicates the file does not
                // exist and therefore cannot be truncated. This is expected to
                // happen sometimes and not an error.
            }
            catch (Exception)
            {
                // Rethrow up the stack.
                throw;
            }
        }

        private string EncodeBase16(byte[] data)
        {
            // BitConverter yields uppercase pairs joined by dashes, so dropping the dashes leaves
            // two hex digits per byte: {0x0A, 0xFF} gives "0A-FF", then "0AFF". An empty array
            // gives an empty string.
            return BitConverter.ToString(data).Replace("-", "");
        }

        #endregion Helper methods
    }

}
