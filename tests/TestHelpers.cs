using System;
using System.IO;

namespace cyredex.Tests
{
	/// <summary>Runs a test in a fresh working folder, where the integrator looks for CipEI.xml.</summary>
	internal sealed class TempFolder : IDisposable
	{
		private readonly string previous = Environment.CurrentDirectory;
		internal readonly string Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "cyredex-" + Guid.NewGuid().ToString("N"));

		internal TempFolder()
		{
			Directory.CreateDirectory(Path);
			Environment.CurrentDirectory = Path;
		}

		internal TempFolder(string settings) : this()
		{
			File.WriteAllText("CipEI.xml", settings);
		}

		public void Dispose()
		{
			Environment.CurrentDirectory = previous;
			try { Directory.Delete(Path, true); } catch (IOException) { }
		}
	}
}
