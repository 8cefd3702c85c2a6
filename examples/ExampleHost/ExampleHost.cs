using System;
using System.Collections;
using System.IO;
using System.Reflection;
using PluginInterface;

namespace ExampleHost
{
	/// <summary>
	/// Example of the plug-in contract: a host over a table of day figures that loads
	/// "SQL Live Update.exe" by reflection, as the meter would, lets its first export run and
	/// destroys it. Command line: today's upload, download, seconds connected and ports
	/// ("port:count;" repeated).
	/// </summary>
	public class DayTableHost : Host
	{
		Hashtable figures = new Hashtable();

		public bool setStatsValue(DateTime day, string valueName, string val)
		{
			figures[day.Date.Ticks + ":" + valueName] = val;
			return true;
		}

		public string getStatsValue(DateTime day, string valueName)
		{
			return (string)figures[day.Date.Ticks + ":" + valueName];
		}

		long Figure(string name)
		{
			long value;
			long.TryParse(getStatsValue(DateTime.Today, name), out value);
			return value;
		}

		public piStatistics getStatistics()
		{
			return new piStatistics(0, 0, Figure("upload"), Figure("download"), 0, 0f, Figure("timeConnected"), Figure("upload"), Figure("download"));
		}

		public object[] getDeviceName() { return new object[0]; }
		public string getConfigValue(string valueName) { return null; }
		public bool execAction(string action, ArrayList arguments, Plugin plugin) { return false; }
		public string getNTMPath() { return AppDomain.CurrentDomain.BaseDirectory; }
		public void sendBroadcast(string message, ArrayList arguments, Plugin plugin) { }
		public string getVersion() { return "example"; }
		public void hideChartWnd() { }
		public void returnChartWnd() { }

		/// <summary>
		/// Finds the type that implements Plugin in the assembly, as a host does.
		/// </summary>
		public static Plugin Load(string path)
		{
			foreach (Type t in Assembly.LoadFrom(path).GetTypes())
			{
				if (typeof(Plugin).IsAssignableFrom(t) && !t.IsInterface) return (Plugin)Activator.CreateInstance(t);
			}
			return null;
		}

		[STAThread]
		static int Main(string[] args)
		{
			if (args.Length < 4)
			{
				Console.WriteLine("usage: ExampleHost.exe upload download secondsConnected ports");
				return 1;
			}
			DayTableHost host = new DayTableHost();
			host.setStatsValue(DateTime.Today, "upload", args[0]);
			host.setStatsValue(DateTime.Today, "download", args[1]);
			host.setStatsValue(DateTime.Today, "timeConnected", args[2]);
			host.setStatsValue(DateTime.Today, "ports", args[3]);
			Plugin plugin = Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SQL Live Update.exe"));
			plugin.host = host;
			Console.WriteLine(plugin.name + ": " + plugin.description);
			if (!plugin.init())
			{
				Console.WriteLine("the plug-in could not start");
				return 1;
			}
			plugin.destroy();
			Console.WriteLine("today's figures handed over; see the table TrafficStatistics");
			return 0;
		}
	}
}
