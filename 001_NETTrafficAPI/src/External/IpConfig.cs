using System;
using System.Diagnostics;
using System.Threading;
using NET_Traffic_API.Communication;

namespace NET_Traffic_API.External
{
	/// <summary>
	/// Determines and holds the IP configuration.
    /// WinVista deprecated netstat -b, thus we need to find the IP addresses the 
    /// other way.
	/// </summary>
	internal class IpConfig
	{
		/// <summary>
		/// Whole text output of ipconfig, one line per "\n"; it is read once when the object is
		/// built and never refreshed.
		/// </summary>
		private string ipc;

		public IpConfig()
		{
            try
            {
                // A failure on the first run is retried once after half a second; a second failure
                // is not caught and leaves the constructor.
                getIpConfig();
            }
            catch (Exception)
            {
                Thread.Sleep(500);
                getIpConfig();
            }
		}

		private void getIpConfig()
		{
            ipc = "";
			Process proc = new Process();
			proc.StartInfo.CreateNoWindow = true;
			proc.StartInfo.FileName = "ipconfig";
			proc.StartInfo.UseShellExecute = false;
			proc.StartInfo.RedirectStandardOutput = true;
			proc.Start();
			proc.PriorityClass = ProcessPriorityClass.High;
            try
            {
                while (true)
                {
                    // A null line from ReadLine ends the loop, which happens once the process
                    // output is closed.
                    proc.StandardOutput.Peek();
                    string line = proc.StandardOutput.ReadLine();
                    if (line == null)
                        break;
                    ipc += line + "\n";

                }
            }
            catch { }
            proc.Close();
            Log.Write("IPConfig", ipc, false);
		}

		/// <summary>
		/// Finds the IP address for the specified network card.
		/// </summary>
		/// <param name="nic">string identifying the network card.</param>
		/// <returns>an IP address as a byte array.</returns>
		public byte[] FindIpAddress(string nic)
		{
			try
			{
				// Only the first match of the card name is used; the address and the
				// "disconnected" text are searched for after it.
				int pos = ipc.IndexOf(nic);
				if (pos < 0)
					return new byte[4];

				// Older output labels the line "IP Address", newer "IPv4 Address"; the first one
				// found after the card wins, even if it belongs to a later card.
				int s = ipc.IndexOf("IP Address", pos);
				if(s < 0){
					s = ipc.IndexOf("IPv4 Address", pos);
				}
				int d = ipc.IndexOf("disconnected", pos);

				int ss = ipc.IndexOf(":", s);
				int se = ipc.IndexOf("\n", s);
				// The value starts two characters after the colon, skipping the colon and one
				// space, and runs to the end of the line.
				string ipAddress = ipc.Substring(ss+2, se-(ss+2));
				// A "disconnected" text between the card name and the address line forces 0.0.0.0.
				if(d > pos && d < s){
					ipAddress = "0.0.0.0";
				}

				// A value that is not four dotted numbers throws while parsing and falls through
				// to the all-zero result below.
				string[] sip = ipAddress.Split('.');
				byte[] ip = new byte[sip.Length];
				for(short x = 0; x < sip.Length; x++){
					ip[x] = byte.Parse(sip[x]);
				}
				Log.Write("IPConfig", "Found IP for " + nic + ": " + ipAddress, false);
				return ip;
			}
			catch (Exception e)
			{
				Log.Write("IPConfig", "Failed to detect IP for " + nic + ": " + e.Message, false);
			}

			return new byte[4];
		}
	}
}
