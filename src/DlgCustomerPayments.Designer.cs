using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace cyredex {
	partial class DlgCustomerPayments {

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
            lvPayments = new System.Windows.Forms.ListView();
            colName = new System.Windows.Forms.ColumnHeader();
            colAccount = new System.Windows.Forms.ColumnHeader();
            colExpires = new System.Windows.Forms.ColumnHeader();
            colDefault = new System.Windows.Forms.ColumnHeader();
            btnAddCard = new System.Windows.Forms.Button();
            btnAddCheck = new System.Windows.Forms.Button();
            btnRename = new System.Windows.Forms.Button();
            btnExpDate = new System.Windows.Forms.Button();
            btnDefault = new System.Windows.Forms.Button();
            btnDelete = new System.Windows.Forms.Button();
            btnClose = new System.Windows.Forms.Button();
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
            // lvPayments
            // 
            lvPayments.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            lvPayments.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { colName, colAccount, colExpires, colDefault });
            lvPayments.FullRowSelect = true;
            lvPayments.HideSelection = false;
            lvPayments.Location = new System.Drawing.Point(4, 4);
            lvPayments.MultiSelect = false;
            lvPayments.Name = "lvPayments";
            lvPayments.Size = new System.Drawing.Size(366, 203);
            lvPayments.TabIndex = 0;
            lvPayments.UseCompatibleStateImageBehavior = false;
            lvPayments.View = System.Windows.Forms.View.Details;
            // 
            // colName
            // 
            colName.Text = "Name";
            colName.Width = 127;
            // 
            // colAccount
            // 
            colAccount.Text = "Account";
            colAccount.Width = 125;
            // 
            // colExpires
            // 
            colExpires.Text = "Expires";
            colExpires.Width = 55;
            // 
            // colDefault
            // 
            colDefault.Text = "Default";
            colDefault.Width = 55;
            // 
            // btnAddCard
            // 
            btnAddCard.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btnAddCard.Location = new System.Drawing.Point(376, 4);
            btnAddCard.Name = "btnAddCard";
            btnAddCard.Size = new System.Drawing.Size(95, 23);
            btnAddCard.TabIndex = 1;
            btnAddCard.Text = "Add Card";
            btnAddCard.UseVisualStyleBackColor = true;
            btnAddCard.Click += new System.EventHandler(this.btnAddCard_Click);
            // 
            // btnAddCheck
            // 
            btnAddCheck.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btnAddCheck.Location = new System.Drawing.Point(376, 33);
            btnAddCheck.Name = "btnAddCheck";
            btnAddCheck.Size = new System.Drawing.Size(95, 23);
            btnAddCheck.TabIndex = 2;
            btnAddCheck.Text = "Add Check";
            btnAddCheck.UseVisualStyleBackColor = true;
            btnAddCheck.Click += new System.EventHandler(this.btnAddCheck_Click);
            // 
            // btnRename
            // 
            btnRename.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btnRename.Location = new System.Drawing.Point(376, 62);
            btnRename.Name = "btnRename";
            btnRename.Size = new System.Drawing.Size(95, 23);
            btnRename.TabIndex = 3;
            btnRename.Text = "Rename";
            btnRename.UseVisualStyleBackColor = true;
            btnRename.Click += new System.EventHandler(this.btnRename_Click);
            // 
            // btnExpDate
            // 
            btnExpDate.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btnExpDate.Location = new System.Drawing.Point(376, 91);
            btnExpDate.Name = "btnExpDate";
            btnExpDate.Size = new System.Drawing.Size(95, 23);
            btnExpDate.TabIndex = 4;
            btnExpDate.Text = "Exp. Date";
            btnExpDate.UseVisualStyleBackColor = true;
            btnExpDate.Click += new System.EventHandler(this.btnExpDate_Click);
            // 
            // btnDefault
            // 
            btnDefault.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btnDefault.Location = new System.Drawing.Point(376, 120);
            btnDefault.Name = "btnDefault";
            btnDefault.Size = new System.Drawing.Size(95, 23);
            btnDefault.TabIndex = 5;
            btnDefault.Text = "Set Default";
            btnDefault.UseVisualStyleBackColor = true;
            btnDefault.Click += new System.EventHandler(this.btnDefault_Click);
            // 
            // btnDelete
            // 
            btnDelete.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btnDelete.Location = new System.Drawing.Point(376, 149);
            btnDelete.Name = "btnDelete";
            btnDelete.Size = new System.Drawing.Size(95, 23);
            btnDelete.TabIndex = 6;
            btnDelete.Text = "Delete";
            btnDelete.UseVisualStyleBackColor = true;
            btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnClose
            // 
            btnClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btnClose.Location = new System.Drawing.Point(376, 184);
            btnClose.Name = "btnClose";
            btnClose.Size = new System.Drawing.Size(95, 23);
            btnClose.TabIndex = 7;
            btnClose.Text = "Close";
            btnClose.UseVisualStyleBackColor = true;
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
            panel1.Controls.Add(lvPayments);
            panel1.Controls.Add(btnAddCard);
            panel1.Controls.Add(btnAddCheck);
            panel1.Controls.Add(btnRename);
            panel1.Controls.Add(btnExpDate);
            panel1.Controls.Add(btnDefault);
            panel1.Controls.Add(btnDelete);
            panel1.Controls.Add(btnClose);
            panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            panel1.Location = new System.Drawing.Point(0, 69);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(479, 216);
            panel1.TabIndex = 0;
            // 
            // DlgCustomerPayments
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = btnClose;
            this.ClientSize = new System.Drawing.Size(479, 307);
            this.Controls.Add(panel1);
            this.Controls.Add(panel2);
            this.Controls.Add(statusStrip1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgCustomerPayments";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Customer Payment Methods";
            statusStrip1.ResumeLayout(false);
            statusStrip1.PerformLayout();
            panel2.ResumeLayout(false);
            panel2.PerformLayout();
            panel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ListView lvPayments;
        private System.Windows.Forms.ColumnHeader colName;
        private System.Windows.Forms.ColumnHeader colAccount;
        private System.Windows.Forms.ColumnHeader colExpires;
        private System.Windows.Forms.ColumnHeader colDefault;
        private System.Windows.Forms.Button btnAddCard;
        private System.Windows.Forms.Button btnAddCheck;
        private System.Windows.Forms.Button btnRename;
        private System.Windows.Forms.Button btnExpDate;
        private System.Windows.Forms.Button btnDefault;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.Button btnClose;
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
