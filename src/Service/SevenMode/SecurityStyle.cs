// ReSharper disable once CheckNamespace
namespace DataONTAP.SystemSetup.Service.SevenMode
{
	/// <summary>
	/// The lowercase names match the controller's own style values.
	/// </summary>
	public enum SecurityStyle { ntfs, multiprotocol, unix }
}
