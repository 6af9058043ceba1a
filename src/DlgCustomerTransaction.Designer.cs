using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace cyredex {
	partial class DlgCustomerTransaction {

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
            lblTransaction = new System.Windows.Forms.Label();
            lvPayments = new System.Windows.Forms.ListView();
            colName = new System.Windows.Forms.ColumnHeader();
            colAccount = new System.Windows.Forms.ColumnHeader();
            colExpires = new System.Windows.Forms.ColumnHeader();
            colDefault = new System.Windows.Forms.ColumnHeader();
            btnOK = new System.Windows.Forms.Button();
            btnRetry = new System.Windows.Forms.Button();
            btnCancel = new System.Windows.Forms.Button();
            statusStrip1 = new System.Windows.Forms.StatusStrip();
            sbarVersion = new System.Windows.Forms.ToolStripStatusLabel();
            sbarProcessor = new System.Windows.Forms.ToolStripStatusLabel();
            panel2 = new System.Windows.Forms.Panel();
            lblCustName = new System.Windows.Forms.Label();
            lblCompany = new System.Windows.Forms.Label();
            lblCustRef = new System.Windows.Forms.Label();
            panel1 = new System.Windows.Forms.Panel();
            statusStrip1.SuspendLayout();
            panel2.SuspendLayout();
            panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTransaction
            // 
            lblTransaction.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            lblTransaction.Location = new System.Drawing.Point(4, 4);
            lblTransaction.Name = "lblTransaction";
            lblTransaction.Size = new System.Drawing.Size(467, 20);
            lblTransaction.TabIndex = 4;
            lblTransaction.Text = "label1";
            lblTransaction.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lvPayments
            // 
            lvPayments.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            lvPayments.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { colName, colAccount, colExpires, colDefault });
            lvPayments.FullRowSelect = true;
            lvPayments.HideSelection = false;
            lvPayments.Location = new System.Drawing.Point(4, 28);
            lvPayments.MultiSelect = false;
            lvPayments.Name = "lvPayments";
            lvPayments.Size = new System.Drawing.Size(467, 150);
            lvPayments.TabIndex = 0;
            lvPayments.UseCompatibleStateImageBehavior = false;
            lvPayments.View = System.Windows.Forms.View.Details;
            lvPayments.SelectedIndexChanged += new System.EventHandler(this.lvPayments_SelectedIndexChanged);
            // 
            // colName
            // 
            colName.Text = "Name";
            colName.Width = 160;
            // 
            // colAccount
            // 
            colAccount.Text = "Account";
            colAccount.Width = 170;
            // 
            // colExpires
            // 
            colExpires.Text = "Expires";
            colExpires.Width = 60;
            // 
            // colDefault
            // 
            colDefault.Text = "Default";
            colDefault.Width = 60;
            // 
            // btnOK
            // 
            btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            btnOK.Location = new System.Drawing.Point(176, 185);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(95, 23);
            btnOK.TabIndex = 1;
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = true;
            // 
            // btnRetry
            // 
            btnRetry.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btnRetry.DialogResult = System.Windows.Forms.DialogResult.Retry;
            btnRetry.Location = new System.Drawing.Point(276, 185);
            btnRetry.Name = "btnRetry";
            btnRetry.Size = new System.Drawing.Size(95, 23);
            btnRetry.TabIndex = 2;
            btnRetry.Text = "Other Payment";
            btnRetry.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(376, 185);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(95, 23);
            btnCancel.TabIndex = 3;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // statusStrip1
            // 
            statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { sbarVersion, sbarProcessor });
            statusStrip1.Location = new System.Drawing.Point(0, 285);
            statusStrip1.Name = "statusStrip1";
            statusStrip1.Padding = new System.Windows.Forms.Padding(1, 0, 11, 0);
            statusStrip1.Size = new System.Drawing.Size(479, 22);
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
            // panel2
            // 
            panel2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            panel2.Controls.Add(lblCustName);
            panel2.Controls.Add(lblCompany);
            panel2.Controls.Add(lblCustRef);
            panel2.Dock = System.Windows.Forms.DockStyle.Top;
            panel2.Location = new System.Drawing.Point(0, 0);
            panel2.Name = "panel2";
            panel2.Size = new System.Drawing.Size(479, 69);
            panel2.TabIndex = 1;
            // 
            // lblCustName
            // 
            lblCustName.AutoSize = true;
            lblCustName.Location = new System.Drawing.Point(6, 49);
            lblCustName.Name = "lblCustName";
            lblCustName.Size = new System.Drawing.Size(41, 13);
            lblCustName.TabIndex = 0;
            lblCustName.Text = "label1";
            // 
            // lblCompany
            // 
            lblCompany.AutoSize = true;
            lblCompany.Location = new System.Drawing.Point(6, 29);
            lblCompany.Name = "lblCompany";
            lblCompany.Size = new System.Drawing.Size(41, 13);
            lblCompany.TabIndex = 0;
            lblCompany.Text = "label1";
            // 
            // lblCustRef
            // 
            lblCustRef.AutoSize = true;
            lblCustRef.Location = new System.Drawing.Point(6, 9);
            lblCustRef.Name = "lblCustRef";
            lblCustRef.Size = new System.Drawing.Size(41, 13);
            lblCustRef.TabIndex = 0;
            lblCustRef.Text = "label1";
            // 
            // panel1
            // 
            panel1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            panel1.Controls.Add(lblTransaction);
            panel1.Controls.Add(lvPayments);
            panel1.Controls.Add(btnOK);
            panel1.Controls.Add(btnRetry);
            panel1.Controls.Add(btnCancel);
            panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            panel1.Location = new System.Drawing.Point(0, 69);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(479, 216);
            panel1.TabIndex = 0;
            // 
            // DlgCustomerTransaction
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = btnCancel;
            this.ClientSize = new System.Drawing.Size(479, 307);
            this.Controls.Add(panel1);
            this.Controls.Add(panel2);
            this.Controls.Add(statusStrip1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgCustomerTransaction";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Customer Transaction";
            statusStrip1.ResumeLayout(false);
            statusStrip1.PerformLayout();
            panel2.ResumeLayout(false);
            panel2.PerformLayout();
            panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblTransaction;
        private System.Windows.Forms.ListView lvPayments;
        private System.Windows.Forms.ColumnHeader colName;
        private System.Windows.Forms.ColumnHeader colAccount;
        private System.Windows.Forms.ColumnHeader colExpires;
        private System.Windows.Forms.ColumnHeader colDefault;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnRetry;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel sbarVersion;
        private System.Windows.Forms.ToolStripStatusLabel sbarProcessor;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label lblCustName;
        private System.Windows.Forms.Label lblCompany;
        private System.Windows.Forms.Label lblCustRef;
        private System.Windows.Forms.Panel panel1;
    }
}
