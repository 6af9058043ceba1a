/*
 * Drives whole sales through the integrator's card-entry screen against a local transaction
 * server. Card input comes from simulated swipe readers, a payment terminal, a serial PIN pad and
 * a contactless reader, each steered through HIDSIM_ environment variables or a helper script
 * started by StandIn. Each test builds its settings with settings() and runs sale() while
 * DialogDriver answers the forms that appear. It then checks the approval and, through request()
 * and command(), the request document that was sent. The environment variables are process-wide,
 * so Dispose clears them after every test.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace cyredex.Tests
{
	/// <summary>The local transaction server the card-entry tests send to.</summary>
	public sealed class CardEntryServer : IDisposable
	{
		/// <summary>
		/// Shared by all tests of the class through IClassFixture, so the server starts once; its
		/// port 19030 and server ID S1 must match the Communication element built in settings().
		/// </summary>
		private readonly StandIn server = new StandIn("stubs/localserver/localserver.py", "--port 19030 --server-id S1");

		public void Dispose()
		{
			server.Dispose();
		}
	}

	/// <summary>
	/// Transactions run as the integrator opens its card-entry screen (ScreenNumber 1), with the
	/// simulated readers, terminal and PIN pad. The swipe readers press Enter with SendKeys, which
	/// needs an active window (a window manager on the X server); the serial devices need the
	/// process started with LD_PRELOAD=stubs/serial/ptyshim.so.
	/// </summary>
	public class CardEntryTests : IClassFixture<CardEntryServer>, IDisposable
	{
		/// <summary>
		/// Track 1 and track 2 in one string, as a reader delivers them; SwipeOnTheReaderIsApproved
		/// expects it sent unchanged as AccountData, with DOE/JOHN read as JOHN DOE.
		/// </summary>
		private const string SWIPE = "%B4111111111111111^DOE/JOHN^2812101000000000?;4111111111111111=28121010000000000000?";
		/// <summary>
		/// The process ID keeps the device paths of two concurrent test processes apart; PAD is
		/// given both to pinpad.py and to the PinPad Port setting, so both ends meet at the same
		/// path.
		/// </summary>
		private static readonly string PAD = Path.Combine(Path.GetTempPath(), "cyredex-pinpad-" + Process.GetCurrentProcess().Id);
		private static readonly string VIVO = Path.Combine(Path.GetTempPath(), "cyredex-vivo-" + Process.GetCurrentProcess().Id);

		/// <summary>
		/// xUnit makes a new instance for each test and disposes it afterwards, so this runs after
		/// every test; a HIDSIM_ variable left set would change the devices the next test sees, and
		/// setting it to null removes it.
		/// </summary>
		public void Dispose()
		{
			foreach (string name in new[] { "DEVICES", "SWIPE", "6550_CHOICE", "6550_CARD", "6550_PINBLOCK", "6550_SMID", "6550_SIGNATURE" })
				Environment.SetEnvironmentVariable("HIDSIM_" + name, null);
		}

		/// <summary>
		/// The devices text goes straight after "&lt;Devices " and before "&lt;/Devices&gt;", so it
		/// must close the opening tag itself: "CardReader=\"None\"&gt;" gives &lt;Devices
		/// CardReader="None"&gt;&lt;/Devices&gt;, and TERMINAL adds a child element after its
		/// "&gt;".
		/// </summary>
		private static string settings(string config, string devices)
		{
			return "<CipEI><Config Processor=\"MivoNo Server\" ScreenNumber=\"1\" " + config + "/>"
				+ "<Communication MachineNameIP=\"localhost\" Port=\"19030\" ServerID=\"S1\" TimeToWait=\"5000\"/>"
				+ "<Devices " + devices + "</Devices></CipEI>";
		}

		/// <summary>
		/// Runs a 12.50 sale of that type; onScreen acts on the card-entry screen (true once it has
		/// acted), and a screen or message left open for 30 seconds is closed so that the test fails.
		/// </summary>
		private static EasyIntegrator sale(string type, Func<Form, bool> onScreen)
		{
			// Every sale is 12.50; the deadline is taken once before the transaction starts, so it
			// bounds the whole run, not each screen.
			EasyIntegrator ei = new EasyIntegrator();
			ei.transFields.AmountTotal = 12.50;
			DateTime end = DateTime.Now.AddSeconds(30);
			// The certificate prompt is always accepted. On the card-entry screen the callback
			// goes first, and only when it has not acted and the deadline has passed is btnClose
			// tried, which click() skips while the button is disabled. Any other form is left
			// alone until the deadline and then answered OK.
			using (new DialogDriver(f => f is DlgCertificateAcceptance ? DialogDriver.click(f, DialogResult.Yes)
				: f is DlgCardEntry ? onScreen(f) || (DateTime.Now > end && click(f, "btnClose"))
				: DateTime.Now > end && DialogDriver.click(f, "OK")))
				ei.transaction(type);
			return ei;
		}

		/// <summary>
		/// Returns false without clicking when the button is disabled, so a callback built on it
		/// reports that it has not acted yet.
		/// </summary>
		private static bool click(Form f, string button)
		{
			Button b = (Button)DialogDriver.find(f, button);
			if (!b.Enabled)
				return false;
			b.PerformClick();
			return true;
		}

		private static Func<Form, bool> key(string account, string expDate)
		{
			return f =>
			{
				// The fields are filled only while edtAccount is empty, so later calls made while
				// btnProcess is still disabled do not type again; each call then tries btnProcess
				// and returns true only once the click went through.
				if (DialogDriver.find(f, "edtAccount").Text.Length == 0)
				{
					DialogDriver.find(f, "edtAccount").Text = account;
					DialogDriver.find(f, "edtExpDate").Text = expDate;
				}
				return click(f, "btnProcess");
			};
		}

		/// <summary>
		/// Never acts, for tests where the device completes the entry; the 30-second deadline in
		/// sale() is then the only way the test closes the screen.
		/// </summary>
		private static bool wait(Form f)
		{
			return false;
		}

		/// <summary>
		/// Reads a named field from the Params element of the request document the integrator sent,
		/// which shows what reached the server.
		/// </summary>
		private static string request(EasyIntegrator ei, string name)
		{
			return CIPUtils.getField(CIPUtils.getElement(ei.docRequest.DocumentElement, "Params"), name);
		}

		private static string command(EasyIntegrator ei)
		{
			return ei.docRequest.DocumentElement.GetAttribute("Command");
		}

		[Fact]
		public void SwipeOnTheReaderIsApproved()
		{
			Environment.SetEnvironmentVariable("HIDSIM_SWIPE", SWIPE);
			// ProcessAfterSwipe="1" lets the swipe alone submit the sale, so the callback never
			// clicks btnProcess.
			using (new TempFolder(settings("ProcessAfterSwipe=\"1\"", "CardReader=\"IDTech\">")))
			{
				// the reader is plugged in after the screen has looked for it
				DateTime plug = DateTime.Now.AddSeconds(3);
				EasyIntegrator ei = sale(Trans.CREDIT_SALE, f =>
				{
					// Always returns false: plugging in the reader is its only action, and the
					// screen ends by itself once the swipe is processed.
					if (DateTime.Now > plug)
						Environment.SetEnvironmentVariable("HIDSIM_DEVICES", "IDTech");
					return false;
				});
				Assert.True(ei.IsApproved(), ei.resultsFields.ResultMessage);
				Assert.Equal(SWIPE, request(ei, "AccountData"));
				Assert.Equal("JOHN DOE", ei.resultsFields.BillingName);
				// The static screen reference is cleared once the transaction is over.
				Assert.Null(EasyIntegrator.cipScreen);
			}
		}

		[Fact]
		public void KeyedCardIsApprovedAndAPastExpiryDeclinedWithTheServersMessage()
		{
			// DisplayResultScreenOnError="1" makes a declined sale show a result message, which
			// the second half of this test counts.
			using (new TempFolder(settings("DisplayResultScreenOnError=\"1\"", "CardReader=\"None\">")))
			{
				EasyIntegrator ei = sale(Trans.CREDIT_SALE, key("5454545454545454", "1229"));
				Assert.True(ei.IsApproved(), ei.resultsFields.ResultMessage);
				Assert.Equal("5454545454545454", request(ei, "AccountData"));
				Assert.Equal("1229", request(ei, "AccountExpDate"));

				ei.transFields.AmountTotal = 12.50;
				// Two drivers run together: one answers the message titled CIPUtils.BRANDING with
				// OK and records it in Seen, the other keys an expiry of 0120, which lies in the
				// past, on the card-entry screen.
				using (DialogDriver shown = new DialogDriver(f => f.Text == CIPUtils.BRANDING && DialogDriver.click(f, "OK")))
				using (new DialogDriver(f => f is DlgCardEntry && key("5454545454545454", "0120")(f)))
				{
					Assert.False(ei.transaction(Trans.CREDIT_SALE));
					// Exactly one result message was shown for the decline.
					Assert.Single(shown.Seen);
				}
				// The server's own text stays in ResultMessage after the message was closed.
				Assert.Equal("EXPIRED CARD", ei.resultsFields.ResultMessage);
			}
		}

		[Fact]
		public void CancelEndsTheTransactionAsNotApproved()
		{
			using (new TempFolder(settings("", "CardReader=\"None\">")))
			{
				// btnClose is clicked as soon as it is enabled, so no request is ever built and
				// docRequest stays null.
				EasyIntegrator ei = sale(Trans.CREDIT_SALE, f => click(f, "btnClose"));
				Assert.False(ei.IsApproved());
				Assert.Equal("Transaction canceled by user.", ei.resultsFields.ResultMessage);
				Assert.Null(ei.docRequest);
			}
		}

		/// <summary>
		/// Sets what the simulated terminal reports: the customer's choice (credit, debit or
		/// cancel), track 2 data without sentinels, the PIN block, the SMID and the signature
		/// strokes; Dispose clears all of them.
		/// </summary>
		private static void terminal(string choice)
		{
			Environment.SetEnvironmentVariable("HIDSIM_DEVICES", "Ingenico6550");
			Environment.SetEnvironmentVariable("HIDSIM_6550_CHOICE", choice);
			Environment.SetEnvironmentVariable("HIDSIM_6550_CARD", "4111111111111111=28121010000000000000");
			Environment.SetEnvironmentVariable("HIDSIM_6550_PINBLOCK", "0123456789ABCDEF");
			Environment.SetEnvironmentVariable("HIDSIM_6550_SMID", "FFFF9876543210E00001");
			Environment.SetEnvironmentVariable("HIDSIM_6550_SIGNATURE", SIGNATURE);
		}

		/// <summary>Two strokes in the terminal's format: a stroke mark, an absolute point, relative moves.</summary>
		private static readonly string SIGNATURE = stroke(100, 100, 20, 5, 10) + stroke(100, 300, 30, -10, 6);

		/// <summary>
		/// Encodes one stroke as "p", a start point in four characters, then moves identical
		/// relative moves of three characters each. Coordinates have 11 bits: bits 9–10 of x and y
		/// share the first character (0x60 with x's pair shifted left by two), bits 3–8 of each get
		/// a character, and bits 0–2 of both share the last. Every character after "p" is offset by
		/// 0x20.
		/// </summary>
		private static string stroke(int x, int y, int dx, int dy, int moves)
		{
			string s = "p" + (char)(0x60 | ((x >> 9) & 3) << 2 | ((y >> 9) & 3)) + (char)(0x20 + ((x >> 3) & 0x3F))
				+ (char)(0x20 + ((y >> 3) & 0x3F)) + (char)(0x20 + (((x & 7) << 3) | (y & 7)));
			// Masking with 0x1FF keeps a move as a 9-bit two's-complement value, so −10 becomes
			// 502; bits 3–8 of dx, bits 3–8 of dy and the two low 3-bit groups each fill one
			// character.
			int ux = dx & 0x1FF, uy = dy & 0x1FF;
			for (int i = 0; i < moves; i++)
				s += "" + (char)(0x20 + (ux >> 3)) + (char)(0x20 + (uy >> 3)) + (char)(0x20 + (((ux & 7) << 3) | (uy & 7)));
			return s;
		}

		/// <summary>
		/// Signature capture and debit are enabled with a 20-second timeout; the text starts by
		/// closing the Devices opening tag, as settings() requires.
		/// </summary>
		private const string TERMINAL = "CardReader=\"Ingenico6550\"><Ingenico6550 Signature=\"true\" DebitEnabled=\"true\" Timeout=\"20\"/>";

		[Fact]
		public void TerminalCreditChoiceIsApprovedAsACreditSaleWithTheSignature()
		{
			terminal("credit");
			using (new TempFolder(settings("", TERMINAL)))
			{
				// CREDIT_DEBIT_SALE lets the terminal's choice decide; with "credit" the request
				// sent is a CREDIT_SALE.
				EasyIntegrator ei = sale(Trans.CREDIT_DEBIT_SALE, wait);
				Assert.True(ei.IsApproved(), ei.resultsFields.ResultMessage);
				Assert.Equal(Trans.CREDIT_SALE, command(ei));
				// The track 2 data from HIDSIM_6550_CARD comes back with ; and ? sentinels added
				// around it.
				Assert.Equal(";4111111111111111=28121010000000000000?", request(ei, "AccountData"));
				// the strokes with the approval's 12 characters put in, the first at the start
				Assert.Equal(SIGNATURE.Length + 12, ei.resultsFields.Signature.Length);
				Assert.Equal(ei.resultsFields.ApprovalNumberResult[0], ei.resultsFields.Signature[0]);
				System.Drawing.Rectangle bounds;
				List<System.Drawing.Point[]> strokes = DlgSignature.getStrokes(ei.resultsFields.Signature, out bounds);
				Assert.Equal(2, strokes.Count);
				// Point 10 of the first stroke is the start 100,100 after ten moves of 20,5: 100 +
				// 200 = 300 and 100 + 50 = 150; the second stroke reaches 280,240 after six moves
				// of 30,−10 from 100,300.
				Assert.Equal(new System.Drawing.Point(300, 150), strokes[0][10]);
				Assert.Equal(new System.Drawing.Point(280, 240), strokes[1][6]);
				// Writes signature.bmp into the current folder.
				Assert.True(Utilities.SaveSignatureAsBMP(ei.resultsFields.Signature, "signature.bmp"));
			}
		}

		[Fact]
		public void TerminalDebitChoiceSendsThePinBlockAsADebitSale()
		{
			terminal("debit");
			using (new TempFolder(settings("", TERMINAL)))
			{
				EasyIntegrator ei = sale(Trans.CREDIT_DEBIT_SALE, wait);
				Assert.True(ei.IsApproved(), ei.resultsFields.ResultMessage);
				// The debit choice turns the combined sale into DEBIT_SALE, carrying the PIN block
				// and SMID set in terminal().
				Assert.Equal(Trans.DEBIT_SALE, command(ei));
				Assert.Equal("0123456789ABCDEF", request(ei, "PinpadBlock"));
				Assert.Equal("FFFF9876543210E00001", request(ei, "SMID"));
				// a debit card the terminal sent without its SMID
				Environment.SetEnvironmentVariable("HIDSIM_6550_SMID", "");
				ei = sale(Trans.CREDIT_DEBIT_SALE, wait);
				// With an empty SMID the debit request is refused with this server message.
				Assert.Equal("INVALID CARD NUMBER", ei.resultsFields.ResultMessage);
			}
		}

		[Fact]
		public void TerminalCancelEndsAsNotApproved()
		{
			terminal("cancel");
			using (new TempFolder(settings("", TERMINAL)))
			{
				EasyIntegrator ei = sale(Trans.CREDIT_SALE, wait);
				Assert.False(ei.IsApproved());
				Assert.Equal("Transaction canceled by user.", ei.resultsFields.ResultMessage);
				Assert.Null(ei.docRequest);
			}
			// With no terminal present nothing answers, so the 2-second Timeout ends the sale well
			// inside sale()'s 30-second deadline.
			Environment.SetEnvironmentVariable("HIDSIM_DEVICES", null);
			using (new TempFolder(settings("", "CardReader=\"Ingenico6550\"><Ingenico6550 Timeout=\"2\"/>")))
				Assert.Equal("Timed out", sale(Trans.CREDIT_SALE, wait).resultsFields.ResultMessage);
		}

		private static string pinPad()
		{
			// The PIN pad is opened at PAD, where pinpad.py serves, and the debit prompt and PIN
			// entry each wait 5 seconds.
			return "CardReader=\"None\"><PinPad Port=\"" + PAD + "\" DebitPromptSeconds=\"5\" PinEntrySeconds=\"5\"/>";
		}

		[Fact]
		public void PinPadDebitSaleSendsThePadsPinBlock()
		{
			// The pad chooses debit and answers one second after it is asked, inside the 5-second
			// prompt.
			using (new StandIn("stubs/serial/pinpad.py", PAD + " --choice debit --answer-after 1", " -> "))
			using (new TempFolder(settings("", pinPad())))
			{
				EasyIntegrator ei = sale(Trans.DEBIT_SALE, key("5454545454545454", "1229"));
				Assert.True(ei.IsApproved(), ei.resultsFields.ResultMessage);
				Assert.Equal(Trans.DEBIT_SALE, command(ei));
				// Only the shape of the PIN block is checked: 16 upper-case hexadecimal digits.
				Assert.Matches("^[0-9A-F]{16}$", request(ei, "PinpadBlock"));
				Assert.StartsWith("FFFF9876543210E", request(ei, "SMID"));
				// the customer answers "DEBIT?" with yes after a second
				Assert.Matches("^[0-9A-F]{16}$", request(sale(Trans.CREDIT_DEBIT_SALE, key("5454545454545454", "1229")), "PinpadBlock"));
			}
		}

		[Fact]
		public void CustomersNoOnThePinPadRunsTheSaleAsCredit()
		{
			using (new StandIn("stubs/serial/pinpad.py", PAD + " --choice credit", " -> "))
			using (new TempFolder(settings("", pinPad())))
			{
				// The customer's no turns CREDIT_DEBIT_SALE into CREDIT_SALE, sent with an empty
				// PinpadBlock.
				EasyIntegrator ei = sale(Trans.CREDIT_DEBIT_SALE, key("5454545454545454", "1229"));
				Assert.True(ei.IsApproved(), ei.resultsFields.ResultMessage);
				Assert.Equal(Trans.CREDIT_SALE, command(ei));
				Assert.Equal("", request(ei, "PinpadBlock"));
			}
		}

		[Fact]
		public void PinPadThatDoesNotAnswerSendsNoDebit()
		{
			using (new StandIn("stubs/serial/pinpad.py", PAD + " --mute", " -> "))
			using (new TempFolder(settings("", pinPad())))
			{
				// A DEBIT_SALE has no credit to fall back on, so with a silent pad nothing is
				// sent.
				EasyIntegrator ei = sale(Trans.DEBIT_SALE, key("5454545454545454", "1229"));
				Assert.False(ei.IsApproved());
				Assert.Null(ei.docRequest);

				// The combined sale instead goes on as a credit sale once the pad has not
				// answered.
				ei = sale(Trans.CREDIT_DEBIT_SALE, key("5454545454545454", "1229"));
				Assert.Equal(Trans.CREDIT_SALE, command(ei));
			}
		}

		private static string vivo()
		{
			// The contactless reader is named in the Devices opening tag and reached at the VIVO
			// path.
			return "CardReader=\"VivoTech\" VivoPort=\"" + VIVO + "\">";
		}

		[Fact]
		public void ContactlessCardIsReadAndApproved()
		{
			using (new StandIn("stubs/serial/vivo.py", VIVO + " --tap-after 2 --first-card \"%B4111111111111111^DOE/JOHN^2812101?\""
				+ " --card \"%B4111111111111111^DOE/JOHN^2812101?;4111111111111111=2812101?\"", " -> "))
			using (new TempFolder(settings("ProcessAfterSwipe=\"1\"", vivo())))
			{
				// The tap alone completes the sale, and the AccountData sent is the full --card
				// value with both tracks.
				EasyIntegrator ei = sale(Trans.CREDIT_SALE, wait);
				Assert.True(ei.IsApproved(), ei.resultsFields.ResultMessage);
				Assert.Equal("%B4111111111111111^DOE/JOHN^2812101?;4111111111111111=2812101?", request(ei, "AccountData"));
			}
		}

		[Fact]
		public void ContactlessBodyFailingItsCheckIsAskedForAgain()
		{
			// --bad-check-once makes the first data fail its check, so the integrator asks for it
			// again.
			using (new StandIn("stubs/serial/vivo.py", VIVO + " --tap-after 1 --bad-check-once --card \";4111111111111111=2812101?\"", " -> "))
			using (new TempFolder(settings("ProcessAfterSwipe=\"1\"", vivo())))
			{
				// A CIPEILog.txt holding the current time turns logging on, as
				// LogWritesOnlyWhenActiveAndRollsOver shows, so the resend can be found in the
				// log.
				File.WriteAllText("CIPEILog.txt", DateTime.Now.ToString("s"));
				EasyIntegrator ei = sale(Trans.CREDIT_SALE, wait);
				Assert.True(ei.IsApproved(), ei.resultsFields.ResultMessage);
				Assert.Equal(";4111111111111111=2812101?", request(ei, "AccountData"));
				Assert.Contains("RESEND", File.ReadAllText("Log\\CipEI.log"));
			}
		}
	}
}
