using System;
using System.Collections;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace cyredex
{
	/// <summary>
	/// The integrator a point-of-sale program creates: it holds the transaction, results and
	/// settings, runs card, check and gift transactions through the local transaction server or the
	/// gateway, and drives the devices named in the settings file.
	/// </summary>
	public sealed class EasyIntegrator
	{
		internal static readonly String SETTINGS_FILE = "CipEI.xml";

		internal static Log log = new Log();
		internal static DlgCardEntry cipScreen = null;

		public TransFields transFields;
		public ResultsFields resultsFields;
		public ResultsFields resultsFeeFields;
		public ConfigFields configFields;
		public CommunicationFields communicationFields;
		public CloseBatchFields closeBatchFields;
		public CertificateFields certificateFields;
		public Customer customer;
		public MultiTrans multiTrans;

		internal Devices devices;
		internal Pinpad pinPad = null;
		internal Ingenico6550 terminal = null;
		internal XmlDocument docRequest;
		internal XmlElement xmlParams;
		internal XmlElement xmlFeeParams;

		public EasyIntegrator()
		{
			transFields = new TransFields();
			resultsFields = new ResultsFields(this);
			resultsFeeFields = new ResultsFields(this);
			configFields = new ConfigFields(this);
			communicationFields = new CommunicationFields(this);
			closeBatchFields = new CloseBatchFields();
			certificateFields = new CertificateFields(this);
			customer = new Customer(this);
			multiTrans = new MultiTrans(this);
			devices = new Devices(null);
			if (File.Exists(SETTINGS_FILE))
			{
				XmlDocument settings = new XmlDocument();
				settings.Load(SETTINGS_FILE);
				XmlElement root = settings.DocumentElement;
				if (root["Config"] != null)
					configFields.populate(root["Config"]);
				if (root["Communication"] != null)
					communicationFields.populate(root["Communication"]);
				devices = new Devices(root["Devices"]);
				if (devices.pinPad != null)
					pinPad = new VeriFone(devices.pinPad);
			}
			// Customer's calls (Register's TestAccount, UpdateCustomer...) need the gateway's tokens and URL.
			if (configFields.inCustomerMode())
				customer.setConnectionParams(communicationFields);
			log.activate(configFields.LogActive, configFields.LogDate);
			log.lookForFile();
		}

		#region Version
		public static String Version
		{
			get { return GetVersion(true); }
		}

		/// <summary>The four-part version, or its first three parts when full is false.</summary>
		public static String GetVersion(bool full)
		{
			String v = VersionNumber();
			return full ? v : v.Substring(0, v.LastIndexOf('.'));
		}

		public static String VersionNumber()
		{
			return typeof(EasyIntegrator).Assembly.GetName().Version.ToString();
		}

		/// <summary>Without a settings file the integrator runs without its own screens.</summary>
		internal static bool inStandardMode()
		{
			return !File.Exists(SETTINGS_FILE);
		}
		#endregion

		#region Transactions
		public bool CreditSale()
		{
			return transaction(Trans.CREDIT_SALE);
		}

		public bool CreditAuth()
		{
			return transaction(Trans.CREDIT_AUTH);
		}

		public bool IsApproved()
		{
			return resultsFields.ResultStatus;
		}

		/// <summary>
		/// Runs any type named in Trans: on the card-entry screen when one is configured and the
		/// type uses it (Trans.useSecureScreen, never CloseBatch), split over ports when multiTrans
		/// holds transactions, else at once.
		/// </summary>
		public bool transaction(String transType)
		{
			resultsFields.Clear();
			resultsFeeFields.Clear();
			transFields.TransType = transType;
			configFields.logIt(log);
			transFields.logIt(log);
			try
			{
				if (configFields.UseFees && !Trans.isFeeFeasible(transType))
					throw new Exception(Errors.Invalid_transaction_type_for_fee_based_license);
				if (configFields.inCustomerMode())
				{
					customer.setConnectionParams(communicationFields);
					communicationFields.logIt(log, true);
				}
				else
					communicationFields.logIt(log, false);
				if (configFields.inCustomerMode() && transType.Equals(Trans.CLOSE_BATCH))
					resultsFields.ResultStatus = customer.getBatchStatus(this);
				else if (configFields.inCustomerMode() && !CIPUtils.isBlankOrZero(customer.CustomerRef))
					customer.runCustomerTransaction(transType, this);
				else if (configFields.ScreenNumber > 0 && Trans.useSecureScreen(transType) && !transType.Equals(Trans.CLOSE_BATCH))
				{
					using (DlgCardEntry screen = new DlgCardEntry(this))
						screen.ShowDialog();
				}
				else if (multiTrans.TransactionCount > 0)
					runMultiTrans();
				else
					process();
			}
			catch (Exception e)
			{
				resultsFields.ResultStatus = false;
				resultsFields.ResultMessage = e.Message;
				log.log(e.Message);
			}
			finally
			{
				transFields.clearSensitiveFields();
			}
			resultsFields.logIt(log, "");
			resultsFeeFields.logIt(log, "Fees");
			return resultsFields.ResultStatus;
		}

		/// <summary>Trims and cuts transFields' strings before anything is sent; the server judges the rest.</summary>
		private void validate()
		{
			transFields.validateStrings();
		}

		/// <summary>Sends the transaction in transFields and reads the answer into the results.</summary>
		internal bool process()
		{
			validate();
			send();
			return resultsFields.ResultStatus;
		}

		private void send()
		{
			String transType = transFields.TransType;
			buildRequest(transType);
			if (!configFields.inCustomerMode())
			{
				readAnswer(getRequest(false));
				return;
			}
			String answer = customer.runTransaction(docRequest);
			if (Trans.isGift(transType, transFields.UniqueTransRef))
			{
				if (!CIPUtils.isBlank(answer))
					resultsFields.populateGiftResults(transType, answer);
			}
			else if (answer.StartsWith("<"))
			{
				XmlDocument doc = new XmlDocument();
				doc.LoadXml(answer);
				xmlParams = CIPUtils.getElement(doc.DocumentElement, "Params");
			}
		}

		/// <summary>Builds docRequest: a Document with the command and a Params child.</summary>
		private void buildRequest(String command)
		{
			docRequest = new XmlDocument();
			XmlElement cmd = docRequest.CreateElement("Document");
			cmd.SetAttribute("Command", command);
			cmd.SetAttribute("ServerID", communicationFields.ServerID);
			docRequest.AppendChild(cmd);
			XmlElement p = docRequest.CreateElement("Params");
			cmd.AppendChild(p);
			p.SetAttribute("TransactionType", transFields.TransType);
			p.SetAttribute("UniqueTransRef", transFields.UniqueTransRef);
			p.SetAttribute(Fields.ACCOUNT_DATA, transFields.AccountData);
			p.SetAttribute(Fields.AMOUNT_TOTAL, CIPUtils.formatAsAmount(transFields.AmountTotal));
			p.SetAttribute(Fields.AMOUNT_TIP, CIPUtils.formatAsAmount(transFields.AmountTip));
			p.SetAttribute(Fields.AMOUNT_FEE, CIPUtils.formatAsAmount(transFields.AmountFee));
			p.SetAttribute(Fields.AMOUNT_PREVIOUSLY_APPROVED, CIPUtils.formatAsAmount(transFields.AmountPreviouslyApproved));
			p.SetAttribute(Fields.AMOUNT_CASH_BACK, CIPUtils.formatAsAmount(transFields.CashBack));
			p.SetAttribute(Fields.ACCOUNT_EXP_DATE, transFields.AccountExpirationDate);
			p.SetAttribute(Fields.APPROVAL_NUMBER, transFields.ApprovalNumber);
			p.SetAttribute(Fields.BILLING_STREET_ADDRESS, transFields.BillingStreetAddress);
			p.SetAttribute(Fields.BILLING_ZIP, transFields.BillingZip);
			p.SetAttribute(Fields.BILLING_NAME, transFields.BillingName);
			p.SetAttribute(Fields.CASHIER, transFields.Cashier);
			p.SetAttribute(Fields.LEVEL2_CUSTOMER_CODE, transFields.Level2CustomerCode);
			p.SetAttribute(Fields.LEVEL2_ORDER_NUMBER, transFields.Level2OrderNumber);
			p.SetAttribute(Fields.LEVEL2_AMOUNT_TAX, CIPUtils.formatAsAmount(transFields.Level2Tax));
			p.SetAttribute(Fields.CVV_NUMBER, transFields.CVVNumber);
			p.SetAttribute(Fields.ROUTING, transFields.Routing);
			p.SetAttribute(Fields.PHONE, transFields.Phone);
			p.SetAttribute(Fields.ACH_TYPE, transFields.ACHType);
			p.SetAttribute(Fields.ACH_FORMAT, transFields.ACHFormat);
			p.SetAttribute(Fields.DRIVERS_LICENSE, transFields.DriversLicense);
			p.SetAttribute(Fields.DRIVERS_LICENSE_STATE, transFields.DriversLicenseState);
			p.SetAttribute(Fields.CHECK_NUMBER, transFields.CheckNumber);
			p.SetAttribute(Fields.SERVER_ID, communicationFields.ServerID);
			p.SetAttribute(Fields.TRANSACTION_REFERENCE, transFields.TransactionReference);
			p.SetAttribute(Fields.CLIENT_SOURCE, ".Net " + GetVersion(true));
			p.SetAttribute("PinpadBlock", transFields.PinpadBlock);
			p.SetAttribute("SMID", transFields.SMID);
			p.SetAttribute("UseFees", configFields.UseFees ? "1" : "0");
		}

		/// <summary>Reads a transaction answer: its Params into resultsFields, its Fees into resultsFeeFields.</summary>
		private void readAnswer(String answer)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(answer);
			xmlParams = CIPUtils.getElement(doc.DocumentElement, "Params");
			xmlFeeParams = CIPUtils.getElement(CIPUtils.getElement(doc.DocumentElement, "Fees"), "Params");
			resultsFields.setResult(xmlParams);
			resultsFeeFields.setResult(xmlFeeParams);
		}

		/// <summary>
		/// Runs the transaction once per port of multiTrans with that port's amount; a port that
		/// does not answer in time is recorded as a timeout. Approved only when every port approved.
		/// </summary>
		private void runMultiTrans()
		{
			validate();
			int port = communicationFields.Port;
			double amount = transFields.AmountTotal;
			bool approved = true;
			try
			{
				foreach (String p in new ArrayList(multiTrans.transList.Keys))
				{
					communicationFields.Port = CIPUtils.parseInt(p, port);
					transFields.AmountTotal = (double)multiTrans.transList[p];
					resultsFields.Clear();
					resultsFeeFields.Clear();
					try
					{
						send();
						multiTrans.setResults(p, this);
					}
					catch (Exception e)
					{
						log.log("Port " + p + ": " + e.Message);
						multiTrans.setResultsTimeout(p, transFields.AmountTotal);
					}
					approved &= multiTrans.GetResults(p).ResultStatus;
				}
			}
			finally
			{
				communicationFields.Port = port;
				transFields.AmountTotal = amount;
			}
			resultsFields.ResultStatus = approved;
			resultsFields.ResultMessage = multiTrans.showResults();
			if (configFields.DisplayResultScreen)
				CIPUtils.showMyMessage(resultsFields.ResultMessage);
		}

		/// <summary>Asks the server at that port for the credit and debit fee of an amount.</summary>
		internal void getFee(String port, double amount, ref double creditFee, ref double debitFee)
		{
			int savedPort = communicationFields.Port;
			double savedAmount = transFields.AmountTotal;
			try
			{
				communicationFields.Port = CIPUtils.parseInt(port, savedPort);
				transFields.AmountTotal = amount;
				buildRequest("GetFee");
				XmlDocument doc = new XmlDocument();
				doc.LoadXml(getRequest(false));
				XmlElement p = CIPUtils.getElement(doc.DocumentElement, "Params");
				creditFee = CIPUtils.getDoubleField(p, "AMOUNT_CREDIT_FEE");
				debitFee = CIPUtils.getDoubleField(p, "AMOUNT_DEBIT_FEE");
			}
			finally
			{
				communicationFields.Port = savedPort;
				transFields.AmountTotal = savedAmount;
			}
		}

		/// <summary>Hands a gateway report on to the customer account.</summary>
		public String Report(String ReportName, String Format, String FromDate, String ToDate)
		{
			customer.setConnectionParams(communicationFields);
			return customer.Report(ReportName, Format, FromDate, ToDate);
		}
		#endregion

		#region Local transaction server
		/// <summary>
		/// Sends docRequest to the transaction server at MachineNameIP:Port over TLS, the server
		/// certificate checked by certificateFields, and returns the answer's XML text. register is
		/// true for the Register command, whose answer is a bare Document; a transaction's answer
		/// (register false) must hold Params. Waits at most TimeToWait.
		/// </summary>
		internal String getRequest(bool register)
		{
			using (TcpClient client = new TcpClient())
			{
				IAsyncResult connecting = client.BeginConnect(communicationFields.MachineNameIP, communicationFields.Port, null, null);
				if (!connecting.AsyncWaitHandle.WaitOne(communicationFields.TimeToWait))
					throw new TimeoutException("Server not responding.");
				client.EndConnect(connecting);
				client.ReceiveTimeout = client.SendTimeout = communicationFields.TimeToWait;
				using (SslStream ssl = new SslStream(client.GetStream(), false, validateServerCertificate))
				{
					ssl.AuthenticateAsClient(communicationFields.MachineNameIP);
					byte[] request = Encoding.UTF8.GetBytes(docRequest.OuterXml + "\0");
					ssl.Write(request);
					ssl.Flush();
					MemoryStream answer = new MemoryStream();
					byte[] buffer = new byte[4096];
					int read;
					while ((read = ssl.Read(buffer, 0, buffer.Length)) > 0)
					{
						answer.Write(buffer, 0, read);
						if (buffer[read - 1] == 0)
							break;
					}
					String s = Encoding.UTF8.GetString(answer.ToArray()).TrimEnd('\0');
					if (!register && s.IndexOf("<Params") < 0)
						throw new Exception("Invalid answer from the server.");
					return s;
				}
			}
		}

		private bool validateServerCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
		{
			bool validate = false;
			certificateFields.sslClientCertificateValidate(this, new SBX509.TElX509Certificate(certificate), ref validate);
			return validate;
		}
		#endregion

		#region Swipes and signatures
		/// <summary>Fills the masked account and, from track 1, the billing name of a swipe.</summary>
		internal void processSwipe(String accountData)
		{
			resultsFields.MaskedAccount = Swipe.maskAccount(Swipe.getAccount(accountData));
			if (!CIPUtils.isBlank(Swipe.billingName))
				resultsFields.BillingName = Swipe.billingName;
		}

		/// <summary>
		/// Fills the card-entry fields from a track and keeps the track as the account data.
		/// </summary>
		internal void parseSwipe(String track, TextBox name, TextBox account, Label cardType, TextBox expDate)
		{
			Swipe.normalize(ref track);
			String acct = Swipe.getAccount(track);
			transFields.AccountData = track;
			setText(account, Swipe.maskAccount(acct));
			setText(expDate, Swipe.expMMYY);
			setText(name, Swipe.billingName);
			setText(cardType, CIPUtils.getCardName(CIPUtils.customerCardType(CIPUtils.getNonXmlCardType(acct))));
		}

		private static void setText(Control control, String text)
		{
			if (control.InvokeRequired)
				control.Invoke(new Action<Control, String>(setText), control, text);
			else
				control.Text = text;
		}

		/// <summary>A fresh signature capture on the terminal into resultsFields.Signature.</summary>
		internal void getSignature(String approval)
		{
			String signature = "";
			terminal.requestSignature();
			terminal.retrieveSignature(ref signature, approval);
			resultsFields.Signature = signature;
		}
		#endregion
	}
}
