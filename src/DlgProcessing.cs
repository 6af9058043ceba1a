using System;
using System.Windows.Forms;
namespace cyredex {
	/// <summary>
	/// Small modeless window telling the user that a request is being processed.
	/// </summary>
	internal partial class DlgProcessing : Form {

		public DlgProcessing(string text) {
			InitializeComponent();
			Icon = CIPUtils.getIcon();
			lblText.Text = text;
		}
	}
}
