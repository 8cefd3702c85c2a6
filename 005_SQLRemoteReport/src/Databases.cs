/*
 * Edits the list of databases held in the shared Settings and opens a report for one of them. The
 * list box and settings.dbs stay index-aligned: each add, remove and rename changes both at the
 * same position, and Selected reads the item by the list box's index. Selecting an entry copies
 * its fields into the editors with inUpdate set. Each change in an editor then writes every field
 * back into the selected item. Changes live only in memory until Save writes the list to the XML
 * file. Main builds the Settings and the meter's statistics before the window opens.
 */
using System;
using System.Windows.Forms;

namespace SQL_Remote_Report
{
	/// <summary>
	/// The main window: the list of databases, the selected one edited in place, add, remove, save
	/// the list, and open the report of the selected database. Main starts the program.
	/// </summary>
	public class Databases : System.Windows.Forms.Form
	{
		private System.Windows.Forms.ListBox lbDatabases;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.TextBox txName;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox cbType;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox txServer;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.TextBox txDatabase;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox txUser;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox txPassword;
		private System.Windows.Forms.Button btAdd;
		private System.Windows.Forms.Button btRemove;
		private System.Windows.Forms.Button btSave;
		private System.Windows.Forms.Button btReport;
		private System.ComponentModel.Container components = null;
		Settings settings;
		/// <summary>
		/// True while the fields are filled from an item, so that they are not written back.
		/// </summary>
		bool inUpdate;

		public static string SettingsFile
		{
			// Resolved beside the program's executable.
			get { return Application.StartupPath + @"\SQLRemoteReport.xml"; }
		}

		/// <summary>
		/// The list of databases from the XML file beside the program, the meter's settings from
		/// its config.xml beside the program, then the main window.
		/// </summary>
		[STAThread]
		public static void Main()
		{
			Settings settings = new Settings(SettingsFile);
			// These statistics are handed to every report opened from this window.
			settings.stats = new Statistics(Application.StartupPath + @"\config.xml");
			Application.Run(new Databases(settings));
		}

		public Databases(Settings s)
		{
			InitializeComponent();
			settings = s;
			foreach (DBItem item in settings.dbs)
			{
				lbDatabases.Items.Add(item.name);
			}
			// With an empty list no selection event fires, so the handler is called directly to
			// clear and disable the editors.
			if (lbDatabases.Items.Count > 0) lbDatabases.SelectedIndex = 0;
			else lbDatabases_SelectedIndexChanged(null, null);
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
			this.lbDatabases = new System.Windows.Forms.ListBox();
			this.label1 = new System.Windows.Forms.Label();
			this.txName = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.cbType = new System.Windows.Forms.ComboBox();
			this.label3 = new System.Windows.Forms.Label();
			this.txServer = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.txDatabase = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.txUser = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.txPassword = new System.Windows.Forms.TextBox();
			this.btAdd = new System.Windows.Forms.Button();
			this.btRemove = new System.Windows.Forms.Button();
			this.btSave = new System.Windows.Forms.Button();
			this.btReport = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			// lbDatabases
			//
			this.lbDatabases.Location = new System.Drawing.Point(8, 8);
			this.lbDatabases.Name = "lbDatabases";
			this.lbDatabases.Size = new System.Drawing.Size(160, 186);
			this.lbDatabases.TabIndex = 0;
			this.lbDatabases.SelectedIndexChanged += new System.EventHandler(this.lbDatabases_SelectedIndexChanged);
			this.lbDatabases.DoubleClick += new System.EventHandler(this.btReport_Click);
			//
			// label1
			//
			this.label1.Location = new System.Drawing.Point(176, 12);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(72, 16);
			this.label1.TabIndex = 1;
			this.label1.Text = "Name:";
			//
			// txName
			//
			this.txName.Location = new System.Drawing.Point(248, 8);
			this.txName.Name = "txName";
			this.txName.Size = new System.Drawing.Size(160, 20);
			this.txName.TabIndex = 2;
			this.txName.TextChanged += new System.EventHandler(this.Field_Changed);
			//
			// label2
			//
			this.label2.Location = new System.Drawing.Point(176, 40);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(72, 16);
			this.label2.TabIndex = 3;
			this.label2.Text = "Type:";
			//
			// cbType
			//
			this.cbType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbType.Items.AddRange(new object[] {
			"MySQL",
			"MS SQL"});
			this.cbType.Location = new System.Drawing.Point(248, 36);
			this.cbType.Name = "cbType";
			this.cbType.Size = new System.Drawing.Size(160, 21);
			this.cbType.TabIndex = 4;
			this.cbType.SelectedIndexChanged += new System.EventHandler(this.Field_Changed);
			//
			// label3
			//
			this.label3.Location = new System.Drawing.Point(176, 68);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(72, 16);
			this.label3.TabIndex = 5;
			this.label3.Text = "Server:";
			//
			// txServer
			//
			this.txServer.Location = new System.Drawing.Point(248, 64);
			this.txServer.Name = "txServer";
			this.txServer.Size = new System.Drawing.Size(160, 20);
			this.txServer.TabIndex = 6;
			this.txServer.TextChanged += new System.EventHandler(this.Field_Changed);
			//
			// label4
			//
			this.label4.Location = new System.Drawing.Point(176, 96);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(72, 16);
			this.label4.TabIndex = 7;
			this.label4.Text = "Database:";
			//
			// txDatabase
			//
			this.txDatabase.Location = new System.Drawing.Point(248, 92);
			this.txDatabase.Name = "txDatabase";
			this.txDatabase.Size = new System.Drawing.Size(160, 20);
			this.txDatabase.TabIndex = 8;
			this.txDatabase.TextChanged += new System.EventHandler(this.Field_Changed);
			//
			// label5
			//
			this.label5.Location = new System.Drawing.Point(176, 124);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(72, 16);
			this.label5.TabIndex = 9;
			this.label5.Text = "User:";
			//
			// txUser
			//
			this.txUser.Location = new System.Drawing.Point(248, 120);
			this.txUser.Name = "txUser";
			this.txUser.Size = new System.Drawing.Size(160, 20);
			this.txUser.TabIndex = 10;
			this.txUser.TextChanged += new System.EventHandler(this.Field_Changed);
			//
			// label6
			//
			this.label6.Location = new System.Drawing.Point(176, 152);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(72, 16);
			this.label6.TabIndex = 11;
			this.label6.Text = "Password:";
			//
			// txPassword
			//
			this.txPassword.Location = new System.Drawing.Point(248, 148);
			this.txPassword.Name = "txPassword";
			this.txPassword.PasswordChar = '*';
			this.txPassword.Size = new System.Drawing.Size(160, 20);
			this.txPassword.TabIndex = 12;
			this.txPassword.TextChanged += new System.EventHandler(this.Field_Changed);
			//
			// btAdd
			//
			this.btAdd.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btAdd.Location = new System.Drawing.Point(8, 204);
			this.btAdd.Name = "btAdd";
			this.btAdd.Size = new System.Drawing.Size(76, 24);
			this.btAdd.TabIndex = 13;
			this.btAdd.Text = "Add";
			this.btAdd.Click += new System.EventHandler(this.btAdd_Click);
			//
			// btRemove
			//
			this.btRemove.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btRemove.Location = new System.Drawing.Point(92, 204);
			this.btRemove.Name = "btRemove";
			this.btRemove.Size = new System.Drawing.Size(76, 24);
			this.btRemove.TabIndex = 14;
			this.btRemove.Text = "Remove";
			this.btRemove.Click += new System.EventHandler(this.btRemove_Click);
			//
			// btSave
			//
			this.btSave.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btSave.Location = new System.Drawing.Point(248, 204);
			this.btSave.Name = "btSave";
			this.btSave.Size = new System.Drawing.Size(76, 24);
			this.btSave.TabIndex = 15;
			this.btSave.Text = "Save";
			this.btSave.Click += new System.EventHandler(this.btSave_Click);
			//
			// btReport
			//
			this.btReport.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btReport.Location = new System.Drawing.Point(332, 204);
			this.btReport.Name = "btReport";
			this.btReport.Size = new System.Drawing.Size(76, 24);
			this.btReport.TabIndex = 16;
			this.btReport.Text = "Report...";
			this.btReport.Click += new System.EventHandler(this.btReport_Click);
			//
			// Databases
			//
			this.AutoScale = false;
			this.ClientSize = new System.Drawing.Size(416, 236);
			this.Controls.Add(this.btReport);
			this.Controls.Add(this.btSave);
			this.Controls.Add(this.btRemove);
			this.Controls.Add(this.btAdd);
			this.Controls.Add(this.txPassword);
			this.Controls.Add(this.label6);
			this.Controls.Add(this.txUser);
			this.Controls.Add(this.label5);
			this.Controls.Add(this.txDatabase);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.txServer);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.cbType);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.txName);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.lbDatabases);
			this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.Name = "Databases";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "SQL Remote Report - databases";
			this.ResumeLayout(false);

		}
		#endregion

		private DBItem Selected
		{
			// Relies on settings.dbs having the same order and count as the list box.
			get { return lbDatabases.SelectedIndex < 0 ? null : (DBItem)settings.dbs[lbDatabases.SelectedIndex]; }
		}

		private void lbDatabases_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			DBItem item = Selected;
			// While the first box is filled, the others still hold the previous item's values;
			// without the flag, Field_Changed would copy those into the newly selected item.
			inUpdate = true;
			txName.Text = item == null ? "" : item.name;
			// With no item, the type shows MySQL, matching a new DBItem's default.
			cbType.SelectedItem = item == null ? "MySQL" : item.type;
			txServer.Text = item == null ? "" : item.server;
			txDatabase.Text = item == null ? "" : item.database;
			txUser.Text = item == null ? "" : item.user;
			txPassword.Text = item == null ? "" : item.password;
			inUpdate = false;
			// With no selection, every editor and the Remove and Report buttons are disabled.
			btRemove.Enabled = btReport.Enabled = txName.Enabled = cbType.Enabled = txServer.Enabled = txDatabase.Enabled = txUser.Enabled = txPassword.Enabled = item != null;
		}

		/// <summary>
		/// Each field is written straight into the selected item; the list shows its name.
		/// </summary>
		private void Field_Changed(object sender, System.EventArgs e)
		{
			DBItem item = Selected;
			// All fields are copied on every change, not only the one that fired.
			if (inUpdate || item == null) return;
			item.type = (string)cbType.SelectedItem;
			item.server = txServer.Text;
			item.database = txDatabase.Text;
			item.user = txUser.Text;
			item.password = txPassword.Text;
			if (item.name != txName.Text)
			{
				item.name = txName.Text;
				// Keeps Field_Changed from writing back while the list entry is replaced.
				inUpdate = true;
				lbDatabases.Items[lbDatabases.SelectedIndex] = item.name;
				inUpdate = false;
			}
		}

		private void btAdd_Click(object sender, System.EventArgs e)
		{
			DBItem item = new DBItem();
			settings.dbs.Add(item);
			lbDatabases.Items.Add(item.name);
			// Selecting the new entry fills the editors with its default values.
			lbDatabases.SelectedIndex = lbDatabases.Items.Count - 1;
		}

		private void btRemove_Click(object sender, System.EventArgs e)
		{
			int index = lbDatabases.SelectedIndex;
			if (index < 0) return;
			settings.dbs.RemoveAt(index);
			lbDatabases.Items.RemoveAt(index);
			// After a removal, the selection moves to the first entry, or the editors are cleared
			// when none is left.
			if (lbDatabases.Items.Count > 0) lbDatabases.SelectedIndex = 0;
			else lbDatabases_SelectedIndexChanged(null, null);
		}

		private void btSave_Click(object sender, System.EventArgs e)
		{
			settings.Save(SettingsFile);
		}

		/// <summary>
		/// Opens the report of the selected database; one that cannot be read gives a message.
		/// </summary>
		private void btReport_Click(object sender, System.EventArgs e)
		{
			DBItem item = Selected;
			if (item == null) return;
			try
			{
				// Building the History for the item can throw when the database cannot be read,
				// which the catch reports.
				new Reports(new History(item), settings.stats, true, true, true).Show();
			}
			catch (Exception ex)
			{
				MessageBox.Show("The database '" + item.name + "' could not be read: " + ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
	}
}
