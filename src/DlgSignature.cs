/*
 * Decodes a signature string into pen strokes and their bounding box, on a dialog form that holds
 * two text boxes and a button. getStrokes first removes twelve inserted characters through
 * getRawSignature, then reads each remaining character as a byte. A 0x70 byte starts a new stroke.
 * A byte from 0x60 to 0x6F starts a four-byte absolute point, and any other byte starts a
 * three-byte move added to the running position. Points and stroke markers go into fixed arrays
 * while the min and max are tracked, and a final pass splits the arrays at the markers.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace cyredex
{
	internal class DlgSignature : Form
	{
		private TextBox textBox1;
		private Button button1;
		private TextBox textBox2;
		private IContainer components = null;

		public DlgSignature()
		{
			InitializeComponent();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(DlgSignature));
			this.textBox1 = new TextBox();
			this.button1 = new Button();
			this.textBox2 = new TextBox();
			this.SuspendLayout();
			// 
			// textBox1
			// 
			this.textBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			this.textBox1.Location = new Point(28, 23);
			this.textBox1.Name = "textBox1";
			this.textBox1.Size = new Size(601, 22);
			this.textBox1.TabIndex = 0;
			this.textBox1.Text = resources.GetString("textBox1.Text");
			// 
			// button1
			// 
			this.button1.Location = new Point(38, 64);
			this.button1.Name = "button1";
			this.button1.Size = new Size(75, 23);
			this.button1.TabIndex = 1;
			this.button1.Text = "button1";
			this.button1.UseVisualStyleBackColor = true;
			this.button1.Click += new EventHandler(this.button1_Click);
			// 
			// textBox2
			// 
			this.textBox2.Location = new Point(163, 67);
			this.textBox2.Multiline = true;
			this.textBox2.Name = "textBox2";
			this.textBox2.Size = new Size(448, 299);
			this.textBox2.TabIndex = 2;
			// 
			// DlgSignature
			// 
			this.ClientSize = new Size(641, 415);
			this.Controls.Add(this.textBox2);
			this.Controls.Add(this.button1);
			this.Controls.Add(this.textBox1);
			this.Name = "DlgSignature";
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Load += new EventHandler(this.DlgSignature_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#region Private Properties //////////////////////////////////////////////////////////////////

		/// <summary>
		/// 1-based positions of the 12 approval characters that Ingenico6550.embedApproval inserts,
		/// each counted once the characters before it are removed.
		/// </summary>
		private static int[] primes = { 0x01, 0x03, 0x05, 0x07, 0x0B, 0x0D, 0x11, 0x13, 0x17, 0x1D, 0x1F, 0x25 };

		#endregion

		#region Private Methods /////////////////////////////////////////////////////////////////////

		/// <summary>
		/// Each removal is at primes[k]-1 in a string that k earlier removals have already
		/// shortened, so in terms of the input's 0-based positions this drops indices 0, 3, 6, 9,
		/// 14 and so on.
		/// </summary>
		private static string getRawSignature(string signature)
		{
			string r = signature;
			for (int i = 1; i <= 12; i ++)
				if (r.Length > primes[i - 1] - 1)
					r = r.Remove(primes[i - 1] - 1, 1);
				else
					r = r.Remove(r.Length,1);
			return r;
		}

		private static int hexToDecimal(string hex)
		{
			return int.Parse(hex, System.Globalization.NumberStyles.HexNumber);
		}

		/// <summary>
		/// Decodes the signature into strokes and their bounding box. The marker -11 in x and y
		/// appears to the left of the first point and after each byte 0x70, which starts a new
		/// stroke and resets the running position.
		/// </summary>
		internal static List<Point[]> getStrokes(string signature, out Rectangle bounds)
		{
			int[] s = new int[1000];
			int[] x = new int[1000];
			int[] y = new int[1000];

			int i, p,g, w, xx, yy, j, dx, dy, spenDownF;
            int aMinX   =  1000000;
			int aMaxX   = -1000000;
			int aMinY   =  1000000;
			int aMaxY   = -1000000;

            string rawSignature = getRawSignature(signature);

			xx = 0;
			yy = 0;
			j = rawSignature.Length;

			for (int ii = 0; ii < j; ii++)
				s[ii] = (byte)rawSignature[ii];

			i = 0;
			x[i] = -11;
			y[i] = -11;
			i = i + 1;

            // Each branch moves p past the extra bytes it reads, so the loop's own increment lands
            // on the next lead byte: four bytes in all for 0x60–0x6F, three for other bytes, one
            // for 0x70.
            for (p = 0; p < j; p++)
            {
                if (s[p] == hexToDecimal("70"))
                {
					x[i] = -11;
					y[i] = -11;
					i = i + 1;

					xx = 0;
					yy = 0;
                }
                else
                {
                    if ((s[p] >= hexToDecimal("60")) && (s[p] < hexToDecimal("70")))
                    {
                        g = s[p] - hexToDecimal("60");
                        g = g & hexToDecimal("0C");
                        g = g << 7;
                        w = s[p + 1] - hexToDecimal("20");
                        w = w << 3;

                        spenDownF = s[p + 3] - hexToDecimal("20");
						

                        spenDownF = spenDownF &  hexToDecimal("38");
                        spenDownF = spenDownF >> 3;

                        // X takes bits 2-3 of the lead nibble as bits 9-10, and y takes bits 0-1
                        // as bits 9-10; for bytes 0x64 0x21 0x22 0x29 this gives x = 512|8|1 = 521
                        // and y = 0|16|1 = 17.
                        xx = g | w | spenDownF;

                        g = s[p] - hexToDecimal("60");
                        g = g &  hexToDecimal("03");
                        g = g << 9;
                        w = s[p + 2] - hexToDecimal("20");
                        w = w << 3;

                        spenDownF = s[p + 3] - hexToDecimal("20");
                        spenDownF = spenDownF &  hexToDecimal("07");

                        yy = g | w | spenDownF;
                        p = p + 3;

						x[i] = xx;
						y[i] = yy;
						i = i + 1;

                        
						if (xx > aMaxX)
							aMaxX = xx;
						if (xx < aMinX)
							aMinX = xx;
						if (yy > aMaxY)
							aMaxY = yy;
						if (yy < aMinY)
							aMinY = yy;
                    }
                    else
                    {

                        /*dedo em baixo*/

                        g = s[p] - hexToDecimal("20"); /* 20 - 2F */
                        // A relative move takes three bytes. dx is ((b0-0x20)<<3) | bits 3-5 of
                        // (b2-0x20). dy is ((b1-0x20)<<3) | bits 0-2 of (b2-0x20). Both are 9-bit signed.
                        g = g << 3;
                        w = s[p + 2] - hexToDecimal("20"); /* 20 - 5F */
                        w = w &  hexToDecimal("38");
                        w = w >> 3;
                        dx = g | w;
                        // Shifting left by 7 puts bit 8 of the 9-bit value in bit 15, the short
                        // cast makes it the sign, and the arithmetic right shift spreads it back:
                        // 0x1FF becomes 0xFF80, which is -128 as a short, and then -1, while 0x0FF
                        // stays 255.
                        dx = (short)(dx << 7);

						dx = dx >> 7;

                        p = p + 1;
                        g = s[p] - hexToDecimal("20");
                        g = g << 3;
                        w = s[p + 1] - hexToDecimal("20");
                        w = w &  hexToDecimal("07");
                        dy = g | w;
                        dy = (short)(dy << 7);
						dy = dy >> 7;
                        p = p + 1;


						xx = xx + dx;
						yy = yy + dy;
						x[i] = xx;
						y[i] = yy;
						i = i + 1;

						if (xx > aMaxX)
							aMaxX = xx;
						if (xx < aMinX)
							aMinX = xx;
						if (yy > aMaxY)
							aMaxY = yy;
						if (yy < aMinY)
							aMinY = yy;
                    }
                }
            }           
			// If no points were decoded, the starting extremes remain, so left is 1000000 and
			// right is -1000000.
			bounds = Rectangle.FromLTRB(aMinX, aMinY, aMaxX, aMaxY);
			List<Point[]> strokes = new List<Point[]>();
			List<Point> stroke = new List<Point>();
			// K starts at 1 to skip the opening marker, k == i flushes the last stroke, and the
			// Count check keeps consecutive markers from adding empty strokes.
			for (int k = 1; k <= i; k++)
			{
				if (k == i || x[k] == -11)
				{
					if (stroke.Count > 0)
						strokes.Add(stroke.ToArray());
					stroke.Clear();
				}
				else
					stroke.Add(new Point(x[k], y[k]));
			}
			return strokes;
		}
		#endregion

		private void button1_Click(object sender, EventArgs e)
		{

		}

		private void DlgSignature_Load(object sender, EventArgs e)
		{
			this.Icon = CIPUtils.getIcon();
		}
	}
}
