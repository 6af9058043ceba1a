/*
 * Runs Utilities.Hash with a DialogDriver answering its forms. One run types the account number
 * into the dialog and another lets the simulated reader deliver a swipe, and both must give the
 * same 40-character hash. A malformed swipe must raise the swipe error and leave the dialog open
 * until Cancel, which makes Hash return an empty string.
 */
using System;
using System.Windows.Forms;
using Xunit;

namespace cyredex.Tests
{
	/// <summary>Utilities.Hash through its dialog, keyed and swiped on the simulated reader.</summary>
	public class HashTests
	{
		private const string SWIPE = "%B4111111111111111^DOE/JOHN^2812101?;4111111111111111=2812101?";

		private static string hash(string swipe, Func<Form, bool> answer)
		{
			// The device variable is set only when a swipe is given, so the keyed run has no
			// reader; the finally block clears both variables so later tests start without them.
			Environment.SetEnvironmentVariable("HIDSIM_DEVICES", swipe == null ? null : "IDTech");
			Environment.SetEnvironmentVariable("HIDSIM_SWIPE", swipe);
			try
			{
				using (new TempFolder("<CipEI><Config ScreenNumber=\"0\"/><Devices CardReader=\"IDTech\"/></CipEI>"))
				using (new DialogDriver(answer))
					return new Utilities(new EasyIntegrator()).Hash();
			}
			finally
			{
				Environment.SetEnvironmentVariable("HIDSIM_DEVICES", null);
				Environment.SetEnvironmentVariable("HIDSIM_SWIPE", null);
			}
		}

		/// <summary>Leaves the dialog to the reader, or cancels it when no swipe came in 20 seconds.</summary>
		private static Func<Form, bool> readerOnly()
		{
			DateTime end = DateTime.Now.AddSeconds(20);
			// The answer stays false until the 20 seconds pass, so the driver leaves every form
			// alone and the swipe alone has to complete the dialog.
			return f => DateTime.Now > end && f is DlgHash && DialogDriver.click(f, "Cancel");
		}

		[Fact]
		public void KeyedAndSwipedCardGiveTheSameHash()
		{
			string keyed = hash(null, f =>
			{
				if (!(f is DlgHash))
					return false;
				DialogDriver.find(f, "edtAccount").Text = "4111111111111111";
				return DialogDriver.click(f, "OK");
			});
			Assert.Equal(40, keyed.Length);
			Assert.Equal(keyed, hash(SWIPE, readerOnly()));
		}

		[Fact]
		public void BadSwipeKeepsTheDialogOpenAndCancelGivesNothing()
		{
			bool refused = false;
			Assert.Equal("", hash("%B4111111111111111^DOE", f =>
			{
				// refused becomes true only after OK is clicked on the error box, so Cancel is
				// clicked only once the bad swipe has been turned down and the dialog is still
				// showing.
				if (f.Text == CIPUtils.BRANDING && DialogDriver.textOf(f).Contains(Swipe.swipeError))
					return refused = DialogDriver.click(f, "OK");
				return refused && f is DlgHash && DialogDriver.click(f, "Cancel");
			}));
			Assert.True(refused);
		}
	}
}
