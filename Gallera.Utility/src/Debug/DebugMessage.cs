/*
 * One log entry with text, severity and time, printed as a single line.
 */
using System;

namespace Gallera.Utility.Debug
{
    public class DebugMessage
    {
        private DateTime _dateTime;
        private string _message;
        private DebugLevel _level;

        /// <summary>
        /// Level defaults to Debug and the time to DateTime.Now when null, so new DebugMessage("x")
        /// is stamped when built.
        /// </summary>
        public DebugMessage(string message, DebugLevel level = DebugLevel.Debug, DateTime? dateTime = null)
        {
            DateTime = dateTime ?? DateTime.Now;
            Message = message;
            Level = level;
        }

        public DateTime DateTime
        {
            get => _dateTime;
            set => _dateTime = value;
        }
        public string Message
        {
            get => _message;
            set => _message = value;
        }
        public DebugLevel Level
        {
            get => _level;
            set => _level = value;
        }

        public override string ToString()
        {
            // The level prints by enum name and the time in the current culture's default format.
            return string.Format(@"[{0}] [{1}] - {2}", Level, DateTime, Message);
        }
    }
}
