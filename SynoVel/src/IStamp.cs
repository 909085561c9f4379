using System.Drawing;
using System.Runtime.InteropServices;
using SynoVel.Providers;

namespace SynoVel
{
    /// <summary>
    ///     印章
    /// </summary>
    [ComVisible(true)]
    [Guid("4E3682A9-0828-42FE-BB3F-15402867B700")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IStamp
    {
        /// <summary>
        ///     印章类型
        /// </summary>
        StampType Type { get; set; }

        /// <summary>
        ///     印章的页码
        /// </summary>
        int PageNumber { get; set; }

        /// <summary>
        ///     印章的页码,当印章的Type为StampType.Multi时有效
        /// </summary>
        int[] PageList { get; set; }


        /// <summary>
        ///     印章的左边界坐标
        /// </summary>
        double Left { get; set; }

        /// <summary>
        ///     印章上边界坐标
        /// </summary>
        double Bottom { get; set; }

        /// <summary>
        ///     印章的宽度
        /// </summary>
        double Width { get; set; }

        /// <summary>
        ///     印章的高度
        /// </summary>
        double Height { get; set; }

        /// <summary>
        ///     印章的图片
        /// </summary>
        [ComVisible(false)]
        Bitmap Bitmap { get; }

        /// <summary>
        ///     印章的图片
        /// </summary>
        [ComVisible(false)]
        StampImage StampImage { get; set; }

        /// <summary>
        /// 印章图片的二进制数据
        /// </summary>
        byte[] BitmapBytes { get; set; }

        /// <summary>
        /// Slicing settings for a cross-page seal; used when Type is Cross.
        /// </summary>
        ICrossStampConfigure CrossConfigure { get; }

        /// <summary>
        /// Overlay draws the stamp over the page content; Underlay puts it beneath.
        /// </summary>
        SignatureTransparentMode TransparentMode { get; }

        /// <summary>
        /// 设置骑缝印章的切片
        /// </summary>
        /// <param name="parts">a</param>
        /// <exception cref="ArgumentException"> 1.传入的是null。 2.切片的数目小于2。 3.切片的摆放方式不连续或有重叠</exception>
        [ComVisible(false)]
        void SetStampRectangles(CrossSignaturePart[] parts);
    }
}
