/*
 * Holds the connection settings for a local server and for the payment and gift gateways, and
 * picks gateway addresses from the test-mode and failover flags. Clear or populate fills the
 * fields, and the URL and mode helpers read them later. The failover flags are only read here,
 * never set. mode reaches the owning integrator's config, so it needs the constructor's
 * integrator.
 */
using System;

namespace cyredex
{
	public sealed class CommunicationFields
	{
		internal static int  TIME_TO_WAIT = 90000;
		public string ServerID;
		public string MachineNameIP; // MachineName or IP
		public int Port;
		private EasyIntegrator easyIntegrator = null;
		public int TimeToWait = TIME_TO_WAIT;
		public string UserName = "";
		public string UserPassword = "";
		internal bool InTestMode = false;
		internal bool IsMultiLocation = false;
		internal string MultiLocationUserName = "";
		internal string MultiLocationPassword = "";

		internal string GiftServer = "";
		internal string GiftServerPassword = "";
		internal string GiftTestPrimaryURL = GIFT_TEST_PRIMARY_URL;
		internal string GiftTestSecondaryURL = "";

		private static string GIFT_TEST_PRIMARY_URL = "www.mivonotestserver.example";
		private static string GIFT_PRIMARY_URL = "www.mivonogserver1.example";
		private static string GIFT_SECONDARY_URL = "www.mivonogserver2.example";

		internal bool giftFailOver = false;
		internal bool failOver = false;

		/// <summary>
		/// Clear runs first and does not touch easyIntegrator, so the reference set after it
		/// survives.
		/// </summary>
		internal CommunicationFields(EasyIntegrator easyIntegrator) 
		{
			Clear();
			this.easyIntegrator = easyIntegrator;
		}

		/// <summary>
		/// Despite the name, failover returns the secondary address. In test mode that is
		/// GiftTestSecondaryURL, which Clear leaves empty.
		/// </summary>
		internal string getGiftPrimaryURL() 
		{
			if (giftFailOver)
			{
				if (InTestMode)
					return GiftTestSecondaryURL;
				else
					return GIFT_SECONDARY_URL;
			}
			else 
			{
				if (InTestMode)
					return GiftTestPrimaryURL;
				else
					return GIFT_PRIMARY_URL;
			}
		}

		private string getGiftTestURL() 
		{
			if (giftFailOver)
				return GiftTestSecondaryURL;
			return GiftTestPrimaryURL;
		}

		internal string mode()
		{
			return mode(false);
		}

		internal string mode(bool isGift)
		{
			String toRet = "";
			if (easyIntegrator.configFields.inCustomerMode())
			{
				// isGift chooses which failover flag is reported, and the test-mode text is then
				// appended to either one.
				if (giftFailOver && isGift)
					toRet = " [GIFT SYSTEM ON FAILOVER]";
				if (failOver && !isGift) 
					toRet = " [SYSTEM ON FAILOVER]";
				if (InTestMode)
					toRet += " ****** TEST MODE ******";

			}

			string versionNumber = EasyIntegrator.VersionNumber();
			string[] versionNumberStrings = versionNumber.Split('.');
			int vnNumber = 0;
			if (versionNumberStrings.Length > 3)
				vnNumber = CIPUtils.parseInt(versionNumberStrings[2], 0);
			if (vnNumber == 0)
				toRet += " [BETA]"; // betas have a 0 as the third part of the version number
			return toRet;
		}

		internal string getURL()
		{
			string toRet;
			// In test mode, both branches use the sandbox host, so failover changes the host only
			// in live mode.
			if (failOver)
			{
				if (InTestMode)
					toRet = "sandbox";
				else
					toRet = "secure2";
			}
			else
			{
				if (InTestMode)
					toRet = "sandbox";
				else
					toRet = "secure";
			}
			return "https://" + toRet + ".mivono.example/soap/gate/B593160A";
		}
		
		private string addWww(string s)
		{
			string q = s;
			string[] g = q.Split('.');
			if (g[0].ToLower().StartsWith("mivono"))
				return "www." + s;
			return s;
		}

		public void Clear() 
		{
			ServerID = "";
			MachineNameIP = "localhost"; 
			Port = 9010;
			TimeToWait = TIME_TO_WAIT;
			UserName = "";
			UserPassword = "";
			GiftServer = "";
			GiftServerPassword = "";
			GiftTestPrimaryURL = GIFT_TEST_PRIMARY_URL;
			GiftTestSecondaryURL = "";
			InTestMode = false;
			IsMultiLocation = false;
			MultiLocationUserName = MultiLocationPassword = "";
		}

		/// <summary>
		/// Nothing is built or logged while the log is inactive. The gateway line shows the gift
		/// test URL even when test mode is off.
		/// </summary>
		internal void logIt(Log log, bool isGateway) 
		{
			if (log.isActive) 
			{
				String s;
				if (!isGateway)
					s = "CommunicationFields: IP: "+ MachineNameIP + " - Port: " + Port + " - TimeToWait: " + TimeToWait;
				else
					s = "CommunicationFields: Processor: " + CIPUtils.MIVONO_NET + " - Test Mode: " + CIPUtils.booleanString(InTestMode) 
						+ " - MultiLocation: " + CIPUtils.booleanString(IsMultiLocation)
						+ " - In Gift Failover State: " + CIPUtils.booleanString(giftFailOver)
						+ " - Gift Test URL: " + getGiftTestURL();

				log.log(s);
			}
		}

		/// <summary>
		/// Unlike Clear, this resets only the three local-connection fields and leaves credentials
		/// and gateway settings alone.
		/// </summary>
		internal void setDefaults() 
		{
			MachineNameIP = "localhost";
			Port = 9010;
			TimeToWait = TIME_TO_WAIT;
		}

		/// <summary>
		/// XmlElement.GetAttribute returns an empty string for a missing attribute, so absent text
		/// fields become empty. Port and TimeToWait pass 9010 and TIME_TO_WAIT as fallbacks.
		/// </summary>
		internal void populate(System.Xml.XmlElement elem) 
		{
			MachineNameIP = elem.GetAttribute("MachineNameIP");
			Port = CIPUtils.parseInt(elem.GetAttribute("Port"), 9010);
			ServerID = elem.GetAttribute("ServerID");
			TimeToWait = CIPUtils.parseInt(elem.GetAttribute("TimeToWait"), TIME_TO_WAIT);
			UserName = elem.GetAttribute("UserName");
			UserPassword = elem.GetAttribute("Password");
			GiftServer = elem.GetAttribute("GiftServer");
			GiftServerPassword = Hatzfana.iHatzfen(elem.GetAttribute("GiftServerPassword"));
			
			GiftTestPrimaryURL = addWww(elem.GetAttribute("GiftTestPrimaryURL"));
			// The blank check runs after addWww, so an empty attribute still falls back to the
			// built-in test address.
			if (CIPUtils.isBlank(GiftTestPrimaryURL))
				GiftTestPrimaryURL = GIFT_TEST_PRIMARY_URL;

			GiftTestSecondaryURL = addWww(elem.GetAttribute("GiftTestSecondaryURL"));
			
			InTestMode = CIPUtils.isTrue(elem.GetAttribute("InTestMode"));
			IsMultiLocation = CIPUtils.isTrue(elem.GetAttribute("IsMultiLocation"));
			MultiLocationUserName = elem.GetAttribute("MultiLocUserName");
			MultiLocationPassword = elem.GetAttribute("MultiLocPassword");
		}
	}
}
