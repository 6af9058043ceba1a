using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace cyredex {
	partial class DlgCertificateAcceptance {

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
            lblComments = new System.Windows.Forms.Label();
            label1 = new System.Windows.Forms.Label();
            lblIssuer = new System.Windows.Forms.Label();
            lblTrust = new System.Windows.Forms.Label();
            label2 = new System.Windows.Forms.Label();
            lblServer = new System.Windows.Forms.Label();
            label3 = new System.Windows.Forms.Label();
            lblPort = new System.Windows.Forms.Label();
            label4 = new System.Windows.Forms.Label();
            lblValidTo = new System.Windows.Forms.Label();
            lblQuestion = new System.Windows.Forms.Label();
            btnYes = new System.Windows.Forms.Button();
            btnNo = new System.Windows.Forms.Button();
            btnClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblComments
            // 
            lblComments.Location = new System.Drawing.Point(8, 9);
            lblComments.Name = "lblComments";
            lblComments.Size = new System.Drawing.Size(360, 44);
            lblComments.TabIndex = 0;
            lblComments.Text = "comments";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(8, 60);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(46, 13);
            label1.TabIndex = 1;
            label1.Text = "Issuer:";
            // 
            // lblIssuer
            // 
            lblIssuer.Location = new System.Drawing.Point(90, 60);
            lblIssuer.Name = "lblIssuer";
            lblIssuer.Size = new System.Drawing.Size(278, 84);
            lblIssuer.TabIndex = 2;
            lblIssuer.Text = "issuer";
            // 
            // lblTrust
            // 
            lblTrust.Location = new System.Drawing.Point(90, 146);
            lblTrust.Name = "lblTrust";
            lblTrust.Size = new System.Drawing.Size(278, 13);
            lblTrust.TabIndex = 3;
            lblTrust.Text = "trust";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(8, 168);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(49, 13);
            label2.TabIndex = 4;
            label2.Text = "Server:";
            // 
            // lblServer
            // 
            lblServer.Location = new System.Drawing.Point(90, 168);
            lblServer.Name = "lblServer";
            lblServer.Size = new System.Drawing.Size(278, 13);
            lblServer.TabIndex = 5;
            lblServer.Text = "server";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(8, 186);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(34, 13);
            label3.TabIndex = 6;
            label3.Text = "Port:";
            // 
            // lblPort
            // 
            lblPort.Location = new System.Drawing.Point(90, 186);
            lblPort.Name = "lblPort";
            lblPort.Size = new System.Drawing.Size(278, 13);
            lblPort.TabIndex = 7;
            lblPort.Text = "port";
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(8, 204);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(58, 13);
            label4.TabIndex = 8;
            label4.Text = "Valid to:";
            // 
            // lblValidTo
            // 
            lblValidTo.Location = new System.Drawing.Point(90, 204);
            lblValidTo.Name = "lblValidTo";
            lblValidTo.Size = new System.Drawing.Size(278, 13);
            lblValidTo.TabIndex = 9;
            lblValidTo.Text = "validTo";
            // 
            // lblQuestion
            // 
            lblQuestion.Location = new System.Drawing.Point(8, 230);
            lblQuestion.Name = "lblQuestion";
            lblQuestion.Size = new System.Drawing.Size(360, 13);
            lblQuestion.TabIndex = 10;
            lblQuestion.Text = "Do you accept this certificate?";
            // 
            // btnYes
            // 
            btnYes.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btnYes.DialogResult = System.Windows.Forms.DialogResult.Yes;
            btnYes.Location = new System.Drawing.Point(188, 254);
            btnYes.Name = "btnYes";
            btnYes.Size = new System.Drawing.Size(87, 23);
            btnYes.TabIndex = 11;
            btnYes.Text = "Yes";
            btnYes.UseVisualStyleBackColor = true;
            // 
            // btnNo
            // 
            btnNo.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btnNo.DialogResult = System.Windows.Forms.DialogResult.No;
            btnNo.Location = new System.Drawing.Point(281, 254);
            btnNo.Name = "btnNo";
            btnNo.Size = new System.Drawing.Size(87, 23);
            btnNo.TabIndex = 12;
            btnNo.Text = "No";
            btnNo.UseVisualStyleBackColor = true;
            // 
            // btnClose
            // 
            btnClose.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btnClose.Location = new System.Drawing.Point(281, 254);
            btnClose.Name = "btnClose";
            btnClose.Size = new System.Drawing.Size(87, 23);
            btnClose.TabIndex = 13;
            btnClose.Text = "Close";
            btnClose.UseVisualStyleBackColor = true;
            btnClose.Visible = false;
            // 
            // DlgCertificateAcceptance
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = btnNo;
            this.ClientSize = new System.Drawing.Size(376, 286);
            this.Controls.Add(lblComments);
            this.Controls.Add(label1);
            this.Controls.Add(lblIssuer);
            this.Controls.Add(lblTrust);
            this.Controls.Add(label2);
            this.Controls.Add(lblServer);
            this.Controls.Add(label3);
            this.Controls.Add(lblPort);
            this.Controls.Add(label4);
            this.Controls.Add(lblValidTo);
            this.Controls.Add(lblQuestion);
            this.Controls.Add(btnYes);
            this.Controls.Add(btnNo);
            this.Controls.Add(btnClose);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DlgCertificateAcceptance";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Server Certificate";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label lblComments;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblIssuer;
        private System.Windows.Forms.Label lblTrust;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label lblServer;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label lblPort;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label lblValidTo;
        private System.Windows.Forms.Label lblQuestion;
        private System.Windows.Forms.Button btnYes;
        private System.Windows.Forms.Button btnNo;
        private System.Windows.Forms.Button btnClose;
    }
}
