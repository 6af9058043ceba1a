using System;
using System.Globalization;
using cyredex;

namespace Example
{
	/// <summary>
	/// A point of sale's part: runs one transaction through the integrator and prints what a
	/// point of sale would show. CipEI.xml in the working folder says where the transaction goes.
	/// Usage: Example TransType Amount [Account] [ExpMMYY] [UniqueTransRef]
	/// CIP_SERVER_CERTIFICATE may hold the local server's certificate as hex, as a point of sale
	/// that keeps it hands it in; without it the integrator asks the user to accept it once.
	/// CIP_SPLIT may split the payment over server ports, e.g. "9010:60,9011:40".
	/// </summary>
	internal static class Program
	{
		[STAThread]
		private static int Main(string[] args)
		{
			if (args.Length < 2)
			{
				Console.WriteLine("Usage: Example TransType Amount [Account] [ExpMMYY] [UniqueTransRef]");
				return 2;
			}
			EasyIntegrator ei = new EasyIntegrator();
			string certificate = Environment.GetEnvironmentVariable("CIP_SERVER_CERTIFICATE");
			if (!string.IsNullOrEmpty(certificate))
				ei.certificateFields.SetServerCertificateAsHex(certificate);
			ei.transFields.AmountTotal = double.Parse(args[1], CultureInfo.InvariantCulture);
			if (args.Length > 2)
				ei.transFields.AccountData = args[2];
			if (args.Length > 3)
				ei.transFields.AccountExpirationDate = args[3];
			if (args.Length > 4)
				ei.transFields.UniqueTransRef = args[4];
			ei.transFields.Cashier = "Example";
			string[] split = (Environment.GetEnvironmentVariable("CIP_SPLIT") ?? "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
			foreach (string part in split)
				ei.multiTrans.AddTransaction(part.Split(':')[0], double.Parse(part.Split(':')[1], CultureInfo.InvariantCulture));

			bool approved = ei.transaction(args[0]);
			ResultsFields r = ei.resultsFields;
			Console.WriteLine("Status:       " + (approved ? "APPROVED" : "NOT APPROVED"));
			Console.WriteLine("Message:      " + r.ResultMessage);
			Console.WriteLine("Type:         " + r.TransactionType);
			Console.WriteLine("Approval:     " + r.ApprovalNumberResult);
			Console.WriteLine("Account:      " + r.MaskedAccount + " " + r.AccountCardType);
			Console.WriteLine("Name:         " + r.BillingName);
			Console.WriteLine("Reference:    " + r.UniqueTransID);
			Console.WriteLine("Balance:      " + r.AmountBalance.ToString("0.00", CultureInfo.InvariantCulture));
			Console.WriteLine("AVS / CVV:    " + r.AVSResponseText + " / " + r.CVVResponseText);
			Console.WriteLine("Receipt:      " + r.receiptFields.LicenseName + " - " + r.receiptFields.StoreName);
			if (!string.IsNullOrEmpty(r.Signature))
				Console.WriteLine("Signature:    " + (Utilities.SaveSignatureAsBMP(r.Signature, "signature.bmp") ? "signature.bmp" : r.Signature));
			if (ei.resultsFeeFields.AmountFee > 0)
				Console.WriteLine("Fee:          " + ei.resultsFeeFields.AmountFee.ToString("0.00", CultureInfo.InvariantCulture)
					+ " " + ei.resultsFeeFields.ResultMessage + " " + ei.resultsFeeFields.UniqueTransID);
			foreach (string part in split)
			{
				string port = part.Split(':')[0];
				ResultsFields p = ei.multiTrans.GetResults(port);
				ResultsFields f = ei.multiTrans.GetFeeResults(port);
				Console.WriteLine("Port " + port + ":    " + p.receiptFields.LicenseName
					+ " " + (p.ResultStatus ? "APPROVED" : "NOT APPROVED") + " " + p.ResultMessage
					+ (f == null || f.AmountFee == 0 ? "" : " fee " + f.AmountFee.ToString("0.00", CultureInfo.InvariantCulture)));
			}
			return approved ? 0 : 1;
		}
	}
}
