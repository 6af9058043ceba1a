/*
 * Drives EasyIntegrator against localserver.py processes that the LocalServers fixture starts once
 * for the test class. Ports 19010 and 19011 carry the licenses Store1 and Store2, 19012 never
 * answers, and 19020 presents a certificate from another issuer. Each test writes its
 * configuration into a TempFolder through settings() and answers the certificate, selection,
 * card-entry and result dialogs through DialogDriver as a user would. The tests cover a sale and
 * its void by reference, registration and the stored certificate, timeouts, fees, and sales split
 * across ports.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace cyredex.Tests
{
	/// <summary>The local transaction servers the tests talk to: two licensed ports, a silent one and a foreign issuer.</summary>
	public sealed class LocalServers : IDisposable
	{
		/// <summary>
		/// xUnit creates an IClassFixture once per test class and disposes it after the last test,
		/// so both processes serve every test here; "--fee 2" is the fee the fee test expects.
		/// </summary>
		private readonly StandIn server = new StandIn("stubs/localserver/localserver.py",
			"--port 19010:Store1 --port 19011:Store2 --silent-port 19012 --server-id S1 --fee 2");
		private readonly StandIn foreign = new StandIn("stubs/localserver/localserver.py",
			"--port 19020 --server-id S1 --issuer Stranger");

		public void Dispose()
		{
			server.Dispose();
			foreign.Dispose();
		}
	}

	public class LocalServerTests : IClassFixture<LocalServers>
	{
		/// <summary>
		/// extra is pasted into the Config element as raw attributes, e.g. settings(19010,
		/// "UseFees=\"1\"") adds UseFees to Config. ServerID S1 matches the servers' --server-id,
		/// and the timeout test expects a silent port to take at least 2.5 seconds.
		/// </summary>
		internal static string settings(int port, string extra = "")
		{
			return "<CipEI><Config Processor=\"MivoNo Server\" ScreenNumber=\"0\" " + extra + "/>"
				+ "<Communication MachineNameIP=\"localhost\" Port=\"" + port + "\" ServerID=\"S1\" TimeToWait=\"3000\"/></CipEI>";
		}

		/// <summary>Accepts the server certificate as the user would, by the dialog's Yes.</summary>
		internal static DialogDriver acceptCertificate()
		{
			return new DialogDriver(f => f is DlgCertificateAcceptance && DialogDriver.click(f, "Yes"));
		}

		/// <summary>
		/// Fills the account, expiry and total, then runs the named transaction type and returns
		/// whether it was approved.
		/// </summary>
		private static bool sale(EasyIntegrator ei, string type, string account, string exp, double amount)
		{
			ei.transFields.AccountData = account;
			ei.transFields.AccountExpirationDate = exp;
			ei.transFields.AmountTotal = amount;
			return ei.transaction(type);
		}

		[Fact]
		public void SaleIsApprovedAndVoidedByItsReference()
		{
			using (new TempFolder(settings(19010)))
			using (acceptCertificate())
			{
				EasyIntegrator ei = new EasyIntegrator();
				ei.transFields.AccountData = "4111111111111111";
				ei.transFields.AccountExpirationDate = "1228";
				ei.transFields.AmountTotal = 12.50;
				Assert.True(ei.CreditSale());
				Assert.Equal("************1111", ei.resultsFields.MaskedAccount);
				Assert.Equal(6, ei.resultsFields.ApprovalNumberResult.Length);
				Assert.Equal("Store1", ei.resultsFields.receiptFields.LicenseName);
				// Once the sale completes, AccountData is empty again, so the card number is not
				// left in transFields.
				Assert.Equal("", ei.transFields.AccountData);

				// The void finds the sale by its UniqueTransID; the unknown reference "C1" is
				// refused with INVALID REFERENCE.
				ei.transFields.UniqueTransRef = ei.resultsFields.UniqueTransID;
				Assert.True(ei.transaction(Trans.VOID));
				ei.transFields.UniqueTransRef = "C1";
				Assert.False(ei.transaction(Trans.VOID));
				Assert.Equal("INVALID REFERENCE", ei.resultsFields.ResultMessage);
			}
		}

		[Fact]
		public void RegisterKnowsTheServerID()
		{
			using (new TempFolder(settings(19010)))
			using (acceptCertificate())
			{
				EasyIntegrator ei = new EasyIntegrator();
				Assert.True(ei.certificateFields.Register());
				// The servers only know S1, so registering as S2 fails with Invalid ServerID.
				ei.communicationFields.ServerID = "S2";
				Assert.False(ei.certificateFields.Register());
				Assert.Equal("Invalid ServerID", ei.resultsFields.ResultMessage);
			}
		}

		[Fact]
		public void AcceptedCertificateIsKeptAndAnotherOneIsAskedFor()
		{
			using (new TempFolder(settings(19010)))
			{
				EasyIntegrator ei = new EasyIntegrator();
				using (DialogDriver driver = acceptCertificate())
				{
					Assert.True(ei.certificateFields.Register());
					// Seen lists the dialogs the driver met, so exactly one acceptance prompt
					// appeared on the first registration.
					Assert.Single(driver.Seen);
				}
				// The accepted certificate is written to a .der file named by the encrypted server
				// ID, and the hex getter returns exactly that file's bytes.
				Assert.True(File.Exists(AES.Encrypt("S1") + ".der"));
				string accepted = ei.certificateFields.GetServerCertificateAsHex();
				Assert.Equal(Hatzfana.toHex(File.ReadAllBytes(AES.Encrypt("S1") + ".der")), accepted);

				EasyIntegrator next = new EasyIntegrator();
				using (DialogDriver driver = acceptCertificate())
				{
					Assert.True(next.certificateFields.Register());
					// A new integrator in the same folder reads the saved file and registers
					// without any prompt.
					Assert.Empty(driver.Seen);
				}

				// Takes the accepted hex, replaces its first two bytes with 3082 and its last byte
				// with 00, so the stored certificate no longer matches the server's; with
				// acceptance blocked, registration then fails.
				next.certificateFields.SetServerCertificateAsHex("3082" + accepted.Substring(4, accepted.Length - 6) + "00");
				next.certificateFields.BlockCertificateAcceptance = true;
				Assert.False(next.certificateFields.Register());
				next.certificateFields.BlockCertificateAcceptance = false;
				// With acceptance allowed, the mismatch brings up a "Select" dialog whose Yes
				// restores the server's certificate, as the final assertion checks.
				using (DialogDriver driver = new DialogDriver(f => f.Text == "Select" && DialogDriver.click(f, "Yes")))
				{
					Assert.True(next.certificateFields.Register());
					Assert.Single(driver.Seen);
				}
				Assert.Equal(accepted, next.certificateFields.GetServerCertificateAsHex());
			}
		}

		[Fact]
		public void CloseBatchAndASpecificVoidRunWithoutACardOrTheScreen()
		{
			using (new TempFolder(settings(19010)))
			using (acceptCertificate())
			using (DialogDriver screen = new DialogDriver(f => f is DlgCardEntry && DialogDriver.click(f, "Cancel")))
			{
				EasyIntegrator ei = new EasyIntegrator();
				Assert.True(sale(ei, Trans.CREDIT_SALE, "4111111111111111", "1228", 8));
				// ScreenNumber 1 makes the card-entry screen available; the screen driver cancels
				// any DlgCardEntry, and its empty Seen shows the void and the batch close never
				// opened it.
				ei.configFields.ScreenNumber = 1;
				ei.transFields.UniqueTransRef = ei.resultsFields.UniqueTransID;
				Assert.True(ei.transaction(Trans.CREDIT_VOID_SALE), ei.resultsFields.ResultMessage);
				Assert.True(ei.transaction(Trans.CLOSE_BATCH), ei.resultsFields.ResultMessage);
				Assert.Equal("BATCH CLOSED", ei.resultsFields.ResultMessage);
				Assert.Empty(screen.Seen);
			}
		}

		[Fact]
		public void ServerThatDoesNotAnswerTimesOut()
		{
			using (new TempFolder(settings(19012)))
			using (acceptCertificate())
			{
				EasyIntegrator ei = new EasyIntegrator();
				DateTime start = DateTime.Now;
				Assert.False(sale(ei, Trans.CREDIT_SALE, "4111111111111111", "1228", 5));
				// The lower bound of 2.5 seconds shows the call waited for the server before
				// failing, and the upper bound of 20 catches a hang.
				Assert.InRange((DateTime.Now - start).TotalSeconds, 2.5, 20);
			}
		}

		[Fact]
		public void CertificateOfAnotherIssuerIsNotTrusted()
		{
			using (new TempFolder(settings(19020)))
			using (DialogDriver driver = new DialogDriver(f => f is DlgCertificateAcceptance && DialogDriver.click(f, "Close")))
			{
				EasyIntegrator ei = new EasyIntegrator();
				Assert.False(sale(ei, Trans.CREDIT_SALE, "4111111111111111", "1228", 5));
				// Close refuses the certificate; the first text the driver saw holds the
				// common-name warning, and no .der file is written.
				Assert.Contains("Common Name is NOT valid", driver.Seen[0]);
				Assert.False(File.Exists(AES.Encrypt("S1") + ".der"));
			}
		}
		[Fact]
		public void FeeIsChargedBesideAFeeFeasibleSale()
		{
			using (new TempFolder(settings(19010, "UseFees=\"1\"")))
			using (acceptCertificate())
			{
				EasyIntegrator ei = new EasyIntegrator();
				Assert.True(sale(ei, Trans.CREDIT_SALE, "4111111111111111", "1228", 100));
				Assert.True(ei.resultsFeeFields.ResultStatus);
				// The fee of 2 is reported both in resultsFeeFields and in the main results.
				Assert.Equal(2.0, ei.resultsFeeFields.AmountFee);
				Assert.Equal(2.0, ei.resultsFields.AmountFee);
			}
		}

		[Fact]
		public void FeeBasedLicenseRefusesOtherTypesBeforeSending()
		{
			using (new TempFolder(settings(19012, "UseFees=\"1\"")))
			{
				EasyIntegrator ei = new EasyIntegrator();
				DateTime start = DateTime.Now;
				// Port 19012 never answers, so finishing within 2 seconds shows the debit sale was
				// refused locally, before anything was sent.
				Assert.False(sale(ei, Trans.DEBIT_SALE, "4111111111111111", "1228", 100));
				Assert.Equal(Errors.Invalid_transaction_type_for_fee_based_license, ei.resultsFields.ResultMessage);
				Assert.True((DateTime.Now - start).TotalSeconds < 2);
			}
		}

		[Fact]
		public void SplitRunsOnePerPortWithItsOwnLicense()
		{
			using (new TempFolder(settings(19010, "DisplayResultScreen=\"1\"")))
			using (DialogDriver driver = new DialogDriver(f => f is DlgCertificateAcceptance ? DialogDriver.click(f, "Yes")
				: f.Text == CIPUtils.BRANDING && DialogDriver.click(f, "OK")))
			{
				EasyIntegrator ei = new EasyIntegrator();
				ei.multiTrans.AddTransaction("19010", 60);
				ei.multiTrans.AddTransaction("19011", 30);
				// The fee tracks the split total: 60 + 30 = 90 gives 1.8, and adding 10 more on
				// 19011 makes 100 and 2.0, i.e. 2 per 100.
				Assert.Equal(1.8, ei.multiTrans.AmountCreditFee, 2);
				ei.multiTrans.AddTransaction("19011", 10);
				Assert.Equal(2.0, ei.multiTrans.AmountCreditFee);
				// The sale total of 100 equals the split sum; the second entry for 19011 added to
				// that port's share, which is processed as 40.
				Assert.True(sale(ei, Trans.CREDIT_SALE, "4111111111111111", "1228", 100));
				Assert.Equal("Store1", ei.multiTrans.GetResults("19010").receiptFields.LicenseName);
				Assert.Equal(40, ei.multiTrans.GetResults("19011").AmountProcessed);
				// DisplayResultScreen shows one line per license and amount, which the driver
				// confirms with OK; the configured port is 19010 again after the split.
				Assert.Contains(driver.Seen, s => s.Contains("Store1: $60.00 - Approved") && s.Contains("Store2: $40.00 - Approved"));
				Assert.Equal(19010, ei.communicationFields.Port);
			}
		}

		[Fact]
		public void SplitWithAPortThatDoesNotAnswerIsNotApproved()
		{
			using (new TempFolder(settings(19010)))
			using (acceptCertificate())
			{
				EasyIntegrator ei = new EasyIntegrator();
				ei.multiTrans.AddTransaction("19010", 60);
				ei.multiTrans.AddTransaction("19012", 40);
				// The sale as a whole fails when any port fails, yet the part on 19010 stays
				// approved and AmountApproved counts only its 60.
				Assert.False(sale(ei, Trans.CREDIT_SALE, "4111111111111111", "1228", 100));
				Assert.True(ei.multiTrans.GetResults("19010").ResultStatus);
				Assert.Equal("Timeout", ei.multiTrans.GetResults("19012").ResultMessage);
				Assert.Equal(60, ei.multiTrans.AmountApproved);
			}
		}
	}
}
