/*
 * Holds the id of the last executed task, readable and writable.
 */
namespace DataONTAP.SystemSetup.Tasks
{
    public interface ITaskState
    {
        int LastExecutedTaskId { get; set; }
    }
}
