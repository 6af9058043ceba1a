// Stands in for the SecureBlackbox library: the issuer name of its X.509 certificate class.
using System.Security.Cryptography.X509Certificates;

using SBTypes;

namespace SBX509Types {
	/// <summary>
	/// Wraps a framework X500DistinguishedName; each property reads one attribute through
	/// TSBDistinguishedName.GetValue, giving "" when it is absent.
	/// </summary>
	public class TElX509Name {
		private X500DistinguishedName name;

		public TElX509Name(X500DistinguishedName name) {
			this.name = name;
		}

		public string CommonName { get { return TSBDistinguishedName.GetValue(name, "CN"); } }
		public string OrganizationUnit { get { return TSBDistinguishedName.GetValue(name, "OU"); } }
		public string Organization { get { return TSBDistinguishedName.GetValue(name, "O"); } }
		public string Locality { get { return TSBDistinguishedName.GetValue(name, "L"); } }
		public string StateOrProvince { get { return TSBDistinguishedName.GetValue(name, "S"); } }
		public string Country { get { return TSBDistinguishedName.GetValue(name, "C"); } }
	}
}
