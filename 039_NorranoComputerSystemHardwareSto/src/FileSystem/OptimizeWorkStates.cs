/*
 * Numbers the stages of a file create and delete job, from Stop at 0 through AllDoWorkCompleted at
 * 6.
 */
namespace Norrano.ComputerSystemHardware.Storage.FileSystem
{
    public enum OptimizeWorkStates
    {
        Stop                    = 0,
        Initialize              = 1,
        CreateFileDoWork        = 2,
        CreateFileDoWorkCompleted = 3,
        DeleteFileDoWork        = 4,
        DeleteFileDoWorkCompleted = 5,
        AllDoWorkCompleted      = 6,
    }
}
