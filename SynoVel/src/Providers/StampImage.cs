using System;
using System.Drawing;
using System.IO;

namespace SynoVel.Providers
{
	[Serializable]
	[System.Runtime.InteropServices.ComVisible(false)]
	public class StampImage
	{
		[NonSerialized]
		private Bitmap _bitmap;

		[NonSerialized]
		private Image _image;

		public byte[] Bytes { get; private set; }

		public StampImage(byte[] bytes)
		{
			Bytes = bytes;
		}

		public Bitmap ToBitmap()
		{
			if (_bitmap != null)
			{
				return _bitmap;
			}
			if (Bytes == null)
			{
				return null;
			}
			// GDI+ reads from the stream for as long as the bitmap lives, so it stays open.
			var ms = new MemoryStream(Bytes);
			return _bitmap = new Bitmap(ms);
		}

		public Image ToImage()
		{
			if (_image != null)
			{
				return _image;
			}
			if (Bytes == null)
			{
				return null;
			}
			// GDI+ reads from the stream for as long as the image lives, so it stays open.
			var ms = new MemoryStream(Bytes);
			return _image = Image.FromStream(ms);
		}
	}
}
