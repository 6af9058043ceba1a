/*
 * Exercises the gateway's customer store through the integrator's Customer object. The tests cover
 * creating, changing and deleting customers; adding, renaming and deleting stored cards and bank
 * accounts; charging a stored card; the multi-location account; and refusals. Every test runs
 * inside job(), which builds settings with GatewayTests.settings and hands a fresh integrator to
 * the test. Add and edit dialogs are answered through GatewayTests.answering with the callbacks
 * defined here, and the GatewayStandIn fixture is shared by all tests of the class.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using cyredex.ralmetia;
using Xunit;

namespace cyredex.Tests
{
	public class CustomerTests : IClassFixture<GatewayStandIn>
	{
		/// <summary>
		/// The master account's key and PIN go through Hatzfana.hatzfen like the other credentials
		/// in the settings; job() places this text in the Communication element.
		/// </summary>
		private static readonly string multiLocation = "IsMultiLocation=\"1\" MultiLocUserName=\"" + Hatzfana.hatzfen("MASTERKEY")
			+ "\" MultiLocPassword=\"" + Hatzfana.hatzfen("4321") + "\"";

		/// <summary>A card the user keys into the add-card dialog, and a bank account into the add-check dialog.</summary>
		private static bool addMethod(Form f)
		{
			// Returns false for any other form so the driver leaves it alone; the name typed here
			// later comes back as the billing name of a sale on the card.
			if (f is DlgCustomerCCPayment)
			{
				DialogDriver.find(f, "edtAccount").Text = "4111111111111111";
				DialogDriver.find(f, "edtExpDate").Text = "1228";
				DialogDriver.find(f, "edtCVV").Text = "123";
				DialogDriver.find(f, "edtName").Text = "Jane card";
			}
			else if (f is DlgCustomerACHPayment)
			{
				DialogDriver.find(f, "edtRouting").Text = "021000021";
				DialogDriver.find(f, "edtAccount").Text = "987654321";
			}
			else
				return false;
			return DialogDriver.click(f, "Save");
		}

		/// <summary>A customer with a card (the first method) and a bank account (the default).</summary>
		private static string newCustomer(Customer c)
		{
			c.customerFields.FirstName = "Jane";
			c.customerFields.LastName = "Doe";
			c.customerFields.Company = "Acme";
			// An empty reference makes UpdateCustomer create the customer, whose new numeric
			// reference is then in CustomerRef.
			Assert.True(c.UpdateCustomer(""));
			string custRef = c.CustomerRef;
			Assert.True(CIPUtils.isNumeric(custRef));
			// Each addition opens its own dialog, which addMethod fills and saves; the card is
			// added first, so methods()[0] is the card and methods()[1] the check in the tests
			// below.
			GatewayTests.answering(addMethod, delegate
			{
				Assert.True(c.AddCreditPayment(custRef));
				Assert.True(c.AddCheckPayment(custRef));
			});
			return custRef;
		}

		private static PaymentMethod[] methods(Customer c, string custRef)
		{
			// Reads the customer back from the gateway, so the methods are those actually stored.
			return c.getCustomerObject(custRef).PaymentMethods;
		}

		private static void job(Action<EasyIntegrator> job, string extra = "")
		{
			// extra becomes part of the Communication element of the settings.
			using (new TempFolder(GatewayTests.settings(true, "1234", extra)))
				job(new EasyIntegrator());
		}

		[Fact]
		public void CustomerIsCreatedChangedAndDeletedAfterTheOK()
		{
			job(ei =>
			{
				Customer c = ei.customer;
				c.customerFields.LastName = "Doe";
				c.customerFields.City = "Springfield";
				// The first call creates the customer; the second updates the same reference, and
				// reading back confirms the city changed.
				Assert.True(c.UpdateCustomer(""));
				string custRef = c.CustomerRef;
				c.customerFields.City = "Shelbyville";
				Assert.True(c.UpdateCustomer(custRef));
				Assert.Equal("Shelbyville", c.getCustomerObject(custRef).BillingAddress.City);

				// Deleting asks for confirmation in a form titled Select; exactly one such form
				// appears and is answered OK.
				Assert.Single(GatewayTests.answering(f => f.Text == "Select" && DialogDriver.click(f, "OK"),
					() => Assert.True(c.DeleteCustomer(custRef))));
				Exception e = Assert.ThrowsAny<Exception>(() => c.getCustomerObject(custRef));
				Assert.Equal("Customer not found.", e.Message);
			});
		}

		[Fact]
		public void CardAndCheckAreAddedChangedAndDeleted()
		{
			job(ei =>
			{
				Customer c = ei.customer;
				c.customerFields.FirstName = "Jane";
				c.customerFields.LastName = "Doe";
				Assert.True(c.UpdateCustomer(""));
				string custRef = c.CustomerRef, card = null;
				GatewayTests.answering(addMethod, delegate
				{
					Assert.True(c.AddCreditPayment(custRef));
					// The masked account is that of the method just stored: the card ends 1111,
					// the checking account 987654321 ends 4321.
					Assert.Equal("***1111 VI", ei.resultsFields.MaskedAccount + " " + ei.resultsFields.AccountCardType);
					card = c.PaymentID;
					Assert.True(c.AddCheckPayment(custRef));
					Assert.Equal("***4321 CK", ei.resultsFields.MaskedAccount + " " + ei.resultsFields.AccountCardType);
					Assert.Equal("Payment " + c.PaymentID + " Added", ei.resultsFields.ResultMessage);
					// After the check is deleted only the card remains.
					Assert.True(c.DeletePayment(custRef, c.PaymentID));
					Assert.Equal(card, Assert.Single(methods(c, custRef)).MethodID);
				});
				string today = DateTime.Today.ToString("yyyy-MM-dd");
				// Adding the card leaves an approved 0.05 Auth Only row in today's report.
				Assert.Contains("Auth Only,Approved,XXXXXXXXXXXX1111,0.05,", ei.Report("Transactions", "csv", today, today));

				// A mistake keeps the dialog open: the message, then the corrected date is saved.
				int tries = 0;
				// busy stays true until the queued Save click has returned, which after a rejected
				// date happens only once its message has been closed, so the dialog is not filled
				// again meanwhile.
				bool busy = false;
				List<string> seen = GatewayTests.answering(f =>
				{
					if (f.Text == CIPUtils.BRANDING)
						return DialogDriver.click(f, "OK");
					// tries stops the callback after two attempts; the first uses month 13 and is
					// refused with Errors.Invalid_date, the second, 0130, is saved.
					if (!(f is DlgCustomerPaymentExpDate) || busy || tries == 2)
						return false;
					set(f, "edtExpDate", tries++ == 0 ? "1330" : "0130");
					busy = true;
					// The click is queued with BeginInvoke so the callback returns before Save
					// opens its message.
					f.BeginInvoke((MethodInvoker)delegate { DialogDriver.click(f, "Save"); busy = false; });
					return true;
				}, () => Assert.True(c.UpdateExpirationDate(custRef, card)));
				Assert.Contains(seen, text => text.Contains(Errors.Invalid_date));
				Assert.Equal("0130", methods(c, custRef)[0].CreditCardData.CardExpiration);
			});
		}

		/// <summary>
		/// Returns true so it can be chained with &amp;&amp; before a click.
		/// </summary>
		private static bool set(Form f, string name, string text)
		{
			DialogDriver.find(f, name).Text = text;
			return true;
		}

		[Fact]
		public void PaymentsDialogRenamesSetsTheDefaultAndDeletes()
		{
			job(ei =>
			{
				Customer c = ei.customer;
				string custRef = newCustomer(c);
				// Each button opens a dialog of its own, so it is clicked later, on the form's thread,
				// and the next one only after that dialog has closed.
				string[] steps = { "Rename", "Set Default", "Delete", "Close" };
				int step = 0;
				bool busy = false;
				GatewayTests.answering(f =>
				{
					if (f is DlgCustomerPaymentName)
						return set(f, "edtName", "Work card") && DialogDriver.click(f, "Save");
					// Confirmation messages carry the same title as the payments dialog, so they
					// are told apart by type and answered OK.
					if (f.Text == "Customer Payment Methods" && !(f is DlgCustomerPayments))
						return DialogDriver.click(f, "OK");
					if (!(f is DlgCustomerPayments) || busy || step == steps.Length)
						return false;
					// Rename and Set Default act on the first item, Delete on the second; Close
					// needs no selection.
					if (step < 3)
						((ListView)DialogDriver.find(f, "lvPayments")).Items[step < 2 ? 0 : 1].Selected = true;
					busy = true;
					string button = steps[step++];
					f.BeginInvoke((MethodInvoker)delegate { DialogDriver.click(f, button); busy = false; });
					return true;
				}, () => Assert.True(c.UpdatePayments(custRef)));
				// One method survives: the card, renamed, with SecondarySort 0 after Set Default.
				PaymentMethod m = Assert.Single(methods(c, custRef));
				Assert.Equal("Work card", m.MethodName);
				Assert.Equal("0", m.SecondarySort);
				Assert.NotNull(m.CreditCardData);
			});
		}

		[Fact]
		public void SaleIsChargedToAStoredCard()
		{
			job(ei =>
			{
				Customer c = ei.customer;
				string custRef = newCustomer(c);
				string card = methods(c, custRef)[0].MethodID;
				// With both CustomerRef and PaymentID set, CreditSale charges that stored method.
				c.CustomerRef = custRef;
				c.PaymentID = card;
				ei.transFields.AmountTotal = 25;
				Assert.True(ei.CreditSale());
				Assert.Equal("***1111 VI", ei.resultsFields.MaskedAccount + " " + ei.resultsFields.AccountCardType);
				// The billing name is the name stored with the card.
				Assert.Equal("Jane card", ei.resultsFields.BillingName);

				// With PaymentID empty a DlgCustomerTransaction lists the methods; choosing the
				// first and OK charges the card and sets PaymentID to it.
				c.PaymentID = "";
				Assert.Single(GatewayTests.answering(f =>
				{
					if (!(f is DlgCustomerTransaction))
						return false;
					((ListView)DialogDriver.find(f, "lvPayments")).Items[0].Selected = true;
					return DialogDriver.click(f, "OK");
				}, () => Assert.True(ei.CreditSale())));
				Assert.Equal(card, c.PaymentID);
				Assert.Equal("***1111 VI", ei.resultsFields.MaskedAccount + " " + ei.resultsFields.AccountCardType);
			});
		}

		[Fact]
		public void MultiLocationChargesACopyInTheTransactionAccountAndDeletesIt()
		{
			job(ei =>
			{
				Customer c = ei.customer;
				string custRef = newCustomer(c);
				c.CustomerRef = custRef;
				c.PaymentID = methods(c, custRef)[0].MethodID;
				ei.transFields.AmountTotal = 25;
				Assert.True(ei.CreditSale());
				Assert.Equal("***1111 VI", ei.resultsFields.MaskedAccount + " " + ei.resultsFields.AccountCardType);
				// The copy is expected at the next reference after the customer's, so 1000 would
				// give 1001.
				string copy = (int.Parse(custRef) + 1).ToString();
				// Neither the customer nor its copy is found in the transaction account, and the
				// copy is gone from the master account too.
				foreach (string r in new[] { custRef, copy })
					Assert.Equal("Customer not found.", Assert.ThrowsAny<Exception>(() => c.getLocalCustomerObject(r)).Message);
				Assert.Equal("Customer not found.", Assert.ThrowsAny<Exception>(() => c.getCustomerObject(copy)).Message);
			}, multiLocation);
		}

		[Fact]
		public void RefusalsComeBackAsTheCodeWordsThem()
		{
			job(ei =>
			{
				Customer c = ei.customer;
				// With no name and no company the customer is refused before any reference is
				// checked.
				Assert.False(c.UpdateCustomer(""));
				Assert.Equal("Company or last name must have a value.", ei.resultsFields.ResultMessage);
				c.customerFields.Company = "Acme";
				Assert.False(c.UpdateCustomer("12a"));
				Assert.Equal("Invalid customer reference.", ei.resultsFields.ResultMessage);
				Assert.False(c.DeleteCustomer(""));
				Assert.Equal("Invalid customer reference.", ei.resultsFields.ResultMessage);
				Assert.True(c.UpdateCustomer(""));
				string noName = c.CustomerRef;
				// noName has only a company, so the check addition for it below is refused.
				string custRef = newCustomer(c);
				string check = methods(c, custRef)[1].MethodID;
				// Each of the three refused payment calls shows one message, answered OK.
				Assert.Equal(3, GatewayTests.answering(f => DialogDriver.click(f, "OK"), delegate
				{
					Assert.False(c.DeletePayment("", check));
					Assert.Equal("CustomerRef not set.", ei.resultsFields.ResultMessage);
					Assert.False(c.AddCheckPayment(noName));
					Assert.Equal("First or last name is required to process checks.", ei.resultsFields.ResultMessage);
					Assert.False(c.UpdateExpirationDate(custRef, check));
					Assert.Equal("Not a Credit Card Payment.", ei.resultsFields.ResultMessage);
				}).Count);
			});
		}
	}
}
