using System;
using System.Collections;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Media;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows.Forms;
using NET_Traffic_API.Communication;
using NET_Traffic_API.Data;
using NET_Traffic_API.External;
using NET_Traffic_API.Monitors;

namespace NET_Traffic_Meter {
	/// <summary>
	/// The meter window, placed and sized by the graph options, with a context menu for the
	/// options, the statistics chart, registration and exit. Main starts the program. Captured
	/// packets are counted into today's history and the traffic store; every polling interval the
	/// speeds, graph, band, hiding and alerts are brought up to date.
	/// </summary>
	public class Meter : System.Windows.Forms.Form {
		private System.Windows.Forms.ContextMenu cmMenu;
		private System.Windows.Forms.MenuItem miOptions;
		private System.Windows.Forms.MenuItem miStatistics;
		private System.Windows.Forms.MenuItem miRegister;
		private System.Windows.Forms.MenuItem miExit;
		private System.Windows.Forms.Timer tmUpdate;
		private System.ComponentModel.IContainer components = null;
		Settings sets;
		History history;
		NetStat netStat;
		/// <summary>
		/// The cards whose capture runs; their sockets are shut down at exit.
		/// </summary>
		ArrayList cards = new ArrayList();
		/// <summary>
		/// Bytes of the current interval, filled by the capture threads and taken by UpdateStep
		/// under this lock.
		/// </summary>
		long intervalUp, intervalDown;
		object counterLock = new object();
		/// <summary>
		/// Decides when the history and settings are written (each minute).
		/// </summary>
		Timing timing = new Timing(60000);
		int idleSeconds;
		string downText = "", upText = "";
		ArrayList popups = new ArrayList();

		/// <summary>
		/// The licence check first: registered, or a trial day left, else the program ends. Then the
		/// settings (the first run opens the Wizard), the history, and the meter window.
		/// </summary>
		[STAThread]
		public static void Main() {
			Register register = Register.getRegister();
			if (!register.isRegged() && register.daysLeft() <= 0) {
				MessageBox.Show("The trial period of NET Traffic Meter has ended. Please register to go on using it.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Stop);
				return;
			}
			Settings settings = new Settings(Application.StartupPath + @"\config.xml");
			if (!settings.loaded) return;
			History history = new History(Application.StartupPath + @"\history.tms");
			Application.Run(new Meter(settings, history));
		}

		public Meter(Settings s, History h) {
			InitializeComponent();
			sets = s;
			history = h;
			Location = new Point(s.graph.x, s.graph.y);
			ClientSize = new Size(s.graph.width, s.graph.height);
			Opacity = s.graph.opacity / 100.0;
			TopMost = s.onTop;
			tmUpdate.Interval = s.polling * 1000;
			SetStyle(ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint, true);
		}

		/// <summary>
		/// Opens a capture on each selected card at its IPv4 address. A card whose socket cannot be
		/// made is logged and left out.
		/// </summary>
		private void Meter_Load(object sender, System.EventArgs e) {
			netStat = new NetStat();
			IpConfig ipConfig = new IpConfig();
			foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces()) {
				if (!sets.isInterfaceSelected(ni.Description)) continue;
				try {
					NetworkElement card = new NetworkElement(ni, ipConfig.FindIpAddress(ni.Description));
					if (card.Socket == null || card.Socket.ErrorOccurred) {
						Log.Write("Meter", "No capture on " + ni.Description + ": the card is down or has no address, or receive-all is refused", true);
						continue;
					}
					string name = card.NetworkName;
					card.Socket.PacketArrival += delegate(object s, RawSocket.PacketArrivedEventArgs args) { PacketArrived(name, args); };
					card.Socket.KeepRunning = true;
					card.Socket.Run();
					cards.Add(card);
				}
				catch (Exception ex) {
					Log.Write("Meter", "No capture on " + ni.Description + ": " + ex.Message, true);
				}
			}
			tmUpdate.Start();
		}

		static bool isLocal(byte[] ip) {
			return ip[0] == 10 || ip[0] == 127 || (ip[0] == 192 && ip[1] == 168) || (ip[0] == 172 && ip[1] >= 16 && ip[1] < 32) || (ip[0] == 169 && ip[1] == 254);
		}

		/// <summary>
		/// Counts one captured packet of the card: into the interval, today's history (total, hour,
		/// local port) and the traffic store with the program that owns the local endpoint.
		/// Excluded addresses, and local traffic when excludeLocalTraffic is set, are skipped.
		/// </summary>
		public void PacketArrived(string card, RawSocket.PacketArrivedEventArgs e) {
			byte[] local = e.Outgoing ? e.OriginationAddress : e.DestinationAddress;
			byte[] other = e.Outgoing ? e.DestinationAddress : e.OriginationAddress;
			if (sets.stats.exclusions.Contains(new IPAddress(other).ToString())) return;
			if (sets.stats.excludeLocalTraffic && isLocal(local) && isLocal(other)) return;
			int port = e.Outgoing ? e.OriginationPort : e.DestinationPort;
			int size = (int)e.PacketLength;
			lock (counterLock) {
				DayHistory today = history.historyGetToday();
				if (e.Outgoing) {
					intervalUp += size;
					today.upload += size;
				}
				else {
					intervalDown += size;
					today.download += size;
				}
				today.hourly[DateTime.Now.Hour] += size;
				if (!sets.disablePortAnalyses) today.addPort(port);
			}
			string app = netStat == null ? null : netStat.FindApplication(new IPAddress(local) + ":" + port, "0.0.0.0:" + port);
			DataCollector.GetInstance().PushData(e.Outgoing, size, port, card, app);
		}

		private void tmUpdate_Tick(object sender, System.EventArgs e) {
			UpdateStep();
			timing.Update();
			if (timing.timeToUpdate()) {
				lock (counterLock) history.Save(sets);
				sets.Save(Application.StartupPath + @"\config.xml");
			}
		}

		/// <summary>
		/// One polling interval: the speeds and graph from the interval's bytes, the time connected,
		/// the band (grown by the statistics, fallen back by the profile), hiding, alerts, repaint.
		/// </summary>
		public void UpdateStep() {
			long up, down;
			lock (counterLock) {
				up = intervalUp;
				down = intervalDown;
				intervalUp = 0;
				intervalDown = 0;
				if (up + down > 0) history.historyGetToday().timeConnected += sets.polling;
			}
			Statistics stats = sets.stats;
			stats.speedCurrentDown = (int)(down / sets.polling);
			stats.speedCurrentUp = (int)(up / sets.polling);
			sets.graph.GraphAddValue(stats.speedCurrentDown, stats);
			sets.graph.GraphAddValueUp(stats.speedCurrentUp, stats);
			downText = stats.getCurrentDown(sets.graph, sets.preferBytesOverBits);
			upText = stats.getCurrentUp(sets.graph, sets.preferBytesOverBits);

			ProfileItem p = stats.getSelectedProfile();
			if (p.fallbackBand) {
				if (p.bandDown > stats.speedCurrentDown) p.bandDown = Math.Max(p.minimumDown, p.bandDown - p.fallbackSize);
				if (p.bandUp > stats.speedCurrentUp) p.bandUp = Math.Max(p.minimumUp, p.bandUp - p.fallbackSize);
			}
			if (p.hideOn) {
				if (stats.speedCurrentDown + stats.speedCurrentUp < p.hideTransfer * 1024) {
					idleSeconds += sets.polling;
					if (idleSeconds >= p.hideTime) Visible = false;
				}
				else {
					idleSeconds = 0;
					Visible = true;
				}
			}
			CheckAlerts();
			Invalidate();
		}

		/// <summary>
		/// Fires each alert that holds once, until it is edited (AlertConfig clears wasDisplayed);
		/// popups set to hide close when their alert no longer holds.
		/// </summary>
		private void CheckAlerts() {
			foreach (Form popup in popups.ToArray()) {
				Alert shown = (Alert)popup.Tag;
				if (popup.IsDisposed || (shown.hidePopup && !shown.mustBeDisplayed(sets, history))) {
					popup.Close();
					popups.Remove(popup);
				}
			}
			foreach (Alert a in sets.stats.alerts.ToArray()) {
				if (a.wasDisplayed || !a.mustBeDisplayed(sets, history)) continue;
				a.wasDisplayed = true;
				if (a.playAudio) {
					try { new SoundPlayer(a.audioFile).Play(); }
					catch (Exception ex) { Log.Write("Meter", "Cannot play " + a.audioFile + ": " + ex.Message, true); }
				}
				if (a.startApp) {
					try { Process.Start(a.startAppName); }
					catch (Exception ex) { Log.Write("Meter", "Cannot start " + a.startAppName + ": " + ex.Message, true); }
				}
				if (a.closeApp) {
					foreach (Process running in Process.GetProcessesByName(a.appName)) {
						try { running.Kill(); }
						catch (Exception ex) { Log.Write("Meter", "Cannot close " + a.appName + ": " + ex.Message, true); }
					}
				}
				if (a.showMessage && a.isPopup) {
					Form popup = new Form();
					Label text = new Label();
					text.Dock = DockStyle.Fill;
					text.Text = a.messageComments;
					popup.Controls.Add(text);
					popup.Text = a.name;
					popup.Tag = a;
					popup.ClientSize = new Size(240, 80);
					popup.TopMost = true;
					popup.Show();
					popups.Add(popup);
				}
				else if (a.showMessage) {
					MessageBox.Show(a.messageComments, a.name, MessageBoxButtons.OK, MessageBoxIcon.Information);
				}
			}
		}

		/// <summary>
		/// The graph samples (upload relative to its own band when the profile says so), the limit
		/// use along the bottom, and the speeds, in the graph options' colours and font.
		/// </summary>
		private void Meter_Paint(object sender, System.Windows.Forms.PaintEventArgs e) {
			GraphOptions g = sets.graph;
			GraphColors c = g.colors;
			Rectangle r = ClientRectangle;
			if (r.Width <= 0 || r.Height <= 0) return;
			using (Brush back = new LinearGradientBrush(r, c.backLight, c.backPlain, 45f)) e.Graphics.FillRectangle(back, r);
			int limitHeight = g.drawLimit ? 6 : 0;
			int h = r.Height - limitHeight;
			ProfileItem p = sets.stats.getSelectedProfile();
			if (g.drawGraph) {
				float[] down = g.GraphGetValues();
				float[] up = g.GraphGetValuesUp();
				using (Pen downPen = new Pen(c.graphStats), upPen = new Pen(c.graphStatsUp)) {
					for (int i = 0; i < r.Width && i < down.Length; i++) {
						int x = r.Width - 1 - i;
						e.Graphics.DrawLine(downPen, x, h, x, h - down[i] * h);
						if (g.drawUp) {
							float v = p.drawUpRelative ? Math.Min(1f, up[i] * (p.bandDown + p.bandUp) / p.bandUp) : up[i];
							e.Graphics.DrawLine(upPen, x, h, x, h - v * h);
						}
					}
				}
			}
			if (g.drawLimit) {
				Rectangle all = new Rectangle(0, h, r.Width, limitHeight);
				int used = (int)(r.Width * Math.Min(1, history.limitGetFree(sets.stats)));
				using (Brush free = new LinearGradientBrush(all, c.limitFreelight, c.limitFreeDark, 0f)) e.Graphics.FillRectangle(free, all);
				if (used > 0) {
					using (Brush usedBrush = new LinearGradientBrush(all, c.limitUsedLight, c.limitUsedDark, 0f)) e.Graphics.FillRectangle(usedBrush, 0, h, used, limitHeight);
				}
			}
			if (g.drawUL) {
				string text = "Down: " + downText + "\nUp: " + upText;
				if (g.drawMax) text += "\nMax: " + sets.stats.getMaxDown(sets.preferBytesOverBits) + " / " + sets.stats.getMaxUp(sets.preferBytesOverBits);
				using (Brush textBrush = new SolidBrush(c.textColor)) e.Graphics.DrawString(text, g.textFont, textBrush, 2, 2);
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.cmMenu = new System.Windows.Forms.ContextMenu();
            this.miOptions = new System.Windows.Forms.MenuItem();
            this.miStatistics = new System.Windows.Forms.MenuItem();
            this.miRegister = new System.Windows.Forms.MenuItem();
            this.miExit = new System.Windows.Forms.MenuItem();
            this.tmUpdate = new System.Windows.Forms.Timer(this.components);
            // 
            // cmMenu
            // 
            this.cmMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.miOptions,
            this.miStatistics,
            this.miRegister,
            this.miExit});
            // 
            // miOptions
            // 
            this.miOptions.Index = 0;
            this.miOptions.Text = "Options...";
            this.miOptions.Click += new System.EventHandler(this.miOptions_Click);
            // 
            // miStatistics
            // 
            this.miStatistics.Index = 1;
            this.miStatistics.Text = "Statistics...";
            this.miStatistics.Click += new System.EventHandler(this.miStatistics_Click);
            // 
            // miRegister
            // 
            this.miRegister.Index = 2;
            this.miRegister.Text = "Register...";
            this.miRegister.Click += new System.EventHandler(this.miRegister_Click);
            // 
            // miExit
            // 
            this.miExit.Index = 3;
            this.miExit.Text = "Exit";
            this.miExit.Click += new System.EventHandler(this.miExit_Click);
            // 
            // tmUpdate
            // 
            this.tmUpdate.Interval = 1000;
            this.tmUpdate.Tick += new System.EventHandler(this.tmUpdate_Tick);
            // 
            // Meter
            // 
            this.AutoScale = false;
            this.ClientSize = new System.Drawing.Size(250, 100);
            this.ContextMenu = this.cmMenu;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.Name = "Meter";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "NET Traffic Meter";
            this.Closed += new System.EventHandler(this.Meter_Closed);
            this.Load += new System.EventHandler(this.Meter_Load);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.Meter_Paint);

        }
		#endregion

		private void miOptions_Click(object sender, System.EventArgs e) {
			new Config(sets).ShowDialog(this);
		}

		private void miStatistics_Click(object sender, System.EventArgs e) {
			new Chart(MonthTable(), "Statistics of " + DateTime.Today.ToString("MMMM yyyy"), sets.graph.colors).Show();
		}

		/// <summary>
		/// This month's days as the Chart reads them: a label day/month/year, sizes as "n B", "n KB"
		/// or "n MB", the time connected last, and a Total row at the end.
		/// </summary>
		public DataTable MonthTable() {
			DataTable dt = new DataTable("Month");
			dt.Columns.Add(" ");
			dt.Columns.Add("Upload");
			dt.Columns.Add("Download");
			dt.Columns.Add("Total");
			dt.Columns.Add("Time");
			DayHistory total = new DayHistory();
			foreach (DayHistory d in history.historyGetMonth(DateTime.Today)) {
				dt.Rows.Add(new object[] { d.date.Day + "/" + d.date.Month + "/" + d.date.Year, Chart.roundNum(d.upload), Chart.roundNum(d.download), Chart.roundNum(d.getTotal()), TimeSpan.FromSeconds(d.timeConnected).ToString() });
				total.AddHistory(d, false);
			}
			dt.Rows.Add(new object[] { "Total", Chart.roundNum(total.upload), Chart.roundNum(total.download), Chart.roundNum(total.getTotal()), TimeSpan.FromSeconds(total.timeConnected).ToString() });
			return dt;
		}

		/// <summary>
		/// Asks for a name and a key and shows what the licence check answers.
		/// </summary>
		private void miRegister_Click(object sender, System.EventArgs e) {
			Form ask = new Form();
			TextBox txName = new TextBox();
			TextBox txKey = new TextBox();
			Button btOk = new Button();
			ask.Text = "Register: your name and key";
			ask.FormBorderStyle = FormBorderStyle.FixedDialog;
			ask.ClientSize = new Size(260, 96);
			txName.SetBounds(8, 8, 244, 20);
			txKey.SetBounds(8, 36, 244, 20);
			btOk.SetBounds(176, 64, 76, 24);
			btOk.Text = "OK";
			btOk.DialogResult = DialogResult.OK;
			ask.Controls.AddRange(new Control[] { txName, txKey, btOk });
			ask.AcceptButton = btOk;
			if (ask.ShowDialog(this) != DialogResult.OK) return;
			if (Register.getRegister().checkLicense(txName.Text, txKey.Text))
				MessageBox.Show("Thank you for registering.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
			else
				MessageBox.Show("This key is not valid for this name and computer.", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
		}

		private void miExit_Click(object sender, System.EventArgs e) {
			Close();
		}

		/// <summary>
		/// Stops the capture, writes the traffic store, keeps the window's place and size, and
		/// writes the settings and the history.
		/// </summary>
		private void Meter_Closed(object sender, System.EventArgs e) {
			tmUpdate.Stop();
			foreach (NetworkElement card in cards) {
				card.Socket.KeepRunning = false;
				try { card.Socket.Shutdown(); }
				catch (Exception ex) { Log.Write("Meter", "Closing the capture on " + card.NetworkName + ": " + ex.Message, true); }
			}
			DataCollector.GetInstance().WriteData(true);
			sets.graph.x = Location.X;
			sets.graph.y = Location.Y;
			sets.graph.width = ClientSize.Width;
			sets.graph.height = ClientSize.Height;
			sets.Save(Application.StartupPath + @"\config.xml");
			lock (counterLock) history.Save(sets);
		}
	}
}
