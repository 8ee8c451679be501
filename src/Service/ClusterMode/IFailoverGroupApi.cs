// ReSharper disable once CheckNamespace
namespace DataONTAP.SystemSetup.Service.ClusterMode
{
    public interface IFailoverGroupApi
    {
        /// <summary>
        /// Both calls name the group and identify the member by its home node and port.
        /// </summary>
        void CreateFailoverGroup(string homeNode, string groupName, string port);
        void AddToFailoverGroup(string homeNode, string groupName, string port);
    }
}
