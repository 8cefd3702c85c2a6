using System;
using NET_Traffic_API.Data;
using NET_Traffic_API.External;

namespace TrafficExample
{
	/// <summary>
	/// Example of the traffic library: pushes one packet record given on the command line into
	/// DataCollector, names the program of a local endpoint with NetStat, and writes
	/// traffic-statistics.data in the working directory.
	/// </summary>
	class Program
	{
		static int Main(string[] args)
		{
			if (args.Length < 5)
			{
				Console.WriteLine("usage: TrafficExample.exe card program port up|down size [local-ip:port]");
				return 1;
			}
			DataCollector collector = DataCollector.GetInstance();
			collector.PushData(args[3] == "up", int.Parse(args[4]), int.Parse(args[2]), args[0], args[1]);
			if (args.Length > 5)
			{
				string app = new NetStat().FindApplication(args[5], args[5]);
				Console.WriteLine(args[5] + " belongs to " + (app == null ? "no program found" : app));
			}
			collector.WriteData(true);
			Console.WriteLine("written: traffic-statistics.data");
			return 0;
		}
	}
}
