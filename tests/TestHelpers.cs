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

namespace cyredex.Tests
{
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Threading;
	using System.Windows.Forms;

	/// <summary>
	/// A stand-in from stubs/ run as a process for one test; it prints "ready" (the serial devices:
	/// their link, "PATH -> /dev/pts/N") once it listens.
	/// </summary>
	internal sealed class StandIn : IDisposable
	{
		internal static readonly string Root = findRoot();
		private readonly Process process;

		internal StandIn(string script, string arguments, string ready = "ready")
		{
			ProcessStartInfo info = new ProcessStartInfo("python3", "-u " + System.IO.Path.Combine(Root, script) + " " + arguments);
			info.UseShellExecute = false;
			info.RedirectStandardOutput = true;
			process = Process.Start(info);
			string line;
			while ((line = process.StandardOutput.ReadLine()) != null && !line.Contains(ready))
			{
			}
			if (line == null)
				throw new InvalidOperationException(script + " did not start");
		}

		private static string findRoot()
		{
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			while (!File.Exists(System.IO.Path.Combine(dir, "cyredex.sln")))
				dir = System.IO.Path.GetDirectoryName(dir.TrimEnd('/'));
			return dir;
		}

		public void Dispose()
		{
			try { process.Kill(); process.WaitForExit(); } catch (InvalidOperationException) { }
		}
	}

	/// <summary>
	/// Answers the library's dialogs as a user would: while alive, it hands each open form to the
	/// given answer on the form's own thread; the answer returns true once it has acted.
	/// </summary>
	internal sealed class DialogDriver : IDisposable
	{
		private readonly Func<Form, bool> answer;
		private readonly Thread thread;
		private volatile bool stop;
		internal readonly List<string> Seen = new List<string>();

		internal DialogDriver(Func<Form, bool> answer)
		{
			this.answer = answer;
			thread = new Thread(run);
			thread.IsBackground = true;
			thread.Start();
		}

		private void run()
		{
			while (!stop)
			{
				Thread.Sleep(200);
				Form[] forms;
				try
				{
					forms = new Form[Application.OpenForms.Count];
					((System.Collections.ICollection)Application.OpenForms).CopyTo(forms, 0);
				}
				catch (Exception) { continue; }
				foreach (Form f in forms)
				{
					if (f == null || !f.Visible || f.IsDisposed)
						continue;
					try
					{
						f.Invoke((MethodInvoker)delegate
						{
							string text = f.GetType().Name + ": " + f.Text + " " + textOf(f);
							if (answer(f))
								lock (Seen) Seen.Add(text);
						});
					}
					catch (Exception) { }
				}
			}
		}

		/// <summary>All the text a form shows, for asserting on what the user saw.</summary>
		internal static string textOf(Control c)
		{
			System.Reflection.FieldInfo message = c.GetType().GetField("msgbox_text",
				System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
			string s = c.Text + (message == null ? "" : " " + message.GetValue(c));
			foreach (Control child in c.Controls)
				s += " " + textOf(child);
			return s;
		}

		internal static Control find(Control c, string name)
		{
			Control[] found = c.Controls.Find(name, true);
			return found.Length > 0 ? found[0] : null;
		}

		/// <summary>Clicks the visible button of a form that shows the given text.</summary>
		internal static bool click(Form f, string text)
		{
			foreach (Control c in all(f))
			{
				Button b = c as Button;
				if (b != null && b.Text.Replace("&", "") == text && b.Visible)
				{
					b.PerformClick();
					return true;
				}
			}
			return false;
		}

		/// <summary>Clicks the visible button of one of the library's forms that closes it with the given result.</summary>
		internal static bool click(Form f, DialogResult result)
		{
			foreach (Control c in all(f))
			{
				Button b = c as Button;
				if (b != null && b.DialogResult == result && b.Visible)
				{
					b.PerformClick();
					return true;
				}
			}
			return false;
		}

		private static List<Control> all(Control c)
		{
			List<Control> list = new List<Control>();
			foreach (Control child in c.Controls)
			{
				list.Add(child);
				list.AddRange(all(child));
			}
			return list;
		}

		/// <summary>Stops the driver; a form whose thread no longer runs its messages is left behind.</summary>
		public void Dispose()
		{
			stop = true;
			thread.Join(2000);
		}
	}
}
