using System;

namespace SynoVel.Providers
{
    /// <summary>
    /// The signing time, with the timestamp token that vouches for it (null for a local time).
    /// </summary>
    public class DateTimeValue
    {
        public DateTime DateTime { get; set; }
        public byte[] Data { get; set; }
        public DateTimeType Type { get; set; }
    }
}
