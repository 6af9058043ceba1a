// Stands in for the SecureBlackbox library: reading one attribute of a distinguished name.
using System.Security.Cryptography.X509Certificates;

namespace SBTypes {
	public static class TSBDistinguishedName {
		/// <summary>
		/// The first value of the attribute named key ("CN", "OU", "O", "L", "S" or "C"), "" when absent.
		/// </summary>
		public static string GetValue(X500DistinguishedName name, string key) {
			foreach (string line in name.Decode(X500DistinguishedNameFlags.UseNewLines | X500DistinguishedNameFlags.DoNotUsePlusSign).Split('\r', '\n')) {
				int eq = line.IndexOf('=');
				if (eq < 0)
					continue;
				string k = line.Substring(0, eq).Trim();
				if (k == key || (key == "S" && k == "ST")) {
					string v = line.Substring(eq + 1).Trim();
					if (v.Length > 1 && v[0] == '"' && v[v.Length - 1] == '"')
						v = v.Substring(1, v.Length - 2).Replace("\"\"", "\"");
					return v;
				}
			}
			return "";
		}
	}
}
