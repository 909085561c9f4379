/*
 * Every call returns the same shared DebugDialog window as the logger.
 */
namespace Gallera.Utility.Debug
{
    public static class DebugLogger
    {
        public static IDebugLogger GetLogger()
        {
            return DebugDialog.Instance;
        } 
    }
}
