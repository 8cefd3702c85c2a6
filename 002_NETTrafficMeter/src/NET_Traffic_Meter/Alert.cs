/*
 * Holds one alert rule: a trigger type with a threshold, an optional expiry, the period it
 * measures (day, week or month) and the reactions it carries, such as audio, a message, closing
 * the connection or starting or closing an application. The XML constructor and Save form a round
 * trip with one element per field, matched by name, so their order doesn't matter. mustBeDisplayed
 * rejects inactive or expired alerts, builds totals for the chosen period from History, then
 * compares the chosen measure with borderLimit.
 */
using System;
using System.Xml;
using System.Collections;

namespace NET_Traffic_Meter
{
	/// <summary>
	/// Summary description for Alert.
	/// </summary>
	public class Alert
	{
		/// <summary>
		/// Selects the comparison in mustBeDisplayed; a value that matches no case there never
		/// fires.
		/// </summary>
		public string alertType="LimitBiggerP";
		/// <summary>
		/// Its unit follows alertType: a fraction of the limit for LimitBiggerP, the period's
		/// upload, download, total or timeConnected for the total cases, and the current speed for
		/// the rate cases.
		/// </summary>
		public double borderLimit=0.9;

		/// <summary>
		/// Expiry in DateTime ticks; 0 means the alert never expires.
		/// </summary>
		public long endTime;
		public bool playAudio;
		public string audioFile="";
		public bool showMessage=true;
		public string messageComments="";
		public bool closeConnection;
		public bool active=true;
		public string name;
		public bool isPopup;
		public bool hidePopup;
		/// <summary>
		/// Only affects LimitBiggerP; the period for the other totals comes from monthly and
		/// weekly.
		/// </summary>
		public bool daily=true;
		public bool wasDisplayed;
		public bool monthly;
		public bool weekly;
		public bool closeApp;
		public bool startApp;
		public string appName="";
		public string startAppName="";

		public Alert()
		{
		}

		/// <summary>
		/// Unknown element names are ignored and absent ones keep the field defaults. Every child
		/// must be an element, because foreach casts each node to XmlElement.
		/// </summary>
		public Alert(XmlElement xmlDoc)
		{
			foreach (XmlElement xn in xmlDoc)
			{
				if (xn.Name=="startApp") this.startApp=Boolean.Parse(xn.InnerText);
				if (xn.Name=="startAppName") this.startAppName=xn.InnerText;
				if (xn.Name=="appName") this.appName=xn.InnerText;
				if (xn.Name=="closeApp") this.closeApp=Boolean.Parse(xn.InnerText);
				if (xn.Name=="hidePopup") this.hidePopup=Boolean.Parse(xn.InnerText);
				if (xn.Name=="isPopup") this.isPopup=Boolean.Parse(xn.InnerText);
				if (xn.Name=="alertType") this.alertType=xn.InnerText;
				if (xn.Name=="audioFile") this.audioFile=xn.InnerText;
				if (xn.Name=="messageComments") this.messageComments=xn.InnerText;
				if (xn.Name=="borderLimit") this.borderLimit=Double.Parse(xn.InnerText);
				if (xn.Name=="endTime") this.endTime=Int64.Parse(xn.InnerText);
				if (xn.Name=="playAudio") this.playAudio=Boolean.Parse(xn.InnerText);
				if (xn.Name=="showMessage") this.showMessage=Boolean.Parse(xn.InnerText);
				if (xn.Name=="closeConnection") this.closeConnection=Boolean.Parse(xn.InnerText);
				if (xn.Name=="active") this.active=Boolean.Parse(xn.InnerText);
				if (xn.Name=="name") this.name=xn.InnerText;
				if (xn.Name=="monthly") this.monthly=Boolean.Parse(xn.InnerText);
				if (xn.Name=="daily") this.daily=Boolean.Parse(xn.InnerText);
				if (xn.Name=="weekly") this.weekly=Boolean.Parse(xn.InnerText);
			}
		}

		/// <summary>
		/// Writes into whatever element the caller has opened; Statistics.Save wraps each alert in
		/// an Event element.
		/// </summary>
		public void Save(XmlTextWriter xmlDoc)
		{
			xmlDoc.WriteElementString("startApp", this.startApp.ToString());
			xmlDoc.WriteElementString("startAppName", this.startAppName);
			xmlDoc.WriteElementString("appName", this.appName);
			xmlDoc.WriteElementString("closeApp", this.closeApp.ToString());
			xmlDoc.WriteElementString("hidePopup", this.hidePopup.ToString());
			xmlDoc.WriteElementString("isPopup", this.isPopup.ToString());
			xmlDoc.WriteElementString("alertType", this.alertType);
			xmlDoc.WriteElementString("borderLimit", this.borderLimit.ToString());
			xmlDoc.WriteElementString("endTime", this.endTime.ToString());
			xmlDoc.WriteElementString("playAudio", this.playAudio.ToString());
			xmlDoc.WriteElementString("audioFile", this.audioFile);
			xmlDoc.WriteElementString("showMessage", this.showMessage.ToString());
			xmlDoc.WriteElementString("messageComments", messageComments);
			xmlDoc.WriteElementString("closeConnection", this.closeConnection.ToString());
			xmlDoc.WriteElementString("active", this.active.ToString());
			xmlDoc.WriteElementString("name", this.name);
			xmlDoc.WriteElementString("monthly", this.monthly.ToString());
			xmlDoc.WriteElementString("daily", this.daily.ToString());
			xmlDoc.WriteElementString("weekly", this.weekly.ToString());
		}

		public bool AlertStillValid()
		{
			if (this.endTime==0) return true;
			if (this.endTime<=DateTime.Now.Ticks) return false;
			return true;
		}

		public bool mustBeDisplayed(Settings sets, History hist)
		{
			if (!this.active) return false;
			// An alert whose end time has passed no longer fires.
			if (!AlertStillValid()) return false;

			// d holds the period's totals, and monthly wins when monthly and weekly are both set.
			// Days are added to a fresh DayHistory without ports, so only counters and hourly
			// buckets are summed.
			DayHistory d;
			if (this.monthly)
			{
				d = new DayHistory();
				ArrayList lst = hist.historyGetMonth(DateTime.Now);
				foreach (DayHistory l in lst)
				{
					d.AddHistory(l, false);
				}
			}
            else if(this.weekly)
            {
				d = new DayHistory();
				ArrayList lst = hist.historyGetWeek(DateTime.Now);
				foreach (DayHistory l in lst)
				{
					d.AddHistory(l, false);
				}
            }
            else
				d=hist.historyGetToday();

			// With daily set, LimitBiggerP divides today's total by limitSize and ignores d: a
			// total of 950 against a limit of 1000 gives 0.95, which is at least 0.9 and fires.
			switch(this.alertType)
			{
				case "LimitBiggerP":
					if (daily && ((double)hist.historyGetToday().getTotal()/sets.stats.limitSize)>=this.borderLimit) return true;
					if (!daily && hist.limitGetFree(sets.stats)>=this.borderLimit) return true;
					break;
				case "UploadBigger":
					if (d.upload>=this.borderLimit) return true;
					break;
				case "UploadSmaller":
					if (d.upload<this.borderLimit) return true;					
					break;
				case "DownloadBigger":
					if (d.download>=this.borderLimit) return true;
					break;
				case "DownloadSmaller":
					if (d.download<this.borderLimit) return true;
					break;
				case "TotalBigger":
					// Both total cases compare the period's upload and download together.
					if (d.getTotal()>=this.borderLimit) return true;
					break;
				case "TotalSmaller":
					if (d.getTotal()<this.borderLimit) return true;
					break;
				case "TimeBigger":
					if (d.timeConnected>=this.borderLimit) return true;
					break;
				// The rate cases read the current speeds and ignore the period. They use strict
				// comparisons, unlike the ≥ of the total cases.
				case "RateDownSmaller":
					if (sets.stats.speedCurrentDown<borderLimit) return true;
					break;
				case "RateDownLarger":
					if (sets.stats.speedCurrentDown>borderLimit) return true;
					break;
				case "RateUpSmaller":
					if (sets.stats.speedCurrentUp<borderLimit) return true;
					break;
				case "RateUpLarger":
					if (sets.stats.speedCurrentUp>borderLimit) return true;
					break;
			}
			return false;
		}

		public void NotifyMe(int down, int up, Statistics stats)
		{
		}
	}
}
