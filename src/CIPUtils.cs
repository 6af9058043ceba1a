using System;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace cyredex
{
	/// <summary>Helpers shared by the integrator, its fields, devices and dialogs.</summary>
	internal static class CIPUtils
	{
		internal static readonly String LOCAL_SERVER = "MivoNo Server";
		internal static readonly String MIVONO_NET = "MivoNo.net";
		internal static readonly String CHARGEITPRO_NET = "MivoNo.net";
		internal static readonly String BRANDING = "MivoNo";

		private static DlgProcessing processing = null;
		private static readonly Color FOCUS_COLOR = Color.LightYellow;

		#region Strings and numbers
		internal static bool isBlank(String s)
		{
			return s == null || s.Trim().Length == 0;
		}

		internal static bool isBlankOrZero(String s)
		{
			return isBlank(s) || parseDouble(s) == 0 && isNumber(s);
		}

		private static bool isNumber(String s)
		{
			double d;
			return Double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d);
		}

		internal static bool isTrue(String s)
		{
			if (isBlank(s))
				return false;
			s = s.Trim().ToLower();
			return s.Equals("1") || s.Equals("true") || s.Equals("yes") || s.Equals("y");
		}

		internal static bool isNumeric(String s)
		{
			if (isBlank(s))
				return false;
			foreach (char c in s)
				if (!Char.IsDigit(c))
					return false;
			return true;
		}

		internal static int parseInt(String s)
		{
			return parseInt(s, 0);
		}

		internal static int parseInt(String s, int defaultValue)
		{
			int i;
			if (Int32.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i))
				return i;
			return defaultValue;
		}

		internal static double parseDouble(String s)
		{
			double d;
			if (Double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out d))
				return d;
			return 0;
		}

		internal static String formatAsAmount(double d)
		{
			return d.ToString("0.00", CultureInfo.InvariantCulture);
		}

		internal static void validateString(ref String s, int max, bool numeric, bool upper)
		{
			if (s == null)
				s = "";
			s = s.Trim();
			if (numeric)
			{
				StringBuilder digits = new StringBuilder();
				foreach (char c in s)
					if (Char.IsDigit(c))
						digits.Append(c);
				s = digits.ToString();
			}
			if (upper)
				s = s.ToUpper();
			if (s.Length > max)
				s = s.Substring(0, max);
		}

		internal static String lastChars(String s, int n)
		{
			if (s == null)
				return "";
			return s.Length <= n ? s : s.Substring(s.Length - n);
		}

		internal static String padZeros(String s, int n)
		{
			return (s ?? "").PadLeft(n, '0');
		}

		internal static String printableCharacters(String s)
		{
			StringBuilder sb = new StringBuilder();
			foreach (char c in s ?? "")
				if (c >= 0x20 && c <= 0x7E)
					sb.Append(c);
			return sb.ToString();
		}

		internal static bool equalStrings(String a, String b)
		{
			return (a ?? "").Equals(b ?? "");
		}

		internal static String booleanString(bool b)
		{
			return b ? "True" : "False";
		}

		internal static void debug(String s)
		{
			EasyIntegrator.log.log(s);
		}

		internal static bool compareArray(byte[] a, byte[] b)
		{
			if (a == null || b == null || a.Length != b.Length)
				return false;
			for (int i = 0; i < a.Length; i++)
				if (a[i] != b[i])
					return false;
			return true;
		}
		#endregion

		#region XML
		internal static XmlElement getElement(XmlElement elem, String name)
		{
			if (elem.Name.Equals(name))
				return elem;
			XmlNodeList list = elem.GetElementsByTagName(name);
			if (list.Count > 0)
				return (XmlElement)list[0];
			XmlElement child = elem.OwnerDocument.CreateElement(name);
			elem.AppendChild(child);
			return child;
		}

		internal static String getField(XmlElement elem, String name)
		{
			if (elem == null)
				return "";
			return elem.GetAttribute(name);
		}

		internal static double getDoubleField(XmlElement elem, String name)
		{
			return parseDouble(getField(elem, name));
		}
		#endregion

		#region Card and transaction types
		/// <summary>Card type from the leading digits of an account, in the gateway's naming.</summary>
		internal static String getNonXmlCardType(String account)
		{
			String s = account ?? "";
			if (s.StartsWith("4"))
				return "Visa";
			if (s.StartsWith("5") || s.StartsWith("2"))
				return "MasterCard";
			if (s.StartsWith("34") || s.StartsWith("37"))
				return "American Express";
			if (s.StartsWith("6"))
				return "Discover";
			return "";
		}

		/// <summary>From a gateway card or check type to the library's short code.</summary>
		internal static String customerCardType(String type)
		{
			String t = (type ?? "").Trim().ToUpper();
			if (t.StartsWith("V"))
				return "VI";
			if (t.StartsWith("M"))
				return "MC";
			if (t.StartsWith("A"))
				return "AX";
			if (t.StartsWith("D"))
				return "DS";
			if (t.StartsWith("C") || t.StartsWith("S"))
				return "CK";
			if (t.StartsWith("G"))
				return "GC";
			return t;
		}

		internal static String getCardName(String code)
		{
			switch (code)
			{
				case "VI": return "Visa";
				case "MC": return "MasterCard";
				case "AX": return "American Express";
				case "DS": return "Discover";
				case "CK": return "Check";
				case "GC": return "Gift Card";
				default: return code;
			}
		}

		/// <summary>
		/// Gift codes are "G" + the gift server's action; any other code is the transaction type
		/// itself.
		/// </summary>
		internal static String getTransactionTypeFromCode(String code, bool caption)
		{
			String type;
			switch (code)
			{
				case "G2": type = Trans.GIFT_ADD_VALUE; break;
				case "G4": type = Trans.GIFT_BALANCE; break;
				case "G7": type = Trans.GIFT_REDEEM; break;
				case "G11": type = Trans.GIFT_VOID; break;
				default: type = code; break;
			}
			return caption ? Trans.getTransCaption(type) : type;
		}

		internal static String getTransactiontype(XmlElement elem, String field)
		{
			return getTransactionTypeFromCode(getField(elem, field), false);
		}
		#endregion

		#region User interface
		internal static void showException(Exception e)
		{
			showException(e.Message);
		}

		internal static void showException(EasyIntegrator easyIntegrator, Exception e)
		{
			easyIntegrator.resultsFields.ResultMessage = e.Message;
			showException(e.Message);
		}

		internal static void showException(String message)
		{
			EasyIntegrator.log.log(message);
			disposeProcessing();
			MessageBox.Show(message, BRANDING, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		internal static void showMyMessage(String message)
		{
			MessageBox.Show(message, BRANDING, MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		internal static void showProcessing(String text)
		{
			showProcessing(null, text);
		}

		internal static void showProcessing(Form owner, String text)
		{
			disposeProcessing();
			processing = new DlgProcessing(text);
			processing.Show(owner);
			processing.Refresh();
		}

		internal static void disposeProcessing()
		{
			if (processing != null)
				processing.Dispose();
			processing = null;
		}

		internal static Icon getIcon()
		{
			return Properties.Resources.DorteToPro;
		}

		/// <summary>Screen and button colours from the configuration; 0 keeps the default.</summary>
		internal static void setColors(Form form, EasyIntegrator easyIntegrator)
		{
			if (easyIntegrator.configFields.screenColor != 0)
				form.BackColor = Color.FromArgb(easyIntegrator.configFields.screenColor);
			if (easyIntegrator.configFields.buttonsColor != 0)
				setButtonsColor(form.Controls, Color.FromArgb(easyIntegrator.configFields.buttonsColor));
		}

		private static void setButtonsColor(Control.ControlCollection controls, Color color)
		{
			foreach (Control c in controls)
			{
				if (c is Button)
					c.BackColor = color;
				setButtonsColor(c.Controls, color);
			}
		}

		internal static void onEnter(ref object sender)
		{
			((Control)sender).BackColor = FOCUS_COLOR;
		}

		internal static void onLeave(ref object sender)
		{
			((Control)sender).BackColor = SystemColors.Window;
		}

		/// <summary>Enter moves the focus to the next control.</summary>
		internal static void EnterKeyUp(Form form, object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Enter)
				form.SelectNextControl((Control)sender, true, true, true, true);
		}

		/// <summary>Keeps Enter from beeping in a single-line text box.</summary>
		internal static void ignoreKey(KeyPressEventArgs e)
		{
			if (e.KeyChar == '\r')
				e.Handled = true;
		}
		#endregion
	}
}
