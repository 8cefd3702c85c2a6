/*
 * Edits the bandwidth profiles held by the Statistics object. The constructor lists the profile
 * names and selects the stored profile, which makes cbProfile_SelectedIndexChanged copy that
 * profile's fields into the controls while inUpdate is set. Each change handler then writes its
 * control's value straight back into the selected ProfileItem. Bandwidth is shown in bits per
 * second but stored in bytes, so values are multiplied or divided by 8 on the way. Changes to the
 * up and down bandwidth also rescale the graph held by sets, and Ok passes the selected index to
 * Config before closing.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace NET_Traffic_Meter {
	public class Profiles : System.Windows.Forms.Form {
		private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btNew;
        private System.Windows.Forms.Button btDelete;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txName;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.NumericUpDown udRate;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.CheckBox cbFallback;
        private System.Windows.Forms.CheckBox cbAutoadjust;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.NumericUpDown udUp;
        private System.Windows.Forms.NumericUpDown udDown;
        private System.Windows.Forms.NumericUpDown udMinUp;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Button btOk;
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ComboBox cbProfile;

		/// <summary>
		/// Receives the selected profile index when Ok is pressed.
		/// </summary>
		Config p;
		private System.Windows.Forms.NumericUpDown udMinDown;
		/// <summary>
		/// Owns the profile list; every handler reads and writes ProfileItems through getProfile
		/// with the combo's selected index, so combo items and s.profiles must stay index-aligned.
		/// </summary>
		Statistics s;
        /// <summary>
        /// Supplies the graph rescaled on bandwidth changes and the stats whose selected profile is
        /// reset on delete.
        /// </summary>
        Settings sets;

        /// <summary>
        /// True while a profile is being loaded into the controls, so the change handlers do not
        /// write the values they are being given back into the profile.
        /// </summary>
        bool inUpdate = false;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.CheckBox cbRelative;
        private System.Windows.Forms.CheckBox cbHideShow;
        private System.Windows.Forms.NumericUpDown nudTime;
        private System.Windows.Forms.Label lblMinTime;
        private System.Windows.Forms.Label lblMinTransfer;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.HScrollBar hsbSensitive;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.NumericUpDown nudTransfer;
		
		public Profiles(Config prnt, Statistics stat, Settings sts) {
			InitializeComponent();
			p = prnt;
			s = stat;
            sets = sts;
			foreach(ProfileItem item in s.profiles) {
				cbProfile.Items.Add(item.name);
			}
			// Assigning SelectedIndex raises SelectedIndexChanged, which fills every editor from
			// that profile.
			cbProfile.SelectedIndex = s.selectedProfile;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing ) {
			if (disposing) {
				if ( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Profiles));
            this.label1 = new System.Windows.Forms.Label();
            this.cbProfile = new System.Windows.Forms.ComboBox();
            this.btNew = new System.Windows.Forms.Button();
            this.btDelete = new System.Windows.Forms.Button();
            this.cbAutoadjust = new System.Windows.Forms.CheckBox();
            this.label4 = new System.Windows.Forms.Label();
            this.udRate = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.cbFallback = new System.Windows.Forms.CheckBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.udMinDown = new System.Windows.Forms.NumericUpDown();
            this.udMinUp = new System.Windows.Forms.NumericUpDown();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.udDown = new System.Windows.Forms.NumericUpDown();
            this.udUp = new System.Windows.Forms.NumericUpDown();
            this.label6 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.txName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.btOk = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.cbRelative = new System.Windows.Forms.CheckBox();
            this.cbHideShow = new System.Windows.Forms.CheckBox();
            this.nudTime = new System.Windows.Forms.NumericUpDown();
            this.nudTransfer = new System.Windows.Forms.NumericUpDown();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.label10 = new System.Windows.Forms.Label();
            this.hsbSensitive = new System.Windows.Forms.HScrollBar();
            this.label9 = new System.Windows.Forms.Label();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.lblMinTransfer = new System.Windows.Forms.Label();
            this.lblMinTime = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.udRate)).BeginInit();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udMinDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udMinUp)).BeginInit();
            this.groupBox2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udUp)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTransfer)).BeginInit();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(39, 16);
            this.label1.TabIndex = 0;
            this.label1.Text = "Profile:";
            // 
            // cbProfile
            // 
            this.cbProfile.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbProfile.Location = new System.Drawing.Point(72, 4);
            this.cbProfile.Name = "cbProfile";
            this.cbProfile.Size = new System.Drawing.Size(228, 22);
            this.cbProfile.TabIndex = 1;
            this.cbProfile.SelectedIndexChanged += new System.EventHandler(this.cbProfile_SelectedIndexChanged);
            // 
            // btNew
            // 
            this.btNew.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btNew.Location = new System.Drawing.Point(304, 4);
            this.btNew.Name = "btNew";
            this.btNew.Size = new System.Drawing.Size(68, 24);
            this.btNew.TabIndex = 2;
            this.btNew.Text = "New";
            this.btNew.Click += new System.EventHandler(this.btNew_Click);
            // 
            // btDelete
            // 
            this.btDelete.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btDelete.Location = new System.Drawing.Point(376, 4);
            this.btDelete.Name = "btDelete";
            this.btDelete.Size = new System.Drawing.Size(76, 24);
            this.btDelete.TabIndex = 3;
            this.btDelete.Text = "Delete";
            this.btDelete.Click += new System.EventHandler(this.btDelete_Click);
            // 
            // cbAutoadjust
            // 
            this.cbAutoadjust.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cbAutoadjust.Location = new System.Drawing.Point(12, 132);
            this.cbAutoadjust.Name = "cbAutoadjust";
            this.cbAutoadjust.Size = new System.Drawing.Size(408, 16);
            this.cbAutoadjust.TabIndex = 9;
            this.cbAutoadjust.Text = "Auto adjust bandwidth";
            this.toolTip1.SetToolTip(this.cbAutoadjust, "If set, the bandwidth will be adjusted if it is larger than the indicated value");
            this.cbAutoadjust.CheckedChanged += new System.EventHandler(this.cbAutoadjust_CheckedChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(396, 112);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(33, 16);
            this.label4.TabIndex = 8;
            this.label4.Text = "Bytes";
            // 
            // udRate
            // 
            this.udRate.Location = new System.Drawing.Point(324, 112);
            this.udRate.Maximum = new decimal(new int[] {
                                                            1048576,
                                                            0,
                                                            0,
                                                            0});
            this.udRate.Minimum = new decimal(new int[] {
                                                            1,
                                                            0,
                                                            0,
                                                            0});
            this.udRate.Name = "udRate";
            this.udRate.Size = new System.Drawing.Size(68, 20);
            this.udRate.TabIndex = 7;
            this.toolTip1.SetToolTip(this.udRate, "Amount of bytes to subtract until a minimum bandwidth is reached");
            this.udRate.Value = new decimal(new int[] {
                                                          1024,
                                                          0,
                                                          0,
                                                          0});
            this.udRate.ValueChanged += new System.EventHandler(this.udRate_ValueChanged);
            this.udRate.Leave += new System.EventHandler(this.udRate_Leave);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(224, 112);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(94, 16);
            this.label3.TabIndex = 6;
            this.label3.Text = "Fallback amount: ";
            // 
            // cbFallback
            // 
            this.cbFallback.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cbFallback.Location = new System.Drawing.Point(12, 112);
            this.cbFallback.Name = "cbFallback";
            this.cbFallback.Size = new System.Drawing.Size(200, 16);
            this.cbFallback.TabIndex = 5;
            this.cbFallback.Text = "Fallback bandwidth";
            this.toolTip1.SetToolTip(this.cbFallback, "If set, the bandwidth will fall back (be reduced) until a minimum bandwidth");
            this.cbFallback.CheckedChanged += new System.EventHandler(this.cbFallback_CheckedChanged);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.udMinDown);
            this.groupBox3.Controls.Add(this.udMinUp);
            this.groupBox3.Controls.Add(this.label7);
            this.groupBox3.Controls.Add(this.label8);
            this.groupBox3.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBox3.Location = new System.Drawing.Point(224, 36);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(204, 68);
            this.groupBox3.TabIndex = 4;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Minimum (bps):";
            // 
            // udMinDown
            // 
            this.udMinDown.Increment = new decimal(new int[] {
                                                                 64,
                                                                 0,
                                                                 0,
                                                                 0});
            this.udMinDown.Location = new System.Drawing.Point(56, 40);
            this.udMinDown.Maximum = new decimal(new int[] {
                                                               1000000000,
                                                               0,
                                                               0,
                                                               0});
            this.udMinDown.Minimum = new decimal(new int[] {
                                                               8,
                                                               0,
                                                               0,
                                                               0});
            this.udMinDown.Name = "udMinDown";
            this.udMinDown.Size = new System.Drawing.Size(140, 20);
            this.udMinDown.TabIndex = 11;
            this.udMinDown.ThousandsSeparator = true;
            this.toolTip1.SetToolTip(this.udMinDown, "Sets the minimum download bandwidth (for fallback)");
            this.udMinDown.Value = new decimal(new int[] {
                                                             8,
                                                             0,
                                                             0,
                                                             0});
            this.udMinDown.ValueChanged += new System.EventHandler(this.udMinDown_ValueChanged);
            this.udMinDown.Leave += new System.EventHandler(this.udMinDown_Leave);
            // 
            // udMinUp
            // 
            this.udMinUp.Increment = new decimal(new int[] {
                                                               64,
                                                               0,
                                                               0,
                                                               0});
            this.udMinUp.Location = new System.Drawing.Point(56, 16);
            this.udMinUp.Maximum = new decimal(new int[] {
                                                             1000000000,
                                                             0,
                                                             0,
                                                             0});
            this.udMinUp.Minimum = new decimal(new int[] {
                                                             8,
                                                             0,
                                                             0,
                                                             0});
            this.udMinUp.Name = "udMinUp";
            this.udMinUp.Size = new System.Drawing.Size(140, 20);
            this.udMinUp.TabIndex = 10;
            this.udMinUp.ThousandsSeparator = true;
            this.toolTip1.SetToolTip(this.udMinUp, "Sets the minimum upload bandwidth (for fallback)");
            this.udMinUp.Value = new decimal(new int[] {
                                                           8,
                                                           0,
                                                           0,
                                                           0});
            this.udMinUp.ValueChanged += new System.EventHandler(this.udMinUp_ValueChanged);
            this.udMinUp.Leave += new System.EventHandler(this.udMinUp_Leave);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(8, 44);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(36, 16);
            this.label7.TabIndex = 9;
            this.label7.Text = "Down:";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(8, 20);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(22, 16);
            this.label8.TabIndex = 8;
            this.label8.Text = "Up:";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.udDown);
            this.groupBox2.Controls.Add(this.udUp);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBox2.Location = new System.Drawing.Point(12, 36);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(204, 68);
            this.groupBox2.TabIndex = 3;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Bandwidth (bps):";
            // 
            // udDown
            // 
            this.udDown.Increment = new decimal(new int[] {
                                                              64,
                                                              0,
                                                              0,
                                                              0});
            this.udDown.Location = new System.Drawing.Point(56, 40);
            this.udDown.Maximum = new decimal(new int[] {
                                                            1000000000,
                                                            0,
                                                            0,
                                                            0});
            this.udDown.Minimum = new decimal(new int[] {
                                                            8,
                                                            0,
                                                            0,
                                                            0});
            this.udDown.Name = "udDown";
            this.udDown.Size = new System.Drawing.Size(140, 20);
            this.udDown.TabIndex = 7;
            this.udDown.ThousandsSeparator = true;
            this.toolTip1.SetToolTip(this.udDown, "Sets the download bandwidth");
            this.udDown.Value = new decimal(new int[] {
                                                          8,
                                                          0,
                                                          0,
                                                          0});
            this.udDown.ValueChanged += new System.EventHandler(this.udDown_ValueChanged);
            this.udDown.Leave += new System.EventHandler(this.udDown_Leave);
            // 
            // udUp
            // 
            this.udUp.Increment = new decimal(new int[] {
                                                            64,
                                                            0,
                                                            0,
                                                            0});
            this.udUp.Location = new System.Drawing.Point(56, 16);
            this.udUp.Maximum = new decimal(new int[] {
                                                          1000000000,
                                                          0,
                                                          0,
                                                          0});
            this.udUp.Minimum = new decimal(new int[] {
                                                          8,
                                                          0,
                                                          0,
                                                          0});
            this.udUp.Name = "udUp";
            this.udUp.Size = new System.Drawing.Size(140, 20);
            this.udUp.TabIndex = 6;
            this.udUp.ThousandsSeparator = true;
            this.toolTip1.SetToolTip(this.udUp, "Sets the upload bandwidth");
            this.udUp.Value = new decimal(new int[] {
                                                        8,
                                                        0,
                                                        0,
                                                        0});
            this.udUp.ValueChanged += new System.EventHandler(this.udUp_ValueChanged);
            this.udUp.Leave += new System.EventHandler(this.udUp_Leave);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(8, 44);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(36, 16);
            this.label6.TabIndex = 3;
            this.label6.Text = "Down:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(8, 20);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(22, 16);
            this.label5.TabIndex = 2;
            this.label5.Text = "Up:";
            // 
            // txName
            // 
            this.txName.Location = new System.Drawing.Point(68, 12);
            this.txName.Name = "txName";
            this.txName.Size = new System.Drawing.Size(204, 20);
            this.txName.TabIndex = 2;
            this.txName.Text = "";
            this.toolTip1.SetToolTip(this.txName, "Sets the name of this profile");
            this.txName.TextChanged += new System.EventHandler(this.txName_TextChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 12);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(38, 16);
            this.label2.TabIndex = 1;
            this.label2.Text = "Name:";
            // 
            // btOk
            // 
            this.btOk.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btOk.Location = new System.Drawing.Point(376, 244);
            this.btOk.Name = "btOk";
            this.btOk.TabIndex = 5;
            this.btOk.Text = "Ok";
            this.btOk.Click += new System.EventHandler(this.btOk_Click);
            // 
            // cbRelative
            // 
            this.cbRelative.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cbRelative.Location = new System.Drawing.Point(8, 8);
            this.cbRelative.Name = "cbRelative";
            this.cbRelative.Size = new System.Drawing.Size(408, 20);
            this.cbRelative.TabIndex = 11;
            this.cbRelative.Text = "Draw upload relative to download";
            this.toolTip1.SetToolTip(this.cbRelative, "If set the upload is drawn relative to the upload bandwidth instead of the downlo" +
                                                      "ad bandwidth");
            this.cbRelative.CheckedChanged += new System.EventHandler(this.cbRelative_CheckedChanged);
            // 
            // cbHideShow
            // 
            this.cbHideShow.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cbHideShow.Location = new System.Drawing.Point(8, 28);
            this.cbHideShow.Name = "cbHideShow";
            this.cbHideShow.Size = new System.Drawing.Size(396, 20);
            this.cbHideShow.TabIndex = 12;
            this.cbHideShow.Text = "Hide and show chart window depending on transfer";
            this.toolTip1.SetToolTip(this.cbHideShow, "If set and if there is no transfer that is larger then the specified amount for t" +
                                                      "he specified time, the chart window will be hidden. It will be visible otherwise" +
                                                      ".");
            this.cbHideShow.CheckedChanged += new System.EventHandler(this.cbHideShow_CheckedChanged);
            // 
            // nudTime
            // 
            this.nudTime.Location = new System.Drawing.Point(212, 52);
            this.nudTime.Maximum = new decimal(new int[] {
                                                             240,
                                                             0,
                                                             0,
                                                             0});
            this.nudTime.Minimum = new decimal(new int[] {
                                                             1,
                                                             0,
                                                             0,
                                                             0});
            this.nudTime.Name = "nudTime";
            this.nudTime.Size = new System.Drawing.Size(64, 20);
            this.nudTime.TabIndex = 13;
            this.toolTip1.SetToolTip(this.nudTime, "Minimum amount of time required to be no transfer in order to hide the chart wind" +
                                                   "ow");
            this.nudTime.Value = new decimal(new int[] {
                                                           1,
                                                           0,
                                                           0,
                                                           0});
            this.nudTime.ValueChanged += new System.EventHandler(this.nudTime_ValueChanged);
            this.nudTime.Leave += new System.EventHandler(this.nudTime_Leave);
            // 
            // nudTransfer
            // 
            this.nudTransfer.Location = new System.Drawing.Point(212, 76);
            this.nudTransfer.Name = "nudTransfer";
            this.nudTransfer.Size = new System.Drawing.Size(96, 20);
            this.nudTransfer.TabIndex = 17;
            this.toolTip1.SetToolTip(this.nudTransfer, "Value specifying the minimum amount of transfer");
            this.nudTransfer.ValueChanged += new System.EventHandler(this.nudTransfer_ValueChanged);
            this.nudTransfer.Leave += new System.EventHandler(this.nudTransfer_Leave);
            // 
            // tabControl1
            // 
            this.tabControl1.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Location = new System.Drawing.Point(4, 32);
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(448, 208);
            this.tabControl1.TabIndex = 6;
            // 
            // tabPage1
            // 
            this.tabPage1.BackColor = System.Drawing.SystemColors.ControlLight;
            this.tabPage1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tabPage1.Controls.Add(this.label10);
            this.tabPage1.Controls.Add(this.hsbSensitive);
            this.tabPage1.Controls.Add(this.label9);
            this.tabPage1.Controls.Add(this.txName);
            this.tabPage1.Controls.Add(this.label2);
            this.tabPage1.Controls.Add(this.groupBox3);
            this.tabPage1.Controls.Add(this.cbFallback);
            this.tabPage1.Controls.Add(this.label3);
            this.tabPage1.Controls.Add(this.udRate);
            this.tabPage1.Controls.Add(this.label4);
            this.tabPage1.Controls.Add(this.cbAutoadjust);
            this.tabPage1.Controls.Add(this.groupBox2);
            this.tabPage1.Location = new System.Drawing.Point(4, 26);
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.Size = new System.Drawing.Size(440, 178);
            this.tabPage1.TabIndex = 0;
            this.tabPage1.Text = "Profile settings";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new System.Drawing.Point(388, 152);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(32, 16);
            this.label10.TabIndex = 12;
            this.label10.Text = "(Low)";
            // 
            // hsbSensitive
            // 
            this.hsbSensitive.Location = new System.Drawing.Point(112, 152);
            this.hsbSensitive.Maximum = 50;
            this.hsbSensitive.Name = "hsbSensitive";
            this.hsbSensitive.Size = new System.Drawing.Size(268, 17);
            this.hsbSensitive.TabIndex = 11;
            this.hsbSensitive.Value = 10;
            this.hsbSensitive.Scroll += new System.Windows.Forms.ScrollEventHandler(this.hsbSensitive_Scroll);
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(12, 152);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(95, 16);
            this.label9.TabIndex = 10;
            this.label9.Text = "Sensitivity:  (High)";
            // 
            // tabPage2
            // 
            this.tabPage2.BackColor = System.Drawing.SystemColors.ControlLight;
            this.tabPage2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.tabPage2.Controls.Add(this.nudTransfer);
            this.tabPage2.Controls.Add(this.lblMinTransfer);
            this.tabPage2.Controls.Add(this.lblMinTime);
            this.tabPage2.Controls.Add(this.nudTime);
            this.tabPage2.Controls.Add(this.cbHideShow);
            this.tabPage2.Controls.Add(this.cbRelative);
            this.tabPage2.Location = new System.Drawing.Point(4, 26);
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.Size = new System.Drawing.Size(440, 178);
            this.tabPage2.TabIndex = 1;
            this.tabPage2.Text = "More settings";
            // 
            // lblMinTransfer
            // 
            this.lblMinTransfer.AutoSize = true;
            this.lblMinTransfer.Location = new System.Drawing.Point(32, 78);
            this.lblMinTransfer.Name = "lblMinTransfer";
            this.lblMinTransfer.Size = new System.Drawing.Size(162, 16);
            this.lblMinTransfer.TabIndex = 16;
            this.lblMinTransfer.Text = "Minimum transfer amount (KB):";
            // 
            // lblMinTime
            // 
            this.lblMinTime.AutoSize = true;
            this.lblMinTime.Location = new System.Drawing.Point(32, 54);
            this.lblMinTime.Name = "lblMinTime";
            this.lblMinTime.Size = new System.Drawing.Size(137, 16);
            this.lblMinTime.TabIndex = 15;
            this.lblMinTime.Text = "Minimum time (in minutes)";
            // 
            // Profiles
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(458, 272);
            this.Controls.Add(this.tabControl1);
            this.Controls.Add(this.btOk);
            this.Controls.Add(this.btDelete);
            this.Controls.Add(this.btNew);
            this.Controls.Add(this.cbProfile);
            this.Controls.Add(this.label1);
            this.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "Profiles";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Edit profiles";
            ((System.ComponentModel.ISupportInitialize)(this.udRate)).EndInit();
            this.groupBox3.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.udMinDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udMinUp)).EndInit();
            this.groupBox2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.udDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udUp)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.nudTransfer)).EndInit();
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

		private void btOk_Click(object sender, System.EventArgs e) {
            // Edits are already stored in the ProfileItem by the change handlers; only the index
            // is handed over here.
            p.fbUpdateProfile(cbProfile.SelectedIndex);
			this.Close();
		}

		private void cbProfile_SelectedIndexChanged(object sender, System.EventArgs e) {
			try {
                inUpdate = true;
				ProfileItem i = s.getProfile(cbProfile.SelectedIndex);
				txName.Text = i.name;
				
				// Stored zeros are raised to 1 because the spin boxes have a minimum of 8 bps; for
				// example, bandUp 0 becomes 1, which is shown as 8.
				if (i.bandUp == 0) i.bandUp = 1;
                if (i.bandDown == 0) i.bandDown = 1;
                if (i.minimumUp == 0) i.minimumUp = 1;
                if (i.minimumDown == 0) i.minimumDown = 1;

				// Stored bytes per second times 8 gives the bits per second shown; for example,
				// 128 is shown as 1024.
				udUp.Value = i.bandUp * 8;
                udDown.Value = i.bandDown * 8;
                udMinUp.Value = i.minimumUp * 8;
                udMinDown.Value = i.minimumDown * 8;
				cbFallback.Checked = i.fallbackBand;
                cbAutoadjust.Checked = i.autoAdjustBand;
                cbRelative.Checked = i.drawUpRelative;
				udRate.Value = i.fallbackSize;
                cbHideShow.Checked = i.hideOn;
                nudTime.Value = i.hideTime;
                nudTransfer.Value = i.hideTransfer;
                // Sensitivity is stored as a fraction and the scrollbar holds hundredths, so 0.1
                // is shown as 10 out of a maximum of 50.
                hsbSensitive.Value = (int)(s.getProfile(cbProfile.SelectedIndex).sensitive * 100);
				inUpdate = false;
			} catch{}
        }

		/// <summary>
		/// Renames the profile and replaces its combo entry at the same index. It then selects that
		/// index again, which reloads the fields under inUpdate.
		/// </summary>
		private void txName_TextChanged(object sender, System.EventArgs e) {
			if(!inUpdate) {
				int i = cbProfile.SelectedIndex;
				s.getProfile(i).name = txName.Text;
				cbProfile.Items.RemoveAt(i);
				cbProfile.Items.Insert(i,txName.Text);
				cbProfile.SelectedIndex = i;
			}
		}

		private void udUp_ValueChanged(object sender, System.EventArgs e) {
			if(!inUpdate) {
                // The ratio of the old stored bandwidth to the new one goes to the graph. For
                // example, with 128 stored and 2048 bps entered, the new value is 256 bytes and z
                // is 0.5. This must run before the store below, or the ratio would always be 1.
                double z = (double)udUp.Value / 8;
                z = s.getProfile(cbProfile.SelectedIndex).bandUp / z;
                sets.graph.UpdateGraphUp(z);
                // The decimal is cast to int before integer division, so the fraction is
                // truncated: 1000 bps stores 125, and so does 1001.
                s.getProfile(cbProfile.SelectedIndex).bandUp = (int)udUp.Value / 8;
			}
		}

		private void udDown_ValueChanged(object sender, System.EventArgs e) {
			if(!inUpdate) {
                // Same ratio as the upload handler, computed before bandDown is overwritten.
                double z = (double)udDown.Value / 8;
                z = s.getProfile(cbProfile.SelectedIndex).bandDown / z;
                sets.graph.UpdateGraphDown(z);
                s.getProfile(cbProfile.SelectedIndex).bandDown = (int)udDown.Value / 8;
			}
		}

		private void udMinUp_ValueChanged(object sender, System.EventArgs e) {
			if(!inUpdate) {
                s.getProfile(cbProfile.SelectedIndex).minimumUp = (int)udMinUp.Value / 8;
			}
		}

		private void udMinDown_ValueChanged(object sender, System.EventArgs e) {
			if(!inUpdate) {
                s.getProfile(cbProfile.SelectedIndex).minimumDown = (int)udMinDown.Value / 8;
			}
		}

		private void udRate_ValueChanged(object sender, System.EventArgs e) {
			if(!inUpdate) {
                // Fallback amount is stored in bytes as entered, without the factor of 8.
                s.getProfile(cbProfile.SelectedIndex).fallbackSize = (int)udRate.Value;
			}
		}

		private void cbFallback_CheckedChanged(object sender, System.EventArgs e) {
			if(!inUpdate) {
				s.getProfile(cbProfile.SelectedIndex).fallbackBand = cbFallback.Checked;
			}
		}

		private void cbAutoadjust_CheckedChanged(object sender, System.EventArgs e) {
			if(!inUpdate) {
				s.getProfile(cbProfile.SelectedIndex).autoAdjustBand = cbAutoadjust.Checked;
			}
		}

		private void cbRelative_CheckedChanged(object sender, System.EventArgs e) {
			if(!inUpdate) {
				s.getProfile(cbProfile.SelectedIndex).drawUpRelative = cbRelative.Checked;
			}
		}

		private void btNew_Click(object sender, System.EventArgs e) {
			ProfileItem i = new ProfileItem();
			// The name counts the existing entries, so with 3 profiles the new one is "Profile 4";
			// the names are not checked against existing ones.
			i.name = "Profile " + (cbProfile.Items.Count + 1);
			s.profiles.Add(i);
			cbProfile.Items.Add(i.name);
			// Selecting the new last entry loads the new item's default values into the controls.
			cbProfile.SelectedIndex = cbProfile.Items.Count - 1;
		}

		private void btDelete_Click(object sender, System.EventArgs e) {
			if (cbProfile.SelectedIndex >= 0) {
				// At least one profile must remain, so a delete with a single entry is refused.
				if (cbProfile.Items.Count == 1) {
					MessageBox.Show("Cannot remove the last available profile in the list. One profile must always be available.",Application.ProductName,MessageBoxButtons.OK,MessageBoxIcon.Asterisk);
					return;
				}
                // The stored selection is reset to 0 before the list shrinks, so it points at an
                // entry that still exists.
                sets.stats.selectedProfile = 0;
				// The profile is removed from s.profiles and then from the combo at the same
				// index, so both lists stay aligned before the first entry is selected and loaded.
				s.profiles.RemoveAt(cbProfile.SelectedIndex);
				cbProfile.Items.RemoveAt(cbProfile.SelectedIndex);
				cbProfile.SelectedIndex = 0;
			}
        }

        private void cbHideShow_CheckedChanged(object sender, System.EventArgs e) {
			if(!inUpdate) {
				s.getProfile(cbProfile.SelectedIndex).hideOn = cbHideShow.Checked;
			}
        }
        
        private void nudTime_ValueChanged(object sender, System.EventArgs e) {
			if(!inUpdate) {
                // The value is in minutes, from 1 to 240.
                s.getProfile(cbProfile.SelectedIndex).hideTime = (int)nudTime.Value;
			}
        }

        private void nudTransfer_ValueChanged(object sender, System.EventArgs e) {
			if(!inUpdate) {
                // The value is in KB and uses the control's default range of 0 to 100.
                s.getProfile(cbProfile.SelectedIndex).hideTransfer = (int)nudTransfer.Value;
			}
        }

        private void hsbSensitive_Scroll(object sender, System.Windows.Forms.ScrollEventArgs e) {
			if(!inUpdate) {
                // Converts the hundredths on the scrollbar back to a fraction; for example, 10
                // becomes 0.1.
                s.getProfile(cbProfile.SelectedIndex).sensitive = hsbSensitive.Value / 100.0;
			}        
        }

        /// <summary>
        /// Reading Value, and then pressing up and down, make the control parse typed text and
        /// commit it, which raises ValueChanged. At Maximum up is clamped, so there is no stepping.
        /// </summary>
        private void udUp_Leave(object sender, System.EventArgs e) {
            if (udUp.Value < udUp.Maximum) {
                udUp.UpButton();
                udUp.DownButton();
            }
        }

        /// <summary>
        /// Uses the same commit step as udUp_Leave, so typed text that was not yet committed
        /// reaches the profile when focus leaves the control.
        /// </summary>
        private void udDown_Leave(object sender, System.EventArgs e) {
            if (udDown.Value < udDown.Maximum) {
                udDown.UpButton();
                udDown.DownButton();
            }
        }

        private void udMinUp_Leave(object sender, System.EventArgs e) {
            if (udMinUp.Value < udMinUp.Maximum) {
                udMinUp.UpButton();
                udMinUp.DownButton();
            }
        }

        private void udMinDown_Leave(object sender, System.EventArgs e) {
            if (udMinDown.Value < udMinDown.Maximum) {
                udMinDown.UpButton();
                udMinDown.DownButton();
            }
        }

        private void udRate_Leave(object sender, System.EventArgs e) {
            if (udRate.Value < udRate.Maximum) {
                udRate.UpButton();
                udRate.DownButton();
            }
        }

        private void nudTime_Leave(object sender, System.EventArgs e) {
            if (nudTime.Value < nudTime.Maximum) {
                nudTime.UpButton();
                nudTime.DownButton();
            }
        }

        private void nudTransfer_Leave(object sender, System.EventArgs e) {
            if (nudTransfer.Value < nudTransfer.Maximum) {
                nudTransfer.UpButton();
                nudTransfer.DownButton();
            }
        }
	}
}
