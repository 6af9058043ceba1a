using System;
using System.Windows.Forms;

namespace cyredex {
	partial class DlgProcessing {

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        private void InitializeComponent() {
            lblProcessing = new System.Windows.Forms.Label();
            lblText = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // lblProcessing
            // 
            lblProcessing.Location = new System.Drawing.Point(12, 12);
            lblProcessing.Name = "lblProcessing";
            lblProcessing.Size = new System.Drawing.Size(276, 20);
            lblProcessing.Text = "Processing, please wait...";
            // 
            // lblText
            // 
            lblText.Location = new System.Drawing.Point(12, 40);
            lblText.Name = "lblText";
            lblText.Size = new System.Drawing.Size(276, 20);
            // 
            // DlgProcessing
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(300, 72);
            this.ControlBox = false;
            this.Controls.Add(lblText);
            this.Controls.Add(lblProcessing);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Name = "DlgProcessing";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Processing";
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.Label lblProcessing;
        private System.Windows.Forms.Label lblText;
    }
}
