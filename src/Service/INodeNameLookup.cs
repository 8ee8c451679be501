/*
 * Contract that maps a node system id to its node name.
 */
namespace DataONTAP.SystemSetup.Service
{
    public interface INodeNameLookup
    {
        string GetNodeNameBySystemId(string systemId);
    }
}
