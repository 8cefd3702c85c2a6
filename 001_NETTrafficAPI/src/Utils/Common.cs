/*
 * Small helpers for comparing and printing IP byte arrays and for formatting a byte rate.
 */
using System;

namespace NET_Traffic_API.Utils
{
	/// <summary>
	/// Some utilities.
	/// </summary>
	public class Common
	{
		public static bool ipEquals(byte[] ip1, byte[] ip2)
		{
			// Arrays of different lengths, such as 4 and 16 bytes, never compare equal.
			if(ip1.Length != ip2.Length)
				return false;
			for(int i = 0; i < ip1.Length; i++)
				if(ip1[i] != ip2[i])
					return false;
			return true;
		}

		public static string ipToString(byte[] ip1)
		{
			string res = "";
			if(ip1.Length > 0){
				for(int i = 0; i < ip1.Length; i++){
					// Bytes are joined with commas, so {10,0,0,1} gives "10,0,0,1".
					if(i > 0)
						res += "," + ip1[i];
					else
						res += "" + ip1[i];
				}
			}
			return res;
		}

		public static string getSpeedString(long speed)
		{
			string speedString;
			// Thresholds are decimal but the division is binary: 1500000 gives 1500000/1048576,
			// shown as 1.43MB/s.
			if (speed > 1000*1000*1000){
				speedString = ((Math.Round((double)speed / 1024 / 1024 / 1024, 3)) + "GB/s");
			}else if (speed > 1000*1000){
				speedString = ((Math.Round((double)speed / 1024 / 1024, 2)) + "MB/s");
			}else if (speed > 1000){
				speedString = ((Math.Round((double)speed / 1024, 1)) + "KB/s");
			}else{
				speedString = (speed + "B/s");
			}
			return speedString;
		}
	} //-------------------- 	CLASS : Common END ----------------------------
}
