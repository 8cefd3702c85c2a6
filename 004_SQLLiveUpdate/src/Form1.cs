/*
 * Configures and runs a periodic export of the host's daily traffic figures into a MySQL or MS SQL
 * table. The constructor loads the saved fields from the XML file into the controls. When a host
 * is given, it exports once and starts a timer whose every tick exports again. The controls hold
 * the live settings: Connect and Export read the type, server and credentials straight from them,
 * so edits apply to the next export even before Save. Save writes the fields to the file and
 * resets the timer period. With a host, closing a shown window only hides it, so the timer keeps
 * running.
 */
using System;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using MySqlConnector;
using PluginInterface;

namespace SQL_Live_Update
{
	/// <summary>
	/// The plug-in's settings window (database type, server, database, user, password, interval),
	/// kept in SQLLiveUpdate.xml beside the plug-in. With a host it writes the host's figures for
	/// today into one row per day, when it is made and then every interval.
	/// </summary>
	public class Form1 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox cbType;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox txServer;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox txDatabase;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox txUser;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox txPassword;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.NumericUpDown udInterval;
		private System.Windows.Forms.Label lbStatus;
		private System.Windows.Forms.Button btSave;
		private System.Windows.Forms.Button btClose;
		private System.Windows.Forms.Timer tmExport;
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Null when the window only edits settings; Export then returns at once and no timer is
		/// started.
		/// </summary>
		private Host host;
		/// <summary>
		/// The one table, one row per day; 005 reads it with the same names.
		/// </summary>
		public const string Table = "TrafficStatistics";

		public static string SettingsFile
		{
			// Resolved beside the plug-in's own assembly, not beside the program that loads it.
			get { return Path.Combine(Path.GetDirectoryName(typeof(Form1).Assembly.Location), "SQLLiveUpdate.xml"); }
		}

		public Form1(Host h)
		{
			InitializeComponent();
			host = h;
			// Gives the window a type when the file is missing or has no type element.
			cbType.SelectedIndex = 0;
			if (File.Exists(SettingsFile))
			{
				XmlDocument doc = new XmlDocument();
				doc.Load(SettingsFile);
				foreach (XmlElement node in doc.DocumentElement)
				{
					if (node.Name == "type") cbType.SelectedItem = node.InnerText;
					if (node.Name == "server") txServer.Text = node.InnerText;
					if (node.Name == "database") txDatabase.Text = node.InnerText;
					if (node.Name == "user") txUser.Text = node.InnerText;
					if (node.Name == "password") txPassword.Text = node.InnerText;
					// An interval that is not a whole number, or lies outside the control's 1 to
					// 1440 range, throws here, out of the constructor.
					if (node.Name == "interval") udInterval.Value = int.Parse(node.InnerText);
				}
			}
			if (host != null)
			{
				// Exporting before starting the timer writes the row at startup instead of one
				// interval later.
				Export();
				// Minutes to milliseconds: 5 gives 300000, and the maximum of 1440 gives 86400000,
				// which still fits in an int.
				tmExport.Interval = (int)udInterval.Value * 60000;
				tmExport.Start();
			}
		}

		public void showConfig()
		{
			Show();
			Visible = true;
			BringToFront();
		}

		public void showHelp()
		{
			MessageBox.Show("SQL Live Update writes today's upload, download, time connected and ports into one row per day of a MySQL or MS SQL database, when the meter starts and then every interval.\n\nChoose the database type, the server, the database, the user and the password, the interval in minutes, and press Save. The table " + Table + " is made when it is missing.", "SQL Live Update help", MessageBoxButtons.OK, MessageBoxIcon.Information);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.label1 = new System.Windows.Forms.Label();
			this.cbType = new System.Windows.Forms.ComboBox();
			this.label2 = new System.Windows.Forms.Label();
			this.txServer = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.txDatabase = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.txUser = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.txPassword = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.udInterval = new System.Windows.Forms.NumericUpDown();
			this.lbStatus = new System.Windows.Forms.Label();
			this.btSave = new System.Windows.Forms.Button();
			this.btClose = new System.Windows.Forms.Button();
			this.tmExport = new System.Windows.Forms.Timer(this.components);
			((System.ComponentModel.ISupportInitialize)(this.udInterval)).BeginInit();
			this.SuspendLayout();
			//
			// label1
			//
			this.label1.Location = new System.Drawing.Point(8, 12);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(96, 16);
			this.label1.TabIndex = 0;
			this.label1.Text = "Database type:";
			//
			// cbType
			//
			this.cbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbType.Items.AddRange(new object[] {
			"MySQL",
			"MS SQL"});
			this.cbType.Location = new System.Drawing.Point(112, 8);
			this.cbType.Name = "cbType";
			this.cbType.Size = new System.Drawing.Size(176, 21);
			this.cbType.TabIndex = 1;
			//
			// label2
			//
			this.label2.Location = new System.Drawing.Point(8, 40);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(96, 16);
			this.label2.TabIndex = 2;
			this.label2.Text = "Server:";
			//
			// txServer
			//
			this.txServer.Location = new System.Drawing.Point(112, 36);
			this.txServer.Name = "txServer";
			this.txServer.Size = new System.Drawing.Size(176, 20);
			this.txServer.TabIndex = 3;
			this.txServer.Text = "localhost";
			//
			// label3
			//
			this.label3.Location = new System.Drawing.Point(8, 68);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(96, 16);
			this.label3.TabIndex = 4;
			this.label3.Text = "Database:";
			//
			// txDatabase
			//
			this.txDatabase.Location = new System.Drawing.Point(112, 64);
			this.txDatabase.Name = "txDatabase";
			this.txDatabase.Size = new System.Drawing.Size(176, 20);
			this.txDatabase.TabIndex = 5;
			this.txDatabase.Text = "ntm";
			//
			// label4
			//
			this.label4.Location = new System.Drawing.Point(8, 96);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(96, 16);
			this.label4.TabIndex = 6;
			this.label4.Text = "User:";
			//
			// txUser
			//
			this.txUser.Location = new System.Drawing.Point(112, 92);
			this.txUser.Name = "txUser";
			this.txUser.Size = new System.Drawing.Size(176, 20);
			this.txUser.TabIndex = 7;
			//
			// label5
			//
			this.label5.Location = new System.Drawing.Point(8, 124);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(96, 16);
			this.label5.TabIndex = 8;
			this.label5.Text = "Password:";
			//
			// txPassword
			//
			this.txPassword.Location = new System.Drawing.Point(112, 120);
			this.txPassword.Name = "txPassword";
			this.txPassword.PasswordChar = '*';
			this.txPassword.Size = new System.Drawing.Size(176, 20);
			this.txPassword.TabIndex = 9;
			//
			// label6
			//
			this.label6.Location = new System.Drawing.Point(8, 152);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(96, 16);
			this.label6.TabIndex = 10;
			this.label6.Text = "Every (minutes):";
			//
			// udInterval
			//
			this.udInterval.Location = new System.Drawing.Point(112, 148);
			this.udInterval.Maximum = new decimal(new int[] {
			1440,
			0,
			0,
			0});
			this.udInterval.Minimum = new decimal(new int[] {
			1,
			0,
			0,
			0});
			this.udInterval.Name = "udInterval";
			this.udInterval.Size = new System.Drawing.Size(176, 20);
			this.udInterval.TabIndex = 11;
			this.udInterval.Value = new decimal(new int[] {
			5,
			0,
			0,
			0});
			//
			// lbStatus
			//
			this.lbStatus.Location = new System.Drawing.Point(8, 180);
			this.lbStatus.Name = "lbStatus";
			this.lbStatus.Size = new System.Drawing.Size(280, 32);
			this.lbStatus.TabIndex = 12;
			//
			// btSave
			//
			this.btSave.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btSave.Location = new System.Drawing.Point(128, 220);
			this.btSave.Name = "btSave";
			this.btSave.Size = new System.Drawing.Size(76, 24);
			this.btSave.TabIndex = 13;
			this.btSave.Text = "Save";
			this.btSave.Click += new System.EventHandler(this.btSave_Click);
			//
			// btClose
			//
			this.btClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btClose.Location = new System.Drawing.Point(212, 220);
			this.btClose.Name = "btClose";
			this.btClose.Size = new System.Drawing.Size(76, 24);
			this.btClose.TabIndex = 14;
			this.btClose.Text = "Close";
			this.btClose.Click += new System.EventHandler(this.btClose_Click);
			//
			// tmExport
			//
			this.tmExport.Tick += new System.EventHandler(this.tmExport_Tick);
			//
			// Form1
			//
			this.AutoScale = false;
			this.ClientSize = new System.Drawing.Size(296, 252);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Controls.Add(this.btClose);
			this.Controls.Add(this.btSave);
			this.Controls.Add(this.lbStatus);
			this.Controls.Add(this.udInterval);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.txPassword);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.txUser);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.txDatabase);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.txServer);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.cbType);
			this.Controls.Add(this.label1);
			this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "Form1";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "SQL Live Update";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.Form1_Closing);
			((System.ComponentModel.ISupportInitialize)(this.udInterval)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		private void btSave_Click(object sender, System.EventArgs e)
		{
			// Overwrites the whole file with the element names the constructor reads back.
			XmlTextWriter xt = new XmlTextWriter(SettingsFile, System.Text.Encoding.UTF8);
			xt.Formatting = Formatting.Indented;
			xt.WriteStartDocument(true);
			xt.WriteStartElement("SQLLiveUpdate");
			xt.WriteElementString("type", (string)cbType.SelectedItem);
			xt.WriteElementString("server", txServer.Text);
			xt.WriteElementString("database", txDatabase.Text);
			xt.WriteElementString("user", txUser.Text);
			xt.WriteElementString("password", txPassword.Text);
			xt.WriteElementString("interval", udInterval.Value.ToString());
			xt.WriteEndElement();
			xt.WriteEndDocument();
			xt.Close();
			// Only Save changes the timer period. Setting it does not start the timer, so a window
			// without a host still never exports.
			tmExport.Interval = (int)udInterval.Value * 60000;
			lbStatus.Text = "Settings saved.";
		}

		private void btClose_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// With a host a shown window only hides, and the export goes on; the host's destroy closes
		/// the hidden window for good.
		/// </summary>
		private void Form1_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			if (host != null && Visible)
			{
				e.Cancel = true;
				Hide();
			}
		}

		private void tmExport_Tick(object sender, System.EventArgs e)
		{
			Export();
		}

		private DbConnection Connect()
		{
			// Any other selection, including none, falls through to MySQL.
			if ((string)cbType.SelectedItem == "MS SQL")
			{
				SqlConnectionStringBuilder sql = new SqlConnectionStringBuilder();
				sql.DataSource = txServer.Text;
				sql.InitialCatalog = txDatabase.Text;
				sql.UserID = txUser.Text;
				sql.Password = txPassword.Text;
				return new SqlConnection(sql.ConnectionString);
			}
			MySqlConnectionStringBuilder my = new MySqlConnectionStringBuilder();
			my.Server = txServer.Text;
			my.Database = txDatabase.Text;
			my.UserID = txUser.Text;
			my.Password = txPassword.Text;
			return new MySqlConnection(my.ConnectionString);
		}

		private static DbCommand Command(DbConnection con, string text, DateTime day)
		{
			DbCommand cmd = con.CreateCommand();
			cmd.CommandText = text;
			DbParameter p = cmd.CreateParameter();
			p.ParameterName = "@day";
			p.Value = day;
			cmd.Parameters.Add(p);
			return cmd;
		}

		private static void Add(DbCommand cmd, string name, object value)
		{
			DbParameter p = cmd.CreateParameter();
			p.ParameterName = name;
			p.Value = value;
			cmd.Parameters.Add(p);
		}

		private long Figure(DateTime day, string name)
		{
			long value;
			// TryParse leaves 0 when the host returns null or text that is not a number, so such a
			// figure is stored as 0.
			long.TryParse(host.getStatsValue(day, name), out value);
			return value;
		}

		/// <summary>
		/// Writes the host's figures for today into today's row, made with the table when missing.
		/// A database that cannot be reached is told in the status line.
		/// </summary>
		public void Export()
		{
			if (host == null) return;
			// Today has its time at midnight, so exports at 14:30 and 14:35 on the same day both
			// match the same row.
			DateTime day = DateTime.Today;
			bool msSql = (string)cbType.SelectedItem == "MS SQL";
			try
			{
				using (DbConnection con = Connect())
				{
					con.Open();
					// Runs on every export, so a table that is dropped is made again on the next
					// run.
					string create = msSql
						? "IF OBJECT_ID('" + Table + "') IS NULL CREATE TABLE " + Table + " (day DATETIME NOT NULL PRIMARY KEY, upload BIGINT NOT NULL, download BIGINT NOT NULL, timeConnected BIGINT NOT NULL, ports NVARCHAR(MAX))"
						: "CREATE TABLE IF NOT EXISTS " + Table + " (day DATE NOT NULL PRIMARY KEY, upload BIGINT NOT NULL, download BIGINT NOT NULL, timeConnected BIGINT NOT NULL, ports TEXT)";
					using (DbCommand cmd = con.CreateCommand())
					{
						cmd.CommandText = create;
						cmd.ExecuteNonQuery();
					}
					bool exists;
					// The count chooses between UPDATE and INSERT, keeping to one row per day as
					// the primary key on day requires.
					using (DbCommand cmd = Command(con, "SELECT COUNT(*) FROM " + Table + " WHERE day = @day", day))
					{
						// The two providers return COUNT(*) as different integer types, so the
						// value is converted before comparing.
						exists = Convert.ToInt64(cmd.ExecuteScalar()) > 0;
					}
					string write = exists
						? "UPDATE " + Table + " SET upload = @upload, download = @download, timeConnected = @timeConnected, ports = @ports WHERE day = @day"
						: "INSERT INTO " + Table + " (day, upload, download, timeConnected, ports) VALUES (@day, @upload, @download, @timeConnected, @ports)";
					using (DbCommand cmd = Command(con, write, day))
					{
						Add(cmd, "@upload", Figure(day, "upload"));
						Add(cmd, "@download", Figure(day, "download"));
						Add(cmd, "@timeConnected", Figure(day, "timeConnected"));
						// A missing ports value is written as an empty string.
						Add(cmd, "@ports", host.getStatsValue(day, "ports") ?? "");
						cmd.ExecuteNonQuery();
					}
				}
				lbStatus.Text = "Exported " + day.ToShortDateString() + " at " + DateTime.Now.ToLongTimeString() + ".";
			}
			catch (Exception ex)
			{
				// Any failure, whether on open, create or write, lands here. The timer keeps
				// running, so the next tick tries again.
				lbStatus.Text = "Export failed: " + ex.Message;
			}
		}
	}
}
