/*
 * Holds the store details, footer lines and three feature flags used for receipts. clear resets
 * every text field to an empty string and every flag to false, while setReceipt refills all of
 * them from named child fields of one XML element through CIPUtils.getField, turning the three Use
 * values into booleans with CIPUtils.isTrue.
 */
using System;
using System.Xml;

namespace cyredex
{
	public sealed class ReceiptFields
	{
		public String LicenseName;
		public String StoreName;
		public String MerchantNumber;
		public String StoreAddress1;
		public String StoreAddress2;
		public String CityStateZip;
		public String StorePhone;
		public String Footer1;
		public String Footer2;
		public String Footer3;
		public bool UseTips;
		public bool UseFees;
		public bool UseLevel2;
		
		public void clear()
		{
			LicenseName = "";
			StoreName = "";
			MerchantNumber = "";
			StoreAddress1 = "";
			StoreAddress2 = "";
			CityStateZip = "";
			StorePhone = "";
			Footer1 = "";
			Footer2 = "";
			Footer3 = "";
			UseTips = false;
			UseFees = false;
			UseLevel2 = false;
		}
		
		/// <summary>
		/// Sets the receipt data for each transaction.
		/// </summary>
		/// <param name="elem"></param>
		internal void setReceipt(XmlElement elem)
		{
			LicenseName = CIPUtils.getField(elem, "LicenseName");
			StoreName = CIPUtils.getField(elem, "StoreName");
			MerchantNumber = CIPUtils.getField(elem,"MerchantNumber");
			// StoreAddress1 is read from the field named "StoreAddress", with no numeric suffix,
			// unlike StoreAddress2.
			StoreAddress1 = CIPUtils.getField(elem,"StoreAddress");
			StoreAddress2 = CIPUtils.getField(elem, "StoreAddress2");
			// The whole city, state and zip line comes from the single field named "City".
			CityStateZip = CIPUtils.getField(elem,"City");
			StorePhone = CIPUtils.getField(elem,"StorePhone");
			Footer1 = CIPUtils.getField(elem,"Footer1");
			Footer2 = CIPUtils.getField(elem,"Footer2");
			Footer3 = CIPUtils.getField(elem,"Footer3");

			UseTips =  CIPUtils.isTrue(CIPUtils.getField(elem,"UseTips"));
			UseFees = CIPUtils.isTrue(CIPUtils.getField(elem,"UseFees"));
			UseLevel2 = CIPUtils.isTrue(CIPUtils.getField(elem,"UseLevel2"));
		}
	}
}
