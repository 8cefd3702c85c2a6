/*
 * Tests of the meter's live path: a Meter over fresh Settings and a History is fed built packets
 * through PacketArrived and advanced one UpdateStep at a time. The tests then check what each step
 * leaves behind: today's DayHistory, the entries that DataCollector writes and XmlProcessor reads
 * back, the alert dialogs that TempDir.CloseDialogs closes, and Timing's counters. Tests that
 * write files run inside a TempDir, so config and traffic files land in a throwaway working
 * directory.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Net.Sockets;
using NET_Traffic_API.Data;
using NET_Traffic_API.External;
using NET_Traffic_API.Monitors;
using NET_Traffic_Meter;
using Xunit;

namespace Tests
{
	public class MeterLiveTests
	{
		/// <summary>
		/// IPAddress.Parse(...).GetAddressBytes() gives four bytes for the IPv4 strings used here,
		/// which is the form the packet arguments carry.
		/// </summary>
		static RawSocket.PacketArrivedEventArgs Packet(string from, int fromPort, string to, int toPort, uint size, bool outgoing)
		{
			RawSocket.PacketArrivedEventArgs e = new RawSocket.PacketArrivedEventArgs();
			e.OriginationAddress = IPAddress.Parse(from).GetAddressBytes();
			e.OriginationPort = fromPort;
			e.DestinationAddress = IPAddress.Parse(to).GetAddressBytes();
			e.DestinationPort = toPort;
			e.PacketLength = size;
			e.Outgoing = outgoing;
			return e;
		}

		/// <summary>
		/// WriteData(false) writes the collector's counts so that XmlProcessor.ReadData can return
		/// them. The result is indexed by the start of the current hour, with minutes and seconds
		/// zeroed, and then by the entry key, such as "NIC:" plus the card or "EXE:" plus the
		/// program.
		/// </summary>
		static TrafficData Stored(string key)
		{
			DataCollector.GetInstance().WriteData(false);
			DateTime n = DateTime.Now;
			Hashtable hour = (Hashtable)new XmlProcessor().ReadData()[new DateTime(n.Year, n.Month, n.Day, n.Hour, 0, 0)];
			return (TrafficData)hour[key];
		}

		[Fact]
		public void PacketHandlerCountsIntoTodayAndTheTrafficStoreAndSkipsWhatTheSettingsSay()
		{
			using (new TempDir())
			{
				string card = "card-" + Guid.NewGuid().ToString("N");
				Settings s = new Settings();
				s.disablePortAnalyses = false;
				s.stats.exclusions.Add("8.8.8.8");
				History h = new History("history.tms");
				Meter m = new Meter(s, h);
				m.PacketArrived(card, Packet("93.184.216.34", 443, "10.0.0.5", 50000, 1000, false));
				m.PacketArrived(card, Packet("10.0.0.5", 50000, "93.184.216.34", 443, 400, true));
				m.PacketArrived(card, Packet("8.8.8.8", 53, "10.0.0.5", 50001, 77, false));
				m.PacketArrived(card, Packet("192.168.1.1", 80, "10.0.0.5", 50002, 88, false));

				// Only the first two packets count. The 77 bytes come from the excluded address,
				// and the 88 from a private address are dropped while local traffic is excluded.
				// That leaves download 1000, upload 400, their sum of 1400 in the current hour,
				// and two packets on local port 50000.
				DayHistory today = h.historyGetToday();
				Assert.Equal(1000, today.download);
				Assert.Equal(400, today.upload);
				Assert.Equal(1400, today.hourly[DateTime.Now.Hour]);
				Assert.Equal(2, today.getPort(50000));
				Assert.Equal(0, today.getPort(50001));
				// The card name is made unique from a GUID, so this key holds only this test's two
				// packets.
				TrafficData nic = Stored("NIC:" + card);
				Assert.Equal(1000, nic.down);
				Assert.Equal(400, nic.up);
				Assert.Equal(2L, (long)nic.ports[50000]);

				// Local traffic counts once excludeLocalTraffic is off; disablePortAnalyses leaves
				// the ports alone. The program comes from netstat.
				TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
				// Port 0 lets the system pick a free loopback port. The NetStat is created while
				// the listener still holds that port.
				listener.Start();
				int port = ((IPEndPoint)listener.LocalEndpoint).Port;
				Inside.Set(m, "netStat", new NetStat());
				listener.Stop();
				s.stats.excludeLocalTraffic = false;
				s.disablePortAnalyses = true;
				// With local traffic now counted, the 88 loopback bytes raise download from 1000
				// to 1088. With port analysis off, the port's count stays 0.
				m.PacketArrived(card, Packet("127.0.0.1", 40000, "127.0.0.1", port, 88, false));
				Assert.Equal(1088, today.download);
				Assert.Equal(0, today.getPort(port));
				// On Linux, /proc/self/comm holds the running process's name, which is the program
				// expected under the "EXE:" key.
				string program = File.ReadAllText("/proc/self/comm").Trim();
				Assert.Equal(88, Stored("EXE:" + program).down);
				m.Dispose();
			}
		}

		[Fact]
		public void UpdateStepSetsSpeedsGraphBandConnectedTimeAndHides()
		{
			using (new TempDir())
			{
				Settings s = new Settings();
				History h = new History("history.tms");
				Meter m = new Meter(s, h);
				m.Show();
				// With the update timer stopped, only the explicit UpdateStep calls below advance
				// the meter, so each one is exactly one step.
				Inside.Get<System.Windows.Forms.Timer>(m, "tmUpdate").Stop();
				ProfileItem p = s.stats.getSelectedProfile(); // Automatic: bands and minimums 5000
				p.minimumDown = 1000;
				p.fallbackBand = true;
				p.hideOn = true;
				p.hideTime = 2;
				p.hideTransfer = 1;

				m.PacketArrived("eth0", Packet("93.184.216.34", 443, "10.0.0.5", 50000, 6000, false));
				m.PacketArrived("eth0", Packet("10.0.0.5", 50000, "93.184.216.34", 443, 500, true));
				// After this step the speeds are 6000 and 500. The down band grows from 5000 to
				// 6000, and the step counts one unit of connected time because traffic flowed.
				m.UpdateStep();
				Assert.Equal(6000, s.stats.speedCurrentDown);
				Assert.Equal(500, s.stats.speedCurrentUp);
				Assert.Equal(6000, p.bandDown);
				// The samples were taken against bands 5000 + 5000, then both rescaled by 5000/6000.
				Assert.Equal(0.6f * 5000 / 6000, s.graph.GraphGetValues()[0], 4);
				Assert.Equal(0.05f * 5000 / 6000, s.graph.GraphGetValuesUp()[0], 4);
				Assert.Equal(1, h.historyGetToday().timeConnected);
				Assert.True(m.Visible);

				// With no traffic, the fallback band shrinks by 1024 to 4976, which is still above
				// minimumDown 1000. Connected time stays at 1.
				m.UpdateStep();
				Assert.Equal(6000 - 1024, p.bandDown);
				Assert.Equal(0, s.stats.speedCurrentDown);
				Assert.Equal(1, h.historyGetToday().timeConnected);
				Assert.True(m.Visible);
				// This is the second quiet step in a row, and with hideTime 2 the meter hides. The
				// 2000 bytes in the step after bring it back.
				m.UpdateStep();
				Assert.False(m.Visible);
				m.PacketArrived("eth0", Packet("93.184.216.34", 443, "10.0.0.5", 50000, 2000, false));
				m.UpdateStep();
				Assert.True(m.Visible);
				m.Dispose();
			}
		}

		[Fact]
		public void AnAlertThatHoldsFiresOnceUntilEditedAndExpiresAsAlertStillValidSays()
		{
			using (new TempDir())
			{
				Settings s = new Settings();
				History h = new History("history.tms");
				Meter m = new Meter(s, h);
				Alert a = new Alert();
				a.name = "Upload-alert";
				a.alertType = "UploadBigger";
				a.borderLimit = 100;
				s.stats.alerts.Add(a);
				h.historyGetToday().upload = 200;

				// The upload of 200 passes the border of 100 on both steps, yet the dialog is
				// shown only once. wasDisplayed holds it back until it is cleared.
				string shown = TempDir.CloseDialogs(() => { m.UpdateStep(); m.UpdateStep(); });
				Assert.Equal("Upload-alert;", shown);
				a.wasDisplayed = false; // what an edit in AlertConfig does
				Assert.Equal("Upload-alert;", TempDir.CloseDialogs(() => m.UpdateStep()));

				// endTime is in ticks. A time in the past stops the alert from firing, and one in
				// the future lets it fire.
				a.endTime = DateTime.Now.AddDays(-1).Ticks;
				Assert.False(a.mustBeDisplayed(s, h));
				a.endTime = DateTime.Now.AddDays(1).Ticks;
				Assert.True(a.mustBeDisplayed(s, h));
				m.Dispose();
			}
		}

		[Fact]
		public void TotalAlertsUseThePeriodsTotal()
		{
			// Today holds 20 bytes, and the added day holds 1000 bytes of download. The assertions
			// expect the monthly total to reach the TotalBigger border of 1000, so the added day
			// is counted. TotalSmaller at the same border then stays quiet.
			History h = new History("none.tms");
			DayHistory first = h.historyGetToday();
			first.upload = 10;
			first.download = 10;
			DayHistory second = new DayHistory();
			second.download = 1000;
			h.days.Add(second);
			Alert a = new Alert();
			a.alertType = "TotalBigger";
			a.borderLimit = 1000;
			a.daily = false;
			a.monthly = true;
			Assert.True(a.mustBeDisplayed(new Settings(), h));
			a.alertType = "TotalSmaller";
			Assert.False(a.mustBeDisplayed(new Settings(), h));
		}

		[Fact]
		public void AlertConfigExpiresOnlyWhenItsBoxIsChecked()
		{
			Settings s = new Settings();
			NET_Traffic_Meter.AlertConfig f = new NET_Traffic_Meter.AlertConfig(s.stats.alerts, s);
			// A new alert starts with endTime 0, meaning no expiry.
			Inside.Call(f, "btNew_Click");
			Alert a = (Alert)s.stats.alerts[0];
			Assert.Equal(0, a.endTime);
			System.Windows.Forms.CheckBox expires = Inside.Get<System.Windows.Forms.CheckBox>(f, "cbExpires");
			Inside.Get<System.Windows.Forms.DateTimePicker>(f, "dtExpires").Value = DateTime.Today.AddDays(3);
			expires.Checked = true;
			Assert.Equal(DateTime.Today.AddDays(3).Date, new DateTime(a.endTime).Date);

			// Loading an alert with an end time checks the box again.
			NET_Traffic_Meter.AlertConfig again = new NET_Traffic_Meter.AlertConfig(s.stats.alerts, s);
			Assert.True(Inside.Get<System.Windows.Forms.CheckBox>(again, "cbExpires").Checked);
			// Unchecking the box puts endTime back to 0.
			Inside.Get<System.Windows.Forms.CheckBox>(again, "cbExpires").Checked = false;
			Assert.Equal(0, a.endTime);
		}

		[Fact]
		public void TimingCountsTheElapsedTimeAndSaysWhenTheSaveIntervalHasPassed()
		{
			Timing t = new Timing(60000);
			// Moving the start back 61.5 seconds should read as 1 minute, 1 second and about 500
			// ms.
			Inside.Set(t, "ticks", DateTime.Now.Ticks - TimeSpan.FromSeconds(61.5).Ticks);
			t.Update();
			Assert.Equal(1, t.getMinute());
			Assert.Equal(1, t.getSecond());
			// The milliseconds are checked as a range because real time passes between the Set and
			// the Update.
			Assert.InRange(t.getMillis(), 500, 999);
			Assert.True(t.timeToUpdate());
			// The first call reports that the 60000 ms interval has passed. The call right after
			// it is false, so the first call restarts the interval.
			Assert.False(t.timeToUpdate());
		}
	}
}
