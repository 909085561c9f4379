/*
 * Six severity levels for DebugMessage, from Trace (lowest) to Fatal.
 */
namespace Gallera.Utility.Debug
{
    public enum DebugLevel
    {
        Trace,
        Debug,
        Info,
        Warn,
        Error,
        Fatal,
    }
}
