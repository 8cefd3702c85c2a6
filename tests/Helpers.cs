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

	/// <summary>
	/// Reaches a form's controls and handlers as its own code does.
	/// </summary>
	public static class Inside
	{
		const System.Reflection.BindingFlags All = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance;

		public static T Get<T>(object o, string field)
		{
			return (T)o.GetType().GetField(field, All).GetValue(o);
		}

		public static void Set(object o, string field, object value)
		{
			o.GetType().GetField(field, All).SetValue(o, value);
		}

		public static object Call(object o, string method, params object[] args)
		{
			if (method.EndsWith("_Click") && args.Length == 0) args = new object[] { null, EventArgs.Empty };
			return o.GetType().GetMethod(method, All).Invoke(o, args);
		}
	}
}
