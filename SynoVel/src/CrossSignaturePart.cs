/*
 * Carries a bitmap together with the rectangle (left, bottom edge, width, height) where it is to
 * be drawn.
 */
using System.Drawing;

namespace SynoVel
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class CrossSignaturePart
	{
		public Bitmap BitmapToDraw { get; set; }
		public double Left { get; set; }
		public double Bottom { get; set; }
		public double Width { get; set; }
		public double Height { get; set; }
	}
}
