/*
 * Logging contract: Init prepares the sink; Log takes text or a DebugMessage.
 */
namespace Gallera.Utility.Debug
{
    public interface IDebugLogger
    {
        void Init();
        void Log(DebugMessage message);
        void Log(string message);
    }
}
