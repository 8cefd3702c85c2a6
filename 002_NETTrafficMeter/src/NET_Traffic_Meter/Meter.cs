using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

namespace NET_Traffic_Meter {
	/// <summary>
	/// The meter window, placed and sized by the graph options, with a context menu for the
	/// options, the statistics chart, registration and exit. Main starts the program.
	/// </summary>
	public class Meter : System.Windows.Forms.Form {
		private System.Windows.Forms.ContextMenu cmMenu;
		private System.Windows.Forms.MenuItem miOptions;
		private System.Windows.Forms.MenuItem miStatistics;
		private System.Windows.Forms.MenuItem miRegister;
		private System.Windows.Forms.MenuItem miExit;
		private System.ComponentModel.IContainer components = null;
		Settings sets;
		History history;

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
				dt.Rows.Add(new object[] { d.date.Day + "/" + d.date.Month + "/" + d.date.Year, roundNum(d.upload), roundNum(d.download), roundNum(d.getTotal()), TimeSpan.FromSeconds(d.timeConnected).ToString() });
				total.AddHistory(d, false);
			}
			dt.Rows.Add(new object[] { "Total", roundNum(total.upload), roundNum(total.download), roundNum(total.getTotal()), TimeSpan.FromSeconds(total.timeConnected).ToString() });
			return dt;
		}

		private static string roundNum(long num) {
			if (num < 1000) return "" + num + " B";
			if (num < 1000 * 1000) return "" + Math.Round(num / 1024.0, 1) + " KB";
			return "" + Math.Round(num / 1024.0 / 1024.0, 2) + " MB";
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
		/// Keeps the window's place and size, and writes the settings and the history.
		/// </summary>
		private void Meter_Closed(object sender, System.EventArgs e) {
			sets.graph.x = Location.X;
			sets.graph.y = Location.Y;
			sets.graph.width = ClientSize.Width;
			sets.graph.height = ClientSize.Height;
			sets.Save(Application.StartupPath + @"\config.xml");
			history.Save(sets);
		}
	}
}
