/*
 * Runs transactions, reports, registration, batch closing and gift card operations against the
 * gateway served by GatewayStandIn. settings() builds the credentials, and run() fills the
 * transaction fields before each call. Most tests go through job(), which fails the test when any
 * dialog appears. Tests that expect a screen or message call answering() directly and count the
 * forms it returns. answering() and settings() are also used by CustomerTests.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using Xunit;

namespace cyredex.Tests
{
	/// <summary>
	/// The gateway and gift server stand-in, with two source keys (transaction account DEMOKEY,
	/// master account MASTERKEY). It does not listen for the primary hosts out of test mode
	/// (127.0.0.2 secure, 127.0.0.5 gift server 1), so that a run out of test mode fails over.
	/// </summary>
	public sealed class GatewayStandIn : IDisposable
	{
		/// <summary>
		/// Two source keys with their PINs, and the gift merchant with its password; a PIN other
		/// than 1234 for DEMOKEY is what RegisterAndTransactionsNeedTheRightPin uses to get
		/// refusals.
		/// </summary>
		private readonly StandIn gateway = new StandIn("stubs/gateway/gateway.py",
			"--key DEMOKEY --pin 1234 --key MASTERKEY --pin 4321 --gift-merchant DEMOMERCHANT --gift-password GIFTPASS"
			+ " --listen 127.0.0.3 --listen 127.0.0.4 --listen 127.0.0.6 --listen 127.0.0.7");

		public void Dispose()
		{
			gateway.Dispose();
		}
	}

	public class GatewayTests : IClassFixture<GatewayStandIn>
	{
		/// <summary>
		/// Credentials go through Hatzfana.hatzfen as the settings file holds them; pin lets a test
		/// present a PIN the gateway does not know, and extra is added as attributes of the
		/// Communication element. ChecksKeyedOnTheScreenRunOnRoutingAndAccount replaces
		/// ScreenNumber 0 with 1 to get the card-entry screen.
		/// </summary>
		internal static string settings(bool testMode = true, string pin = "1234", string extra = "")
		{
			return "<CipEI><Config Processor=\"" + CIPUtils.MIVONO_NET + "\" ScreenNumber=\"0\"/><Communication UserName=\""
				+ Hatzfana.hatzfen("DEMOKEY") + "\" Password=\"" + Hatzfana.hatzfen(pin) + "\" InTestMode=\"" + (testMode ? "1" : "0")
				+ "\" GiftServer=\"DEMOMERCHANT\" GiftServerPassword=\"" + Hatzfana.hatzfen("GIFTPASS") + "\" " + extra + "/></CipEI>";
		}

		/// <summary>
		/// Runs a job with its dialogs answered; before the driver stops, this thread runs what the
		/// driver asked of a form (the processing one) while the job kept the thread busy.
		/// </summary>
		internal static List<string> answering(Func<Form, bool> answer, Action job)
		{
			using (DialogDriver driver = new DialogDriver(answer))
			{
				job();
				Application.DoEvents();
				return driver.Seen;
			}
		}

		/// <summary>Runs a job on an integrator made from the settings, where no dialog may show.</summary>
		private static void job(Action<EasyIntegrator> job, string xml = null)
		{
			// Any dialog is answered OK so it cannot block the job, and Assert.Empty then fails
			// the test for it; xml defaults to test mode with PIN 1234.
			using (new TempFolder(xml ?? settings()))
				Assert.Empty(answering(f => DialogDriver.click(f, "OK"), () => job(new EasyIntegrator())));
		}

		private static bool run(EasyIntegrator ei, string type, double amount, string account = "", string reference = "")
		{
			// Every call sets the same four fields, so nothing from an earlier run carries over;
			// the expiry is always 1228, and an empty reference means none.
			ei.transFields.AccountData = account;
			ei.transFields.AccountExpirationDate = "1228";
			ei.transFields.AmountTotal = amount;
			ei.transFields.UniqueTransRef = reference;
			return ei.transaction(type);
		}

		[Fact]
		public void KeyedAndSwipedSalesAreApproved()
		{
			job(ei =>
			{
				ei.transFields.BillingStreetAddress = "1 Main St";
				ei.transFields.BillingZip = "12345";
				ei.transFields.CVVNumber = "123";
				Assert.True(run(ei, Trans.CREDIT_SALE, 12.50, "4111111111111111"));
				// The message is Y followed by the six-character approval number.
				Assert.Equal("Y" + ei.resultsFields.ApprovalNumberResult, ei.resultsFields.ResultMessage);
				Assert.Equal(6, ei.resultsFields.ApprovalNumberResult.Length);
				Assert.NotEmpty(ei.resultsFields.UniqueTransID);
				// The keyed card shows its first six and last four digits, and the address and CVV
				// set above both match.
				Assert.Equal("411111******1111 VI", ei.resultsFields.MaskedAccount + " " + ei.resultsFields.AccountCardType);
				Assert.Equal("Match of Address and 5-Digit ZIP Code", ei.resultsFields.AVSResponseText);
				Assert.Equal("Card Verification Value Matches", ei.resultsFields.CVVResponseText);

				// The billing name comes from the track 1 name field, written last name first.
				Assert.True(run(ei, Trans.CREDIT_SALE, 7.25, "%B5454545454545454^DOE/JANE^2812101?;5454545454545454=2812101?"));
				Assert.Equal("JANE DOE", ei.resultsFields.BillingName);
				Assert.Equal("545454******5454 MC", ei.resultsFields.MaskedAccount + " " + ei.resultsFields.AccountCardType);
				Assert.Equal("Address Information is Not Available", ei.resultsFields.AVSResponseText);

				// Only the last digit differs from the approved card; the gateway's refusal starts
				// with N.
				Assert.False(run(ei, Trans.CREDIT_SALE, 5, "4111111111111112"));
				Assert.Equal("NInvalid card number.", ei.resultsFields.ResultMessage);
			});
		}

		[Fact]
		public void ReturnAddTipAndVoidRunOnTheSalesReference()
		{
			job(ei =>
			{
				Assert.True(run(ei, Trans.CREDIT_SALE, 20, "4111111111111111"));
				string sale = ei.resultsFields.UniqueTransID;
				// The return on the sale's reference gets an ID of its own and shows only the last
				// four digits.
				Assert.True(run(ei, Trans.CREDIT_RETURN, 5, "", sale));
				Assert.NotEqual(sale, ei.resultsFields.UniqueTransID);
				Assert.Equal("***1111 VI", ei.resultsFields.MaskedAccount + " " + ei.resultsFields.AccountCardType);

				ei.transFields.AmountTip = 3;
				// A tip of 3 on the 20 sale, with total 23, keeps the sale's ID; without a
				// reference Add Tip is refused.
				Assert.True(run(ei, Trans.CREDIT_ADD_TIP, 23, "", sale));
				Assert.Equal(sale, ei.resultsFields.UniqueTransID);
				Assert.False(run(ei, Trans.CREDIT_ADD_TIP, 23));
				Assert.Equal("Add Tip requires a unique transaction reference.", ei.resultsFields.ResultMessage);

				// A second void of the same sale and a void of an unknown reference are refused
				// with the gateway's N messages.
				Assert.True(run(ei, Trans.VOID, 0, "", sale));
				Assert.Equal("YTransaction Voided", ei.resultsFields.ResultMessage);
				Assert.False(run(ei, Trans.VOID, 0, "", sale));
				Assert.Equal("NTransaction has already been voided.", ei.resultsFields.ResultMessage);
				Assert.False(run(ei, Trans.VOID, 0, "", "3999999"));
				Assert.Equal("NTransaction not found.", ei.resultsFields.ResultMessage);

				string today = DateTime.Today.ToString("yyyy-MM-dd");
				// The report row shows the voided sale at 23.00 with a 3.00 tip; a bad start date
				// returns the error text instead of a report.
				Assert.Contains(sale + "," + today + ",Sale,Voided,XXXXXXXXXXXX1111,23.00,3.00,", ei.Report("Transactions", "csv", today, today));
				Assert.Equal("Invalid date: x", ei.Report("Transactions", "csv", "x", today));
			});
		}

		[Fact]
		public void ForceCapturesAnAuthorizationOnly()
		{
			job(ei =>
			{
				Assert.True(run(ei, Trans.CREDIT_AUTH, 30, "4111111111111111"));
				string auth = ei.resultsFields.UniqueTransID, code = ei.resultsFields.ApprovalNumberResult;
				Assert.True(run(ei, Trans.CREDIT_FORCE, 30, "", auth));
				// The force keeps the authorization's approval code; a second force on the same
				// reference is refused because it is now a sale.
				Assert.Equal(code, ei.resultsFields.ApprovalNumberResult);
				Assert.False(run(ei, Trans.CREDIT_FORCE, 30, "", auth));
				Assert.Equal("The transaction reference is a Sale.", ei.resultsFields.ResultMessage);
			});
		}

		/// <summary>Keys a check on the card-entry screen as a user would and processes it.</summary>
		private static Func<Form, bool> keyCheck(string routing)
		{
			return f =>
			{
				// Acts only once the card-entry screen's Process button is enabled, then fills the
				// check fields and clicks it.
				if (!(f is DlgCardEntry) || !DialogDriver.find(f, "btnProcess").Enabled)
					return false;
				DialogDriver.find(f, "edtAccount").Text = "123456789";
				DialogDriver.find(f, "edtName").Text = "JOHN DOE";
				DialogDriver.find(f, "edtRouting").Text = routing;
				DialogDriver.find(f, "edtCheckNumber").Text = "1001";
				DialogDriver.find(f, "cbACHType").Text = "Savings";
				return DialogDriver.click(f, "Process");
			};
		}

		[Fact]
		public void ChecksKeyedOnTheScreenRunOnRoutingAndAccount()
		{
			// ScreenNumber 1 makes each transaction show the card-entry screen, which keyCheck
			// fills.
			using (new TempFolder(settings().Replace("ScreenNumber=\"0\"", "ScreenNumber=\"1\"")))
			{
				EasyIntegrator ei = new EasyIntegrator();
				foreach (string type in new[] { Trans.ACH_SALE, Trans.ACH_RETURN })
				{
					ei.transFields.AmountTotal = 40;
					// Exactly one screen per transaction, and the check number and ACH type typed
					// there reach the request's Params.
					Assert.Single(answering(keyCheck("021000021"), () => Assert.True(ei.transaction(type), ei.resultsFields.ResultMessage)));
					Assert.Equal("***6789 CK", ei.resultsFields.MaskedAccount + " " + ei.resultsFields.AccountCardType);
					XmlElement request = CIPUtils.getElement(ei.docRequest.DocumentElement, "Params");
					Assert.Equal("1001 Savings", CIPUtils.getField(request, Fields.CHECK_NUMBER) + " " + CIPUtils.getField(request, Fields.ACH_TYPE));
				}
				// A routing number whose last digit differs is refused by the gateway.
				Assert.Single(answering(keyCheck("021000022"), () => Assert.False(ei.transaction(Trans.ACH_SALE))));
				Assert.Equal("NInvalid routing number.", ei.resultsFields.ResultMessage);
			}
		}

		[Fact]
		public void RegisterAndTransactionsNeedTheRightPin()
		{
			// Registration with PIN 1234 succeeds; with 9999, registration, sales and batch
			// closing are all refused with the same message.
			job(ei => Assert.True(ei.certificateFields.Register()));
			job(ei =>
			{
				Assert.False(ei.certificateFields.Register());
				Assert.Equal("Invalid pin hash.", ei.resultsFields.ResultMessage);
				Assert.False(run(ei, Trans.CREDIT_SALE, 5, "4111111111111111"));
				Assert.Equal("Invalid pin hash.", ei.resultsFields.ResultMessage);
				Assert.False(ei.transaction(Trans.CLOSE_BATCH));
				Assert.Equal("Invalid pin hash.", ei.resultsFields.ResultMessage);
			}, settings(true, "9999"));
		}

		[Fact]
		public void CloseBatchCountsItsSalesAndCredits()
		{
			job(ei =>
			{
				// The first close empties the current batch, so the counts cover only this test's
				// two transactions: 100 sold minus 10 returned settles 90.
				Assert.True(ei.transaction(Trans.CLOSE_BATCH));
				Assert.True(run(ei, Trans.CREDIT_SALE, 100, "4111111111111111"));
				Assert.True(run(ei, Trans.CREDIT_RETURN, 10, "4111111111111111"));
				Assert.True(ei.transaction(Trans.CLOSE_BATCH));
				Assert.Equal(2, ei.closeBatchFields.CreditCount);
				Assert.Equal(90, ei.closeBatchFields.CreditSettled);
				Assert.Equal("Batch Number: " + ei.resultsFields.BatchNumber, ei.closeBatchFields.CreditResultMessage);
			});
		}

		[Fact]
		public void GiftCardIsLoadedRedeemedAndVoided()
		{
			job(ei =>
			{
				string card = "6000000000000001";
				Assert.True(run(ei, Trans.GIFT_ADD_VALUE, 50, card));
				Assert.True(run(ei, Trans.GIFT_BALANCE, 0, card));
				Assert.Equal(50, ei.resultsFields.AmountBalance);
				Assert.Equal("600000******0001 GC", ei.resultsFields.MaskedAccount + " " + ei.resultsFields.AccountCardType);
				foreach (string type in new[] { Trans.GIFT_VOID, Trans.VOID })
				{
					// Each round redeems 20, leaving 30, then voids the redemption back to 50:
					// first with GIFT_VOID and the card, then with a plain VOID and no card, which
					// the G at the start of the reference marks as gift.
					Assert.True(run(ei, Trans.GIFT_REDEEM, 20, card));
					string redeem = ei.resultsFields.UniqueTransID;
					Assert.Equal(redeem + ". Current Balance: $30.00", ei.resultsFields.ResultMessage);
					Assert.StartsWith("G", redeem);
					Assert.True(run(ei, type, 0, type == Trans.VOID ? "" : card, redeem));
					Assert.Equal(50, ei.resultsFields.AmountBalance);
				}
				// Redeeming 80 against 50 is refused, while the balance is still reported.
				Assert.False(run(ei, Trans.GIFT_REDEEM, 80, card));
				Assert.Equal("Insufficient funds.", ei.resultsFields.ResultMessage);
				Assert.Equal(50, ei.resultsFields.AmountBalance);
			});
			// With this GiftTestPrimaryURL one message is shown and the balance request fails with
			// Invalid gift server URL.
			using (new TempFolder(settings(true, "1234", "GiftTestPrimaryURL=\"www.mivonotestserver.example.test\"")))
			{
				EasyIntegrator ei = new EasyIntegrator();
				Assert.Single(answering(f => DialogDriver.click(f, "OK"), () => Assert.False(run(ei, Trans.GIFT_BALANCE, 0, "6000000000000001"))));
				Assert.Equal("Invalid gift server URL.", ei.resultsFields.ResultMessage);
			}
		}

		[Fact]
		public void PrimaryHostsThatDoNotAnswerFailOverToTheSecondary()
		{
			// Out of test mode the sale and the gift load are both approved through the secondary
			// hosts, and the failover flags stay set afterwards.
			job(ei =>
			{
				Assert.True(run(ei, Trans.CREDIT_SALE, 12.50, "4111111111111111"));
				Assert.True(ei.communicationFields.failOver);
				Assert.True(run(ei, Trans.GIFT_ADD_VALUE, 50, "6000000000000019"));
				Assert.Equal(50, ei.resultsFields.AmountBalance);
				Assert.True(ei.communicationFields.giftFailOver);
			}, settings(false));
		}
	}
}
