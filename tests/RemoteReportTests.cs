/*
 * Checks the remote-report side against a local MySQL database. A shared helper runs the SQL Live
 * Update plugin once to write today's row, inserts the older day rows from the days table, and
 * builds a History over the same server. The tests read those rows back through History's day,
 * month and limit queries. They also render the rows in the Reports window's grids, exports and
 * charts. Other tests cover the missing meter-config fallback, the database list editor and the
 * pie control's painting. Expected values are worked out from the days table and the current date
 * rather than fixed dates.
 */
using System;
using System.Data;
using System.Drawing;
using System.Drawing.PieChart;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ExampleHost;
using MySqlConnector;
using SQL_Remote_Report;
using Xunit;

namespace Tests
{
	public class RemoteReportTests
	{
		// Days before today, upload, download, seconds connected; today's row comes from 004.
		static readonly long[][] days = {
			new long[] { 0, 30, 90, 7200 },
			new long[] { 3, 5, 40, 3600 },
			new long[] { 6, 5, 7, 600 },
			new long[] { 8, 1, 20, 1800 },
			new long[] { 40, 2, 10, 60 } };

		/// <summary>
		/// These credentials match SqlLiveUpdateTests.Connection, so History reads the same server
		/// and account that the plugin and the inserts write to.
		/// </summary>
		static DBItem Database()
		{
			DBItem db = new DBItem();
			db.server = "localhost";
			db.user = "ntm";
			db.password = "ntm";
			return db;
		}

		/// <summary>
		/// Today's row is written by SQL Live Update as its host drives it; the older days by the test.
		/// </summary>
		static History Written()
		{
			// Settings are written and the table dropped first, so the plugin's init starts from
			// an empty table. Init followed by destroy is expected to leave today's row behind.
			SqlLiveUpdateTests.WriteSettings("localhost");
			SqlLiveUpdateTests.Query("DROP TABLE IF EXISTS " + History.Table);
			DayTableHost host = new DayTableHost();
			host.setStatsValue(DateTime.Today, "upload", "30");
			host.setStatsValue(DateTime.Today, "download", "90");
			host.setStatsValue(DateTime.Today, "timeConnected", "7200");
			host.setStatsValue(DateTime.Today, "ports", "80:50;443:120;");
			SQL_Live_Update.Starter plugin = new SQL_Live_Update.Starter();
			plugin.host = host;
			plugin.init();
			plugin.destroy();
			using (MySqlConnection con = new MySqlConnection(SqlLiveUpdateTests.Connection))
			{
				con.Open();
				// Only the older days are inserted here; today's values reach the table through
				// the host and the plugin.
				foreach (long[] d in days.Skip(1))
				{
					// Older rows get an empty ports string, so only today's row has port counts.
					MySqlCommand cmd = new MySqlCommand("INSERT INTO " + History.Table + " (day, upload, download, timeConnected, ports) VALUES (@day, @up, @down, @time, '')", con);
					cmd.Parameters.AddWithValue("@day", DateTime.Today.AddDays(-d[0]));
					cmd.Parameters.AddWithValue("@up", d[1]);
					cmd.Parameters.AddWithValue("@down", d[2]);
					cmd.Parameters.AddWithValue("@time", d[3]);
					cmd.ExecuteNonQuery();
				}
			}
			return new History(Database());
		}

		/// <summary>
		/// Adds upload and download for every days row whose date passes the filter. With "on or
		/// after the 1st" and today the 20th, rows 0, 3, 6 and 8 back count: 120 + 45 + 12 + 21 =
		/// 198.
		/// </summary>
		static long Sum(Func<DateTime, bool> which)
		{
			return days.Where(d => which(DateTime.Today.AddDays(-d[0]))).Sum(d => d[1] + d[2]);
		}

		[Fact]
		public void HistoryReadsTheDayRowsAndTheLimitPeriods()
		{
			History h = Written();
			// There are five rows: today's from the plugin and the four inserted ones.
			Assert.Equal(5, h.historyGetAll().Count);
			DayHistory three = h.historyGet(DateTime.Today.AddDays(-3));
			Assert.Equal(5, three.upload);
			Assert.Equal(40, three.download);
			Assert.Equal(3600, three.timeConnected);
			// No row was written one day back, so the lookup gives null rather than an empty day.
			Assert.Null(h.historyGet(DateTime.Today.AddDays(-1)));
			// The expected counts are the pairs in the ports string set on the host for today.
			Assert.Equal(120, h.historyGetToday().getPort(443));
			Assert.Equal(50, h.historyGetToday().getPort(80));
			Assert.Single(h.historyGetMonth(DateTime.Today.AddDays(-40)));
			// A month's use so far, scaled from the days passed to the whole month.
			DayHistory sum = new DayHistory();
			sum.upload = 300;
			sum.download = 600;
			long inMonth = DateTime.DaysInMonth(DateTime.Today.Year, DateTime.Today.Month), passed = DateTime.Today.Day;
			// These use integer division: in a 30-day month on the 10th, 900 * 30 / 10 = 2700.
			Assert.Equal(900 * inMonth / passed, sum.estimated());
			Assert.Equal(300 * inMonth / passed, sum.estimatedup());
			Assert.Equal(600 * inMonth / passed, sum.estimateddown());

			Statistics s = new Statistics();
			s.limitSize = 1000;
			s.volumeDayStart = DateTime.Today.Day;
			// With the period starting today, only today's 120 bytes count: 120 / 1000 = 0.12.
			Assert.Equal(0.12, h.limitGetFree(s), 6);
			// Runs only when tomorrow is in this month, so Day + 1 is a valid day number.
			if (DateTime.Today.AddDays(1).Month == DateTime.Today.Month)
			{
				s.volumeDayStart = DateTime.Today.Day + 1;
				// A start day of tomorrow puts the period start in the previous month, so rows 0,
				// 3, 6 and 8 back count: (120 + 45 + 12 + 21) / 1000 = 0.198. The forty-day row
				// stays out.
				Assert.Equal(0.198, h.limitGetFree(s), 6);
			}
			s.limitType = "Week";
			// A week covers today and the six days before it: up 30 + 5 + 5 = 40, down 90 + 40 + 7
			// = 137. The eight-day row falls outside.
			LimitStatistics week = h.limitGetStats(s);
			Assert.Equal(40, week.totalUp);
			Assert.Equal(137, week.totalDown);
			Assert.Equal(177, week.total);
			// These are the six-days-back row's 5 and 7, the row that leaves the window tomorrow.
			Assert.Equal(5, week.tomorrowMinusUpload);
			Assert.Equal(7, week.tomorrowMinusDownload);
			s.limitType = "None";
			Assert.Equal(0, h.limitGetFree(s));
		}

		/// <summary>
		/// Reads a private DataGrid of the Reports window by name and returns the table bound to
		/// it.
		/// </summary>
		static DataTable Table(Reports r, string grid)
		{
			return (DataTable)Inside.Get<DataGrid>(r, grid).DataSource;
		}

		[Fact]
		public void ReportsTablesTotalsAndExports()
		{
			History h = Written();
			Statistics s = new Statistics();
			s.limitSize = 1000;
			Reports r = new Reports(h, s, true, true, true);

			DataTable today = Table(r, "ugToday");
			// Row 0 holds today's upload, download and their sum as byte strings.
			Assert.Equal(new object[] { "Transferred", "30 B", "90 B", "120 B" }, today.Rows[0].ItemArray);
			// Today's 7200 seconds are shown as hours, minutes and seconds.
			Assert.Equal("02:00:00", today.Rows[3][3]);
			// The month's totals scaled from the days passed to the whole month.
			LimitStatistics t = h.limitGetStats(s);
			long inMonth = DateTime.DaysInMonth(DateTime.Today.Year, DateTime.Today.Month), passed = DateTime.Today.Day;
			Assert.Equal(new object[] { "Estimated", Inside.Call(r, "roundNum", t.totalUp * inMonth / passed), Inside.Call(r, "roundNum", t.totalDown * inMonth / passed), Inside.Call(r, "roundNum", t.total * inMonth / passed) }, today.Rows[4].ItemArray);

			DateTime month = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1);
			DataTable daily = Table(r, "ugDaily");
			// There is one row per days entry dated in this month, plus a closing total row.
			Assert.Equal(days.Count(d => DateTime.Today.AddDays(-d[0]) >= month) + 1, daily.Rows.Count);
			Assert.Equal(Sum(d => d >= month) + " B", daily.Rows[daily.Rows.Count - 1][3]);

			// This is the first Monday of the year; the weekly total is expected to cover the days
			// from it on.
			DateTime monday = new DateTime(DateTime.Today.Year, 1, 1);
			while (monday.DayOfWeek != DayOfWeek.Monday) monday = monday.AddDays(1);
			DataTable weekly = Table(r, "ugWeekly");
			Assert.Equal("Total", weekly.Rows[weekly.Rows.Count - 1][0]);
			Assert.Equal(Sum(d => d >= monday) + " B", weekly.Rows[weekly.Rows.Count - 1][3]);

			DataTable monthly = Table(r, "ugMonthly");
			// The second-to-last row is the current month written as year/month without padding;
			// the last row holds the year's total.
			Assert.Equal(DateTime.Today.Year + "/" + DateTime.Today.Month, monthly.Rows[monthly.Rows.Count - 2][0]);
			Assert.Equal(Sum(d => d >= month) + " B", monthly.Rows[monthly.Rows.Count - 2][3]);
			Assert.Equal(Sum(d => d.Year == DateTime.Today.Year) + " B", monthly.Rows[monthly.Rows.Count - 1][3]);

			using (new TempDir())
			{
				Inside.Call(r, "toCSV", "report.csv");
				string csv = File.ReadAllText("report.csv");
				// The CSV separates fields with semicolons and gives sizes as kilobytes, by float
				// division by 1024.
				Assert.Contains("Transferred;" + (30 / 1024f) + ";" + (90 / 1024f) + ";" + (120 / 1024f) + "\n", csv);
				// Used volume is the month's bytes over limitSize 1000 as a percentage rounded to
				// one place, so 198 bytes gives 19.8%.
				Assert.Contains("Used volume;" + Math.Round(Sum(d => d >= month) / 10.0, 1) + "%", csv);
				Assert.Contains("443;Secure World Wide Web HTTP", csv);
				// Shown in bits, the CSV still holds kilobytes.
				Reports bits = new Reports(h, s, false, true, true);
				Inside.Call(bits, "toCSV", "bits.csv");
				Assert.Contains("Transferred;" + (30 / 1024f) + ";" + (90 / 1024f) + ";" + (120 / 1024f) + "\n", File.ReadAllText("bits.csv"));
				bits.Dispose();

				Inside.Call(r, "toRTF", "report.rtf");
				string rtf = File.ReadAllText("report.rtf");
				Assert.StartsWith("{\\rtf", rtf);
				Assert.Contains("Used volume: " + Math.Round(Sum(d => d >= month) / 10.0, 1) + "%", rtf);

				// The saved XML is expected to hold one child element per day row.
				h.Save("days.tms");
				System.Xml.XmlDocument tms = new System.Xml.XmlDocument();
				tms.Load("days.tms");
				Assert.Equal(5, tms.DocumentElement.ChildNodes.Count);
			}
			// Each of the three buttons is expected to open a Chart owned by the report window.
			foreach (string showChart in new string[] { "button5_Click", "button6_Click", "button7_Click" })
				Inside.Call(r, showChart);
			Assert.Equal(3, r.OwnedForms.Count(f => f is NET_Traffic_Meter.Chart));
			r.Dispose();
		}

		[Fact]
		public void MissingMeterConfigGivesItsMessageAndTheBuiltInProfiles()
		{
			using (new TempDir())
			{
				Statistics s = null;
				// CloseDialogs returns the text of the dialogs it closed. A missing file must show
				// a message, leave the meter disabled and fall back to the built-in Automatic
				// profile.
				Assert.NotEqual("", TempDir.CloseDialogs(() => s = new Statistics("config.xml")));
				Assert.False(s.enabled);
				Assert.Equal("Automatic", s.getSelectedProfile().name);
			}
		}

		[Fact]
		public void DatabaseListIsEditedSavedAndReadBackAndABadDatabaseGivesAMessage()
		{
			// Starts with no saved list, so the window opens empty.
			File.Delete(Databases.SettingsFile);
			Settings s = new Settings();
			Databases w = new Databases(s);
			// These adds, edits and the remove are expected to leave two entries: the named one,
			// then one of type index 1.
			Inside.Call(w, "btAdd_Click");
			Inside.Get<TextBox>(w, "txName").Text = "office";
			Inside.Get<TextBox>(w, "txServer").Text = "unreachable.invalid";
			Inside.Call(w, "btAdd_Click");
			Inside.Get<ComboBox>(w, "cbType").SelectedIndex = 1;
			Inside.Call(w, "btAdd_Click");
			Inside.Call(w, "btRemove_Click");
			Inside.Call(w, "btSave_Click");

			// Reading the file into a new Settings checks what was saved, not the window's state.
			Settings back = new Settings(Databases.SettingsFile);
			Assert.Equal(2, back.dbs.Count);
			DBItem office = (DBItem)back.dbs[0];
			Assert.Equal("office", office.name);
			Assert.Equal("unreachable.invalid", office.server);
			Assert.Equal("MS SQL", ((DBItem)back.dbs[1]).type);
			Assert.Equal("office", Inside.Get<ListBox>(w, "lbDatabases").Items[0]);

			Inside.Get<ListBox>(w, "lbDatabases").SelectedIndex = 0;
			// Asking for a report on a server that cannot be reached must show a message.
			string shown = TempDir.CloseDialogs(() => Inside.Call(w, "btReport_Click"));
			Assert.NotEqual("", shown);
			File.Delete(Databases.SettingsFile);
		}

		[Fact]
		public void PieControlPaintsItsSlicesInTheirColours()
		{
			PieChartControl pie = new PieChartControl();
			pie.Size = new Size(120, 120);
			// Values 3 and 1 give the red slice three quarters of the pie.
			pie.Values = new decimal[] { 3, 1 };
			pie.Colors = new Color[] { Color.Red, Color.Blue };
			pie.SliceRelativeDisplacements = new float[] { 0.1f, 0.1f };
			pie.SliceRelativeHeight = 0.1f;
			pie.EdgeColorType = EdgeColorType.DarkerThanSurface;
			pie.ShadowStyle = ShadowStyle.GradualShadow;
			pie.FitChart = true;
			using (Bitmap bmp = new Bitmap(120, 120))
			{
				using (Graphics g = Graphics.FromImage(bmp))
				{
					g.Clear(Color.White);
					// OnPaint is called directly with a bitmap's Graphics, so no window has to be
					// shown.
					Inside.Call(pie, "OnPaint", new PaintEventArgs(g, new Rectangle(0, 0, 120, 120)));
				}
				int red = 0, blue = 0;
				for (int x = 0; x < 120; x++)
					for (int y = 0; y < 120; y++)
					{
						Color c = bmp.GetPixel(x, y);
						// Only exact pure colours are counted and tinted edge pixels are left out,
						// so the checks use loose bounds rather than a 3:1 ratio.
						if (c.R == 255 && c.G == 0 && c.B == 0) red++;
						if (c.R == 0 && c.G == 0 && c.B == 255) blue++;
					}
				Assert.True(blue > 200);
				Assert.True(red > 2 * blue);
			}
		}
	}
}
