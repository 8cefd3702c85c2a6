using System;
using System.Collections;
using System.IO;
using System.Xml;

namespace NET_Traffic_Meter
{
	/// <summary>
	/// The traffic of every day, kept in a .tms file beside config.xml: a root element holding one
	/// element per day, each written by DayHistory.Save and read back by DayHistory(XmlElement).
	/// </summary>
	public class History
	{
		public ArrayList days = new ArrayList();
		private string file;

		/// <summary>
		/// Reads the days from file; a missing file starts an empty history.
		/// </summary>
		public History(string file)
		{
			this.file = file;
			if (!File.Exists(file)) return;
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			doc.Load(file);
			foreach (XmlElement day in doc.DocumentElement)
			{
				days.Add(new DayHistory(day));
			}
		}

		/// <summary>
		/// Today's record, made and added when there is none yet.
		/// </summary>
		public DayHistory historyGetToday()
		{
			lock (days)
			{
				foreach (DayHistory d in days)
				{
					if (d.date == DateTime.Today) return d;
				}
				DayHistory today = new DayHistory();
				days.Add(today);
				return today;
			}
		}

		/// <summary>
		/// The days on file of the week (Monday to Sunday) that holds day.
		/// </summary>
		public ArrayList historyGetWeek(DateTime day)
		{
			DateTime monday = day.Date.AddDays(-(((int)day.DayOfWeek + 6) % 7));
			return historyGetRange(monday, monday.AddDays(7));
		}

		/// <summary>
		/// The days on file of the month that holds day.
		/// </summary>
		public ArrayList historyGetMonth(DateTime day)
		{
			DateTime first = new DateTime(day.Year, day.Month, 1);
			return historyGetRange(first, first.AddMonths(1));
		}

		private ArrayList historyGetRange(DateTime from, DateTime to)
		{
			ArrayList list = new ArrayList();
			lock (days)
			{
				foreach (DayHistory d in days)
				{
					if (d.date >= from && d.date < to) list.Add(d);
				}
			}
			return list;
		}

		/// <summary>
		/// The used fraction of limitSize in the current limit period: "Month" counts from the last
		/// volumeDayStart, "Week" the last 7 days, any other type nothing. countDownloadOnly counts
		/// downloads alone; traffic in the hours from hourDivideStart up to hourDivideEnd counts
		/// divided by dividor.
		/// </summary>
		public double limitGetFree(Statistics stats)
		{
			DateTime? start = limitGetStart(stats.limitType, stats.volumeDayStart);
			if (start == null) return 0;

			double used = 0;
			foreach (DayHistory d in historyGetRange(start.Value, DateTime.Today.AddDays(1)))
			{
				double total = stats.countDownloadOnly ? d.download : d.getTotal();
				double divided = 0;
				for (int h = 0; h < 24; h++)
				{
					bool inside = stats.hourDivideStart <= stats.hourDivideEnd
						? h >= stats.hourDivideStart && h < stats.hourDivideEnd
						: h >= stats.hourDivideStart || h < stats.hourDivideEnd;
					if (inside) divided += d.hourly[h];
				}
				// The hourly figures hold both directions: with downloads alone, only their share.
				if (stats.countDownloadOnly && d.getTotal() > 0) divided = divided * d.download / d.getTotal();
				used += total - divided + divided / stats.dividor;
			}
			return used / stats.limitSize;
		}

		/// <summary>
		/// The first day of the current limit period: "Month" from the last volumeDayStart, "Week"
		/// the last 7 days; null for any other limit type.
		/// </summary>
		public static DateTime? limitGetStart(string limitType, int volumeDayStart)
		{
			DateTime today = DateTime.Today;
			if (limitType == "Week") return today.AddDays(-6);
			if (limitType != "Month") return null;
			DateTime start = new DateTime(today.Year, today.Month, 1).AddDays(volumeDayStart - 1);
			return start > today ? start.AddMonths(-1) : start;
		}

		/// <summary>
		/// Writes every day to the file, with its ports unless disablePortSaving is set.
		/// </summary>
		public void Save(Settings settings)
		{
			XmlTextWriter writer = new XmlTextWriter(file, System.Text.Encoding.UTF8);
			writer.Formatting = Formatting.Indented;
			writer.WriteStartDocument(true);
			writer.WriteStartElement("History");
			lock (days)
			{
				foreach (DayHistory d in days)
				{
					writer.WriteStartElement("DayHistory");
					d.Save(writer, !settings.disablePortSaving);
					writer.WriteEndElement();
				}
			}
			writer.WriteEndElement();
			writer.WriteEndDocument();
			writer.Close();
		}
	}
}
