/*
 * Checks the integrator's building blocks without any server. It covers the transaction-type rules
 * in Trans, track parsing and masking in Swipe, Hatzfana round trips, and parsing of the Config,
 * Communication and result documents. It also covers TransFields clean-up, MultiTrans totals, the
 * log file and reading CipEI.xml. Swipe keeps expMMYY and billingName from its last getAccount
 * call, so those asserts depend on the call just before them. The assembly attribute below runs
 * every test in the assembly one at a time, because tests change process-wide environment
 * variables and write files such as CipEI.xml and CIPEILog.txt.
 */
using System;
using System.IO;
using System.Xml;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace cyredex.Tests
{
	/// <summary>The first commit's rules, run through the classes the integrator joins.</summary>
	public class FoundationTests
	{
		private const string SWIPE = "%B4111111111111111^DOE/JOHN^2812101000000000?;4111111111111111=28121010000000000000?";

		/// <summary>
		/// Parses a snippet and returns its root element, the form the populate and setResult
		/// methods take.
		/// </summary>
		private static XmlElement element(string xml)
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml(xml);
			return doc.DocumentElement;
		}

		[Fact]
		public void TransRulesSeparateTheTransactionKinds()
		{
			// A Void counts as a gift transaction only with a reference starting with G.
			Assert.True(Trans.isGift("Void", "G1001"));
			Assert.False(Trans.isGift("Void", "C1001"));
			Assert.False(Trans.isGift("Void"));
			Assert.True(Trans.isDebit(Trans.CREDIT_DEBIT_SALE));
			Assert.False(Trans.isPureDebit(Trans.CREDIT_DEBIT_SALE));
			Assert.False(Trans.needsAccount(Trans.CREDIT_FORCE));
			Assert.True(Trans.needsAccount(Trans.CREDIT_SALE));
			Assert.False(Trans.needsApproval(null));
			// Fees may apply to a void but not to a debit sale.
			Assert.True(Trans.isFeeFeasible(Trans.VOID));
			Assert.False(Trans.isFeeFeasible(Trans.DEBIT_SALE));
			Assert.False(Trans.useSecureScreen(Trans.CREDIT_ADD_TIP));
			Assert.Equal("CloseBatch", Trans.getTransCaption("CloseBatch"));
			Assert.Equal("Credit/Debit Sale", Trans.getTransCaption(Trans.CREDIT_DEBIT_SALE));
			TransFields t = new TransFields();
			t.TransType = Trans.CREDIT_SALE;
			// A credit sale with UniqueTransRef set is one that needs the passphrase.
			t.UniqueTransRef = "123";
			Assert.True(Trans.isTransWithPassphrase(t));
		}

		[Fact]
		public void SwipeReadsBothTrackLayoutsAndMasks()
		{
			// The track's 2812 comes back as MMYY 1228, and DOE/JOHN becomes JOHN DOE.
			Assert.Equal("4111111111111111", Swipe.getAccount(SWIPE));
			Assert.Equal("1228", Swipe.expMMYY);
			Assert.Equal("JOHN DOE", Swipe.billingName);
			Assert.Equal("5454545454545454", Swipe.getAccount(";5454545454545454=27061010000000000000?"));
			Assert.Equal("0627", Swipe.expMMYY);
			// A track-2-only swipe resets billingName to empty instead of keeping the previous
			// name.
			Assert.Equal("", Swipe.billingName);
			// Characters before the ; sentinel are skipped, and a bare account number is returned
			// unchanged.
			Assert.Equal("5454545454545454", Swipe.getAccount("00000;5454545454545454=27061010000000000000?"));
			Assert.Equal("4111111111111111", Swipe.getAccount("4111111111111111"));
			// Masking keeps the first six and last four digits; maskAndTruncate keeps only the
			// last four.
			Assert.Equal("411111******1111", Swipe.maskAccount("4111111111111111"));
			Assert.Equal("***1111", Swipe.maskAndTruncate("4111111111111111"));
			Assert.Equal(40, Swipe.getHashedAccount(SWIPE).Length);
			// The hash depends only on the account number, so the full swipe and the bare number
			// give the same 40 characters.
			Assert.Equal(Swipe.getHashedAccount(SWIPE), Swipe.getHashedAccount("4111111111111111"));
		}

		[Fact]
		public void BadSwipesAreRefused()
		{
			// Refused: track 1 cut off after the expiry, track 2 without the = separator, and a
			// letter inside the account; each throws a plain Exception with Swipe.swipeError.
			Assert.Equal(Swipe.swipeError, Assert.Throws<Exception>(() => Swipe.getAccount("%B4111111111111111^DOE/JOHN^2812")).Message);
			Assert.Equal(Swipe.swipeError, Assert.Throws<Exception>(() => Swipe.getAccount(";4111111111111111?")).Message);
			Assert.Equal(Swipe.swipeError, Assert.Throws<Exception>(() => Swipe.getAccount(";41111X1111111111=2812?")).Message);
		}

		[Fact]
		public void HatzfanaReadsBackWhatItWroteAndRefusesADamagedCrc()
		{
			string hidden = Hatzfana.hatzfen("secret-pin");
			Assert.Equal("secret-pin", Hatzfana.iHatzfen(hidden));
			// The last character always changes: a trailing 0 becomes 1, anything else becomes 0;
			// iHatzfen then returns an empty string rather than throwing.
			string damaged = hidden.Substring(0, hidden.Length - 1) + (hidden.EndsWith("0") ? "1" : "0");
			Assert.Equal("", Hatzfana.iHatzfen(damaged));
		}

		[Fact]
		public void ConfigAndCommunicationFieldsPopulate()
		{
			EasyIntegrator ei = new EasyIntegrator();
			// The non-numeric ScreenNumber is read as 1 here, and UseFees accepts "yes".
			ei.configFields.populate(element("<Config Processor=\"MivoNo.net\" ScreenNumber=\"x\" UseFees=\"yes\" ButtonsColor=\"255\"/>"));
			Assert.True(ei.configFields.inCustomerMode());
			Assert.Equal(1, ei.configFields.ScreenNumber);
			Assert.True(ei.configFields.UseFees);
			Assert.False(ei.configFields.ProcessAfterSwipe);
			Assert.Equal(255, ei.configFields.buttonsColor);

			ei.communicationFields.populate(element("<Communication Port=\"abc\" InTestMode=\"1\" GiftServerPassword=\""
				+ Hatzfana.hatzfen("gift") + "\" GiftTestPrimaryURL=\"mivonotest.example\"/>"));
			// A non-numeric Port falls back to 9010, and the gift password is read back through
			// iHatzfen.
			Assert.Equal(9010, ei.communicationFields.Port);
			Assert.Equal("", ei.communicationFields.MachineNameIP);
			Assert.Equal("gift", ei.communicationFields.GiftServerPassword);
			Assert.Equal("www.mivonotest.example", ei.communicationFields.getGiftPrimaryURL());
			Assert.Equal("https://sandbox.mivono.example/soap/gate/B593160A", ei.communicationFields.getURL());
			Assert.EndsWith(" ****** TEST MODE ******", ei.communicationFields.mode());
			// Gift failover in test mode leaves no primary gift URL and puts a gift failover note
			// in mode(true).
			ei.communicationFields.giftFailOver = true;
			Assert.Equal("", ei.communicationFields.getGiftPrimaryURL());
			Assert.StartsWith(" [GIFT SYSTEM ON FAILOVER]", ei.communicationFields.mode(true));
			// Out of test mode with failover on, both the gift and the gateway URL move to their
			// secondary hosts.
			ei.communicationFields.InTestMode = false;
			ei.communicationFields.failOver = true;
			Assert.Equal("www.mivonogserver2.example", ei.communicationFields.getGiftPrimaryURL());
			Assert.Equal("https://secure2.mivono.example/soap/gate/B593160A", ei.communicationFields.getURL());
			Assert.Equal(" [SYSTEM ON FAILOVER]", ei.communicationFields.mode(false));
		}

		[Fact]
		public void ResultsFieldsReadServerAnswers()
		{
			EasyIntegrator ei = new EasyIntegrator();
			ResultsFields r = ei.resultsFields;
			// AVS code Y becomes its text, BATCH_ID and BATCH_NUMBER are joined as "7 - 8", and
			// the License child fills receiptFields.
			r.setResult(element("<Params ACCOUNT_DATA_TRUNCATED=\"***1111\" AMOUNT_TOTAL=\"12.50\" AVS_RESPONSE_CODE=\"Y\""
				+ " RESULT_STATUS=\"0\" RESULT_MESSAGE=\"APPROVED\" TRANSACTION_CODE=\"CreditSale\" APPROVAL_NUMBER=\"123456\""
				+ " BATCH_ID=\"7\" BATCH_NUMBER=\"8\"><License LicenseName=\"Store 1\" UseTips=\"1\"/></Params>"));
			Assert.True(r.ResultStatus);
			Assert.Equal("Match of Address and 5-Digit ZIP Code", r.AVSResponseText);
			Assert.Equal("7 - 8", r.BatchNumber);
			Assert.Equal(Trans.CREDIT_SALE, r.TransactionType);
			Assert.Equal("Store 1", r.receiptFields.LicenseName);
			Assert.True(r.receiptFields.UseTips);
			// This status 1 result with a C011 message is still read as a success.
			r.setResult(element("<Params RESULT_STATUS=\"1\" RESULT_MESSAGE=\"C011 check voided\"/>"));
			Assert.True(r.ResultStatus);

			// getResult reads the Result attribute; on 0 the message becomes Invalid ServerID.
			Assert.True(r.getResult(element("<Document Result=\"1\"/>")));
			Assert.False(r.getResult(element("<Document Result=\"0\"/>")));
			Assert.Equal("Invalid ServerID", r.ResultMessage);

			ei.transFields.AccountData = "6000000000000001";
			// A gift row is reported as G plus its giftcardtransaction number with the balance,
			// and the card type as GC.
			r.populateGiftResults(Trans.GIFT_REDEEM, "<response><row><balance>30.00</balance><giftcardtransaction>55</giftcardtransaction>"
				+ "<action>7</action><cardnumber>6000000000000001</cardnumber><batch>3</batch><request>20.00</request></row></response>");
			Assert.True(r.ResultStatus);
			Assert.Equal("G55. Current Balance: $30.00", r.ResultMessage);
			Assert.Equal(Trans.GIFT_REDEEM, r.TransactionType);
			Assert.Equal("GC", r.AccountCardType);
			// With an error element the status is false and the error text becomes the message,
			// yet the balance is still taken from the row.
			r.populateGiftResults(Trans.GIFT_REDEEM, "<response><error><errormsg>Insufficient funds</errormsg></error>"
				+ "<row><balance>30.00</balance></row></response>");
			Assert.False(r.ResultStatus);
			Assert.Equal("Insufficient funds", r.ResultMessage);
			Assert.Equal(30.0, r.AmountBalance);
		}

		[Fact]
		public void TransFieldsValidateAndClearSensitiveData()
		{
			TransFields t = new TransFields();
			// AccountData is trimmed and upper-cased, the slash leaves the expiry, the
			// 13-character reference becomes 0000012345, and a null CVV becomes empty.
			t.AccountData = " b4111 ";
			t.AccountExpirationDate = "12/28";
			t.TransactionReference = "INV0000012345";
			t.CVVNumber = null;
			t.validateStrings();
			Assert.Equal("B4111", t.AccountData);
			Assert.Equal("1228", t.AccountExpirationDate);
			Assert.Equal("0000012345", t.TransactionReference);
			Assert.Equal("", t.CVVNumber);
			t.AmountTotal = 5;
			// clearSensitiveFields empties the account but keeps the reference and the amount;
			// Clear then resets ACHType as well.
			t.clearSensitiveFields();
			Assert.Equal("", t.AccountData);
			Assert.Equal("0000012345", t.TransactionReference);
			Assert.Equal(5, t.AmountTotal);
			t.ACHType = "Savings";
			t.Clear();
			Assert.Equal("", t.ACHType);
		}

		[Fact]
		public void MultiTransSumsPortsAndResults()
		{
			EasyIntegrator ei = new EasyIntegrator();
			MultiTrans m = ei.multiTrans;
			// Amount sums all entries, 10 + 5 + 20 = 35, while TransactionCount counts the two
			// ports.
			m.AddTransaction("9010", 10);
			m.AddTransaction("9010", 5);
			m.AddTransaction("9011", 20);
			Assert.Equal(35, m.Amount);
			Assert.Equal(2, m.TransactionCount);
			// A timeout on port 9011 counts its 20 as processed but not approved and shows as
			// Declined: Timeout; a second result for the same port throws ArgumentException.
			m.setResultsTimeout("9011", 20);
			Assert.Equal(20, m.AmountProcessed);
			Assert.Equal(0, m.AmountApproved);
			Assert.Contains("Declined: Timeout", m.showResults());
			Assert.Throws<ArgumentException>(() => m.setResultsTimeout("9011", 20));
		}

		[Fact]
		public void LogWritesOnlyWhenActiveAndRollsOver()
		{
			using (new TempFolder())
			{
				Log log = new Log();
				// Nothing is written while the log is inactive.
				log.log("off");
				Assert.False(File.Exists("Log\\CipEI.log"));
				// Activation with a date two days old leaves the log off; a CIPEILog.txt holding
				// the current time turns it on through lookForFile.
				log.activate(true, DateTime.Now.AddDays(-2));
				Assert.False(log.isActive);
				File.WriteAllText("CIPEILog.txt", DateTime.Now.ToString("s"));
				log.lookForFile();
				Assert.True(log.isActive);
				// 6002 lines, 0 to 6001, make CipEI1.log appear, while the last line is in
				// CipEI.log.
				for (int i = 0; i <= 6001; i++)
					log.log("line " + i);
				Assert.True(File.Exists("Log\\CipEI1.log"));
				Assert.Contains("line 6001", File.ReadAllText("Log\\CipEI.log"));
			}
		}

		[Fact]
		public void IntegratorReadsItsSettingsFile()
		{
			using (new TempFolder())
			{
				// Without CipEI.xml the integrator runs in standard mode with screen 0.
				Assert.True(EasyIntegrator.inStandardMode());
				Assert.Equal(0, new EasyIntegrator().configFields.ScreenNumber);
				File.WriteAllText("CipEI.xml", "<CipEI><Config Processor=\"MivoNo Server\" ScreenNumber=\"1\" ProcessAfterSwipe=\"1\"/>"
					+ "<Communication MachineNameIP=\"localhost\" Port=\"9123\" ServerID=\"S1\"/>"
					+ "<Devices CardReader=\"Magtek\"><Ingenico6550 Signature=\"true\"/></Devices></CipEI>");
				// A new integrator made after the file is written picks up its Config,
				// Communication and Devices values.
				EasyIntegrator ei = new EasyIntegrator();
				Assert.False(EasyIntegrator.inStandardMode());
				Assert.Equal(1, ei.configFields.ScreenNumber);
				Assert.Equal(9123, ei.communicationFields.Port);
				Assert.Equal("S1", ei.communicationFields.ServerID);
				Assert.Equal("Magtek", ei.devices.CardReader);
				// There is no PinPad element, so pinPad stays null.
				Assert.Null(ei.pinPad);
				Assert.DoesNotContain("BETA", ei.communicationFields.mode());
			}
		}
	}
}
