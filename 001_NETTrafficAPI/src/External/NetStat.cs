using System;
using System.Diagnostics;
using System.Threading;
using System.Collections;
using System.Timers;
using NET_Traffic_API.Communication;

namespace NET_Traffic_API.External
{
	/// <summary>
	/// Determines and holds the netstat information.
	/// </summary>
	public class NetStat
	{
		/// <summary>
		/// Never assigned, so Stop does nothing.
		/// </summary>
		private System.Timers.Timer timer;
		private int errorRate;
		private string netstatText = "";

		private Hashtable portCache = new Hashtable();

		/// <summary>
		/// A failure on the first netstat run is retried once after half a second; a second failure
		/// leaves the constructor.
		/// </summary>
		public NetStat()
		{
            try
            {
                getNetStat();
            }
            catch (Exception)
            {
                Thread.Sleep(500);
                getNetStat();
            }
		}

		public void Stop(){
			if(timer != null)
				timer.Stop();
		}

		private void getNetStat()
		{
			// The lock is on portCache, which is never replaced, because netstatText is.
			lock(portCache){
				netstatText = "";
				Process proc = new Process();
				proc.StartInfo.CreateNoWindow = true;
				proc.StartInfo.FileName = "netstat";
				proc.StartInfo.Arguments = "-b";
				proc.StartInfo.UseShellExecute = false;
				proc.StartInfo.RedirectStandardOutput = true;
				proc.Start();
				proc.PriorityClass = ProcessPriorityClass.High;
				try
				{
					while (true)
					{
						// A null line from ReadLine ends the loop, once netstat has closed its output.
						string line = proc.StandardOutput.ReadLine();
						if (line == null)
							break;
						netstatText += line + "\n";

					}
				}
				catch { }
				proc.Close();
			}
			Log.Write("NetStat", "Executed application detection routine", false);
		}

		/// <summary>
		/// Finds the name of the application that uses the specified port.
		/// </summary>
		/// <param name="port">identification for the application.</param>
		/// <param name="port2">alternative identification for the application.</param>
		/// <returns>a string containing the name.</returns>
		public string FindApplication(string port, string port2){
			// After more than 15 misses in a row the netstat output is captured again and the
			// counter reset.
			if(errorRate > 15){
				getNetStat();
				errorRate = 0;
			}
			// Cached answers reset the miss counter and skip the text search.
			if(portCache.ContainsKey(port)){
				errorRate = 0;
				return (string)portCache[port];
			}
			if(portCache.ContainsKey(port2)){
				errorRate = 0;
				return (string)portCache[port2];
			}
			try
			{
				string app = null;
				lock(portCache){
					int exe = netstatText.IndexOf(port);
					if (exe < 0){
						exe = netstatText.IndexOf(port2);
						if (exe < 0){
							errorRate++;
							return null;
						}
					}

					int end = 0;
					// The application name is the first bracketed text after the port match, e.g.
					// "[app.exe]".
					int l = netstatText.IndexOf("[", exe);
					if(l > 0){
						end = netstatText.IndexOf("]", exe);
					}
					// A colon between the matched line and the bracket, another entry's address, is
					// treated as a miss.
					int se = netstatText.IndexOf(":", netstatText.IndexOf("\n", exe));
					if(se > 0 && se < l){
						errorRate++;
						return null;
					}

					app = netstatText.Substring(l+1, end-(l+1));
					// Only the first key is cached, even when the match came from port2; adding a
					// key already present throws and is caught as a miss.
					portCache.Add(port, app);
					errorRate = 0;
				}
				return app;
			}
			catch { }
			errorRate++;
			return null;
		}
	} //-------------------- 	CLASS : NetStat END ----------------------------
}
