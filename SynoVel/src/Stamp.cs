/*
 * Exposes a PdfStamp to COM by forwarding each property to the wrapped object, so reads and writes
 * act on it directly. The array and image properties convert between COM-friendly forms and the
 * List and StampImage the PdfStamp keeps. SetStampRectangles builds the per-page parts of a
 * cross-page stamp from caller-given slices, and requires each slice to touch the one before it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using SynoVel.Providers;

namespace SynoVel
{
    /// <summary>
    /// COM wrapper over a PdfStamp.
    /// </summary>
    [Guid("B7E2C4A9-3F60-4D1B-8A57-C90E2D6F14B3")]
    [ComVisible(true), ClassInterface(ClassInterfaceType.None)]
    public class Stamp : IStamp
    {
        public Stamp(PdfStamp pdfStamp)
        {
            PdfStamp = pdfStamp;
        }

        [ComVisible(false)]
        public PdfStamp PdfStamp { get; private set; }

        public StampType Type
        {
            get { return PdfStamp.Type; }
            set { PdfStamp.Type = value; }
        }

        public int PageNumber
        {
            get { return PdfStamp.PageNumber; }
            set { PdfStamp.PageNumber = value; }
        }

        public int[] PageList
        {
            // The getter returns a new array on each read, so changing that array does not change
            // the stamp. The setter copies the array into a new list.
            get { return PdfStamp.PageList != null ? PdfStamp.PageList.ToArray() : null; }
            set { PdfStamp.PageList = value != null ? new List<int>(value) : null; }
        }

        public double Left
        {
            get { return PdfStamp.Left; }
            set { PdfStamp.Left = value; }
        }

        public double Bottom
        {
            get { return PdfStamp.Bottom; }
            set { PdfStamp.Bottom = value; }
        }

        public double Width
        {
            get { return PdfStamp.Width; }
            set { PdfStamp.Width = value; }
        }

        public double Height
        {
            get { return PdfStamp.Height; }
            set { PdfStamp.Height = value; }
        }

        public Bitmap Bitmap
        {
            // Built from StampImage on each read; null when no image is set.
            get { return StampImage != null ? StampImage.ToBitmap() : null; }
        }

        public StampImage StampImage
        {
            get { return PdfStamp.StampImage; }
            set { PdfStamp.StampImage = value; }
        }

        public byte[] BitmapBytes
        {
            get { return StampImage != null ? StampImage.Bytes : null; }
            // Setting wraps the bytes in a new StampImage that replaces the one held.
            set { StampImage = new StampImage(value); }
        }

        public ICrossStampConfigure CrossConfigure
        {
            // Each read creates a new CrossStampConfigure around the stamp's current CrossConfig
            // object.
            get { return new CrossStampConfigure { Config = PdfStamp.CrossConfig }; }
        }

        public SignatureTransparentMode TransparentMode
        {
            get { return PdfStamp.TransparentMode; }
        }

        /// <summary>
        /// Part i becomes the rectangle of the stamp's i-th page: PageList[i] when PageList is
        /// set, else PageNumber + i.
        /// </summary>
        public void SetStampRectangles(CrossSignaturePart[] parts)
        {
            if (parts == null)
            {
                throw new ArgumentException("切片为空", "parts");
            }
            // Zero or one slice is rejected, since a cross stamp is cut across at least two pages.
            if (parts.Length < 2)
            {
                throw new ArgumentException("切片的数目小于2", "parts");
            }
            var stamps = new List<PdfStamp>();
            for (int i = 0; i < parts.Length; i++)
            {
                // Page of slice i: with PageList [3, 5, 9], slice 1 goes on page 5; with no
                // PageList and PageNumber 3, slice 1 goes on page 4. A PageList shorter than parts
                // throws ArgumentOutOfRangeException.
                stamps.Add(new PdfStamp
                {
                    PageNumber = PdfStamp.PageList != null ? PdfStamp.PageList[i] : PdfStamp.PageNumber + i,
                    Left = parts[i].Left,
                    Bottom = parts[i].Bottom,
                    Width = parts[i].Width,
                    Height = parts[i].Height,
                    StampImage = parts[i].BitmapToDraw != null ? new StampImage(ToPng(parts[i].BitmapToDraw)) : null
                });
                // A slice must share an edge or corner with the previous slice and not overlap it.
                // For example, Left 0 Width 50 followed by Left 50 Width 50, with the same Bottom
                // and Height, touch; Left 40 would overlap, and Left 60 would leave a gap.
                if (i > 0 && !stamps[i - 1].Touches(stamps[i]))
                {
                    throw new ArgumentException("切片的摆放方式不连续或有重叠", "parts");
                }
            }
            // Parts is replaced only after every slice has passed, so a thrown exception leaves
            // the earlier parts in place.
            PdfStamp.Parts = stamps;
        }

        private static byte[] ToPng(Bitmap bitmap)
        {
            using (var stream = new MemoryStream())
            {
                // Each slice bitmap is stored as PNG bytes, the form StampImage is built from
                // here.
                bitmap.Save(stream, ImageFormat.Png);
                return stream.ToArray();
            }
        }
    }
}
