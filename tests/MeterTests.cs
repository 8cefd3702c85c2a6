/*
 * Tests of the meter's settings file, day history, limit periods, alerts, configuration forms,
 * month chart and speed formatting. Most tests work in memory: a History opened on the missing
 * "none.tms" starts empty, and its days list is filled directly. Forms are driven through Inside
 * by field and handler names, as their own events would drive them. Tests that save config.xml
 * work in a TempDir or under Application.StartupPath, and delete the file when done.
 */
using System;
using System.Collections;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using NET_Traffic_Meter;
using Xunit;

namespace Tests
{
	public class MeterTests
	{
		/// <summary>
		/// Only the date part is kept, so these days compare equal to other entries for the same
		/// date.
		/// </summary>
		static DayHistory Day(DateTime date, long up, long down)
		{
			DayHistory d = new DayHistory();
			d.date = date.Date;
			d.upload = up;
			d.download = down;
			return d;
		}

		[Fact]
		public void SettingsSavedToConfigXmlReadBackEqual()
		{
			using (TempDir dir = new TempDir())
			{
				Settings s = new Settings();
				s.addInterface("eth0");
				s.polling = 3;
				s.stats.limitSize = 12345;
				s.stats.limitType = "Week";
				s.stats.selectedProfile = 2;
				s.stats.getProfile(2).name = "Renamed";
				s.stats.exclusions.Add("10.1.2.3");
				Alert a = new Alert();
				a.name = "big";
				a.alertType = "TotalBigger";
				a.borderLimit = 5000;
				s.stats.alerts.Add(a);
				s.hotkeys.Add(new Hotkey(Keys.F5, "show", true, false, true));
				s.graph.width = 321;
				s.graph.colors.backLight = Color.FromArgb(1, 2, 3);
				s.graph.textFont = new Font("Arial", 9.75f, FontStyle.Italic);
				s.lang = "Deutsch";
				Assert.True(s.Save("config.xml"));

				Settings r = null;
				// The empty string returned by CloseDialogs shows that reading the file opened no
				// dialog.
				Assert.Equal("", TempDir.CloseDialogs(() => r = new Settings("config.xml")));
				Assert.True(r.loaded);
				Assert.Equal(new object[] { "eth0" }, r.getInterfaces());
				Assert.Equal(3, r.polling);
				Assert.Equal(12345, r.stats.limitSize);
				Assert.Equal("Week", r.stats.limitType);
				Assert.Equal("Renamed", r.stats.getSelectedProfile().name);
				Assert.Equal(s.stats.profiles.Count, r.stats.profiles.Count);
				Assert.Equal("10.1.2.3", (string)r.stats.exclusions[0]);
				Alert ra = (Alert)r.stats.alerts[0];
				Assert.Equal("big", ra.name);
				Assert.Equal("TotalBigger", ra.alertType);
				Assert.Equal(5000, ra.borderLimit);
				Hotkey k = (Hotkey)r.hotkeys[0];
				Assert.Equal(Keys.F5, k.key);
				// The constructor flags (true, false, true) are expected back as shift and alt set
				// and control clear.
				Assert.True(k.shift && k.alt && !k.control);
				Assert.Equal(321, r.graph.width);
				Assert.Equal(Color.FromArgb(1, 2, 3).ToArgb(), r.graph.colors.backLight.ToArgb());
				Assert.True(r.graph.textFont.Italic);
				Assert.Equal(9.75f, r.graph.textFont.Size);
				Assert.Equal("Deutsch", r.lang);
			}
		}

		[Fact]
		public void BrokenConfigXmlGivesItsMessageAndDefaultStatistics()
		{
			using (TempDir dir = new TempDir())
			{
				// "many" is not a number, so loading fails. The settings then fall back to
				// defaults: a limit of 10 × 1024³ = 10737418240 bytes and 19 profiles.
				File.WriteAllText("config.xml", "<Root><Statistics><limitSize>many</limitSize><Alerts/></Statistics></Root>");
				Settings r = null;
				string shown = TempDir.CloseDialogs(() => r = new Settings("config.xml"));
				Assert.NotEqual("", shown);
				Assert.False(r.loaded);
				Assert.Equal(10737418240, r.stats.limitSize);
				Assert.Equal(19, r.stats.profiles.Count);
			}
		}

		[Fact]
		public void HistoryListsTodayTheWeekAndTheMonth()
		{
			History h = new History("none.tms");
			DateTime day = new DateTime(2025, 6, 18); // a Wednesday
			h.days.Add(Day(new DateTime(2025, 6, 16), 1, 1)); // Monday
			h.days.Add(Day(new DateTime(2025, 6, 22), 1, 1)); // Sunday
			h.days.Add(Day(new DateTime(2025, 6, 23), 1, 1)); // next Monday
			h.days.Add(Day(new DateTime(2025, 5, 31), 1, 1));
			// The Wednesday's week runs Monday to Sunday, so the Monday and Sunday entries count
			// and the next Monday does not. The month call counts the three days in that month,
			// and the previous month holds only its last day.
			Assert.Equal(2, h.historyGetWeek(day).Count);
			Assert.Equal(3, h.historyGetMonth(day).Count);
			Assert.Single(h.historyGetMonth(new DateTime(2025, 5, 1)));

			// historyGetToday stores the day it creates. The list grows from four entries to five,
			// and a second call returns the same object.
			DayHistory today = h.historyGetToday();
			Assert.Equal(DateTime.Today, today.date);
			Assert.Same(today, h.historyGetToday());
			Assert.Equal(5, h.days.Count);
		}

		/// <summary>
		/// Today has 100 up and 300 down, with 200 bytes each in hours 2 and 12. Yesterday adds
		/// 1000 down. The day 40 days back falls outside every period tried here.
		/// </summary>
		static History LimitHistory()
		{
			History h = new History("none.tms");
			DayHistory today = Day(DateTime.Today, 100, 300);
			today.hourly[2] = 200;
			today.hourly[12] = 200;
			h.days.Add(today);
			h.days.Add(Day(DateTime.Today.AddDays(-1), 0, 1000));
			h.days.Add(Day(DateTime.Today.AddDays(-40), 0, 5000));
			return h;
		}

		[Fact]
		public void LimitGetFreeCountsTheCurrentPeriod()
		{
			History h = LimitHistory();
			Statistics s = new Statistics();
			s.limitSize = 10000;

			// The period starts today: yesterday is left out.
			s.volumeDayStart = DateTime.Today.Day;
			// With a limit of 10000, only today's 400 bytes count: 400 / 10000 = 0.04.
			Assert.Equal(0.04, h.limitGetFree(s), 6);
			// A start day after today: the period began last month.
			if (DateTime.Today.AddDays(1).Month == DateTime.Today.Month)
			{
				s.volumeDayStart = DateTime.Today.Day + 1;
				Assert.Equal(0.14, h.limitGetFree(s), 6);
			}
			s.limitType = "Week";
			Assert.Equal(0.14, h.limitGetFree(s), 6);
			s.limitType = "None";
			Assert.Equal(0, h.limitGetFree(s));

			s.limitType = "Month";
			s.volumeDayStart = DateTime.Today.Day;
			s.countDownloadOnly = true;
			// Counting download only gives 300 / 10000 = 0.03.
			Assert.Equal(0.03, h.limitGetFree(s), 6);
			// Night hours 0 to 7 count half: 200 of today's 400 bytes fell at 2 o'clock.
			s.countDownloadOnly = false;
			s.dividor = 2;
			Assert.Equal(0.03, h.limitGetFree(s), 6);
			s.countDownloadOnly = true;
			// Half of today's traffic fell in hour 2, so half of the 300 download bytes (150)
			// count half. That gives 300 − 75 = 225, or 0.0225.
			Assert.Equal(0.0225, h.limitGetFree(s), 6);
		}

		[Fact]
		public void HistoryFileIsWrittenAndReadBackWithOrWithoutPorts()
		{
			using (TempDir dir = new TempDir())
			{
				History h = new History("history.tms");
				DayHistory today = h.historyGetToday();
				today.upload = 10;
				today.download = 20;
				today.timeConnected = 30;
				today.hourly[5] = 30;
				today.addPort(80);
				today.addPort(443);
				Settings s = new Settings();
				s.disablePortSaving = false;
				// Port counts are written only while disablePortSaving is off. The second save
				// below keeps the figures and drops the ports.
				h.Save(s);

				DayHistory back = new History("history.tms").historyGetToday();
				Assert.Equal(10, back.upload);
				Assert.Equal(20, back.download);
				Assert.Equal(30, back.timeConnected);
				Assert.Equal(30, back.hourly[5]);
				Assert.Equal(1, back.getPort(443));

				s.disablePortSaving = true;
				h.Save(s);
				back = new History("history.tms").historyGetToday();
				Assert.Empty(back.ports);
				Assert.Equal(20, back.download);
			}
		}

		static bool Fires(string type, double border, bool daily, bool monthly, History h, Settings s)
		{
			Alert a = new Alert();
			a.alertType = type;
			a.borderLimit = border;
			a.daily = daily;
			a.monthly = monthly;
			return a.mustBeDisplayed(s, h);
		}

		[Fact]
		public void AlertsFireByTriggerFamily()
		{
			History h = new History("none.tms");
			DayHistory today = h.historyGetToday();
			today.upload = 100;
			today.download = 300;
			today.timeConnected = 600;
			Settings s = new Settings();
			s.stats.limitSize = 1000;
			s.stats.speedCurrentDown = 2048;
			s.stats.speedCurrentUp = 10;

			// Today's 400 bytes against the limit of 1000 make 0.4, and the alert fires when the
			// share reaches its border. Every "Bigger" and "Smaller" pair here follows the same
			// rule: Bigger fires at equality, as with the upload of 100 against a border of 100.
			// Smaller fires only below, as with the download of 300 against 301.
			Assert.True(Fires("LimitBiggerP", 0.4, true, false, h, s));
			Assert.False(Fires("LimitBiggerP", 0.5, true, false, h, s));
			s.stats.volumeDayStart = 1;
			Assert.True(Fires("LimitBiggerP", 0.4, false, true, h, s));
			Assert.True(Fires("UploadBigger", 100, true, false, h, s));
			Assert.False(Fires("UploadSmaller", 100, true, false, h, s));
			Assert.True(Fires("DownloadBigger", 300, true, false, h, s));
			Assert.True(Fires("DownloadSmaller", 301, true, false, h, s));
			Assert.True(Fires("TotalBigger", 400, true, false, h, s));
			Assert.False(Fires("TotalSmaller", 400, true, false, h, s));
			Assert.True(Fires("TimeBigger", 600, true, false, h, s));
			Assert.False(Fires("TimeBigger", 601, true, false, h, s));
			// The rate alerts compare strictly. A speed of 2048 passes a border of 2047, but an up
			// speed of 10 does not pass a border of 10.
			Assert.True(Fires("RateDownLarger", 2047, true, false, h, s));
			Assert.False(Fires("RateDownSmaller", 2048, true, false, h, s));
			Assert.True(Fires("RateUpSmaller", 11, true, false, h, s));
			Assert.False(Fires("RateUpLarger", 10, true, false, h, s));
			Assert.False(Fires("Unknown", 0, true, false, h, s));

			Alert off = new Alert();
			off.alertType = "UploadBigger";
			off.borderLimit = 0;
			off.active = false;
			// An inactive alert stays quiet even with a border of 0.
			Assert.False(off.mustBeDisplayed(s, h));
		}

		[Fact]
		public void ProfilesThroughConfigReachTheStatistics()
		{
			Settings s = new Settings();
			Config c = new Config(s);
			Profiles p = new Profiles(c, s.stats, s);
			Inside.Call(p, "btNew_Click");
			Assert.Equal(20, s.stats.profiles.Count);
			Inside.Get<TextBox>(p, "txName").Text = "Mine";
			// The form takes these values in bits and the profile stores bytes: 80000 / 8 = 10000
			// and 16000 / 8 = 2000.
			Inside.Get<NumericUpDown>(p, "udUp").Value = 80000;
			Inside.Get<NumericUpDown>(p, "udMinDown").Value = 16000;
			Inside.Call(p, "btOk_Click");

			ProfileItem mine = s.stats.getProfile(19);
			Assert.Equal("Mine", mine.name);
			Assert.Equal(10000, mine.bandUp);
			Assert.Equal(2000, mine.minimumDown);
			Assert.Equal(19, s.stats.selectedProfile);
			Assert.Equal("Mine", Inside.Get<ComboBox>(c, "cbProfile").Items[19]);

			// Removing 18 profiles leaves 2. Deleting the selected second one leaves 1 and moves
			// the selection to 0. A further delete is refused with a dialog, so one profile always
			// remains.
			s.stats.profiles.RemoveRange(2, 18);
			s.stats.selectedProfile = 1;
			p = new Profiles(c, s.stats, s);
			Inside.Call(p, "btDelete_Click");
			Assert.Single(s.stats.profiles);
			Assert.Equal(0, s.stats.selectedProfile);
			string shown = TempDir.CloseDialogs(() => Inside.Call(p, "btDelete_Click"));
			Assert.NotEqual("", shown);
			Assert.Single(s.stats.profiles);
		}

		[Fact]
		public void ConfigOkSavesTheLimitAndCancelLeavesTheFile()
		{
			string file = Path.Combine(Application.StartupPath, "config.xml");
			File.Delete(file);
			Settings s = new Settings();
			Config c = new Config(s);
			Inside.Get<ComboBox>(c, "cbLimitType").SelectedIndex = 1;
			Inside.Get<NumericUpDown>(c, "udLimitSize").Value = 2;
			Inside.Get<NumericUpDown>(c, "udDayStart").Value = 5;
			Inside.Get<CheckBox>(c, "cbBytes").Checked = false;
			Assert.False(File.Exists(file));
			Inside.Call(c, "btOk_Click");

			Settings r = new Settings(file);
			Assert.Equal("Week", r.stats.limitType);
			// The limit field is in megabytes, so 2 is stored as 2 × 1024 × 1024 bytes.
			Assert.Equal(2 * 1024 * 1024, r.stats.limitSize);
			Assert.Equal(5, r.stats.volumeDayStart);
			Assert.False(r.preferBytesOverBits);
			File.Delete(file);
		}

		[Fact]
		public void AlertConfigStoresWhatTheFormShowsInItsUnitsAndCloseSaves()
		{
			string file = Path.Combine(Application.StartupPath, "config.xml");
			Settings s = new Settings();
			AlertConfig f = new AlertConfig(s.stats.alerts, s);
			Inside.Call(f, "btNew_Click");
			Assert.Single(s.stats.alerts);
			Alert a = (Alert)s.stats.alerts[0];
			ComboBox trigger = Inside.Get<ComboBox>(f, "cbTrigger");
			ComboBox when = Inside.Get<ComboBox>(f, "cbWhen");
			NumericUpDown value = Inside.Get<NumericUpDown>(f, "udValue");

			trigger.SelectedIndex = 0;
			value.Value = 75;
			Assert.Equal("LimitBiggerP", a.alertType);
			// Each trigger stores the form's value in its own unit. A percent of 75 becomes 0.75,
			// and 10 for a download becomes 10 MB in bytes.
			Assert.Equal(0.75, a.borderLimit, 6);
			trigger.SelectedIndex = 2;
			when.SelectedIndex = 1;
			value.Value = 10;
			Assert.Equal("DownloadSmaller", a.alertType);
			Assert.Equal(10 * 1024 * 1024, a.borderLimit);
			trigger.SelectedIndex = 4;
			value.Value = 90;
			Assert.Equal("TimeBigger", a.alertType);
			// Time is entered in minutes and stored in seconds: 90 × 60 = 5400. A rate is entered
			// in KB/s: 2 × 1024 = 2048.
			Assert.Equal(5400, a.borderLimit);
			trigger.SelectedIndex = 5;
			when.SelectedIndex = 0;
			value.Value = 2;
			Assert.Equal("RateUpLarger", a.alertType);
			Assert.Equal(2048, a.borderLimit);
			Inside.Get<TextBox>(f, "txName").Text = "Speed";
			Assert.Equal("Speed", a.name);

			Inside.Call(f, "btClose_Click");
			Alert back = (Alert)new Settings(file).stats.alerts[0];
			Assert.Equal("Speed", back.name);
			Assert.Equal("RateUpLarger", back.alertType);
			Assert.Equal(2048, back.borderLimit);
			File.Delete(file);
		}

		[Fact]
		public void AlertConfigKeepsAPercentAtItsMaximumAndStoresTheProgramBoxes()
		{
			Settings s = new Settings();
			AlertConfig f = new AlertConfig(s.stats.alerts, s);
			Inside.Call(f, "btNew_Click");
			Alert a = (Alert)s.stats.alerts[0];
			Inside.Get<ComboBox>(f, "cbTrigger").SelectedIndex = 0;
			Inside.Get<NumericUpDown>(f, "udValue").Value = 100;
			Inside.Call(f, "udValue_Leave", null, EventArgs.Empty);
			// A value of 100 percent is kept when the box loses focus, giving a fraction of 1.0.
			Assert.Equal(1.0, a.borderLimit, 6);

			CheckBox start = Inside.Get<CheckBox>(f, "cbStart");
			start.Checked = true;
			Assert.True(a.startApp);
			start.Checked = false;
			Assert.False(a.startApp);
			Inside.Get<CheckBox>(f, "cbCloseApp").Checked = true;
			Assert.True(a.closeApp);
		}

		[Fact]
		public void StatisticsChartOfTheMonthPaintsItsBars()
		{
			History h = new History("none.tms");
			h.historyGetToday().download = 2 * 1024 * 1024;
			Meter m = new Meter(new Settings(), h);
			DataTable t = m.MonthTable();
			Assert.Equal("Total", t.Rows[t.Rows.Count - 1][0]);
			// ToString follows the current culture, so the expected "2 MB" text uses the same
			// decimal format as the table.
			Assert.Equal((2.0).ToString() + " MB", t.Rows[0][2]);

			GraphColors colors = new GraphColors();
			Chart c = new Chart(t, "Month", colors);
			Inside.Get<ComboBox>(c, "cbDisplay").SelectedIndex = 1; // Download
			Bitmap buf = Inside.Get<Bitmap>(c, "buf");
			// The bar of the only day fills the plot from top to bottom in the limit colours.
			Color bar = buf.GetPixel(200, buf.Height - 40);
			Assert.NotEqual(buf.GetPixel(40, buf.Height - 40), bar);
			Assert.True(bar.G > 150 && bar.B < 100);

			// Shrunk until the picture has no height, as when minimised: nothing fails.
			c.ClientSize = new Size(546, 30);
			c.ClientSize = new Size(546, 320);
			buf = Inside.Get<Bitmap>(c, "buf");
			Assert.Equal(bar, buf.GetPixel(200, buf.Height - 40));
		}

		[Fact]
		public void UnregisteredMachineHasTrialDaysAndAnyKeyIsRefused()
		{
			Register r = Register.getRegister();
			Assert.False(r.isRegged());
			Assert.True(r.daysLeft() > 0);
			// A made-up key is refused and leaves the machine unregistered.
			Assert.False(r.checkLicense("Someone", "TM2-1-2"));
			Assert.False(r.isRegged());
		}

		[Fact]
		public void CurrentSpeedGrowsTheBandRescalesTheGraphAndKeepsTheMinimum()
		{
			Statistics s = new Statistics();
			GraphOptions g = new GraphOptions();
			ProfileItem p = s.getSelectedProfile(); // Automatic: bands and minimums 5000
			g.GraphAddValue(1000, s);
			// 1000 bytes against bands of 5000 + 5000 gives a graph sample of 0.1.
			Assert.Equal(0.1f, g.GraphGetValues()[0], 4);

			s.speedCurrentDown = 6000;
			// Bytes are shown in units of 1024: 6000 / 1024 ≈ 5.86, displayed as 5.9 KB/s. The
			// band grows to the new speed, and the stored sample is scaled by 5000 / 6000.
			Assert.Equal((5.9).ToString() + " KB/s", s.getCurrentDown(g, true));
			Assert.Equal(6000, p.bandDown);
			Assert.Equal(0.1f * 5000 / 6000, g.GraphGetValues()[0], 4);

			p.minimumUp = 8000;
			s.speedCurrentUp = 6000;
			// Bits are shown in units of 1000: 6000 × 8 = 48000 bits, displayed as 48 Kbits/s. The
			// up band takes minimumUp 8000 because the speed of 6000 is below it.
			Assert.Equal("48 Kbits/s", s.getCurrentUp(g, false));
			Assert.Equal(8000, p.bandUp);

			s.speedCurrentDown = 500;
			Assert.Equal("500 B/s", s.getCurrentDown(g, true));
			Assert.Equal(6000, p.bandDown);
			// A lower speed leaves the down band at 6000: 500 × 8 = 4000 bits, displayed as 4
			// Kbits/s. The maximum remains the earlier 6000 bytes per second.
			Assert.Equal("4 Kbits/s", s.getCurrentDown(g, false));
			Assert.Equal((5.9).ToString() + " KB/s", s.getMaxDown(true));
		}
	}
}
