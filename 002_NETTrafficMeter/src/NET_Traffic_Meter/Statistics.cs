/*
 * Holds the meter's settings: the usage limit and how it is counted, the bandwidth profiles and
 * the selected one, the alerts, the excluded addresses and the current upload and download speeds.
 * It loads from XML and saves to XML, reading alerts through Alert and profiles through
 * ProfileItem, and uses a built-in profile list when none is loaded. The speed getters format a
 * rate for display. On an auto-adjusting profile they also raise the band when the speed exceeds
 * it, passing the old-to-new ratio to GraphOptions.UpdateGraph.
 */
using System;
using System.Xml;
using System.Collections;

namespace NET_Traffic_Meter
{
	/// <summary>
	/// Summary description for Statistics.
	/// </summary>
	public class Statistics
	{
		public ArrayList alerts;
		/// <summary>
		/// Equals 10 × 1024 × 1024 × 1024; Alert.mustBeDisplayed divides today's total by it.
		/// </summary>
		public long limitSize=10737418240;
		/// <summary>
		/// Formatted by roundNum as B/s; the bit formatters multiply by 8 first.
		/// </summary>
		public int speedCurrentUp;
		public int speedCurrentDown;
		public int dividor=1;
		public int hourDivideStart;
		public int hourDivideEnd=7;
		public bool countDownloadOnly;
		public bool excludeLocalTraffic=true;
		public string limitType = "Month";
		/// <summary>
		/// Must be a valid index into profiles, because getSelectedProfile indexes the list
		/// directly.
		/// </summary>
		public int selectedProfile;
		public ArrayList profiles;
		public int volumeDayStart = 1;
		public bool autoclearStats;
		public bool showAllStats;
		public ArrayList exclusions;
		/// <summary>
		/// Returns the profile object itself, because the band assignments made through this call's
		/// result in getCurrentUp only compile for a class. Changes therefore persist in the list,
		/// including the replacement of a zero bandDown or bandUp by 1.
		/// </summary>
		public ProfileItem getSelectedProfile()
		{
			ProfileItem item=(ProfileItem)profiles[selectedProfile];
			if (item.bandDown==0) 
			{
				item.bandDown=1;
			}
			if (item.bandUp==0) 
			{
				item.bandUp=1;
			}
			return item;
		}

		public ProfileItem getProfile(int i)
		{
			return (ProfileItem)profiles[i];
		}

		/// <summary>
		/// When the speed passes bandUp on an auto-adjusting profile, bandUp becomes the speed, but
		/// never less than minimumUp. Example: bandUp 5000, speed 6000, sensitive 0.5; 6000 &gt; 50
		/// and 5000/6000 ≈ 0.83 ≥ 0.5, so UpdateGraph(0.83) runs and bandUp becomes 6000.
		/// </summary>
		public string getCurrentUp(GraphOptions go, bool BytesOverBits)
		{
			if ((speedCurrentUp > this.getSelectedProfile().bandUp) && (this.getSelectedProfile().autoAdjustBand))
			{
				double sense = getSelectedProfile().sensitive;
				if (speedCurrentUp>sense*100 && getSelectedProfile().bandUp/(double)speedCurrentUp>=sense) 
				{
					go.UpdateGraph(getSelectedProfile().bandUp/(double)speedCurrentUp);
				}
				this.getSelectedProfile().bandUp = speedCurrentUp;
				if (this.getSelectedProfile().bandUp<=getSelectedProfile().minimumUp) 
				{
					this.getSelectedProfile().bandUp = getSelectedProfile().minimumUp;
				}
			}
			if (BytesOverBits) return this.roundNum(speedCurrentUp);
			return this.roundBits(speedCurrentUp*8);
		}

		/// <summary>
		/// Same adjustment for download, but the graph update depends only on the ratio test,
		/// without the 100 × sensitive speed condition.
		/// </summary>
		public string getCurrentDown(GraphOptions go, bool BytesOverBits)
		{
            if ((speedCurrentDown > this.getSelectedProfile().bandDown) && (this.getSelectedProfile().autoAdjustBand))
            {
				double sense = getSelectedProfile().sensitive;
				if (getSelectedProfile().bandDown/(double)speedCurrentDown>=sense) 
				{
					go.UpdateGraph(getSelectedProfile().bandDown/(double)speedCurrentDown);
				}
				this.getSelectedProfile().bandDown = speedCurrentDown;
                if (this.getSelectedProfile().bandDown <= getSelectedProfile().minimumDown)
                {
	                this.getSelectedProfile().bandDown = getSelectedProfile().minimumDown;
                }
            }
			if (BytesOverBits) return this.roundNum(speedCurrentDown);
			return this.roundBits(speedCurrentDown*8);
		}
	
		public string getMaxUp(bool BytesOverBits)
		{
			if (BytesOverBits) return this.roundNum(this.getSelectedProfile().bandUp);
			return this.roundBits(this.getSelectedProfile().bandUp*8);
		}	

		public string getMaxDown(bool BytesOverBits)
		{
			if (BytesOverBits) return this.roundNum(this.getSelectedProfile().bandDown);
			return this.roundBits(this.getSelectedProfile().bandDown*8);
		}

		/// <summary>
		/// Below 1000 bytes the value is shown as is. Above that it divides by 1024 (1500 → 1.46 →
		/// 1.5 KB/s), and from 1,000,000 by 1024² (2,000,000 → 1.91 MB/s).
		/// </summary>
		private string roundNum(int num)
		{
			if (num<1000) return ""+num+" B/s";
			if (num<1000000) return ""+Math.Round(((double)num/1024),1)+" KB/s";
			return ""+Math.Round(((double)num/1024/1024),2)+" MB/s";
		}

		/// <summary>
		/// Uses decimal steps of 1000: a speed of 1500 bytes becomes 12000 bits and shows as 12
		/// Kbits/s.
		/// </summary>
		private string roundBits(int num)
		{
			if (num<1000) return ""+num+" bits/s";
			if (num<1000000) return ""+Math.Round(((double)num/1000),1)+" Kbits/s";
			return ""+Math.Round(((double)num/1000/1000),2)+" Mbits/s";
		}

		/// <summary>
		/// Default settings select index 0, the Automatic profile.
		/// </summary>
		public Statistics()
		{
			alerts = new ArrayList();
			profiles = new ArrayList();
			exclusions = new ArrayList();
			LoadDefaultProfiles();
			selectedProfile = 0;
		}	

		/// <summary>
		/// Alerts come from the first Alerts element anywhere below xmlDoc, one Alert per child.
		/// Other settings match direct children by name, so missing ones keep their defaults. If no
		/// profiles load, the built-in list is used, and selectedProfile keeps its loaded value.
		/// </summary>
		public Statistics(XmlElement xmlDoc)
		{
			alerts = new ArrayList();
			exclusions = new ArrayList();
			foreach (XmlElement xmlNode in xmlDoc.GetElementsByTagName("Alerts")[0].ChildNodes)
			{
				Alert a = new Alert(xmlNode);
				alerts.Add(a);
			}
			profiles = new ArrayList();
			foreach (XmlElement xmlNode in xmlDoc.ChildNodes)					
			{
				if (xmlNode.Name=="excludeLocalTraffic") this.excludeLocalTraffic=Boolean.Parse(xmlNode.InnerText);
				if (xmlNode.Name=="countDownloadOnly") this.countDownloadOnly=Boolean.Parse(xmlNode.InnerText);
				if (xmlNode.Name=="showAllStats") this.showAllStats=Boolean.Parse(xmlNode.InnerText);
				if (xmlNode.Name=="autoclearStats") this.autoclearStats=Boolean.Parse(xmlNode.InnerText);
				if (xmlNode.Name=="volumeDayStart") this.volumeDayStart=Int32.Parse(xmlNode.InnerText);
				if (xmlNode.Name=="limitSize") this.limitSize=Int64.Parse(xmlNode.InnerText);
				if (xmlNode.Name=="dividor") this.dividor=Int32.Parse(xmlNode.InnerText);
				if (xmlNode.Name=="hourDivideStart") this.hourDivideStart=Int32.Parse(xmlNode.InnerText);
				if (xmlNode.Name=="hourDivideEnd") this.hourDivideEnd=Int32.Parse(xmlNode.InnerText);
				if (xmlNode.Name=="limitType") this.limitType=xmlNode.InnerText;
				if (xmlNode.Name=="selectedProfile") this.selectedProfile=Int32.Parse(xmlNode.InnerText);
				if (xmlNode.Name=="Profiles") this.loadProfiles(xmlNode);
				if (xmlNode.Name=="Exclusions") this.loadExclusions(xmlNode);
			}
			if (profiles.Count==0) 
			{
				LoadDefaultProfiles();
			}
		}

		/// <summary>
		/// Writes flat setting elements, then Profiles with one ProfileItem element each, Alerts
		/// with one Event each and Exclusions with one IP element per string.
		/// </summary>
		public void Save(XmlTextWriter xmlDoc)
		{
			xmlDoc.WriteElementString("excludeLocalTraffic", this.excludeLocalTraffic.ToString());
			xmlDoc.WriteElementString("countDownloadOnly", this.countDownloadOnly.ToString());
			xmlDoc.WriteElementString("showAllStats", this.showAllStats.ToString());
			xmlDoc.WriteElementString("autoclearStats", this.autoclearStats.ToString());
			xmlDoc.WriteElementString("volumeDayStart", this.volumeDayStart.ToString());
			xmlDoc.WriteElementString("selectedProfile", this.selectedProfile.ToString());
			xmlDoc.WriteElementString("limitSize", this.limitSize.ToString());
			xmlDoc.WriteElementString("dividor", this.dividor.ToString());
			xmlDoc.WriteElementString("hourDivideStart", this.hourDivideStart.ToString());
			xmlDoc.WriteElementString("hourDivideEnd", this.hourDivideEnd.ToString());
			xmlDoc.WriteElementString("limitType", this.limitType);
			xmlDoc.WriteStartElement("Profiles");
			this.saveProfiles(xmlDoc);
			xmlDoc.WriteEndElement();
			xmlDoc.WriteStartElement("Alerts");
			foreach (Alert a in alerts)
			{
				xmlDoc.WriteStartElement("Event");
				a.Save(xmlDoc);
				xmlDoc.WriteEndElement();
			}
			xmlDoc.WriteEndElement();
			xmlDoc.WriteStartElement("Exclusions");
			foreach (string ip in exclusions)
			{
				xmlDoc.WriteElementString("IP", ip);
			}
			xmlDoc.WriteEndElement();
		}

		/// <summary>
		/// Each child becomes one profile through ProfileItem.Read, whatever its element name.
		/// </summary>
		private void loadProfiles(XmlElement xe)
		{
			foreach (XmlElement xmlNode in xe.ChildNodes)					
			{
                ProfileItem profil = new ProfileItem();
                profil.Read(xmlNode);
				profiles.Add(profil);
			}
		}

		private void loadExclusions(XmlElement xe)
		{
			foreach(XmlElement ipNode in xe.ChildNodes)
			{
				exclusions.Add(ipNode.InnerText);
			}
		}

		private void saveProfiles(XmlTextWriter xmlDoc)
		{
			foreach (ProfileItem profil in profiles)
			{
				xmlDoc.WriteStartElement("ProfileItem");
				profil.Save(xmlDoc);
				xmlDoc.WriteEndElement();			
			}
		}

		/// <summary>
		/// selectedProfile refers to profiles by index, so reordering these entries changes which
		/// profile an index selects.
		/// </summary>
		private void LoadDefaultProfiles()
		{
			// Only this profile auto-adjusts. Its minimums of 5000 are the floor that getCurrentUp
			// and getCurrentDown clamp to.
			ProfileItem p = new NET_Traffic_Meter.ProfileItem();
			p.name="Automatic";
			p.autoAdjustBand=true;
			p.drawUpRelative=false;
			p.fallbackBand=false;
			p.fallbackSize=1024;
			p.bandDown=5000;
			p.bandUp=5000;
			p.minimumDown=5000;
			p.minimumUp=5000;
			this.profiles.Add(p);

			// The remaining profiles have fixed bands; a bandUp of 0 becomes 1 once
			// getSelectedProfile returns the profile.
			p = new NET_Traffic_Meter.ProfileItem();
			p.name="Modem (32K)";
			p.autoAdjustBand=false;
			p.drawUpRelative=false;
			p.fallbackBand=false;
			p.fallbackSize=1024;
			p.bandDown=4200;
			p.bandUp=0;
			p.minimumDown=0;
			p.minimumUp=0;
			this.profiles.Add(p);

			p = new NET_Traffic_Meter.ProfileItem();
			p.name="Modem (56K)";
			p.autoAdjustBand=false;
			p.drawUpRelative=false;
			p.fallbackBand=false;
			p.fallbackSize=1024;
			p.bandDown=6625;
			p.bandUp=0;
			p.minimumDown=0;
			p.minimumUp=0;
			this.profiles.Add(p);

			p = new NET_Traffic_Meter.ProfileItem();
			p.name="Single Cannel ISDN (64K)";
			p.autoAdjustBand=false;
			p.drawUpRelative=false;
			p.fallbackBand=false;
			p.fallbackSize=1024;
			p.bandDown=6000;
			p.bandUp=2000;
			p.minimumDown=0;
			p.minimumUp=0;
			this.profiles.Add(p);

			p = new NET_Traffic_Meter.ProfileItem();
			p.name="Dual Channel ISDN (128K)";
			p.autoAdjustBand=false;
			p.drawUpRelative=false;
			p.fallbackBand=false;
			p.fallbackSize=1024;
			p.bandDown=12000;
			p.bandUp=4000;
			p.minimumDown=0;
			p.minimumUp=0;
			this.profiles.Add(p);

			p = new NET_Traffic_Meter.ProfileItem();
			p.name="DSL (256K)";
			p.autoAdjustBand=false;
			p.drawUpRelative=false;
			p.fallbackBand=false;
			p.fallbackSize=1024;
			p.bandDown=24000;
			p.bandUp=4000;
			p.minimumDown=0;
			p.minimumUp=0;
			this.profiles.Add(p);

			p = new NET_Traffic_Meter.ProfileItem();
			p.name="DSL (384K)";
			p.autoAdjustBand=false;
			p.drawUpRelative=false;
			p.fallbackBand=false;
			p.fallbackSize=1024;
			p.bandDown=40000;
			p.bandUp=8000;
			p.minimumDown=0;
			p.minimumUp=0;
			this.profiles.Add(p);

			p = new NET_Traffic_Meter.ProfileItem();
			p.name="DSL (512K)";
			p.autoAdjustBand=false;
			p.drawUpRelative=false;
			p.fallbackBand=false;
			p.fallbackSize=1024;
			p.bandDown=52000;
			p.bandUp=12000;
			p.minimumDown=0;
			p.minimumUp=0;
			this.profiles.Add(p);

			p = new NET_Traffic_Meter.ProfileItem();
			p.name="DSL (768K)";
			p.autoAdjustBand=false;
			p.drawUpRelative=false;
			p.fallbackBand=false;
			p.fallbackSize=1024;
			p.bandDown=84000;
			p.bandUp=12000;
			p.minimumDown=0;
			p.minimumUp=0;
			this.profiles.Add(p);

			p = new NET_Traffic_Meter.ProfileItem();
			p.name="T1, DSL, Cable (1.1MB)";
			p.autoAdjustBand=false;
			p.drawUpRelative=false;
			p.fallbackBand=false;
			p.fallbackSize=1024;
			p.bandDown=125500;
			p.bandUp=12000;
			p.minimumDown=0;
			p.minimumUp=0;
			this.profiles.Add(p);

			p = new NET_Traffic_Meter.ProfileItem();
			p.name="DSL, Cable (2.2MB)";
			p.autoAdjustBand=false;
			p.drawUpRelative=false;
			p.fallbackBand=false;
			p.fallbackSize=1024;
			p.bandDown=263000;
			p.bandUp=12000;
			p.minimumDown=0;
			p.minimumUp=0;
			this.profiles.Add(p);

			p = new NET_Traffic_Meter.ProfileItem();
			p.name="DSL, Cable (3.3MB)";
			p.autoAdjustBand=false;
			p.drawUpRelative=false;
			p.fallbackBand=false;
			p.fallbackSize=1024;
			p.bandDown=396500;
			p.bandUp=16000;
			p.minimumDown=0;
			p.minimumUp=0;
			this.profiles.Add(p);

			p = new NET_Traffic_Meter.ProfileItem();
			p.name="Cable (4MB)";
			p.autoAdjustBand=false;
			p.drawUpRelative=false;
			p.fallbackBand=false;
			p.fallbackSize=1024;
			p.bandDown=476000;
			p.bandUp=24000;
			p.minimumDown=0;
			p.minimumUp=0;
			this.profiles.Add(p);

			p = new NET_Traffic_Meter.ProfileItem();
			p.name="Lan (10MB)";
			p.autoAdjustBand=false;
			p.drawUpRelative=false;
			p.fallbackBand=false;
			p.fallbackSize=1024;
			p.bandDown=1250000;
			p.bandUp=0;
			p.minimumDown=0;
			p.minimumUp=0;
			this.profiles.Add(p);

			p = new NET_Traffic_Meter.ProfileItem();
			p.name="Wireless IEEE 802.11a (11.1MB)";
			p.autoAdjustBand=false;
			p.drawUpRelative=false;
			p.fallbackBand=false;
			p.fallbackSize=1024;
			p.bandDown=1387500;
			p.bandUp=0;
			p.minimumDown=0;
			p.minimumUp=0;
			this.profiles.Add(p);

			p = new NET_Traffic_Meter.ProfileItem();
			p.name="Wireless IEEE 802.11b/g (56MB)";
			p.autoAdjustBand=false;
			p.drawUpRelative=false;
			p.fallbackBand=false;
			p.fallbackSize=1024;
			p.bandDown=7000000;
			p.bandUp=0;
			p.minimumDown=0;
			p.minimumUp=0;
			this.profiles.Add(p);

			p = new NET_Traffic_Meter.ProfileItem();
			p.name="DS3 (44.7M)";
			p.autoAdjustBand=false;
			p.drawUpRelative=false;
			p.fallbackBand=false;
			p.fallbackSize=1024;
			p.bandDown=5000000;
			p.bandUp=587500;
			p.minimumDown=0;
			p.minimumUp=0;
			this.profiles.Add(p);

			p = new NET_Traffic_Meter.ProfileItem();
			p.name="High Speed LAN (100MB)";
			p.autoAdjustBand=false;
			p.drawUpRelative=false;
			p.fallbackBand=false;
			p.fallbackSize=1024;
			p.bandDown=12500000;
			p.bandUp=0;
			p.minimumDown=0;
			p.minimumUp=0;
			this.profiles.Add(p);

			p = new NET_Traffic_Meter.ProfileItem();
			p.name="Gigabit LAN (1GB)";
			p.autoAdjustBand=false;
			p.drawUpRelative=false;
			p.fallbackBand=false;
			p.fallbackSize=1024;
			// The largest band, 125,000,000, times 8 is 1,000,000,000, which still fits in an int
			// for getMaxDown's bit formatting.
			p.bandDown=125000000;
			p.bandUp=0;
			p.minimumDown=0;
			p.minimumUp=0;
			this.profiles.Add(p);
		}
    }
}
