using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace PolaroidPics
{
	/// <summary>
	/// Makes the framed, tilted picture and the large copy of a photo
	/// </summary>
	public class ImageMaker
	{
		public static bool IsTransparent(Color c)
		{
			return c.A < 255;
		}

		/// <summary>
		/// The photo, its longer side nLongEdge; the file is released once read
		/// </summary>
		public static Image SizePhoto(string sPath, int nLongEdge)
		{
			using (Image src = Image.FromFile(sPath))
			{
				double dScale = (double)nLongEdge / Math.Max(src.Width, src.Height);
				Bitmap bmp = new Bitmap((int)Math.Round(src.Width * dScale), (int)Math.Round(src.Height * dScale));
				using (Graphics g = Graphics.FromImage(bmp))
				{
					g.InterpolationMode = InterpolationMode.HighQualityBicubic;
					g.DrawImage(src, 0, 0, bmp.Width, bmp.Height);
				}
				return bmp;
			}
		}

		/// <summary>
		/// The photo on a white card, three margins below it for the caption, turned onto bg; a
		/// negative margin is that percentage of nLongEdge
		/// </summary>
		public static Image CreatePolaroid(string sPath, int nLongEdge, int nMargin, int nTilt, string sCaption, Color bg, Color text, Font fnt)
		{
			if ( nMargin < 0 )
				nMargin = nLongEdge * -nMargin / 100;

			using (Image photo = SizePhoto(sPath, nLongEdge))
			{
				int nWidth = photo.Width + 2 * nMargin;
				int nHeight = photo.Height + 4 * nMargin;
				double dCos = Math.Abs(Math.Cos(nTilt * Math.PI / 180)), dSin = Math.Abs(Math.Sin(nTilt * Math.PI / 180));
				// Less a little: the tiny cosine of a right angle adds no pixel
				Bitmap bmp = new Bitmap((int)Math.Ceiling(nWidth * dCos + nHeight * dSin - 0.001),
					(int)Math.Ceiling(nWidth * dSin + nHeight * dCos - 0.001));
				using (Graphics g = Graphics.FromImage(bmp))
				{
					g.Clear(bg);
					g.SmoothingMode = SmoothingMode.AntiAlias;
					g.TranslateTransform(bmp.Width / 2f, bmp.Height / 2f);
					g.RotateTransform(nTilt);
					g.TranslateTransform(-nWidth / 2f, -nHeight / 2f);
					g.FillRectangle(Brushes.White, 0, 0, nWidth, nHeight);
					g.DrawImage(photo, nMargin, nMargin, photo.Width, photo.Height);
					if ( sCaption != null )
						using (StringFormat sf = new StringFormat())
						using (Brush brush = new SolidBrush(text))
						{
							sf.Alignment = sf.LineAlignment = StringAlignment.Center;
							g.DrawString(sCaption, fnt, brush, new RectangleF(0, nMargin + photo.Height, nWidth, 3 * nMargin), sf);
						}
				}
				return bmp;
			}
		}
	}
}
