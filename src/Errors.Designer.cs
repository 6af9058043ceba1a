namespace cyredex
{
	[System.Diagnostics.DebuggerNonUserCode]
	[System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
	internal class Errors
	{
		private static System.Resources.ResourceManager resourceMan;

		private static System.Globalization.CultureInfo resourceCulture;

		internal Errors()
		{
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					System.Resources.ResourceManager temp = new System.Resources.ResourceManager("cyredex.Errors", typeof(Errors).Assembly);
					resourceMan = temp;
				}
				return resourceMan;
			}
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static System.Globalization.CultureInfo Culture
		{
			get { return resourceCulture; }
			set { resourceCulture = value; }
		}

		internal static string Invalid_amount
		{
			get { return ResourceManager.GetString("Invalid_amount", resourceCulture); }
		}

		internal static string Invalid_date
		{
			get { return ResourceManager.GetString("Invalid_date", resourceCulture); }
		}

		internal static string Invalid_transaction_type_for_fee_based_license
		{
			get { return ResourceManager.GetString("Invalid_transaction_type_for_fee_based_license", resourceCulture); }
		}

		internal static string No_certificate_found
		{
			get { return ResourceManager.GetString("No_certificate_found", resourceCulture); }
		}

		internal static string Unable_to_save_signature
		{
			get { return ResourceManager.GetString("Unable_to_save_signature", resourceCulture); }
		}
	}
}
