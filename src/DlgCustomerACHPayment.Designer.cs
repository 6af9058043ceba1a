using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace cyredex {
	partial class DlgCustomerACHPayment {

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
            edtRouting = new System.Windows.Forms.TextBox();
            label1 = new System.Windows.Forms.Label();
            edtAccount = new System.Windows.Forms.TextBox();
            label2 = new System.Windows.Forms.Label();
            cbAccountType = new System.Windows.Forms.ComboBox();
            label3 = new System.Windows.Forms.Label();
            edtName = new System.Windows.Forms.TextBox();
            label4 = new System.Windows.Forms.Label();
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
            btnCancel.Location = new System.Drawing.Point(232, 120);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(87, 23);
            btnCancel.TabIndex = 5;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnSave
            // 
            btnSave.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btnSave.Location = new System.Drawing.Point(139, 120);
            btnSave.Name = "btnSave";
            btnSave.Size = new System.Drawing.Size(87, 23);
            btnSave.TabIndex = 4;
            btnSave.Text = "Save";
            btnSave.UseVisualStyleBackColor = true;
            btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // edtRouting
            // 
            edtRouting.Location = new System.Drawing.Point(125, 8);
            edtRouting.MaxLength = 9;
            edtRouting.Name = "edtRouting";
            edtRouting.Size = new System.Drawing.Size(90, 20);
            edtRouting.TabIndex = 0;
            edtRouting.Leave += new System.EventHandler(this.edt_Leave);
            edtRouting.KeyUp += new System.Windows.Forms.KeyEventHandler(this.edt_KeyUp);
            edtRouting.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.edt_KeyPress);
            edtRouting.Enter += new System.EventHandler(this.edt_Enter);
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(3, 11);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(115, 13);
            label1.TabIndex = 10;
            label1.Text = "Routing Number:";
            // 
            // edtAccount
            // 
            edtAccount.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            edtAccount.Location = new System.Drawing.Point(125, 34);
            edtAccount.MaxLength = 17;
            edtAccount.Name = "edtAccount";
            edtAccount.Size = new System.Drawing.Size(194, 20);
            edtAccount.TabIndex = 1;
            edtAccount.Leave += new System.EventHandler(this.edt_Leave);
            edtAccount.KeyUp += new System.Windows.Forms.KeyEventHandler(this.edt_KeyUp);
            edtAccount.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.edt_KeyPress);
            edtAccount.Enter += new System.EventHandler(this.edt_Enter);
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(3, 37);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(115, 13);
            label2.TabIndex = 11;
            label2.Text = "Account Number:";
            // 
            // cbAccountType
            // 
            cbAccountType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cbAccountType.Items.AddRange(new object[] { "Checking", "Savings" });
            cbAccountType.Location = new System.Drawing.Point(125, 60);
            cbAccountType.Name = "cbAccountType";
            cbAccountType.Size = new System.Drawing.Size(90, 20);
            cbAccountType.TabIndex = 2;
            cbAccountType.Leave += new System.EventHandler(this.edt_Leave);
            cbAccountType.KeyUp += new System.Windows.Forms.KeyEventHandler(this.edt_KeyUp);
            cbAccountType.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.edt_KeyPress);
            cbAccountType.Enter += new System.EventHandler(this.edt_Enter);
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(3, 63);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(115, 13);
            label3.TabIndex = 12;
            label3.Text = "Account Type:";
            // 
            // edtName
            // 
            edtName.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            edtName.Location = new System.Drawing.Point(125, 86);
            edtName.MaxLength = 50;
            edtName.Name = "edtName";
            edtName.Size = new System.Drawing.Size(194, 20);
            edtName.TabIndex = 3;
            edtName.Leave += new System.EventHandler(this.edt_Leave);
            edtName.KeyUp += new System.Windows.Forms.KeyEventHandler(this.edt_KeyUp);
            edtName.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.edt_KeyPress);
            edtName.Enter += new System.EventHandler(this.edt_Enter);
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(3, 89);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(115, 13);
            label4.TabIndex = 13;
            label4.Text = "Name:";
            // 
            // statusStrip1
            // 
            statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] { sbarVersion, sbarProcessor });
            statusStrip1.Location = new System.Drawing.Point(0, 219);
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
            panel1.Controls.Add(edtRouting);
            panel1.Controls.Add(label1);
            panel1.Controls.Add(edtAccount);
            panel1.Controls.Add(label2);
            panel1.Controls.Add(cbAccountType);
            panel1.Controls.Add(label3);
            panel1.Controls.Add(edtName);
            panel1.Controls.Add(label4);
            panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            panel1.Location = new System.Drawing.Point(0, 69);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(329, 150);
            panel1.TabIndex = 0;
            // 
            // pictureBox1
            // 
            pictureBox1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            pictureBox1.Image = global::cyredex.Properties.Resources.SecuredBy_2;
            pictureBox1.Location = new System.Drawing.Point(2, 115);
            pictureBox1.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new System.Drawing.Size(80, 29);
            pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            pictureBox1.TabIndex = 125;
            pictureBox1.TabStop = false;
            // 
            // DlgCustomerACHPayment
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(329, 241);
            this.Controls.Add(panel1);
            this.Controls.Add(panel2);
            this.Controls.Add(statusStrip1);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgCustomerACHPayment";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Add Bank Account";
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
        private System.Windows.Forms.TextBox edtRouting;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox edtAccount;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox cbAccountType;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox edtName;
        private System.Windows.Forms.Label label4;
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
