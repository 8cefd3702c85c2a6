using System;
using System.Collections;
using System.Data.Common;
using System.Data.SqlClient;
using System.Xml;
using MySqlConnector;

namespace SQL_Remote_Report
{
	/// <summary>
	/// The day rows that SQL Live Update wrote into a database (table TrafficStatistics: day,
	/// upload, download, timeConnected, and ports as "port:count;" repeated), read when made.
	/// </summary>
	public class History
	{
		public const string Table = "TrafficStatistics";
		private ArrayList days = new ArrayList();

		public History(DBItem db)
		{
			DbConnection con;
			if (db.type == "MS SQL")
			{
				SqlConnectionStringBuilder sql = new SqlConnectionStringBuilder();
				sql.DataSource = db.server;
				sql.InitialCatalog = db.database;
				sql.UserID = db.user;
				sql.Password = db.password;
				con = new SqlConnection(sql.ConnectionString);
			}
			else
			{
				MySqlConnectionStringBuilder my = new MySqlConnectionStringBuilder();
				my.Server = db.server;
				my.Database = db.database;
				my.UserID = db.user;
				my.Password = db.password;
				con = new MySqlConnection(my.ConnectionString);
			}
			using (con)
			{
				con.Open();
				DbCommand cmd = con.CreateCommand();
				cmd.CommandText = "SELECT day, upload, download, timeConnected, ports FROM " + Table + " ORDER BY day";
				using (DbDataReader reader = cmd.ExecuteReader())
				{
					while (reader.Read())
					{
						DayHistory d = new DayHistory();
						d.date = Convert.ToDateTime(reader[0]).Date;
						d.upload = Convert.ToInt64(reader[1]);
						d.download = Convert.ToInt64(reader[2]);
						d.timeConnected = Convert.ToInt64(reader[3]);
						string ports = reader.IsDBNull(4) ? "" : reader.GetString(4);
						foreach (string pair in ports.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
						{
							string[] portCount = pair.Split(':');
							d.ports.Add(Int32.Parse(portCount[0]));
							d.counts.Add(Int64.Parse(portCount[1]));
						}
						days.Add(d);
					}
				}
			}
		}

		/// <summary>
		/// That day's row, or null.
		/// </summary>
		public DayHistory historyGet(DateTime day)
		{
			foreach (DayHistory d in days)
			{
				if (d.date == day.Date) return d;
			}
			return null;
		}

		/// <summary>
		/// Today's row, or an empty day when there is none.
		/// </summary>
		public DayHistory historyGetToday()
		{
			DayHistory today = historyGet(DateTime.Today);
			if (today != null) return today;
			today = new DayHistory();
			today.date = DateTime.Today;
			return today;
		}

		public ArrayList historyGetMonth(DateTime day)
		{
			DateTime first = new DateTime(day.Year, day.Month, 1);
			return historyGetRange(first, first.AddMonths(1));
		}

		public ArrayList historyGetAll()
		{
			return new ArrayList(days);
		}

		private ArrayList historyGetRange(DateTime from, DateTime to)
		{
			ArrayList list = new ArrayList();
			foreach (DayHistory d in days)
			{
				if (d.date >= from && d.date < to) list.Add(d);
			}
			return list;
		}

		/// <summary>
		/// The days of the current limit period: "Month" from the last volumeDayStart, "Week" the
		/// last 7 days, none for any other type.
		/// </summary>
		private ArrayList limitGetPeriod(Statistics stats)
		{
			DateTime? start = NET_Traffic_Meter.History.limitGetStart(stats.limitType, stats.volumeDayStart);
			if (start == null) return new ArrayList();
			return historyGetRange(start.Value, DateTime.Today.AddDays(1));
		}

		/// <summary>
		/// The used fraction of limitSize in the current limit period.
		/// </summary>
		public double limitGetFree(Statistics stats)
		{
			return (double)limitGetStats(stats).total / stats.limitSize;
		}

		/// <summary>
		/// The period's totals; with the rolling week, what its first day takes away tomorrow.
		/// </summary>
		public LimitStatistics limitGetStats(Statistics stats)
		{
			LimitStatistics ls = new LimitStatistics();
			foreach (DayHistory d in limitGetPeriod(stats))
			{
				ls.totalUp += d.upload;
				ls.totalDown += d.download;
			}
			ls.total = ls.totalUp + ls.totalDown;
			if (stats.limitType == "Week")
			{
				DayHistory leaving = historyGet(DateTime.Today.AddDays(-6));
				if (leaving != null)
				{
					ls.tomorrowMinusUpload = leaving.upload;
					ls.tomorrowMinusDownload = leaving.download;
				}
			}
			return ls;
		}

		/// <summary>
		/// Writes the days as a .tms file: a root element holding one element per day.
		/// </summary>
		public void Save(string file)
		{
			XmlTextWriter xt = new XmlTextWriter(file, System.Text.Encoding.UTF8);
			xt.Formatting = Formatting.Indented;
			xt.WriteStartDocument(true);
			xt.WriteStartElement("History");
			foreach (DayHistory d in days)
			{
				xt.WriteStartElement("DayHistory");
				d.Save(xt);
				xt.WriteEndElement();
			}
			xt.WriteEndElement();
			xt.WriteEndDocument();
			xt.Close();
		}

		public void ClearAll()
		{
			days.Clear();
		}
	}
}
