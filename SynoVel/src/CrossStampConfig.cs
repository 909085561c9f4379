using System;
using System.Runtime.InteropServices;
using SynoVel.Helper;

namespace SynoVel
{
    /// <summary>
    /// How a cross-page seal image is sliced; kept with the stamp of a seal record.
    /// </summary>
    [Serializable]
    [ComVisible(false)]
    public class CrossStampConfig
    {
        public ImageCutMode Mode { get; set; }
        public double XPercent { get; set; }
        public double YPercent { get; set; }
        public double FirstPercent { get; set; }
    }

    /// <summary>
    /// COM view of the slicing settings of a cross-page seal.
    /// </summary>
    [ComVisible(true)]
    [Guid("5C0B7D2E-8A41-4F6B-9E13-2B7C1D94A6F0")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface ICrossStampConfigure
    {
        ImageCutMode Mode { get; set; }
        double XPercent { get; set; }
        double YPercent { get; set; }
        double FirstPercent { get; set; }
    }
}
