/*
 * Lists five service operations: start, stop, restart, status and install.
 */
namespace MECenterLib.Model
{
    public enum ServiceOperation
    {
        Start,
        Stop,
        Restart,
        Status,
        Install
    }
}
