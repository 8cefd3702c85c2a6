using System;
using System.IO;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// Runs a test in its own temporary working directory, and closes the modal dialogs that the
	/// code under test opens (a Forms timer ticks inside their message loop).
	/// </summary>
	public class TempDir : IDisposable
	{
		public readonly string Path;
		readonly string old;

		public TempDir()
		{
			old = Environment.CurrentDirectory;
			Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "ntm-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(Path);
			Environment.CurrentDirectory = Path;
		}

		public void Dispose()
		{
			Environment.CurrentDirectory = old;
			try { Directory.Delete(Path, true); } catch { }
		}

		/// <summary>
		/// Runs action; every form that opens while it runs is closed, and their titles returned.
		/// </summary>
		public static string CloseDialogs(Action action)
		{
			string titles = "";
			Timer timer = new Timer();
			timer.Interval = 200;
			timer.Tick += delegate {
				foreach (Form f in new System.Collections.ArrayList(Application.OpenForms))
				{
					if (f.Modal) { titles += f.Text + ";"; f.Close(); }
				}
			};
			timer.Start();
			try { action(); }
			finally { timer.Stop(); timer.Dispose(); }
			return titles;
		}
	}
}
