/*
 * A Windows Forms dialog for editing a list of Alert objects that the caller passes in as an
 * ArrayList, so adding or removing entries changes the caller's list. Choosing an entry in the
 * event combo copies that Alert into the controls while noUpdate is set. Nearly every control's
 * change event then runs UpdateCondition, which rebuilds alertType and borderLimit from the
 * trigger and comparison combos and copies every other field back into the selected Alert.
 * CheckLooks keeps the unit label, the value maximum and the enabled period buttons in line with
 * the chosen trigger. Closing the dialog saves the Settings object to config.xml in the startup
 * folder.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows.Forms;

namespace NET_Traffic_Meter
{
	public class AlertConfig : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Button btOpen;
		private System.Windows.Forms.TextBox txFile;
		private System.Windows.Forms.TextBox txName;
		private System.Windows.Forms.CheckBox cbActive;
		private System.Windows.Forms.CheckBox cbExpires;
		private System.Windows.Forms.DateTimePicker dtExpires;
		private System.Windows.Forms.ComboBox cbTrigger;
		private System.Windows.Forms.ComboBox cbWhen;
		private System.Windows.Forms.NumericUpDown udValue;
		private System.Windows.Forms.CheckBox cbMessage;
		private System.Windows.Forms.TextBox txMessage;
		private System.Windows.Forms.CheckBox cbAudio;
		private System.Windows.Forms.Button btClose;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ComboBox cbEvent;
        private System.Windows.Forms.Button btNew;
        private System.Windows.Forms.Button btDelete;
        private System.Windows.Forms.Label lbSize;
        /// <summary>
        /// The caller's list of alerts. Its indices stay parallel to cbEvent.Items, so every add or
        /// remove is done on both.
        /// </summary>
        ArrayList alerts;
        /// <summary>
        /// The Alert that UpdateCondition writes into. When the list is empty it is a fresh Alert
        /// that is not in the list, so writes made then are never stored.
        /// </summary>
        Alert selected;
        /// <summary>
        /// One dialog serves both the audio and the program picker, so each caller sets Filter
        /// before showing it.
        /// </summary>
        OpenFileDialog OD;
        private ToolTip toolTip1;
        /// <summary>
        /// While true, UpdateCondition only refreshes the layout and writes nothing to selected. It
        /// is set while an alert is loaded and around code that changes cbWhen itself.
        /// </summary>
        bool noUpdate;
        private RadioButton cbMonthly;
        private RadioButton cbWeekly;
        private CheckBox cbPopup;
        private CheckBox cbHide;
        private CheckBox cbCloseApp;
        private ComboBox txAppName;
        private RadioButton cbDaily;
        private Button button1;
        private TextBox txtExe;
        private CheckBox cbStart;
        private Panel panel3;
        private Panel panel4;
        private Panel panel5;
        /// <summary>
        /// Used here only to save to config.xml when the dialog closes.
        /// </summary>
        Settings sets;

        public AlertConfig(ArrayList alertal, Settings s)
        {
            InitializeComponent();

            // The process list is read once, at construction, and only fills the suggestions. The
            // combo still accepts any name typed in.
            foreach (Process p in Process.GetProcesses())
            {
                // A process that ends while the list is read has no name any more and is left out.
                try { txAppName.Items.Add(p.ProcessName); }
                catch (InvalidOperationException) { }
            }

            alerts = alertal;
            sets = s;
            foreach (Alert ol in alerts)
            {
                cbEvent.Items.Add(ol.name);
            }
            if (cbEvent.Items.Count > 0)
            {
                // Setting the index raises cbEvent_SelectedIndexChanged, which loads the first
                // alert into the controls.
                cbEvent.SelectedIndex = 0;
                CheckLooks();
            }
            else
            {
                // With no alerts, the editing panel stays disabled until New adds one.
                selected = new Alert();
                panel2.Enabled = false;
            }
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(AlertConfig));
            this.label1 = new System.Windows.Forms.Label();
            this.cbEvent = new System.Windows.Forms.ComboBox();
            this.btNew = new System.Windows.Forms.Button();
            this.btDelete = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.cbHide = new System.Windows.Forms.CheckBox();
            this.cbPopup = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.cbStart = new System.Windows.Forms.CheckBox();
            this.button1 = new System.Windows.Forms.Button();
            this.txtExe = new System.Windows.Forms.TextBox();
            this.txAppName = new System.Windows.Forms.ComboBox();
            this.cbCloseApp = new System.Windows.Forms.CheckBox();
            this.btOpen = new System.Windows.Forms.Button();
            this.txFile = new System.Windows.Forms.TextBox();
            this.cbAudio = new System.Windows.Forms.CheckBox();
            this.txMessage = new System.Windows.Forms.TextBox();
            this.cbMessage = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.cbDaily = new System.Windows.Forms.RadioButton();
            this.cbWeekly = new System.Windows.Forms.RadioButton();
            this.cbMonthly = new System.Windows.Forms.RadioButton();
            this.lbSize = new System.Windows.Forms.Label();
            this.udValue = new System.Windows.Forms.NumericUpDown();
            this.label5 = new System.Windows.Forms.Label();
            this.cbWhen = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.cbTrigger = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.dtExpires = new System.Windows.Forms.DateTimePicker();
            this.cbExpires = new System.Windows.Forms.CheckBox();
            this.cbActive = new System.Windows.Forms.CheckBox();
            this.txName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.btClose = new System.Windows.Forms.Button();
            this.OD = new System.Windows.Forms.OpenFileDialog();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.panel3 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.panel5 = new System.Windows.Forms.Panel();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.udValue)).BeginInit();
            this.panel3.SuspendLayout();
            this.panel4.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.Dock = System.Windows.Forms.DockStyle.Left;
            this.label1.Location = new System.Drawing.Point(5, 5);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(47, 22);
            this.label1.TabIndex = 0;
            this.label1.Text = "Event:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // cbEvent
            // 
            this.cbEvent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.cbEvent.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbEvent.Location = new System.Drawing.Point(52, 5);
            this.cbEvent.Name = "cbEvent";
            this.cbEvent.Size = new System.Drawing.Size(257, 21);
            this.cbEvent.TabIndex = 1;
            this.toolTip1.SetToolTip(this.cbEvent, "A list of all alerts");
            this.cbEvent.SelectedIndexChanged += new System.EventHandler(this.cbEvent_SelectedIndexChanged);
            // 
            // btNew
            // 
            this.btNew.Dock = System.Windows.Forms.DockStyle.Right;
            this.btNew.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btNew.Location = new System.Drawing.Point(321, 5);
            this.btNew.Name = "btNew";
            this.btNew.Size = new System.Drawing.Size(72, 22);
            this.btNew.TabIndex = 2;
            this.btNew.Text = "New";
            this.toolTip1.SetToolTip(this.btNew, "Add a new event to the list");
            this.btNew.Click += new System.EventHandler(this.btNew_Click);
            // 
            // btDelete
            // 
            this.btDelete.Dock = System.Windows.Forms.DockStyle.Right;
            this.btDelete.Enabled = false;
            this.btDelete.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btDelete.Location = new System.Drawing.Point(393, 5);
            this.btDelete.Name = "btDelete";
            this.btDelete.Size = new System.Drawing.Size(84, 22);
            this.btDelete.TabIndex = 3;
            this.btDelete.Text = "Delete";
            this.toolTip1.SetToolTip(this.btDelete, "Delete the selected event from the list");
            this.btDelete.Click += new System.EventHandler(this.btDelete_Click);
            // 
            // panel1
            // 
            this.panel1.AutoScroll = true;
            this.panel1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panel1.DockPadding.All = 5;
            this.panel1.Location = new System.Drawing.Point(0, 32);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(482, 286);
            this.panel1.TabIndex = 4;
            // 
            // panel2
            // 
            this.panel2.BackColor = System.Drawing.SystemColors.ControlLight;
            this.panel2.Controls.Add(this.cbHide);
            this.panel2.Controls.Add(this.cbPopup);
            this.panel2.Controls.Add(this.groupBox2);
            this.panel2.Controls.Add(this.groupBox1);
            this.panel2.Controls.Add(this.dtExpires);
            this.panel2.Controls.Add(this.cbExpires);
            this.panel2.Controls.Add(this.cbActive);
            this.panel2.Controls.Add(this.txName);
            this.panel2.Controls.Add(this.label2);
            this.panel2.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel2.Location = new System.Drawing.Point(5, 5);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(453, 425);
            this.panel2.TabIndex = 0;
            // 
            // cbHide
            // 
            this.cbHide.Enabled = false;
            this.cbHide.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cbHide.Location = new System.Drawing.Point(28, 400);
            this.cbHide.Name = "cbHide";
            this.cbHide.Size = new System.Drawing.Size(416, 16);
            this.cbHide.TabIndex = 8;
            this.cbHide.Text = "Hide popup when no longer valid";
            this.cbHide.CheckedChanged += new System.EventHandler(this.cbHide_CheckedChanged);
            // 
            // cbPopup
            // 
            this.cbPopup.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cbPopup.Location = new System.Drawing.Point(8, 380);
            this.cbPopup.Name = "cbPopup";
            this.cbPopup.Size = new System.Drawing.Size(436, 16);
            this.cbPopup.TabIndex = 7;
            this.cbPopup.Text = "Alert acts like a popup window";
            this.cbPopup.CheckedChanged += new System.EventHandler(this.cbPopup_CheckedChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.cbStart);
            this.groupBox2.Controls.Add(this.button1);
            this.groupBox2.Controls.Add(this.txtExe);
            this.groupBox2.Controls.Add(this.txAppName);
            this.groupBox2.Controls.Add(this.cbCloseApp);
            this.groupBox2.Controls.Add(this.btOpen);
            this.groupBox2.Controls.Add(this.txFile);
            this.groupBox2.Controls.Add(this.cbAudio);
            this.groupBox2.Controls.Add(this.txMessage);
            this.groupBox2.Controls.Add(this.cbMessage);
            this.groupBox2.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBox2.Location = new System.Drawing.Point(4, 176);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(444, 196);
            this.groupBox2.TabIndex = 6;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Action:";
            // 
            // cbStart
            // 
            this.cbStart.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cbStart.Location = new System.Drawing.Point(8, 168);
            this.cbStart.Name = "cbStart";
            this.cbStart.Size = new System.Drawing.Size(120, 16);
            this.cbStart.TabIndex = 17;
            this.cbStart.Text = "Start program:";
            this.cbStart.CheckedChanged += new System.EventHandler(this.UpdateCondition);
            this.toolTip1.SetToolTip(this.cbStart, "If set, the application set in the textfield will be started when the alert is tr" +
                    "iggered");
            // 
            // button1
            // 
            this.button1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.button1.Location = new System.Drawing.Point(416, 164);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(20, 20);
            this.button1.TabIndex = 16;
            this.button1.Text = "...";
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // txtExe
            // 
            this.txtExe.Location = new System.Drawing.Point(136, 164);
            this.txtExe.Name = "txtExe";
            this.txtExe.ReadOnly = true;
            this.txtExe.Size = new System.Drawing.Size(280, 21);
            this.txtExe.TabIndex = 15;
            this.txtExe.Text = "";
            this.toolTip1.SetToolTip(this.txtExe, "The program to launch when the alert is activated");
            // 
            // txAppName
            // 
            this.txAppName.Location = new System.Drawing.Point(136, 140);
            this.txAppName.Name = "txAppName";
            this.txAppName.Size = new System.Drawing.Size(300, 21);
            this.txAppName.TabIndex = 14;
            this.toolTip1.SetToolTip(this.txAppName, "Specify the name of the process that needs to be closed here");
            this.txAppName.TextChanged += new System.EventHandler(this.UpdateCondition);
            this.txAppName.SelectedIndexChanged += new System.EventHandler(this.txAppName_SelectedIndexChanged);
            // 
            // cbCloseApp
            // 
            this.cbCloseApp.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cbCloseApp.Location = new System.Drawing.Point(8, 144);
            this.cbCloseApp.Name = "cbCloseApp";
            this.cbCloseApp.Size = new System.Drawing.Size(132, 16);
            this.cbCloseApp.TabIndex = 13;
            this.cbCloseApp.Text = "Close application:";
            this.toolTip1.SetToolTip(this.cbCloseApp, "Select this if you want an program to be closed when the alert is triggered.");
            this.cbCloseApp.CheckedChanged += new System.EventHandler(this.UpdateCondition);
            // 
            // btOpen
            // 
            this.btOpen.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btOpen.Location = new System.Drawing.Point(416, 116);
            this.btOpen.Name = "btOpen";
            this.btOpen.Size = new System.Drawing.Size(20, 20);
            this.btOpen.TabIndex = 12;
            this.btOpen.Text = "...";
            this.btOpen.Click += new System.EventHandler(this.btOpen_Click);
            // 
            // txFile
            // 
            this.txFile.Location = new System.Drawing.Point(136, 116);
            this.txFile.Name = "txFile";
            this.txFile.ReadOnly = true;
            this.txFile.Size = new System.Drawing.Size(280, 21);
            this.txFile.TabIndex = 11;
            this.txFile.Text = "";
            this.toolTip1.SetToolTip(this.txFile, "The audio file to play when the alert is trigerd");
            this.txFile.TextChanged += new System.EventHandler(this.UpdateCondition);
            // 
            // cbAudio
            // 
            this.cbAudio.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cbAudio.Location = new System.Drawing.Point(8, 120);
            this.cbAudio.Name = "cbAudio";
            this.cbAudio.Size = new System.Drawing.Size(120, 16);
            this.cbAudio.TabIndex = 2;
            this.cbAudio.Text = "Play audio: ";
            this.toolTip1.SetToolTip(this.cbAudio, "Play the specified audio file when the alert becomes active");
            this.cbAudio.CheckStateChanged += new System.EventHandler(this.UpdateCondition);
            this.cbAudio.CheckedChanged += new System.EventHandler(this.UpdateCondition);
            // 
            // txMessage
            // 
            this.txMessage.Location = new System.Drawing.Point(136, 20);
            this.txMessage.Multiline = true;
            this.txMessage.Name = "txMessage";
            this.txMessage.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.txMessage.Size = new System.Drawing.Size(300, 92);
            this.txMessage.TabIndex = 1;
            this.txMessage.Text = "";
            this.toolTip1.SetToolTip(this.txMessage, "A custom message to display when the alert is triggered.");
            this.txMessage.WordWrap = false;
            this.txMessage.TextChanged += new System.EventHandler(this.UpdateCondition);
            // 
            // cbMessage
            // 
            this.cbMessage.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cbMessage.Location = new System.Drawing.Point(8, 20);
            this.cbMessage.Name = "cbMessage";
            this.cbMessage.Size = new System.Drawing.Size(124, 16);
            this.cbMessage.TabIndex = 0;
            this.cbMessage.Text = "Show message: ";
            this.toolTip1.SetToolTip(this.cbMessage, "Display this custom message when the alert becomes active");
            this.cbMessage.CheckStateChanged += new System.EventHandler(this.UpdateCondition);
            this.cbMessage.CheckedChanged += new System.EventHandler(this.UpdateCondition);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.cbDaily);
            this.groupBox1.Controls.Add(this.cbWeekly);
            this.groupBox1.Controls.Add(this.cbMonthly);
            this.groupBox1.Controls.Add(this.lbSize);
            this.groupBox1.Controls.Add(this.udValue);
            this.groupBox1.Controls.Add(this.label5);
            this.groupBox1.Controls.Add(this.cbWhen);
            this.groupBox1.Controls.Add(this.label4);
            this.groupBox1.Controls.Add(this.cbTrigger);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.groupBox1.Location = new System.Drawing.Point(4, 72);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(444, 96);
            this.groupBox1.TabIndex = 5;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Condition:";
            // 
            // cbDaily
            // 
            this.cbDaily.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cbDaily.Location = new System.Drawing.Point(304, 68);
            this.cbDaily.Name = "cbDaily";
            this.cbDaily.Size = new System.Drawing.Size(136, 24);
            this.cbDaily.TabIndex = 10;
            this.cbDaily.Text = "Daily condition";
            this.cbDaily.CheckedChanged += new System.EventHandler(this.UpdateCondition);
            // 
            // cbWeekly
            // 
            this.cbWeekly.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cbWeekly.Location = new System.Drawing.Point(152, 68);
            this.cbWeekly.Name = "cbWeekly";
            this.cbWeekly.Size = new System.Drawing.Size(144, 24);
            this.cbWeekly.TabIndex = 9;
            this.cbWeekly.Text = "Weekly condition";
            this.cbWeekly.CheckedChanged += new System.EventHandler(this.UpdateCondition);
            // 
            // cbMonthly
            // 
            this.cbMonthly.Checked = true;
            this.cbMonthly.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cbMonthly.Location = new System.Drawing.Point(8, 68);
            this.cbMonthly.Name = "cbMonthly";
            this.cbMonthly.Size = new System.Drawing.Size(140, 24);
            this.cbMonthly.TabIndex = 8;
            this.cbMonthly.TabStop = true;
            this.cbMonthly.Text = "Monthly condition";
            this.cbMonthly.CheckedChanged += new System.EventHandler(this.UpdateCondition);
            // 
            // lbSize
            // 
            this.lbSize.AutoSize = true;
            this.lbSize.Location = new System.Drawing.Point(228, 44);
            this.lbSize.Name = "lbSize";
            this.lbSize.Size = new System.Drawing.Size(16, 17);
            this.lbSize.TabIndex = 7;
            this.lbSize.Text = "%";
            // 
            // udValue
            // 
            this.udValue.Location = new System.Drawing.Point(104, 40);
            this.udValue.Name = "udValue";
            this.udValue.TabIndex = 6;
            this.udValue.ThousandsSeparator = true;
            this.toolTip1.SetToolTip(this.udValue, "Defines the value of the condition");
            this.udValue.ValueChanged += new System.EventHandler(this.UpdateCondition);
            this.udValue.Leave += new System.EventHandler(this.udValue_Leave);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(8, 44);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(73, 17);
            this.label5.TabIndex = 5;
            this.label5.Text = "than value: ";
            // 
            // cbWhen
            // 
            this.cbWhen.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbWhen.Items.AddRange(new object[] {
            "Bigger",
            "Smaller"});
            this.cbWhen.Location = new System.Drawing.Point(308, 16);
            this.cbWhen.Name = "cbWhen";
            this.cbWhen.Size = new System.Drawing.Size(124, 21);
            this.cbWhen.TabIndex = 4;
            this.toolTip1.SetToolTip(this.cbWhen, "Sets if the trigger must be larger or smaller than the value");
            this.cbWhen.SelectedIndexChanged += new System.EventHandler(this.UpdateCondition);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(280, 20);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(13, 17);
            this.label4.TabIndex = 3;
            this.label4.Text = "is";
            // 
            // cbTrigger
            // 
            this.cbTrigger.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbTrigger.Items.AddRange(new object[] {
            "Volume",
            "Upload",
            "Download",
            "Total",
            "Time",
            "Upload speed",
            "Download speed"});
            this.cbTrigger.Location = new System.Drawing.Point(104, 16);
            this.cbTrigger.Name = "cbTrigger";
            this.cbTrigger.Size = new System.Drawing.Size(168, 21);
            this.cbTrigger.TabIndex = 2;
            this.toolTip1.SetToolTip(this.cbTrigger, "Defines the value to monitor to trigger a condition");
            this.cbTrigger.SelectedIndexChanged += new System.EventHandler(this.UpdateCondition);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(8, 20);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(88, 17);
            this.label3.TabIndex = 1;
            this.label3.Text = "Trigger when: ";
            // 
            // dtExpires
            // 
            this.dtExpires.Location = new System.Drawing.Point(212, 44);
            this.dtExpires.Name = "dtExpires";
            this.dtExpires.TabIndex = 4;
            this.toolTip1.SetToolTip(this.dtExpires, "If \"expires\" is selected, the alert will not be triggered after this date");
            this.dtExpires.ValueChanged += new System.EventHandler(this.UpdateCondition);
            // 
            // cbExpires
            // 
            this.cbExpires.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cbExpires.Location = new System.Drawing.Point(64, 48);
            this.cbExpires.Name = "cbExpires";
            this.cbExpires.Size = new System.Drawing.Size(156, 16);
            this.cbExpires.TabIndex = 3;
            this.cbExpires.Text = "Event expires on: ";
            this.toolTip1.SetToolTip(this.cbExpires, "If selected, the alert will not be triggered after the specified date");
            this.cbExpires.CheckStateChanged += new System.EventHandler(this.UpdateCondition);
            this.cbExpires.CheckedChanged += new System.EventHandler(this.UpdateCondition);
            // 
            // cbActive
            // 
            this.cbActive.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.cbActive.Location = new System.Drawing.Point(64, 28);
            this.cbActive.Name = "cbActive";
            this.cbActive.Size = new System.Drawing.Size(172, 16);
            this.cbActive.TabIndex = 2;
            this.cbActive.Text = "Event is active";
            this.toolTip1.SetToolTip(this.cbActive, "Uncheck to disable this event");
            this.cbActive.CheckStateChanged += new System.EventHandler(this.UpdateCondition);
            this.cbActive.CheckedChanged += new System.EventHandler(this.UpdateCondition);
            // 
            // txName
            // 
            this.txName.Location = new System.Drawing.Point(64, 4);
            this.txName.Name = "txName";
            this.txName.Size = new System.Drawing.Size(372, 21);
            this.txName.TabIndex = 1;
            this.txName.Text = "";
            this.toolTip1.SetToolTip(this.txName, "The name of the selected event");
            this.txName.TextChanged += new System.EventHandler(this.UpdateCondition);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(8, 8);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(46, 17);
            this.label2.TabIndex = 0;
            this.label2.Text = "Event: ";
            // 
            // btClose
            // 
            this.btClose.Dock = System.Windows.Forms.DockStyle.Right;
            this.btClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.btClose.Location = new System.Drawing.Point(405, 5);
            this.btClose.Name = "btClose";
            this.btClose.Size = new System.Drawing.Size(72, 22);
            this.btClose.TabIndex = 5;
            this.btClose.Text = "Close";
            this.btClose.Click += new System.EventHandler(this.btClose_Click);
            // 
            // OD
            // 
            this.OD.Filter = "All audio files|*.wav; *.mp3; *.wma";
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.btClose);
            this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel3.DockPadding.All = 5;
            this.panel3.Location = new System.Drawing.Point(0, 318);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(482, 32);
            this.panel3.TabIndex = 6;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.cbEvent);
            this.panel4.Controls.Add(this.panel5);
            this.panel4.Controls.Add(this.btNew);
            this.panel4.Controls.Add(this.btDelete);
            this.panel4.Controls.Add(this.label1);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel4.DockPadding.All = 5;
            this.panel4.Location = new System.Drawing.Point(0, 0);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(482, 32);
            this.panel4.TabIndex = 7;
            // 
            // panel5
            // 
            this.panel5.Dock = System.Windows.Forms.DockStyle.Right;
            this.panel5.Location = new System.Drawing.Point(309, 5);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(12, 22);
            this.panel5.TabIndex = 4;
            // 
            // AlertConfig
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
            this.ClientSize = new System.Drawing.Size(482, 350);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.panel3);
            this.Controls.Add(this.panel4);
            this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MaximumSize = new System.Drawing.Size(490, 540);
            this.MinimumSize = new System.Drawing.Size(490, 100);
            this.Name = "AlertConfig";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Alerts";
            this.panel1.ResumeLayout(false);
            this.panel2.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.udValue)).EndInit();
            this.panel3.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.ResumeLayout(false);

        }
		#endregion

        /// <summary>
        /// Setting txFile and cbAudio raises UpdateCondition only when they actually change. The
        /// explicit call stores the choice even when the same file is picked again.
        /// </summary>
        private void btOpen_Click(object sender, System.EventArgs e)
        {
            OD.FileName = txFile.Text;
            OD.Filter = "All audio files|*.wav; *.mp3; *.wma";
            if (OD.ShowDialog(this) == DialogResult.OK)
            {
                txFile.Text = OD.FileName;
                cbAudio.Checked = true;
                UpdateCondition(null, null);
            }
        }

        /// <summary>
        /// Loads the chosen Alert into the controls. borderLimit is kept in base units and
        /// converted for display: volumes in bytes, time in seconds, the volume limit as a
        /// fraction, rates in bytes per second. If loading throws for any reason, the alert is
        /// removed from both lists.
        /// </summary>
        private void cbEvent_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            bool error = false;
            if (cbEvent.SelectedIndex >= 0)
            {
                try
                {
                    btDelete.Enabled = true;
                    panel2.Enabled = true;
                    selected = (Alert)alerts[cbEvent.SelectedIndex];
                    noUpdate = true;			//Disable updating settings while changing the interface
                    txName.Text = selected.name;
                    cbActive.Checked = selected.active;
                    // Maps each stored type string to a trigger index and a Bigger/Smaller index.
                    // Changing cbTrigger raises UpdateCondition, whose CheckLooks sets
                    // udValue.Maximum before the value is assigned. A value above that maximum or
                    // below zero throws and is handled by the catch.
                    switch (selected.alertType)
                    {
                        case "UploadBigger":
                            cbTrigger.SelectedIndex = 1;
                            cbWhen.SelectedIndex = 0;
                            lbSize.Text = "MB";
                            // 52428800 bytes / 1024 / 1024 gives 50 shown as MB.
                            udValue.Value = (decimal)(selected.borderLimit / 1024.0 / 1024.0);
                            break;
                        case "UploadSmaller":
                            cbTrigger.SelectedIndex = 1;
                            cbWhen.SelectedIndex = 1;
                            lbSize.Text = "MB";
                            udValue.Value = (decimal)(selected.borderLimit / 1024.0 / 1024.0);
                            break;
                        case "DownloadBigger":
                            cbTrigger.SelectedIndex = 2;
                            cbWhen.SelectedIndex = 0;
                            lbSize.Text = "MB";
                            udValue.Value = (decimal)(selected.borderLimit / 1024.0 / 1024.0);
                            break;
                        case "DownloadSmaller":
                            cbTrigger.SelectedIndex = 2;
                            cbWhen.SelectedIndex = 1;
                            lbSize.Text = "MB";
                            udValue.Value = (decimal)(selected.borderLimit / 1024.0 / 1024.0);
                            break;
                        case "TotalBigger":
                            cbTrigger.SelectedIndex = 3;
                            cbWhen.SelectedIndex = 0;
                            lbSize.Text = "MB";
                            udValue.Value = (decimal)(selected.borderLimit / 1024.0 / 1024.0);
                            break;
                        case "TotalSmaller":
                            cbTrigger.SelectedIndex = 3;
                            cbWhen.SelectedIndex = 1;
                            lbSize.Text = "MB";
                            udValue.Value = (decimal)(selected.borderLimit / 1024.0 / 1024.0);
                            break;
                        case "TimeBigger":
                            cbTrigger.SelectedIndex = 4;
                            cbWhen.SelectedIndex = 0;
                            lbSize.Text = "minutes";
                            // 5400 seconds / 60 gives 90 minutes.
                            udValue.Value = (decimal)(selected.borderLimit / 60.0);
                            break;
                        case "LimitBiggerP":
                            cbTrigger.SelectedIndex = 0;
                            cbWhen.SelectedIndex = 0;
                            lbSize.Text = "%";
                            // A stored fraction of 0.8 is shown as 80 %.
                            udValue.Value = (decimal)(selected.borderLimit * 100.0);
                            break;
                        case "RateUpLarger":
                            cbTrigger.SelectedIndex = 5;
                            cbWhen.SelectedIndex = 0;
                            lbSize.Text = "KB";
                            // Integer division rounds down: 5120 gives 5 and 1536 gives 1.
                            udValue.Value = (decimal)((int)selected.borderLimit / 1024);
                            break;
                        case "RateDownLarger":
                            cbTrigger.SelectedIndex = 6;
                            cbWhen.SelectedIndex = 0;
                            lbSize.Text = "KB";
                            udValue.Value = (decimal)((int)selected.borderLimit / 1024);
                            break;
                        case "RateDownSmaller":
                            cbTrigger.SelectedIndex = 6;
                            cbWhen.SelectedIndex = 1;
                            lbSize.Text = "KB";
                            udValue.Value = (decimal)((int)selected.borderLimit / 1024);
                            break;
                        case "RateUpSmaller":
                            cbTrigger.SelectedIndex = 5;
                            cbWhen.SelectedIndex = 1;
                            lbSize.Text = "KB";
                            udValue.Value = (decimal)((int)selected.borderLimit / 1024);
                            break;
                        // Any type string not listed above is shown as a volume percentage, just
                        // like LimitBiggerP.
                        default:
                            cbTrigger.SelectedIndex = 0;
                            cbWhen.SelectedIndex = 0;
                            lbSize.Text = "%";
                            udValue.Value = (decimal)(selected.borderLimit * 100.0);
                            break;
                    }
                    // A missing or empty audio path is replaced by Alert.wav in the startup
                    // folder. This writes straight into the Alert, even though noUpdate is set.
                    if (selected.audioFile == "" || !File.Exists(selected.audioFile))
                    {
                        selected.audioFile = Application.StartupPath + @"\Alert.wav";
                    }
                    txFile.Text = selected.audioFile;
                    // An endTime of 0 never expires; any other tick count outside the
                    // DateTimePicker's MinDate..MaxDate range throws here and sends the alert to
                    // the catch block.
                    cbExpires.Checked = selected.endTime != 0;
                    if (selected.endTime != 0) dtExpires.Value = new DateTime(selected.endTime);
                    txMessage.Text = selected.messageComments;
                    cbAudio.Checked = selected.playAudio;
                    cbMessage.Checked = selected.showMessage;
                    cbWeekly.Checked = selected.weekly;
                    cbMonthly.Checked = selected.monthly;
                    cbDaily.Checked = selected.daily;
                    txtExe.Text = selected.startAppName;
                    cbStart.Checked = selected.startApp;
                    cbCloseApp.Checked = selected.closeApp;
                    txAppName.Text = selected.appName;
                    cbPopup.Checked = selected.isPopup;
                    cbHide.Checked = selected.hidePopup;
                    noUpdate = false;
                }
                catch
                {
                    noUpdate = false;
                    error = true;
                    // alerts is trimmed first, while SelectedIndex still points at the bad entry,
                    // because removing the combo item changes SelectedIndex.
                    alerts.RemoveAt(cbEvent.SelectedIndex);
                    cbEvent.Items.RemoveAt(cbEvent.SelectedIndex);
                    if (cbEvent.Items.Count > 0)
                    {
                        // This raises the handler again, so the next entry is loaded, and removed
                        // as well if it is also invalid.
                        cbEvent.SelectedIndex = 0;
                    }
                }

                if (error)
                {
                    MessageBox.Show("Some or the selected alerts had an invalid configuration and could not be loaded.", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            else
            {
                // Index -1, for example after the selected item is removed, disables editing and
                // Delete.
                panel2.Enabled = false;
                btDelete.Enabled = false;
            }
        }

        private void btDelete_Click(object sender, System.EventArgs e)
        {
            // Delete is only enabled while an entry is selected, so the index is valid. alerts is
            // trimmed before the combo item, as in the load error path.
            alerts.RemoveAt(cbEvent.SelectedIndex);
            cbEvent.Items.RemoveAt(cbEvent.SelectedIndex);
            if (cbEvent.Items.Count > 0)
            {
                cbEvent.SelectedIndex = 0;
            }
            else
            {
                selected = new Alert();
                panel2.Enabled = false;
            }
        }

        /// <summary>
        /// Names come from the current count, so with two alerts the new one is "Alert 3".
        /// Selecting the new last index loads it through cbEvent_SelectedIndexChanged.
        /// </summary>
        private void btNew_Click(object sender, System.EventArgs e)
        {
            selected = new Alert();
            selected.name = "Alert " + (cbEvent.Items.Count + 1);
            selected.monthly = true;
            alerts.Add(selected);
            cbEvent.Items.Add(selected.name);
            cbEvent.SelectedIndex = cbEvent.Items.Count - 1;
        }

        /// <summary>
        /// Shared change handler for nearly every control, also called directly after the file
        /// pickers. Each branch is the reverse of the load conversion: 50 MB is stored as
        /// 50*1024*1024 = 52428800 bytes, 80 % as 0.8, 90 minutes as 5400 seconds and 5 KB/s as
        /// 5120 bytes per second.
        /// </summary>
        private void UpdateCondition(object sender, System.EventArgs e)
        {
            CheckLooks();
            if (!noUpdate)
            {
                // The volume percentage only has a Bigger form. cbWhen is forced to Bigger under
                // noUpdate, so the nested SelectedIndexChanged writes nothing.
                if (cbTrigger.SelectedIndex == 0)
                {
                    noUpdate = true;
                    cbWhen.SelectedIndex = 0;
                    noUpdate = false;
                    selected.alertType = "LimitBiggerP";
                    selected.borderLimit = (double)udValue.Value / 100.0;
                }
                else if (cbTrigger.SelectedIndex == 1)
                {
                    if (cbWhen.SelectedIndex == 0)
                    {
                        selected.alertType = "UploadBigger";
                        // The (long) cast drops any fraction before scaling.
                        selected.borderLimit = (long)udValue.Value * 1024 * 1024;
                    }
                    else
                    {
                        selected.alertType = "UploadSmaller";
                        selected.borderLimit = (long)udValue.Value * 1024 * 1024;
                    }
                }
                else if (cbTrigger.SelectedIndex == 2)
                {
                    if (cbWhen.SelectedIndex == 0)
                    {
                        selected.alertType = "DownloadBigger";
                        selected.borderLimit = (long)udValue.Value * 1024 * 1024;
                    }
                    else
                    {
                        selected.alertType = "DownloadSmaller";
                        selected.borderLimit = (long)udValue.Value * 1024 * 1024;
                    }
                }
                else if (cbTrigger.SelectedIndex == 3)
                {
                    if (cbWhen.SelectedIndex == 0)
                    {
                        selected.alertType = "TotalBigger";
                        selected.borderLimit = (long)udValue.Value * 1024 * 1024;
                    }
                    else
                    {
                        selected.alertType = "TotalSmaller";
                        selected.borderLimit = (long)udValue.Value * 1024 * 1024;
                    }
                }
                else if (cbTrigger.SelectedIndex == 4)
                {
                    // Time likewise only has a Bigger form.
                    lbSize.Text = "minutes";
                    noUpdate = true;
                    cbWhen.SelectedIndex = 0;
                    noUpdate = false;
                    selected.alertType = "TimeBigger";
                    selected.borderLimit = (double)udValue.Value * 60.0;
                }
                else if (cbTrigger.SelectedIndex == 5)
                {
                    if (cbWhen.SelectedIndex == 0)
                    {
                        selected.alertType = "RateUpLarger";
                    }
                    else
                    {
                        selected.alertType = "RateUpSmaller";
                    }
                    lbSize.Text = "KB/s";
                    selected.borderLimit = (double)udValue.Value * 1024.0;
                }
                else if (cbTrigger.SelectedIndex == 6)
                {
                    if (cbWhen.SelectedIndex == 0)
                    {
                        selected.alertType = "RateDownLarger";
                    }
                    else
                    {
                        selected.alertType = "RateDownSmaller";
                    }
                    lbSize.Text = "KB/s";
                    selected.borderLimit = (double)udValue.Value * 1024.0;
                }
                selected.active = cbActive.Checked;
                selected.audioFile = txFile.Text;
                // An endTime of 0 means no expiry, which the load code reads the same way.
                selected.endTime = cbExpires.Checked ? dtExpires.Value.Ticks : 0;
                selected.messageComments = txMessage.Text;
                selected.playAudio = cbAudio.Checked;
                selected.showMessage = cbMessage.Checked;
                // Every edit clears wasDisplayed on the alert.
                selected.wasDisplayed = false;
                selected.startApp = cbStart.Checked;
                selected.startAppName = txtExe.Text;
                selected.isPopup = cbPopup.Checked;
                selected.hidePopup = cbHide.Checked;
                selected.closeApp = cbCloseApp.Checked;
                selected.appName = txAppName.Text;
                selected.monthly = cbMonthly.Checked;
                selected.weekly = cbWeekly.Checked;
                selected.daily = cbDaily.Checked;
                // A rename replaces the combo item at the same index. Removing the selected item
                // sets SelectedIndex to -1, which disables the panel. Selecting the index again
                // re-enables the panel and reloads the same alert under noUpdate.
                if (selected.name != txName.Text)
                {
                    selected.name = txName.Text;
                    int index = cbEvent.SelectedIndex;
                    cbEvent.Items.RemoveAt(index);
                    cbEvent.Items.Insert(index, txName.Text);
                    cbEvent.SelectedIndex = index;
                }
            }
        }

        /// <summary>
        /// The dialog closes first, then the settings are written to config.xml in the startup
        /// folder.
        /// </summary>
        private void btClose_Click(object sender, System.EventArgs e)
        {
            Close();
            sets.Save(Application.StartupPath + @"\config.xml");
        }

        /// <summary>
        /// Resets the layout to the defaults (maximum 1,000,000,000, MB, all period buttons
        /// enabled) and then narrows it for the trigger. The percentage trigger limits the value to
        /// 100 and disables Weekly. The two rate triggers disable every period button. Lowering
        /// Maximum below the current value makes the control clamp the value down, which raises
        /// ValueChanged.
        /// </summary>
        void CheckLooks()
        {
            udValue.Maximum = 1000000000;
            lbSize.Text = "MB";
            cbDaily.Enabled = true;
            cbMonthly.Enabled = true;
            cbWeekly.Enabled = true;
            if (cbTrigger.SelectedIndex == 0)
            {
                udValue.Maximum = 100;
                lbSize.Text = "%";
                cbDaily.Enabled = true;
                cbMonthly.Enabled = true;
                cbWeekly.Enabled = false;
            }
            else if (cbTrigger.SelectedIndex >= 5 && cbTrigger.SelectedIndex <= 6)
            {
                lbSize.Text = "KB/s";
                cbDaily.Enabled = false;
                cbMonthly.Enabled = false;
                cbWeekly.Enabled = false;
            }
            else if (cbTrigger.SelectedIndex == 4)
            {
                lbSize.Text = "minutes";
            }
        }

        private void cbPopup_CheckedChanged(object sender, System.EventArgs e)
        {
            // Hide only applies to popups, so it can be changed only while Popup is checked.
            cbHide.Enabled = cbPopup.Checked;
            UpdateCondition(null, null);
        }

        private void cbHide_CheckedChanged(object sender, System.EventArgs e)
        {
            UpdateCondition(null, null);
        }

        /// <summary>
        /// Reading Value, and then up and down, make the control parse text that was typed but not
        /// committed, so ValueChanged reaches UpdateCondition before focus moves on. At Maximum up
        /// is clamped, so there is no stepping.
        /// </summary>
        private void udValue_Leave(object sender, System.EventArgs e)
        {
            // At Maximum the up step is clamped. The down step alone would then lower the value,
            // so both steps are skipped.
            if (udValue.Value < udValue.Maximum)
            {
                udValue.UpButton();
                udValue.DownButton();
            }
        }

        /// <summary>
        /// Chooses the program to start. As with the audio picker, the direct UpdateCondition call
        /// stores the choice even if nothing changed.
        /// </summary>
        private void button1_Click(object sender, System.EventArgs e)
        {
            OD.FileName = txtExe.Text;
            OD.Filter = "Programs (*.exe)|*.exe";
            if (OD.ShowDialog(this) == DialogResult.OK)
            {
                txtExe.Text = OD.FileName;
                cbStart.Checked = true;
                UpdateCondition(null, null);
            }
        }

        private void txAppName_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Picking a running process ticks Close application. That raises UpdateCondition,
            // which stores the choice.
            cbCloseApp.Checked = true;
        }
    }
}
