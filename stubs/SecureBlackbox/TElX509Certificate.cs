// Stands in for the SecureBlackbox library: its X.509 certificate class, over the framework's X509Certificate2.
using System;
using System.IO;
using System.Security.Cryptography.X509Certificates;

using SBX509Types;

namespace SBX509 {
	public class TElX509Certificate {
		private X509Certificate2 cert;

		public TElX509Certificate(X509Certificate cert) {
			this.cert = new X509Certificate2(cert);
			IssuerName = new TElX509Name(this.cert.IssuerName);
		}

		public TElX509Name IssuerName { get; private set; }

		public DateTime ValidFrom { get { return cert.NotBefore; } }

		public DateTime ValidTo { get { return cert.NotAfter; } }

		/// <summary>The certificate in DER form.</summary>
		public bool SaveToBuffer(out byte[] buffer) {
			buffer = cert.RawData;
			return buffer.Length > 0;
		}

		/// <summary>Writes the certificate in DER form.</summary>
		public void SaveToStream(Stream stream) {
			byte[] data = cert.RawData;
			stream.Write(data, 0, data.Length);
		}
	}
}
