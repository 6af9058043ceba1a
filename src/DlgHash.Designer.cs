using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace cyredex {
	partial class DlgHash {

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

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            btnCancel = new System.Windows.Forms.Button();
            btnOK = new System.Windows.Forms.Button();
            edtSwipe = new System.Windows.Forms.TextBox();
            edtAccount = new System.Windows.Forms.TextBox();
            lblSwipe = new System.Windows.Forms.Label();
            lblAccount = new System.Windows.Forms.Label();
            statusStrip1 = new System.Windows.Forms.StatusStrip();
            sbarVersion = new System.Windows.Forms.ToolStripStatusLabel();
            sbarProcessor = new System.Windows.Forms.ToolStripStatusLabel();
            statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(232, 80);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(87, 23);
            btnCancel.TabIndex = 3;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btnOK.Location = new System.Drawing.Point(139, 80);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(87, 23);
            btnOK.TabIndex = 2;
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // edtSwipe
            // 
            edtSwipe.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            edtSwipe.Location = new System.Drawing.Point(77, 12);
            edtSwipe.Name = "edtSwipe";
            edtSwipe.PasswordChar = '*';
            edtSwipe.Size = new System.Drawing.Size(242, 20);
            edtSwipe.TabIndex = 0;
            edtSwipe.Enter += new System.EventHandler(this.edt_Enter);
            edtSwipe.Leave += new System.EventHandler(this.edt_Leave);
            // 
            // edtAccount
            // 
            edtAccount.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            edtAccount.Location = new System.Drawing.Point(77, 44);
            edtAccount.MaxLength = 19;
            edtAccount.Name = "edtAccount";
            edtAccount.Size = new System.Drawing.Size(242, 20);
            edtAccount.TabIndex = 1;
            edtAccount.Enter += new System.EventHandler(this.edt_Enter);
            edtAccount.Leave += new System.EventHandler(this.edt_Leave);
            // 
            // lblSwipe
            // 
            lblSwipe.AutoSize = true;
            lblSwipe.Location = new System.Drawing.Point(3, 15);
            lblSwipe.Name = "lblSwipe";
            lblSwipe.Size = new System.Drawing.Size(45, 13);
            lblSwipe.TabIndex = 4;
            lblSwipe.Text = "Swipe:";
            // 
            // lblAccount
            // 
            lblAccount.AutoSize = true;
            lblAccount.Location = new System.Drawing.Point(3, 47);
            lblAccount.Name = "lblAccount";
            lblAccount.Size = new System.Drawing.Size(56, 13);
            lblAccount.TabIndex = 5;
            lblAccount.Text = "Account:";
            // 
            // statusStrip1
            // 
            statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { sbarVersion, sbarProcessor });
            statusStrip1.Location = new System.Drawing.Point(0, 114);
            statusStrip1.Name = "statusStrip1";
            statusStrip1.Padding = new System.Windows.Forms.Padding(1, 0, 11, 0);
            statusStrip1.Size = new System.Drawing.Size(329, 22);
            statusStrip1.TabIndex = 122;
            statusStrip1.Text = "statusStrip1";
            // 
            // sbarVersion
            // 
            sbarVersion.AutoSize = false;
            sbarVersion.BorderSides = ToolStripStatusLabelBorderSides.Left | ToolStripStatusLabelBorderSides.Right;
            sbarVersion.Name = "sbarVersion";
            sbarVersion.Size = new System.Drawing.Size(160, 17);
            sbarVersion.Text = "Version";
            sbarVersion.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // sbarProcessor
            // 
            sbarProcessor.BorderSides = ToolStripStatusLabelBorderSides.Left;
            sbarProcessor.Name = "sbarProcessor";
            sbarProcessor.Size = new System.Drawing.Size(58, 17);
            sbarProcessor.Text = "Processor";
            sbarProcessor.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // DlgHash
            // 
            this.AcceptButton = btnOK;
            this.CancelButton = btnCancel;
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(329, 136);
            this.Controls.Add(btnCancel);
            this.Controls.Add(btnOK);
            this.Controls.Add(edtAccount);
            this.Controls.Add(edtSwipe);
            this.Controls.Add(lblAccount);
            this.Controls.Add(lblSwipe);
            this.Controls.Add(statusStrip1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgHash";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Card Hash";
            this.Shown += new System.EventHandler(this.DlgHash_Shown);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.DlgHash_FormClosed);
            statusStrip1.ResumeLayout(false);
            statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.TextBox edtSwipe;
        private System.Windows.Forms.TextBox edtAccount;
        private System.Windows.Forms.Label lblSwipe;
        private System.Windows.Forms.Label lblAccount;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel sbarVersion;
        private System.Windows.Forms.ToolStripStatusLabel sbarProcessor;
    }
}

