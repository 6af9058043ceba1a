using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace cyredex {
	/// <summary>
	/// Shows a signature (as Ingenico6550 retrieves it, approval characters included) and saves the
	/// drawing. Retry is offered only when a new signature may be requested.
	/// </summary>
	internal partial class DlgShowSignature : Form {
		private Bitmap drawing = null;

		public DlgShowSignature(string signature, bool requestNewSignature) {

			InitializeComponent();

			Icon = CIPUtils.getIcon();
			btnRetry.Visible = requestNewSignature;

			Rectangle bounds;
			List<Point[]> strokes = DlgSignature.getStrokes(signature, out bounds);
			drawing = new Bitmap(pictureBox1.Width, pictureBox1.Height);
			using(Graphics g = Graphics.FromImage(drawing)) {
				g.Clear(Color.White);
				// The strokes are scaled to fit inside a 10-pixel margin, keeping their proportions.
				float scale = Math.Min((drawing.Width - 20f) / Math.Max(1, bounds.Width), (drawing.Height - 20f) / Math.Max(1, bounds.Height));
				using(Pen pen = new Pen(Color.Black, 2)) {
					foreach(Point[] stroke in strokes) {
						PointF[] points = new PointF[stroke.Length];
						for(int i = 0; i < stroke.Length; i++)
							points[i] = new PointF(10 + (stroke[i].X - bounds.X) * scale, 10 + (stroke[i].Y - bounds.Y) * scale);
						if(points.Length > 1)
							g.DrawLines(pen, points);
						else
							g.FillRectangle(Brushes.Black, points[0].X - 1, points[0].Y - 1, 2, 2);
					}
				}
			}
			pictureBox1.Image = drawing;
		}

		internal bool saveAsBMP(string fileName) {
			return save(fileName, ImageFormat.Bmp);
		}

		internal bool saveAsJPG(string fileName) {
			return save(fileName, ImageFormat.Jpeg);
		}

		private bool save(string fileName, ImageFormat format) {
			try {
				drawing.Save(fileName, format);
				return true;
			} catch(Exception) {
				CIPUtils.showException(Errors.Unable_to_save_signature);
				return false;
			}
		}
	}
}
