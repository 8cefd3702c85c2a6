using System;
using System.Collections;
using System.Xml;
using System.Windows.Forms;
namespace SQL_Remote_Report
{
	/// <summary>
	/// This is the class created for formatting the information provided by NetTrafficMeter.
	/// </summary>
	public class Statistics
	{
		/// <summary>
		/// 10 GiB: 10 * 1024 * 1024 * 1024 bytes.
		/// </summary>
		public long limitSize = 10737418240;//Amount of transfer to limit too
		public ArrayList alerts;			//All the alerts set by the user
		public ArrayList profiles;			//The profiles that have been made

		public int speedCurrentUp = 0;		//CurrentSpeed up in bytes/second
		public int speedCurrentDown = 0;	//CurrentSpeed down in bytes/second
		public int dividor = 1;				//These affect the pre-activity upload/download. For
		public int hourDivideStart = 0;		//accounting for file caching or scheduled downloads
		/// <summary>
		/// Default window is the hours from 0 to 7.
		/// </summary>
		public int hourDivideEnd = 7;		//Percentage of file transfered in those hours.

		public string limitType = "Month";	//"month", "unlimited", or "other"
		public int volumeDayStart = 1;		//1st day of every month for volume restart
		public bool enabled = false;		//True once the config file was loaded.
		public int selectedProfile = 0;		//profile index
		public bool autoclearStats = false;	//Automatically clear it everymonth
		public bool showAllStats = false;	//Shows statistics for all network cards, not just the default/specified in conf.

		public Statistics()
		{
			alerts = new ArrayList();
			profiles = new ArrayList();
			LoadDefaultProfiles();
			selectedProfile = 0;
		}

		/// <summary>
		/// Called when you want to load the confguration file of NetTrafficMeter
		/// </summary>
		/// <param name="configfile">The path to the config file</param>
		public Statistics(string configfile)
		{
			alerts = new ArrayList();
			profiles = new ArrayList();
			XmlDocument xmlDoc = new XmlDocument();
			try
			{
				xmlDoc.Load(configfile);
				//We only need the statistics tag.
				LoadIt((XmlElement)xmlDoc.DocumentElement.GetElementsByTagName("Statistics")[0]);
				// Set only when the Statistics element was found and parsed; any failure leaves
				// enabled false.
				enabled = true;
			}
			catch 
			{	//Throws an error if config file does not exist. 
				MessageBox.Show("The configuration files of NET Traffic Meter where not found.\nPlease make sure that NET Traffic Meter is installed, that NET Traffic Meter has been started and initialized before, and that this program is located in the same directory as NET Traffic Meter.",Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
				// As in LoadIt, the built-in profiles stand in when none were read.
				if (profiles.Count == 0)
					LoadDefaultProfiles();
			}
		}
		/// <summary>
		/// Gets the Profile that is currently selected, so we do not
		/// need to keep typing: profiles[selectdProfile] over and over.
		/// </summary>
		/// <returns></returns>
		public ProfileItem getSelectedProfile()
		{
			// Throws if selectedProfile, which is read from the config file as is, falls outside
			// the profile list.
			ProfileItem pi = (ProfileItem)profiles[selectedProfile];
			// Bands of 0 are raised to 1 on the stored profile itself, so callers that divide by
			// the band get no division by zero. Several built-in profiles set bandUp to 0.
			if (pi.bandDown == 0)
				pi.bandDown = 1;
			if (pi.bandUp == 0)
				pi.bandUp = 1;
			return pi;
		}

		public ProfileItem getProfile(int i)
		{
			return (ProfileItem)profiles[i];
		}

		public int getMaxUpB() { return getSelectedProfile().bandUp; }	//Gets the maximum upload band in bytes
		public int getMaxDownB() { return getSelectedProfile().bandDown; }	//Gets the maximum download band in bytes

		public string getMaxUp(bool BytesOverBits)
		{
			if (BytesOverBits)
				return roundNum(getSelectedProfile().bandUp);
			else
				return roundBits(getSelectedProfile().bandUp * 8);

		}
		public string getMaxDown(bool BytesOverBits)
		{
			if (BytesOverBits)
				return roundNum(getSelectedProfile().bandDown);
			else
				return roundBits(getSelectedProfile().bandDown * 8);
		}

		//Gigabit LAN (1Gb/s):	125000000
		private string roundNum(int num)
		{
			// Switches units at 1000 but divides by 1024, so 1500 shows as 1.5 KB/s and 2,000,000
			// as 1.91 MB/s.
			if (num < 1000)
				return ("" + num + " B/s");
			else if (num < (1000 * 1000))
				return ("" + Math.Round(((double)num / 1024), 1) +" KB/s");
			else
				return ("" + Math.Round(((double)num / 1024 / 1024), 2) + " MB/s");
		}
		//Bits per second
		private string roundBits(int num)
		{
			// Bits use decimal steps throughout: 1500 shows as 1.5 Kbits/s.
			if (num < 1000)
				return ("" + num + " bits/s");
			else if (num < (1000 * 1000))
				return ("" + Math.Round(((double)num / 1000), 1) +" Kbits/s");
			else
				return ("" + Math.Round(((double)num / 1000 / 1000), 2) +" Mbits/s");
		}

		private void loadProfiles(XmlElement xe)
		{
			// Each child element becomes one profile in document order, so selectedProfile indexes
			// into this order.
			foreach (XmlElement i in xe.ChildNodes)
			{
				ProfileItem pi = new ProfileItem();
				pi.Read(i);
				profiles.Add(pi);
			}
		}

		private void saveProfiles(XmlTextWriter xmlDoc)
		{
			foreach (ProfileItem x in profiles)
			{
				xmlDoc.WriteStartElement("ProfileItem");
				x.Save(xmlDoc);
				xmlDoc.WriteEndElement();
			}
		}

		/// <summary>
		/// The order here fixes the index of each profile; the first entry is index 0, used by the
		/// default selectedProfile.
		/// </summary>
		private void LoadDefaultProfiles()
		{
			ProfileItem pi = new ProfileItem();
			pi.name = "Automatic";//Learn
			pi.autoAdjustBand = true;
			pi.drawUpRelative = false;
			pi.fallbackBand = false;
			pi.fallbackSize = 1024;
			// A band of 1 with auto-adjust on lets the band grow from the observed rates.
			pi.bandDown = 1;
			pi.bandUp = 1;
			pi.minimumDown = 0;
			pi.minimumUp = 0;
			profiles.Add(pi);
			pi = new ProfileItem();
			pi.name = "Automatic (Unified)";	//Symmetric
			pi.autoAdjustBand = true;
			pi.drawUpRelative = false;
			pi.fallbackBand = true;
			pi.fallbackSize = 512;
			pi.bandDown = 1;
			pi.bandUp = 1;
			pi.minimumDown = 6625;
			pi.minimumUp = 6625;
			profiles.Add(pi);
			pi = new ProfileItem();
			pi.name = "Modem (32K)";
			pi.autoAdjustBand = false;
			pi.drawUpRelative = false;
			pi.fallbackBand = false;
			pi.fallbackSize = 1024;
			pi.bandDown = 4200;
			// An upload band of 0 is raised to 1 when the profile is read through
			// getSelectedProfile.
			pi.bandUp = 0;
			pi.minimumDown = 0;
			pi.minimumUp = 0;
			profiles.Add(pi);
			pi = new ProfileItem();
			pi.name = "Modem (56K)";
			pi.autoAdjustBand = false;
			pi.drawUpRelative = false;
			pi.fallbackBand = false;
			pi.fallbackSize = 1024;
			pi.bandDown = 6625;
			pi.bandUp = 0;
			pi.minimumDown = 0;
			pi.minimumUp = 0;
			profiles.Add(pi);
			pi = new ProfileItem();
			pi.name = "Single Cannel ISDN (64K)";
			pi.autoAdjustBand = false;
			pi.drawUpRelative = false;
			pi.fallbackBand = false;
			pi.fallbackSize = 1024;
			pi.bandDown = 6000;
			pi.bandUp = 2000;
			pi.minimumDown = 0;
			pi.minimumUp = 0;
			profiles.Add(pi);
			pi = new ProfileItem();
			pi.name = "Dual Channel ISDN (128K)";
			pi.autoAdjustBand = false;
			pi.drawUpRelative = false;
			pi.fallbackBand = false;
			pi.fallbackSize = 1024;
			pi.bandDown = 12000;
			pi.bandUp = 4000;
			pi.minimumDown = 0;
			pi.minimumUp = 0;
			profiles.Add(pi);
			pi = new ProfileItem();
			pi.name = "DSL (256K)";
			pi.autoAdjustBand = false;
			pi.drawUpRelative = false;
			pi.fallbackBand = false;
			pi.fallbackSize = 1024;
			pi.bandDown = 24000;
			pi.bandUp = 4000;
			pi.minimumDown = 0;
			pi.minimumUp = 0;
			profiles.Add(pi);
			pi = new ProfileItem();
			pi.name = "DSL (384K)";
			pi.autoAdjustBand = false;
			pi.drawUpRelative = false;
			pi.fallbackBand = false;
			pi.fallbackSize = 1024;
			pi.bandDown =40000;
			pi.bandUp = 8000;
			pi.minimumDown = 0;
			pi.minimumUp = 0;
			profiles.Add(pi);
			pi = new ProfileItem();
			pi.name = "DSL (512K)";
			pi.autoAdjustBand = false;
			pi.drawUpRelative = false;
			pi.fallbackBand = false;
			pi.fallbackSize = 1024;
			pi.bandDown = 52000;
			pi.bandUp = 12000;
			pi.minimumDown = 0;
			pi.minimumUp = 0;
			profiles.Add(pi);
			pi = new ProfileItem();
			pi.name = "DSL (768K)";
			pi.autoAdjustBand = false;
			pi.drawUpRelative = false;
			pi.fallbackBand = false;
			pi.fallbackSize = 1024;
			pi.bandDown = 84000;
			pi.bandUp = 12000;
			pi.minimumDown = 0;
			pi.minimumUp = 0;
			profiles.Add(pi);
			pi = new ProfileItem();
			pi.name = "T1, DSL, Cable (1.1MB)";
			pi.autoAdjustBand = false;
			pi.drawUpRelative = false;
			pi.fallbackBand = false;
			pi.fallbackSize = 1024;
			pi.bandDown = 125500;
			pi.bandUp = 12000;
			pi.minimumDown = 0;
			pi.minimumUp = 0;
			profiles.Add(pi);
			pi = new ProfileItem();
			pi.name = "DSL, Cable (2.2MB)";
			pi.autoAdjustBand = false;
			pi.drawUpRelative = false;
			pi.fallbackBand = false;
			pi.fallbackSize = 1024;
			pi.bandDown = 263000;
			pi.bandUp = 12000;
			pi.minimumDown = 0;
			pi.minimumUp = 0;
			profiles.Add(pi);
			pi = new ProfileItem();
			pi.name = "DSL, Cable (3.3MB)";
			pi.autoAdjustBand = false;
			pi.drawUpRelative = false;
			pi.fallbackBand = false;
			pi.fallbackSize = 1024;
			pi.bandDown = 396500;
			pi.bandUp = 16000;
			pi.minimumDown = 0;
			pi.minimumUp = 0;
			profiles.Add(pi);
			pi = new ProfileItem();
			pi.name = "Cable (4MB)";
			pi.autoAdjustBand = false;
			pi.drawUpRelative = false;
			pi.fallbackBand = false;
			pi.fallbackSize = 1024;
			pi.bandDown = 476000;
			pi.bandUp = 24000;
			pi.minimumDown = 0;
			pi.minimumUp = 0;
			profiles.Add(pi);
			pi = new ProfileItem();
			pi.name = "Lan (10MB)";
			pi.autoAdjustBand = false;
			pi.drawUpRelative = false;
			pi.fallbackBand = false;
			pi.fallbackSize = 1024;
			pi.bandDown = 1250000;
			pi.bandUp = 0;
			pi.minimumDown = 0;
			pi.minimumUp = 0;
			profiles.Add(pi);
			pi = new ProfileItem();
			pi.name = "Wireless IEEE 802.11a (11.1MB)";
			pi.autoAdjustBand = false;
			pi.drawUpRelative = false;
			pi.fallbackBand = false;
			pi.fallbackSize = 1024;
			pi.bandDown = 1387500;
			pi.bandUp = 0;
			pi.minimumDown = 0;
			pi.minimumUp = 0;
			profiles.Add(pi);
			pi = new ProfileItem();
			pi.name = "Wireless IEEE 802.11b/g (56MB)";
			pi.autoAdjustBand = false;
			pi.drawUpRelative = false;
			pi.fallbackBand = false;
			pi.fallbackSize = 1024;
			pi.bandDown = 7000000;
			pi.bandUp = 0;
			pi.minimumDown = 0;
			pi.minimumUp = 0;
			profiles.Add(pi);
			pi = new ProfileItem();
			pi.name = "DS3 (44.7M)";
			pi.autoAdjustBand = false;
			pi.drawUpRelative = false;
			pi.fallbackBand = false;
			pi.fallbackSize = 1024;
			pi.bandDown = 5000000;
			pi.bandUp = 587500;
			pi.minimumDown = 0;
			pi.minimumUp = 0;
			profiles.Add(pi);
			pi = new ProfileItem();
			pi.name = "High Speed LAN (100MB)";
			pi.autoAdjustBand = false;
			pi.drawUpRelative = false;
			pi.fallbackBand = false;
			pi.fallbackSize = 1024;
			pi.bandDown = 12500000;
			pi.bandUp = 0;
			pi.minimumDown = 0;
			pi.minimumUp = 0;
			profiles.Add(pi);
			pi = new ProfileItem();
			pi.name = "Gigabit LAN (1GB)";
			pi.autoAdjustBand = false;
			pi.drawUpRelative = false;
			pi.fallbackBand = false;
			pi.fallbackSize = 1024;
			pi.bandDown = 125000000;
			pi.bandUp = 0;
			pi.minimumDown = 0;
			pi.minimumUp = 0;
			profiles.Add(pi);
		}
		/// <summary>
		/// Loads all information for the statistics class from an XmlElement, instead of from a document
		/// </summary>
		/// <param name="xmlDoc">The Element with the configuration information</param>
		private void LoadIt(XmlElement xmlDoc)
		{
			// Both lists are recreated here, so loading discards the defaults and any profiles
			// added before.
			alerts = new ArrayList();
			profiles = new ArrayList();
			foreach (XmlElement node in xmlDoc.ChildNodes)
			{
				if (node.Name == "showAllStats")
					showAllStats = Boolean.Parse(node.InnerText);
				if (node.Name == "autoclearStats")
					autoclearStats = Boolean.Parse(node.InnerText);
				if (node.Name == "volumeDayStart")
					volumeDayStart = Int32.Parse(node.InnerText);
				if (node.Name == "limitSize")
					limitSize = Int64.Parse(node.InnerText);
				if (node.Name == "dividor")
					dividor = Int32.Parse(node.InnerText);
				if (node.Name == "hourDivideStart")
					hourDivideStart = Int32.Parse(node.InnerText);
				if (node.Name == "hourDivideEnd")
					hourDivideEnd = Int32.Parse(node.InnerText);
				if (node.Name == "limitType")
					limitType = node.InnerText;
				// Not checked against the number of profiles; a larger value only fails later when
				// the profile is looked up.
				if (node.Name == "selectedProfile")
					selectedProfile = Int32.Parse(node.InnerText);
				if (node.Name == "Profiles")
					loadProfiles(node);
			}
			// Falls back to the built-in profiles when the file holds none, so profiles is never
			// left empty after loading.
			if (profiles.Count == 0)
				LoadDefaultProfiles();
		}
		/// <summary>
		/// Unlike the other constructors, this one does not catch parse errors; they reach the
		/// caller.
		/// </summary>
		public Statistics(XmlElement xmlDoc)
		{
			LoadIt(xmlDoc);
		}
	}
}
