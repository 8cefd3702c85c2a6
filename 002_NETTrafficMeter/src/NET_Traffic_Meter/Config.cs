/*
 * Edits the shared Statistics and Settings in place. The constructor loads the current values and
 * shows the byte limit in megabytes. A profile choice is written to stats.selectedProfile at once,
 * so it stays even after Cancel. The three editor buttons open further dialogs on the same
 * objects. Only OK copies the limit fields and the bytes choice back and saves them.
 */
using System;
using System.Windows.Forms;

namespace NET_Traffic_Meter {
	/// <summary>
	/// The options dialog: the profile in use, the profile and alert editors, the monitored cards,
	/// the volume limit and bytes or bits. OK writes config.xml; Cancel leaves the file alone.
	/// </summary>
	public class Config : System.Windows.Forms.Form {
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox cbProfile;
		private System.Windows.Forms.Button btProfiles;
		private System.Windows.Forms.Button btAlerts;
		private System.Windows.Forms.Button btCards;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox cbLimitType;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.NumericUpDown udLimitSize;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.NumericUpDown udDayStart;
		private System.Windows.Forms.CheckBox cbBytes;
		private System.Windows.Forms.Button btOk;
		private System.Windows.Forms.Button btCancel;
		private System.ComponentModel.Container components = null;
		Statistics stats;
		Settings sets;

		public Config(Settings s) {
			InitializeComponent();
			sets = s;
			stats = s.stats;
			fbUpdateProfile(stats.selectedProfile);
			// IndexOf gives -1 for a type not in the list, so Math.Max falls back to index 0,
			// "Month".
			cbLimitType.SelectedIndex = Math.Max(0, cbLimitType.Items.IndexOf(stats.limitType));
			// Integer division drops any part of a megabyte: 1,572,864 bytes shows as 1. The
			// result must fit the control's 0 to 100000000 range, or setting Value throws.
			udLimitSize.Value = stats.limitSize / 1024 / 1024;
			// Must lie within 1 to 31, or setting Value throws.
			udDayStart.Value = stats.volumeDayStart;
			cbBytes.Checked = sets.preferBytesOverBits;
		}

		/// <summary>
		/// Called by Profiles on OK: the profile at index is selected, and the list shows the
		/// current names.
		/// </summary>
		public void fbUpdateProfile(int index) {
			stats.selectedProfile = index;
			cbProfile.Items.Clear();
			foreach (ProfileItem item in stats.profiles) {
				cbProfile.Items.Add(item.name);
			}
			// Setting SelectedIndex raises SelectedIndexChanged, which writes the same index
			// again. The index must be below the profile count.
			cbProfile.SelectedIndex = index;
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
            this.label1 = new System.Windows.Forms.Label();
            this.cbProfile = new System.Windows.Forms.ComboBox();
            this.btProfiles = new System.Windows.Forms.Button();
            this.btAlerts = new System.Windows.Forms.Button();
            this.btCards = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.cbLimitType = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.udLimitSize = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.udDayStart = new System.Windows.Forms.NumericUpDown();
            this.cbBytes = new System.Windows.Forms.CheckBox();
            this.btOk = new System.Windows.Forms.Button();
            this.btCancel = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udLimitSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udDayStart)).BeginInit();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(8, 12);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(56, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "Profile:";
            // 
            // cbProfile
            // 
            this.cbProfile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbProfile.Location = new System.Drawing.Point(64, 8);
            this.cbProfile.Name = "cbProfile";
            this.cbProfile.Size = new System.Drawing.Size(208, 21);
            this.cbProfile.TabIndex = 1;
            this.cbProfile.SelectedIndexChanged += new System.EventHandler(this.cbProfile_SelectedIndexChanged);
            // 
            // btProfiles
            // 
            this.btProfiles.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btProfiles.Location = new System.Drawing.Point(8, 40);
            this.btProfiles.Name = "btProfiles";
            this.btProfiles.Size = new System.Drawing.Size(84, 24);
            this.btProfiles.TabIndex = 2;
            this.btProfiles.Text = "Profiles...";
            this.btProfiles.Click += new System.EventHandler(this.btProfiles_Click);
            // 
            // btAlerts
            // 
            this.btAlerts.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btAlerts.Location = new System.Drawing.Point(98, 40);
            this.btAlerts.Name = "btAlerts";
            this.btAlerts.Size = new System.Drawing.Size(84, 24);
            this.btAlerts.TabIndex = 3;
            this.btAlerts.Text = "Alerts...";
            this.btAlerts.Click += new System.EventHandler(this.btAlerts_Click);
            // 
            // btCards
            // 
            this.btCards.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btCards.Location = new System.Drawing.Point(188, 40);
            this.btCards.Name = "btCards";
            this.btCards.Size = new System.Drawing.Size(84, 24);
            this.btCards.TabIndex = 4;
            this.btCards.Text = "Cards...";
            this.btCards.Click += new System.EventHandler(this.btCards_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.cbLimitType);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.udLimitSize);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.udDayStart);
            this.groupBox1.Location = new System.Drawing.Point(8, 72);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(264, 96);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Volume limit";
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(8, 20);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(104, 16);
            this.label2.TabIndex = 0;
            this.label2.Text = "Period:";
            // 
            // cbLimitType
            // 
            this.cbLimitType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbLimitType.Items.AddRange(new object[] {
            "Month",
            "Week",
            "None"});
            this.cbLimitType.Location = new System.Drawing.Point(120, 16);
            this.cbLimitType.Name = "cbLimitType";
            this.cbLimitType.Size = new System.Drawing.Size(136, 21);
            this.cbLimitType.TabIndex = 1;
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(8, 46);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(104, 16);
            this.label3.TabIndex = 2;
            this.label3.Text = "Size (MB):";
            // 
            // udLimitSize
            // 
            this.udLimitSize.Location = new System.Drawing.Point(120, 42);
            this.udLimitSize.Maximum = new decimal(new int[] {
            100000000,
            0,
            0,
            0});
            this.udLimitSize.Name = "udLimitSize";
            this.udLimitSize.Size = new System.Drawing.Size(136, 20);
            this.udLimitSize.TabIndex = 3;
            // 
            // label4
            // 
            this.label4.Location = new System.Drawing.Point(8, 72);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(104, 16);
            this.label4.TabIndex = 4;
            this.label4.Text = "Month starts on day:";
            // 
            // udDayStart
            // 
            this.udDayStart.Location = new System.Drawing.Point(120, 68);
            this.udDayStart.Maximum = new decimal(new int[] {
            31,
            0,
            0,
            0});
            this.udDayStart.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.udDayStart.Name = "udDayStart";
            this.udDayStart.Size = new System.Drawing.Size(136, 20);
            this.udDayStart.TabIndex = 5;
            this.udDayStart.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // cbBytes
            // 
            this.cbBytes.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cbBytes.Location = new System.Drawing.Point(8, 176);
            this.cbBytes.Name = "cbBytes";
            this.cbBytes.Size = new System.Drawing.Size(264, 16);
            this.cbBytes.TabIndex = 6;
            this.cbBytes.Text = "Show bytes instead of bits";
            // 
            // btOk
            // 
            this.btOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btOk.Location = new System.Drawing.Point(112, 204);
            this.btOk.Name = "btOk";
            this.btOk.Size = new System.Drawing.Size(76, 24);
            this.btOk.TabIndex = 7;
            this.btOk.Text = "OK";
            this.btOk.Click += new System.EventHandler(this.btOk_Click);
            // 
            // btCancel
            // 
            this.btCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btCancel.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btCancel.Location = new System.Drawing.Point(196, 204);
            this.btCancel.Name = "btCancel";
            this.btCancel.Size = new System.Drawing.Size(76, 24);
            this.btCancel.TabIndex = 8;
            this.btCancel.Text = "Cancel";
            // 
            // Config
            // 
            this.AcceptButton = this.btOk;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.btCancel;
            this.ClientSize = new System.Drawing.Size(280, 236);
            this.Controls.Add(this.btCancel);
            this.Controls.Add(this.btOk);
            this.Controls.Add(this.cbBytes);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.btCards);
            this.Controls.Add(this.btAlerts);
            this.Controls.Add(this.btProfiles);
            this.Controls.Add(this.cbProfile);
            this.Controls.Add(this.label1);
            this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Config";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Options";
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.udLimitSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udDayStart)).EndInit();
            this.ResumeLayout(false);

        }
		#endregion

		private void cbProfile_SelectedIndexChanged(object sender, System.EventArgs e) {
			stats.selectedProfile = cbProfile.SelectedIndex;
		}

		private void btProfiles_Click(object sender, System.EventArgs e) {
			new Profiles(this, stats, sets).ShowDialog(this);
		}

		private void btAlerts_Click(object sender, System.EventArgs e) {
			new AlertConfig(stats.alerts, sets).ShowDialog(this);
		}

		private void btCards_Click(object sender, System.EventArgs e) {
			new Wizard(sets).ShowDialog(this);
		}

		private void btOk_Click(object sender, System.EventArgs e) {
			stats.limitType = (string)cbLimitType.SelectedItem;
			// The cast to long comes before the multiplication. 500 MB becomes 524,288,000 bytes,
			// and the 100000000 maximum still fits.
			stats.limitSize = (long)udLimitSize.Value * 1024 * 1024;
			stats.volumeDayStart = (int)udDayStart.Value;
			sets.preferBytesOverBits = cbBytes.Checked;
			sets.Save(Application.StartupPath + @"\config.xml");
			// Setting DialogResult closes the modal dialog with OK.
			DialogResult = DialogResult.OK;
		}
	}
}
