/*
 * Gives callers entry points for hashing and signature dialogs. Hash returns the dialog's hashed
 * account only when the dialog closes with OK, and "" otherwise. ShowSignature shows a signature
 * over the integrator screen when that screen still exists. The two save methods turn away short
 * input and then have the signature dialog write the file.
 */
using System;
using System.Windows.Forms;


namespace cyredex
{
	/// <summary>Utility functions for hashing account data and showing or saving signatures.</summary>
	public sealed class Utilities
	{
		private EasyIntegrator easyIntegrator = null;

		public int SignatureReduction = 60;

		internal static bool signatureCanceled = false;
		internal static bool requestAgain = true;
		internal static bool showDialog = true;

		public Utilities(EasyIntegrator easyIntegrator)
		{
			this.easyIntegrator = easyIntegrator;
		}

		public string Hash()
		{
			using (DlgHash a = new DlgHash(easyIntegrator))
			{
				if (a.ShowDialog() == DialogResult.OK)
					return a.hashedAccount;
				else
					return "";
			}
		}

		public static void ShowSignature(string Signature)
		{
			try
			{
				using (DlgShowSignature a = new DlgShowSignature(Signature, false))
				{
					// When cipScreen is missing or already disposed, the dialog is shown with no
					// owner.
					if (EasyIntegrator.cipScreen == null || EasyIntegrator.cipScreen.IsDisposed)
						a.ShowDialog(null);
					else
						a.ShowDialog(EasyIntegrator.cipScreen);
				}
			}
			catch (Exception)
			{
				// Any exception raised while building or showing the dialog is replaced by this
				// one generic message.
				CIPUtils.showException(new Exception("Unable to show signature. Probably wrong format."));
			}
		}

		public static bool SaveSignatureAsBMP(string Signature, string FileName)
		{
			DlgShowSignature a;
			try
			{
				// Input under 36 characters is refused before any dialog is built, and any
				// exception while building or saving returns false instead of propagating.
				if (CIPUtils.isBlank(Signature) || Signature.Length < 36)
				{
					CIPUtils.showException("Invalid signature.");
					return false;
				}
				a = new DlgShowSignature(Signature, false);
				return a.saveAsBMP(FileName);
			}
			catch (Exception)
			{
				return false;
			}
		}

		public static bool SaveSignatureAsJPG(string Signature, string FileName)
		{
			try
			{
				if (CIPUtils.isBlank(Signature) || Signature.Length < 36)
				{
					CIPUtils.showException("Invalid signature.");
					return false;
				}
				DlgShowSignature a = new DlgShowSignature(Signature, false);
				return a.saveAsJPG(FileName);
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
