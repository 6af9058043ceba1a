/*
 * Pins the server's TLS certificate for this client. The SSL validation callback first checks the
 * certificate's validity dates and issuer common name. It then hands the certificate to
 * checkCertificate, which compares it with a copy held in memory or with a .der file named from
 * the encrypted ServerID. An unknown or different certificate is accepted only after the user
 * agrees in a dialog, and never while BlockCertificateAcceptance is set. Register sends a Register
 * command and deletes the stored file when registration fails.
 */
using System;
using System.Windows.Forms;

using System.IO;

using System.Net.Sockets;

using System.Xml;

using SBX509;
using SBTypes;
using SBX509Types;

namespace cyredex {
	public sealed class CertificateFields {
		private EasyIntegrator easyIntegrator = null;

		/// <summary>
		/// Suffix of the pinned-certificate file whose base name is AES.Encrypt of the ServerID;
		/// Register and checkCertificate build the same name.
		/// </summary>
		private String CERT_EXTENSION = ".der";

		/// <summary>
		/// Set by checkCertificate before it calls checkFileCertificate, which reads this path, so
		/// that call order is required.
		/// </summary>
		private String certificateFileName = "";

		/// <summary>
		/// When true, every case that would ask the user rejects the certificate instead.
		/// </summary>
		public bool BlockCertificateAcceptance = false;

		public bool CertificateInMemory = false;
		private byte[] serverCertificate = null;
		/// <summary>
		/// checkCertificate only tests this for being above zero; at zero with CertificateInMemory
		/// set, the memory branch rejects every certificate.
		/// </summary>
		private int certificateLength = 0;

		internal CertificateFields(EasyIntegrator easyIntegrator) {
			this.easyIntegrator = easyIntegrator;
		}

		/// <summary>
		/// In customer mode nothing is stored and the memory flag is cleared, so validation falls
		/// back to the file. Here certificateLength takes the hex string's character count.
		/// </summary>
		public void SetServerCertificateAsHex(String hex) {
			try {
				if (easyIntegrator.configFields.inCustomerMode()) {
					CertificateInMemory = false;
					return;
				}
				serverCertificate = Hatzfana.fromHex(hex);
				certificateLength = hex.Length;
				CertificateInMemory = true;
			}
			catch (Exception e) {
				CIPUtils.showException(e);
			}
		}

		/// <summary>
		/// Clears only the flag; the stored bytes remain, so GetServerCertificateAsHex still
		/// returns them.
		/// </summary>
		public void ClearServerCertificate() {
			CertificateInMemory = false;
		}
		/// <summary>
		/// Returns "0" in customer mode, and "" after showing an error when no bytes were ever
		/// stored.
		/// </summary>
		public String GetServerCertificateAsHex() {
			try {
				if (easyIntegrator.configFields.inCustomerMode())
					return "0";
				if (serverCertificate == null)
					throw new Exception("No certificate found.");
				return Hatzfana.toHex(serverCertificate);
			}
			catch (Exception e) {
				CIPUtils.showException(e);
				return "";
			}
		}

		/// <summary>
		/// Builds &lt;Document Command="Register" ServerID=...&gt;&lt;Params
		/// ServerID=.../&gt;&lt;/Document&gt;, sends it through getRequest, and lets
		/// resultsFields.getResult decide success. In customer mode it only tests the account.
		/// </summary>
		public bool Register() {
			try {
				if (easyIntegrator.configFields.inCustomerMode()) {
					easyIntegrator.resultsFields.ResultStatus = easyIntegrator.customer.TestAccount(true);
					return easyIntegrator.resultsFields.ResultStatus;
				}
				easyIntegrator.docRequest = new XmlDocument();
				XmlElement cmd = easyIntegrator.docRequest.CreateElement("", "Document", "");
				cmd.SetAttribute("Command", "", "Register");
				cmd.SetAttribute("ServerID", "", easyIntegrator.communicationFields.ServerID);
				easyIntegrator.docRequest.AppendChild(cmd);
				XmlElement fld = easyIntegrator.docRequest.CreateElement("", "Params", "");
				fld.SetAttribute("ServerID", easyIntegrator.communicationFields.ServerID);
				cmd.AppendChild(fld);
				fld.SetAttribute("ServerID", easyIntegrator.communicationFields.ServerID);

				String str = easyIntegrator.getRequest(true);
				XmlDocument xmlResponseDoc = new XmlDocument();
				xmlResponseDoc.LoadXml(str);
				bool bRet = easyIntegrator.resultsFields.getResult(xmlResponseDoc.DocumentElement);
				// A failed registration removes the pinned file, so the next connection asks the
				// user to accept a certificate again; delete errors are ignored.
				if (!bRet) {
					try {
						File.Delete(AES.Encrypt(easyIntegrator.communicationFields.ServerID) +
							CERT_EXTENSION);
					}
					catch (Exception) {

					}
				}
				return bRet;
			}
			catch (Exception e) {
				easyIntegrator.resultsFields.ResultStatus = false;
				easyIntegrator.resultsFields.ResultMessage = e.Message;
				EasyIntegrator.log.log(e.Message);
				return false;
			}
		}




		internal bool checkCertificate(SBX509.TElX509Certificate certificate, String issuer) {
			String sComments;
			if (CertificateInMemory) {
				if (certificateLength > 0) {
					byte[] bData;
					certificate.SaveToBuffer(out bData);

					// Compares the DER bytes of the presented certificate with the stored copy.
					if (!CIPUtils.compareArray(bData, serverCertificate)) { // different certificate
						if (BlockCertificateAcceptance)
							return false;
						DialogResult result = MessageBox.Show("Invalid certificate. Override yours?",
							"Select", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
						// Yes replaces the in-memory copy with the presented certificate, and
						// SaveToBuffer's result becomes the verdict.
						if (result == DialogResult.Yes)
							return certificate.SaveToBuffer(out serverCertificate);
						else
							return false;
					}
					else {
						return true;
					}
				}
				else
					return false;
			}
			else {
				certificateFileName = AES.Encrypt(easyIntegrator.communicationFields.ServerID) + CERT_EXTENSION;
				bool fileExists = new FileInfo(certificateFileName).Exists;
				if (fileExists) {
					if (!checkFileCertificate(certificate)) {
						if (!BlockCertificateAcceptance) {
							DialogResult result = MessageBox.Show("Invalid certificate. Override yours?",
								"Select", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
							// Yes deletes the old file and sets fileExists false, so the code
							// falls through to the acceptance dialog below before the new
							// certificate is kept.
							if (result == DialogResult.Yes) {
								sComments = "The " + CIPUtils.BRANDING + " Server has presented the following\nReplacement security certificate.";
								File.Delete(certificateFileName);
								fileExists = false;
							}
							else
								return false;
						}
						else
							return false;
					}
					else {
						certificate.SaveToBuffer(out serverCertificate); // certificate accepted
						return true;
					}
				}
				if (!fileExists) {
					if (BlockCertificateAcceptance)
						return false;
					DlgCertificateAcceptance dialog = new DlgCertificateAcceptance();
					CIPUtils.setColors(dialog, easyIntegrator);
					sComments = "The " + CIPUtils.BRANDING + " has presented the following\nsecurity certificate.";
					dialog.setComponents(false, issuer, sComments,
						false, easyIntegrator.communicationFields.MachineNameIP, easyIntegrator.communicationFields.Port,
						certificate.ValidTo);
					if (dialog.ShowDialog() == DialogResult.Yes) {
						try {
							certificate.SaveToBuffer(out serverCertificate);
							certificateLength = serverCertificate.Length;
							CertificateInMemory = certificateLength > 0;
							// FileMode.CreateNew throws if the file already exists; save errors
							// are swallowed, so the certificate is still accepted for this
							// session.
							FileStream file = new FileStream(certificateFileName, FileMode.CreateNew);
							certificate.SaveToStream(file);
							file.Close();
						}
						catch (Exception) {
						}

						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// With several failures the later check's message wins: a wrong common name beats expiry,
		/// and expiry beats not-yet-valid. An invalid certificate is always rejected after the
		/// dialog, whatever the user clicks.
		/// </summary>
		internal void sslClientCertificateValidate(object sender, SBX509.TElX509Certificate certificate, ref bool validate) {

			bool issuerPresent = false;
			bool certificateValid = true;
			String sComments = "The  " + CIPUtils.BRANDING + " Server has presented the following\nsecurity certificate.";

			if (certificate.ValidFrom > DateTime.Now) {
				sComments = "The  " + CIPUtils.BRANDING + " Server has presented a security certificate that "
					+ "CANNOT be trusted. The ceritifcate is NOT valid yet!";
				certificateValid = false;
			}
			if (certificate.ValidTo < DateTime.Now) {
				sComments = "The  " + CIPUtils.BRANDING + " Server has presented a security certificate that "
					+ "CANNOT be trusted. The ceritifcate has EXPIRED!";
				certificateValid = false;
			}
			// The issuer common name must equal this exact string.
			if (!"MivoNo Server".Equals(certificate.IssuerName.CommonName)) {
				sComments = "The  " + CIPUtils.BRANDING + " Server has presented a security certificate that "
					+ "CANNOT be trusted. The Common Name is NOT valid!";
				certificateValid = false;

			}
			// Builds the issuer text shown in the dialog, such as "CN=A|OU=B|O=C|L=D|S=E|C=F"; an
			// empty field stays as an empty value after its "=".
			String sIssuer = "CN=" + certificate.IssuerName.CommonName + "|";
			sIssuer += "OU=" + certificate.IssuerName.OrganizationUnit + "|";
			sIssuer += "O=" + certificate.IssuerName.Organization + "|";
			sIssuer += "L=" + certificate.IssuerName.Locality + "|";
			sIssuer += "S=" + certificate.IssuerName.StateOrProvince + "|";
			sIssuer += "C=" + certificate.IssuerName.Country;
			if (!certificateValid) {
				DlgCertificateAcceptance dialog = new DlgCertificateAcceptance();
				CIPUtils.setColors(dialog, easyIntegrator);
				dialog.setComponents(issuerPresent, sIssuer, sComments,
					!certificateValid, easyIntegrator.communicationFields.MachineNameIP, easyIntegrator.communicationFields.Port,
					certificate.ValidTo);
				dialog.ShowDialog();
				validate = false;
			}
			else {

				validate = checkCertificate(certificate, sIssuer);
				// "0" means accepted and "1" rejected; the invalid-certificate path above leaves
				// Result unchanged.
				easyIntegrator.resultsFields.Result = validate ? "0" : "1";
			}


		}
		internal bool checkFileCertificate(SBX509.TElX509Certificate cert) {
			FileStream file = null;
			byte[] certData;
			cert.SaveToBuffer(out certData);
			byte[] bytes;
			try {

				// In the else branch, FileMode.Open on a missing file throws, so the catch returns
				// false.
				if (File.Exists(certificateFileName))
					file = new FileStream(certificateFileName, FileMode.Open, FileAccess.Read);
				else
					file = new FileStream(certificateFileName, FileMode.Open, FileAccess.ReadWrite);

				int length = (int)file.Length;
				// A size mismatch rejects the certificate before any bytes are read.
				if (length != certData.Length) {
					file.Close();
					return false;
				}

				bytes = new byte[length];
				file.Read(bytes, 0, length);
				file.Close();
			}
			catch (Exception) {
				return false;
			}
			return CIPUtils.compareArray(bytes, certData);
		}

		/// <summary>
		/// Unlike SetServerCertificateAsHex, this sets the copy even in customer mode, and
		/// certificateLength is a byte count; null data throws.
		/// </summary>
		internal void SetServerCertificate(byte[] data) {
			serverCertificate = data;
			certificateLength = data.Length;
			CertificateInMemory = true;
		}
	}
}
