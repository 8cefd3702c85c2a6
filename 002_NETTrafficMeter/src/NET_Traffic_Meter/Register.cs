/*
 * Handles product registration and a day-counted trial, with all state kept as values under one
 * classes-root registry key. A name and key are accepted only if the key matches one derived from
 * the name and a machine value, and an XML list fetched over HTTP names the user; only the key's
 * hash is stored. Later checks rebuild the key and compare hashes.
 */
namespace NET_Traffic_Meter
{
	#region Using Directives
	using System;
    using System.IO;
    using System.Net;
    using System.Windows.Forms;
    using System.Xml;
	using Microsoft.Win32;
	#endregion

	public class Register
	{
		#region Members

		/// <summary>
		/// Shared instance created lazily by getRegister; the public constructor still allows
		/// others.
		/// </summary>
		private static Register me;

		#endregion

		#region Constructors

		public Register() { }

		#endregion

		#region Methods

		public static Register getRegister()
		{
			if (me == null) { me = new Register(); }
			return me;
		}

		/// <summary>
		/// Sums the hash codes of the Windows product ID and registered owner in a long, then
		/// hashes that sum and returns it as decimal text.
		/// </summary>
		private string genPCID()
		{
			long value, value2;
			RegistryKey reg = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion");
			string regvalue = (string)reg.GetValue("ProductId");
			value = ((string)regvalue).GetHashCode();
			reg.Close();
			reg = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Microsoft\\Windows NT\\CurrentVersion");
			regvalue = (string)reg.GetValue("RegisteredOwner");
			value2 = ((string)regvalue).GetHashCode();
			reg.Close();
			value += value2;
			Console.WriteLine("PCID: " + value.GetHashCode());
			return "" + value.GetHashCode();
		}

		private void setLicense(string name, string lic)
		{
			RegistryKey reg = Registry.ClassesRoot.CreateSubKey("CLSID\\{40C3D757-D6E4-4b49-BB41-0E5BBEA28817}\\RegInfo");
			reg.SetValue("delegate", name);
			reg.SetValue("subclass", "" + lic.GetHashCode());
			reg.Close();
		}

		public bool isRegged()
		{
			RegistryKey reg = Registry.ClassesRoot.CreateSubKey("CLSID\\{40C3D757-D6E4-4b49-BB41-0E5BBEA28817}\\RegInfo");
			string name = (string)reg.GetValue("delegate", "");
			// A missing stored name defaults to an empty string, which still goes through key
			// generation.
			string lic = genLicense(name, genPCID());
			string subclass = "" + lic.GetHashCode();
			string regversion = (string)reg.GetValue("subclass", "");
			if (subclass.Equals(regversion))
			{
				reg.Close();
				// Only on the first day of a month is the remote list consulted; if it doesn't
				// name the user, registration reports false.
				if (DateTime.Now.Day == 1 && !isLicensed(name)) { return false; }
				return true; // registered
			}
			reg.Close();
			return false;
		}

		private string genLicense(string name, string pcid) // Name-String, PCID-String
		{
			long nameakey = name.GetHashCode();
			name = pcid + name;
			long pcidckey = name.GetHashCode();
			// Combines the name's hash with half the machine value's hash and half the hash of the
			// two joined, in long arithmetic.
			pcidckey = nameakey - (pcid.GetHashCode() / 2) + pcidckey / 2;
			return "TM2-" + Math.Abs(nameakey) + "-" + Math.Abs(pcidckey);
		}

		public int daysLeft()
		{
			RegistryKey reg = Registry.ClassesRoot.CreateSubKey("CLSID\\{40C3D757-D6E4-4b49-BB41-0E5BBEA28817}\\RegInfo");
			int classid = int.Parse((string)reg.GetValue("classid", "0"));
			// Stores the last-seen day of month, so any different day, even months later, counts
			// as a new day. From an empty key: classnum 6→5, lastaccess 31→30, and 5 is returned.
			if (classid != DateTime.Now.Day)
			{
				reg.SetValue("classid", DateTime.Now.Day.ToString());
				reg.SetValue("classnum", (int.Parse((string)reg.GetValue("classnum", "6")) - 1).ToString());
				reg.SetValue("lastaccess", (int.Parse((string)reg.GetValue("lastaccess", "31")) - 1).ToString());
				if (int.Parse((string)reg.GetValue("lastaccess", "30")) == 0) { reg.SetValue("classnum", "0"); }
			}
			return int.Parse((string)reg.GetValue("classnum", "6"));
		}

		public bool checkLicense(string name, string lic)
		{
			if (genLicense(name, genPCID()).Equals(lic) && isLicensed(name))
			{
				setLicense(name, lic);
				return true;
			}
			return false;
		}

		private bool isLicensed(string name)
		{
			Stream URLstream = null;
			try
			{
				// A failed request leaves the stream null, so Load throws and the outer catch
				// returns false.
				URLstream = getURLStream("http://licenses.example/ntmlic.xml");
			}
			catch { }
			try
			{
				XmlDocument xmldoc = new XmlDocument();
				xmldoc.Load(URLstream);
				// Elements are checked in document order, so the first matching User or Invalid
				// entry decides.
				foreach (XmlElement xe in xmldoc.DocumentElement.ChildNodes)
				{
					if (xe.Name == "User" && (xe.InnerText.ToLower()) == name.ToLower())
					{
						return true;
					}
					if (xe.Name == "Invalid" && (xe.InnerText.ToLower()) == name.ToLower())
					{
						return false;
					}
				}
				return false;
			}
			catch { return false; }
		}

		private Stream getURLStream(string link)
		{
			WebRequest wrq = WebRequest.Create(link);
			HttpWebResponse resp = (HttpWebResponse)wrq.GetResponse();
			return resp.GetResponseStream();
		}

		#endregion // Methods
	} // class
}
