/*
 * Declares the XML request and result types for reading and writing a registry key. The XmlRoot
 * and XmlElement names set the element names that are sent and parsed, and Required marks members
 * that must be filled. The set result carries no values.
 */
using System.Xml.Serialization;
using GaldaLor.Ontapi;
using GaldaLor.Ontapi.Validate;

namespace DataONTAP.SystemSetup.Service.SevenMode
{
    [XmlRoot("registry-get")]
    public class RegistryGet : NaApi<RegistryGetResult>
    {
        [XmlElement("registry-key")]
        [Required]
        public string RegistryKey { get; set; }
    }

    /// <summary>
    /// When XmlSerializer reads a result, it expects this root element name and namespace.
    /// </summary>
    [XmlRoot("results", Namespace = "GaldaLor.Ontapi.Filer.Registry.RegistryGetResult")]
    public class RegistryGetResult : ApiResult
    {
        [XmlElement("registry-value")]
        [Required]
        public string RegistryValue { get; set; }
    }

    [XmlRoot("registry-set")]
    public class RegistrySet : NaApi<RegistrySetResult>
    {
        [XmlElement("registry-key")]
        [Required]
        public string RegistryKey { set; get; }

        [XmlElement("registry-value")]
        [Required]
        public string RegistryValue { set; get; }
    }

    [XmlRoot("results",
              Namespace = "GaldaLor.Ontapi.Filer.Registry.RegistrySetResult")]
    public class RegistrySetResult : ApiResult
    {
        /// <summary>
        /// The empty public constructor allows XmlSerializer to create the type.
        /// </summary>
        public RegistrySetResult()
        {
        }
    }
}
