using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace cyredex {
	partial class DlgCustomerCCPayment {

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
            btnSave = new System.Windows.Forms.Button();
            edtAccount = new System.Windows.Forms.TextBox();
            label1 = new System.Windows.Forms.Label();
            edtExpDate = new System.Windows.Forms.TextBox();
            label2 = new System.Windows.Forms.Label();
            edtName = new System.Windows.Forms.TextBox();
            label3 = new System.Windows.Forms.Label();
            edtStreet = new System.Windows.Forms.TextBox();
            label4 = new System.Windows.Forms.Label();
            edtZip = new System.Windows.Forms.TextBox();
            label5 = new System.Windows.Forms.Label();
            edtCVV = new System.Windows.Forms.TextBox();
            label6 = new System.Windows.Forms.Label();
            statusStrip1 = new System.Windows.Forms.StatusStrip();
            sbarVersion = new System.Windows.Forms.ToolStripStatusLabel();
            sbarProcessor = new System.Windows.Forms.ToolStripStatusLabel();
            panel2 = new System.Windows.Forms.Panel();
            lblCustName = new System.Windows.Forms.Label();
            lblCompany = new System.Windows.Forms.Label();
            lblCustRef = new System.Windows.Forms.Label();
            panel1 = new System.Windows.Forms.Panel();
            pictureBox1 = new System.Windows.Forms.PictureBox();
            statusStrip1.SuspendLayout();
            panel2.SuspendLayout();
            panel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(232, 172);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(87, 23);
            btnCancel.TabIndex = 7;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnSave
            // 
            btnSave.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btnSave.Location = new System.Drawing.Point(139, 172);
            btnSave.Name = "btnSave";
            btnSave.Size = new System.Drawing.Size(87, 23);
            btnSave.TabIndex = 6;
            btnSave.Text = "Save";
            btnSave.UseVisualStyleBackColor = true;
            btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // edtAccount
            // 
            edtAccount.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            edtAccount.Location = new System.Drawing.Point(125, 8);
            edtAccount.MaxLength = 19;
            edtAccount.Name = "edtAccount";
            edtAccount.Size = new System.Drawing.Size(194, 20);
            edtAccount.TabIndex = 0;
            edtAccount.Leave += new System.EventHandler(this.edt_Leave);
            edtAccount.KeyUp += new System.Windows.Forms.KeyEventHandler(this.edt_KeyUp);
            edtAccount.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.edt_KeyPress);
            edtAccount.Enter += new System.EventHandler(this.edt_Enter);
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(3, 11);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(115, 13);
            label1.TabIndex = 10;
            label1.Text = "Card Number:";
            // 
            // edtExpDate
            // 
            edtExpDate.Location = new System.Drawing.Point(125, 34);
            edtExpDate.MaxLength = 4;
            edtExpDate.Name = "edtExpDate";
            edtExpDate.Size = new System.Drawing.Size(50, 20);
            edtExpDate.TabIndex = 1;
            edtExpDate.Leave += new System.EventHandler(this.edt_Leave);
            edtExpDate.KeyUp += new System.Windows.Forms.KeyEventHandler(this.edt_KeyUp);
            edtExpDate.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.edt_KeyPress);
            edtExpDate.Enter += new System.EventHandler(this.edt_Enter);
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(3, 37);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(115, 13);
            label2.TabIndex = 11;
            label2.Text = "Exp. Date (MMYY):";
            // 
            // edtName
            // 
            edtName.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            edtName.Location = new System.Drawing.Point(125, 60);
            edtName.MaxLength = 50;
            edtName.Name = "edtName";
            edtName.Size = new System.Drawing.Size(194, 20);
            edtName.TabIndex = 2;
            edtName.Leave += new System.EventHandler(this.edt_Leave);
            edtName.KeyUp += new System.Windows.Forms.KeyEventHandler(this.edt_KeyUp);
            edtName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.edt_KeyPress);
            edtName.Enter += new System.EventHandler(this.edt_Enter);
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(3, 63);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(115, 13);
            label3.TabIndex = 12;
            label3.Text = "Name:";
            // 
            // edtStreet
            // 
            edtStreet.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            edtStreet.Location = new System.Drawing.Point(125, 86);
            edtStreet.MaxLength = 50;
            edtStreet.Name = "edtStreet";
            edtStreet.Size = new System.Drawing.Size(194, 20);
            edtStreet.TabIndex = 3;
            edtStreet.Leave += new System.EventHandler(this.edt_Leave);
            edtStreet.KeyUp += new System.Windows.Forms.KeyEventHandler(this.edt_KeyUp);
            edtStreet.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.edt_KeyPress);
            edtStreet.Enter += new System.EventHandler(this.edt_Enter);
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(3, 89);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(115, 13);
            label4.TabIndex = 13;
            label4.Text = "Street:";
            // 
            // edtZip
            // 
            edtZip.Location = new System.Drawing.Point(125, 112);
            edtZip.MaxLength = 10;
            edtZip.Name = "edtZip";
            edtZip.Size = new System.Drawing.Size(90, 20);
            edtZip.TabIndex = 4;
            edtZip.Leave += new System.EventHandler(this.edt_Leave);
            edtZip.KeyUp += new System.Windows.Forms.KeyEventHandler(this.edt_KeyUp);
            edtZip.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.edt_KeyPress);
            edtZip.Enter += new System.EventHandler(this.edt_Enter);
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new System.Drawing.Point(3, 115);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(115, 13);
            label5.TabIndex = 14;
            label5.Text = "Zip:";
            // 
            // edtCVV
            // 
            edtCVV.Location = new System.Drawing.Point(125, 138);
            edtCVV.MaxLength = 4;
            edtCVV.Name = "edtCVV";
            edtCVV.Size = new System.Drawing.Size(50, 20);
            edtCVV.TabIndex = 5;
            edtCVV.Leave += new System.EventHandler(this.edt_Leave);
            edtCVV.KeyUp += new System.Windows.Forms.KeyEventHandler(this.edt_KeyUp);
            edtCVV.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.edt_KeyPress);
            edtCVV.Enter += new System.EventHandler(this.edt_Enter);
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new System.Drawing.Point(3, 141);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(115, 13);
            label6.TabIndex = 15;
            label6.Text = "CVV:";
            // 
            // statusStrip1
            // 
            statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { sbarVersion, sbarProcessor });
            statusStrip1.Location = new System.Drawing.Point(0, 271);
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
            // panel2
            // 
            panel2.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            panel2.Controls.Add(lblCustName);
            panel2.Controls.Add(lblCompany);
            panel2.Controls.Add(lblCustRef);
            panel2.Dock = System.Windows.Forms.DockStyle.Top;
            panel2.Location = new System.Drawing.Point(0, 0);
            panel2.Name = "panel2";
            panel2.Size = new System.Drawing.Size(329, 69);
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
            panel1.Controls.Add(pictureBox1);
            panel1.Controls.Add(btnCancel);
            panel1.Controls.Add(btnSave);
            panel1.Controls.Add(edtAccount);
            panel1.Controls.Add(label1);
            panel1.Controls.Add(edtExpDate);
            panel1.Controls.Add(label2);
            panel1.Controls.Add(edtName);
            panel1.Controls.Add(label3);
            panel1.Controls.Add(edtStreet);
            panel1.Controls.Add(label4);
            panel1.Controls.Add(edtZip);
            panel1.Controls.Add(label5);
            panel1.Controls.Add(edtCVV);
            panel1.Controls.Add(label6);
            panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            panel1.Location = new System.Drawing.Point(0, 69);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(329, 202);
            panel1.TabIndex = 0;
            // 
            // pictureBox1
            // 
            pictureBox1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            pictureBox1.Image = global::cyredex.Properties.Resources.SecuredBy_2;
            pictureBox1.Location = new System.Drawing.Point(2, 167);
            pictureBox1.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new System.Drawing.Size(80, 29);
            pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            pictureBox1.TabIndex = 125;
            pictureBox1.TabStop = false;
            // 
            // DlgCustomerCCPayment
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(329, 293);
            this.Controls.Add(panel1);
            this.Controls.Add(panel2);
            this.Controls.Add(statusStrip1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgCustomerCCPayment";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Add Credit Card";
            statusStrip1.ResumeLayout(false);
            statusStrip1.PerformLayout();
            panel2.ResumeLayout(false);
            panel2.PerformLayout();
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnSave;
        private System.Windows.Forms.TextBox edtAccount;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox edtExpDate;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox edtName;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox edtStreet;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox edtZip;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox edtCVV;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel sbarVersion;
        private System.Windows.Forms.ToolStripStatusLabel sbarProcessor;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label lblCustName;
        private System.Windows.Forms.Label lblCompany;
        private System.Windows.Forms.Label lblCustRef;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.PictureBox pictureBox1;
    }
}
