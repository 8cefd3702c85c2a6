/*
 * Shows network traffic statistics held by a History and a Statistics object in a tabbed window.
 * Tabs cover today, daily, weekly and monthly tables, port usage with a pie chart, and a per-day
 * volume chart measured against an allowance. updateCharts rebuilds every table, the three pie
 * charts and four index-aligned per-day lists. DrawChart turns those lists into an off-screen
 * bitmap that the Paint handler copies to the picture box and that the Save button writes out.
 * Export writes the grids' DataTables, volume figures and port list as RTF or CSV. The four "Show
 * all statistics" checkboxes share one flag, and every control change triggers a full rebuild.
 */
namespace SQL_Remote_Report
{
	using System;
	using System.Drawing;
	using System.Collections;
	using System.ComponentModel;
	using System.Data;
	using System.Windows.Forms;
    using System.IO;
    using System.Drawing.PieChart;
    using NET_Traffic_Meter;

	/// <summary>
	/// Receives its data objects through the constructor and keeps no data of its own beyond the
	/// chart lists and bitmap built from them.
	/// </summary>
	public class Reports : System.Windows.Forms.Form
	{
		#region objects
		/// <summary>
		/// Shared by all four "Show all statistics" checkboxes. When true, the Daily grid uses
		/// every stored day instead of the current month, and the Weekly grid shows weeks that did
		/// not start in the current month.
		/// </summary>
		private bool cbShowAll = false;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Button btClose;
		private System.Windows.Forms.Panel panel2;
		private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.Button button3;
        /// <summary>
        /// Not referenced by any method in this class.
        /// </summary>
        private System.Windows.Forms.OpenFileDialog OD;
        /// <summary>
        /// Shared by the statistics Save button and the Export button. Each handler resets Filter
        /// before showing it, so neither sees the other's file types.
        /// </summary>
        private System.Windows.Forms.SaveFileDialog SD;
        /// <summary>
        /// Source of every per-day record read by updateCharts. It is also the object that the Save
        /// button writes out and that button4_Click clears.
        /// </summary>
        private History hist;
        /// <summary>
        /// Supplies the limit settings (limitType, limitSize, volumeDayStart) and the maximum
        /// rates. It also stores showAllStats, which the checkbox handler writes back.
        /// </summary>
        private Statistics stat;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TabPage tabPage3;
        private System.Windows.Forms.TabPage tabPage4;
        private System.Windows.Forms.TabPage tabPage5;
        private System.Windows.Forms.PictureBox pbChart;
        /// <summary>
        /// Its DataSource, like that of the other three grids, is a DataTable built in
        /// updateCharts. toCSV, toRTF and the chart buttons read that table back by casting
        /// DataSource.
        /// </summary>
        private System.Windows.Forms.DataGrid ugDaily;
        private System.Windows.Forms.DataGrid ugWeekly;
        private System.Windows.Forms.DataGrid ugMonthly;
        private System.Windows.Forms.DataGrid ugToday;
        private System.Windows.Forms.ToolTip toolTip1;
        /// <summary>
        /// These are parallel per-day lists for the volume chart. volumeUsed holds the used fraction
        /// capped at 1, dayNumbers the day number as text, monthLabels the long date on the first of
        /// a month or a blank, and volumeAllowed the allowance fraction. updateCharts fills all four
        /// together and DrawChart reads them by one index.
        /// </summary>
        private System.Collections.ArrayList volumeUsed = new ArrayList();
        private System.Collections.ArrayList dayNumbers = new ArrayList();
        private System.Collections.ArrayList monthLabels = new ArrayList();
        private System.Collections.ArrayList volumeAllowed = new ArrayList();
        /// <summary>
        /// Passed in as bytesOverBits. When true, roundNum prints byte units; when false, it prints
        /// bits through roundBits.
        /// </summary>
        private bool BoBits;
        private System.Windows.Forms.Timer timer1;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Button button5;
        private System.Windows.Forms.Button button6;
        private System.Windows.Forms.Button button7;
        private System.Windows.Forms.Button button8;
        private System.Windows.Forms.TabPage tabPage6;
        private System.Windows.Forms.CheckBox checkBox1;
        private System.Windows.Forms.CheckBox checkBox2;
        private System.Windows.Forms.CheckBox checkBox3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ColumnHeader columnHeader3;
        private System.Windows.Forms.DateTimePicker dtStart;
        private System.Windows.Forms.DateTimePicker dtEnd;
        private System.Windows.Forms.ListView lvPorts;
        /// <summary>
        /// pcUpDown shows today's upload/download split, pcMonth per-month totals and pcPorts the
        /// share of each port. All three are filled in updateCharts.
        /// </summary>
        private System.Drawing.PieChart.PieChartControl pcUpDown;
        private System.Drawing.PieChart.PieChartControl pcMonth;
        private System.Drawing.PieChart.PieChartControl pcPorts;
        /// <summary>
        /// The checkbox on the Today tab. It is separate from the bool cbShowAll above, which holds
        /// the shared state for all four checkboxes.
        /// </summary>
        private System.Windows.Forms.CheckBox cbShowAllo;
        private System.Windows.Forms.Label lblVolume;
        private System.Windows.Forms.Panel panel7;
        private System.Windows.Forms.Panel panel8;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.Panel panel9;
        private System.Windows.Forms.Panel panel10;
        private System.Windows.Forms.Panel panel11;
        private System.Windows.Forms.Panel panel12;
        private System.Windows.Forms.Panel panel13;
        private System.Windows.Forms.Panel panel14;
        private System.Windows.Forms.ImageList imageList1;
        /// <summary>
        /// Index 0 charts total traffic, 1 download only and 2 upload only. updateCharts reads
        /// SelectedIndex when it fills volumeUsed.
        /// </summary>
        private System.Windows.Forms.ComboBox cbVolDisplay;
        /// <summary>
        /// Off-screen image of the volume chart. DrawChart recreates it on each call;
        /// pbChart_Paint, the explicit redraw handlers and button8_Click read it.
        /// </summary>
        private Bitmap buf;

        /// <summary>
        /// Re-entrancy guard for cbShowAll_CheckedChanged. It is false only while that handler sets
        /// the other checkboxes, so their change events do nothing.
        /// </summary>
        private bool updateCheckboxes = true;
		#endregion

		#region Reports(...)
		/// <summary>
		/// portSaving enables the port date range pickers and portEnabled the Port usage tab.
		/// bytesOverBits chooses byte or bit units for every size shown.
		/// </summary>
		public Reports(History his, Statistics sta, bool bytesOverBits, bool portEnabled, bool portSaving)
		{

			// Must run before anything below, since every control touched later is created here.
			InitializeComponent();
            //Ports cannot be saved when they're disabled
            dtStart.Enabled = portSaving;
            dtEnd.Enabled = portSaving;

            // The designer adds tabPage6 second. Clearing and re-adding puts the tabs in the order
            // Today, Daily, Weekly, Monthly, Volume, Port usage.
            tabControl1.Controls.Clear();
            tabControl1.Controls.Add(tabPage1);
            tabControl1.Controls.Add(tabPage2);
            tabControl1.Controls.Add(tabPage3);
            tabControl1.Controls.Add(tabPage4);
            tabControl1.Controls.Add(tabPage5);
            tabControl1.Controls.Add(tabPage6);

			// BoBits, hist and stat must be set before cbShowAllo.Checked changes. That change
			// raises cbShowAll_CheckedChanged, which writes stat.showAllStats and calls
			// updateCharts.
			this.BoBits = bytesOverBits;
            this.hist = his;
            this.stat = sta;
            this.cbShowAllo.Checked = stat.showAllStats;

            // Runs while cbVolDisplay.SelectedIndex is still -1, so none of the three volume
            // branches assigns val and the volume lists are built from zero. Setting the index to
            // 0 two lines later raises cbVolDisplay_SelectedIndexChanged, which rebuilds with
            // total traffic and redraws.
            updateCharts();
            tabPage6.Enabled = portEnabled;
            cbVolDisplay.SelectedIndex = 0;
        }
		#endregion

        //
        //This code returns the description of a port from its number
        //
		#region getPortDescription(int)
        private String getPortDescription(int port)
        {
            // Maps a port number to a fixed text. Ports with the same service share the same text,
            // for example 20 and 21, or 6112 to 6119.
            switch (port)
            {

            //Service Port Numbers

                //The range for assigned ports managed by IANA is 0-1023.
                case 5: return ("Remote Job Entry");
                case 7: return ("Echo");
                case 11: return ("Active Users");
                case 13: return ("Daytime");
                case 18: return ("Message Send Protocol");
                case 20: return ("File Transfer (FTP)");
                case 21: return ("File Transfer (FTP)");
                case 22: return ("Secure Shell (SSH)");
                case 23: return ("Telnet (TEL)");
                case 25: return ("Simple Mail Transfer (SMTP)");
                case 29: return ("MSG ICP");
                case 31: return ("MSG Authentication");
                case 33: return ("Display Support Protocol");
                case 35: return ("Printer Server");
                case 37: return ("Time");
                case 38: return ("Route Access Protocol");
                case 39: return ("Resource Location Protocol");
                case 42: return ("Host Name Server");
                case 43: return ("Who Is");
                case 45: return ("Message Processing Module [recv]");
                case 49: return ("Login Host Protocol");
                case 50: return ("Remote Mail Checking Protocol");
                case 53: return ("Domain Name Server");

                //The range for assigned ports managed by IANA is 0-1023.
                case 59: return ("DCC Server");
                case 66: return ("Oracle SQL*NET");
                case 67: return ("Bootstrap Protocol");
                case 68: return ("Bootstrap Protocol");
                case 70: return ("Gopher");
                case 71: return ("Remote Job Service");
                case 72: return ("Remote Job Service");
                case 73: return ("Remote Job Service");
                case 74: return ("Remote Job Service");
                case 79: return ("Finger");
                case 80: return ("World Wide Web HTTP");
                case 81: return ("HOSTS2 Name Server");
                case 92: return ("Network Printing Protocol");
                case 93: return ("Device Control Protocol");
                case 109: return ("Post Office Protocol (POP2)");
                case 110: return ("Post Office Protocol (POP3)");

                //The range for assigned ports managed by IANA is 0-1023.
                case 115: return ("Simple File Transfer Protocol");
                case 118: return ("SQL Services");
                case 119: return ("Network News Transfer Protocol");
                case 123: return ("Network Time Protocol");
                case 137: return ("NETBIOS");
                case 138: return ("NETBIOS");
                case 139: return ("NETBIOS");
                case 152: return ("Background File Transfer Program");
                case 156: return ("SQL Service");
                case 161: return ("SNMP");

                //The range for assigned ports managed by IANA is 0-1023.
                case 168: return ("RSVD");
                case 169: return ("SEND");
                case 170: return ("Network PostScript");
                case 175: return ("VMNET");
                case 194: return ("Internet Relay Chat Protocol (IRC)");
                case 197: return ("Directory Location Service");
                case 198: return ("Directory Location Service");
                case 213: return ("IPX");
                case 413: return ("SMSP");
                case 420: return ("SMPTE");

                //The range for assigned ports managed by IANA is 0-1023.
                case 433: return ("NNSP");
                case 443: return ("Secure World Wide Web HTTP");
                case 444: return ("Simple Network Paging Protocol");
                case 515: return ("LPD / printer");
                case 525: return ("Timeserver ");
                case 526: return ("Newdate ");
                case 527: return ("RPC");
                case 531: return ("Chat");
                case 532: return ("NetNews");
                case 554: return ("RTSP");

                //The range for assigned ports managed by IANA is 0-1023.
                case 563: return ("NNTP Secure News (SSL)");
                case 631: return ("Internet Printing Protocol");

                //Ports 1024 and up

                case 1067: return ("Installation Bootstrap");
                case 1080: return ("SOCKS");
                case 1155: return ("Network File Access");
                case 1214: return ("Kazaa");
                case 1433: return ("Microsoft-SQL");
                case 1434: return ("Microsoft-SQL");
                case 1503: return ("MSN NetMeeting");
                case 1723: return ("PPTP (VPN)");
                case 1863: return ("MSN Messenger");
                case 1900: return ("MSN Messenger / SSDP");
                case 3389: return (" Windows Remote Desktop Protocol (RDP)");
                case 4000: return ("Blizzard / Battle.net");
                case 5000: return ("Yahoo Messenger - Voice Chat");
                case 5001: return ("Yahoo Messenger - Voice Chat");
                case 5050: return ("Yahoo Messenger");
                case 5100: return ("Yahoo Messenger - Webcams");
                case 5190: return ("AOL Instant Messenger");
                case 5353: return ("Multicast DNS");
                case 5631: return ("pcAnywhere");
                case 6073: return ("Direct Play Server (DirectX)");
                case 6112: return ("Blizzard / Battle.net");
                case 6113: return ("Blizzard / Battle.net");
                case 6114: return ("Blizzard / Battle.net");
                case 6115: return ("Blizzard / Battle.net");
                case 6116: return ("Blizzard / Battle.net");
                case 6117: return ("Blizzard / Battle.net");
                case 6118: return ("Blizzard / Battle.net");
                case 6119: return ("Blizzard / Battle.net");
                case 6364: return ("GNUtella");
                case 6365: return ("GNUtella");
                case 6665: return ("Internet Relay Chat (IRC)");
                case 6667: return ("Internet Relay Chat (IRC)");
                case 6969: return ("BitTorrent");
                case 7000: return ("Internet Relay Chat (IRC)");
                case 7070: return ("Real Audio & Video");
                case 8080: return ("World Wide Web HTTP");
                case 8081: return ("Secure World Wide Web HTTP");

                //Registered Ports Commonly Used
                case 47624: return ("Direct Play Server (DirectX)");
                // Ports without an explicit case are tested against three ranges in this order,
                // then get a generic label. For example, 6885 gives "BitTorrent", 5900 gives
                // "VNC", 2350 gives the DirectX text and 9999 gives "PASV PORT 9999".
                default: 
                    if(port >= 6881 && port <= 6889)
                    {
                        return ("BitTorrent");
                    }
                    if (port >= 5800 && port <= 5999)
                    {
                        return ("VNC");
                    }
                    if (port >= 2300 && port <= 2400)
                    {
                        return ("Direct Play Server (DirectX)");
                    }
                    return ("PASV PORT " + port);
            }
        }
		#endregion

        //
        //This is the core of the Statistics tab
        //It's a *very* big function that updates the charts in the statistics tabs
        //
		#region updateCharts()
        private void updateCharts(){
            // The port list is emptied first because this method is rerun on every refresh and
            // would otherwise append duplicate rows. After the ports section, the method rebuilds
            // Today, Daily, Weekly, Monthly and the volume lists in turn.
            lvPorts.Items.Clear();

            // Parallel lists for the port pie chart: slice label, slice value and slice
            // displacement, one entry per slice.
            System.Collections.ArrayList ports = new ArrayList();
            System.Collections.ArrayList portCounts = new ArrayList();
            System.Collections.ArrayList portExplode = new ArrayList();

            DayHistory historyAll = new DayHistory();

            // Walks every calendar day from dtStart to dtEnd inclusive, comparing dates only so
            // the pickers' times do not matter. A day whose lookup or merge throws is skipped by
            // the empty catch.
            DateTime startD = dtStart.Value;
            while(startD.Date <= dtEnd.Value.Date){
                try
                {
                    historyAll.AddHistory(hist.historyGet(startD.Date));
                }
                catch { }
                startD = startD.AddDays(1);
            }

            // Index into historyAll.counts. It advances only for positive port numbers, so the
            // count used for a port is the one at that port's position among the positive ports.
            int percentGroup = 0;

            // Total used as the denominator for every port's share.
            long portCount = historyAll.getPortCounts();
            decimal groupedPercentages = 0;

            foreach (int port in historyAll.ports)
            {
                if (port > 0)
                {
                    // Integer arithmetic truncates. For example, a count of 37 out of 120 gives
                    // 3700 / 120 = 30. Ports under 1% come out as 0 and are left out of both the
                    // list and the chart.
                    long percentage = ((long)historyAll.counts[percentGroup] * 100) / portCount;
                    if (percentage > 0)
                    {
                        String prc = "" + percentage + "%";
                        // Pads a one-digit share, so "5%" becomes "05%". lvPorts sorts its text
                        // descending, and the padding keeps shares from 1 to 99 in numeric order.
                        if (prc.Length <= 2)
                        {
                            prc = "0" + prc;
                        }
                        String[] itm = new String[3] { prc, port.ToString(), this.getPortDescription(port)};
                        lvPorts.Items.Add(new ListViewItem(itm));

                        // Only ports with at least 10% get their own slice. Everything else is
                        // counted in the "Others" slice below.
                        if (percentage >= 10)
                        {
                            ports.Add(getPortDescription(port));
                            portCounts.Add((decimal)percentage);
                            portExplode.Add(0.1f);
                            groupedPercentages += (decimal)percentage;
                        }
                    }
                    percentGroup++;
                }
            }

            // "Others" is whatever the named slices leave of 100. With slices of 45 and 30 it is
            // 25, which also absorbs the truncation losses and the ports under 1%.
            groupedPercentages = 100 - groupedPercentages;
            if (groupedPercentages > 0)
            {
                ports.Add("Others");
                portCounts.Add(groupedPercentages);
                portExplode.Add(0.1f);
            }

            // Converts the ArrayLists to the typed arrays the pie control takes. The three arrays
            // have the same length because each slice added one entry to each list.
            pcPorts.Values = (decimal[])portCounts.ToArray(typeof(decimal));
            pcPorts.ToolTips = (String[])ports.ToArray(typeof(String));
            pcPorts.SliceRelativeDisplacements = (float[])portExplode.ToArray(typeof(float));
            pcPorts.LeftMargin = 5;
            pcPorts.TopMargin = 5;
            pcPorts.BottomMargin = 5;
            pcPorts.RightMargin = 5;

            pcPorts.ShadowStyle = ShadowStyle.GradualShadow;
            pcPorts.SliceRelativeHeight = 0.1f;
            pcPorts.InitialAngle = -30;
            pcPorts.EdgeLineWidth = 1f;
            pcPorts.EdgeColorType = EdgeColorType.DarkerThanSurface;

            //
            //TODAY
            //
            ugToday.Text = DateTime.Today.ToLongDateString();
            DataTable dt = new DataTable("Today");
            dt.Columns.Add(" ");
            dt.Columns.Add("Upload");
            dt.Columns.Add("Download");
            dt.Columns.Add("Total");

            try
            {
                float[] explode = new float[2] { 0.1f, 0.1f };
                Color[] colorsU = new Color[2] { Color.Green, Color.Red };
                String[] values = new String[2] { "Upload", "Download" };

                // Each share is computed in decimal. For example, 300 up and 700 down give 30 and
                // 70. When today has no traffic, the sum is 0, the division throws, and the catch
                // below leaves pcUpDown as it was.
                decimal[] upDown = new decimal[2] { (decimal)(hist.historyGetToday().upload * 100) / (hist.historyGetToday().download + hist.historyGetToday().upload), (decimal)(hist.historyGetToday().download * 100) / (hist.historyGetToday().download + hist.historyGetToday().upload) };
                // A zero share is raised to 1 so its slice stays visible. For example, 0 and 100
                // become 1 and 100.
                for (int v = 0; v < upDown.Length; v++)
                {
                    if (upDown[v] == 0)
                    {
                        upDown[v] = 1;
                    }
                }
                pcUpDown.Values = upDown;
                pcUpDown.SliceRelativeDisplacements = explode;
                pcUpDown.Colors = colorsU;
                pcUpDown.ToolTips = values;
                pcUpDown.FitChart = true;
                pcUpDown.LeftMargin = 5;
                pcUpDown.TopMargin = 5;
                pcUpDown.BottomMargin = 5;
                pcUpDown.RightMargin = 5;
                pcUpDown.ShadowStyle = ShadowStyle.GradualShadow;
                pcUpDown.EdgeColorType = EdgeColorType.DarkerThanSurface;
                pcUpDown.SliceRelativeHeight = 0.1f;
                pcUpDown.InitialAngle = -30;
                pcUpDown.EdgeLineWidth = 1f;
            }
            catch { }

            String[] itt = new String[4] {"Transferred", roundNum(hist.historyGetToday().upload), roundNum(hist.historyGetToday().download), roundNum(hist.historyGetToday().download + hist.historyGetToday().upload) };
            dt.Rows.Add(itt);
            // The maximum rates come already formatted from Statistics, using the same unit
            // choice.
            itt = new String[4] {"Maximum rate", stat.getMaxUp(BoBits), stat.getMaxDown(BoBits), null};
            dt.Rows.Add(itt);
            // The average row is only added when there is connected time, which avoids dividing by
            // zero. The rate is whole bytes per second: 3,600,000 bytes over 3,600 s is 1,000,
            // which prints as "1 KB/s" in byte units.
            if(hist.historyGetToday().timeConnected != 0)
            {
                itt = new String[4] {"Average rate", roundNum(hist.historyGetToday().upload / hist.historyGetToday().timeConnected) + "/s", roundNum(hist.historyGetToday().download / hist.historyGetToday().timeConnected) + "/s", null};
                dt.Rows.Add(itt);
            }
            // Seconds are turned into ticks and read as a time of day, so 3,725 s shows as 1:02:05
            // in the culture's long time format. Only the time-of-day part is printed.
            DateTime today = new DateTime(hist.historyGetToday().timeConnected * TimeSpan.TicksPerSecond);
            itt = new String[4] {"Connected time", null, null, today.ToLongTimeString()};
            dt.Rows.Add(itt);

            // Totals for the current limit period, used by the Estimated row below.
            LimitStatistics times = hist.limitGetStats(stat);
            if(stat.limitType == "Month"){
                int daysInMonth = System.DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month);
                // In Month mode each estimate is the total scaled from the days passed to the
                // whole month. With 3,000 on day 10 of 30 this is 3,000 * 30 / 10 = 9,000, computed
                // in long arithmetic.
                itt = new String[4] {"Estimated", roundNum(times.totalUp * daysInMonth / DateTime.Now.Day), roundNum(times.totalDown * daysInMonth / DateTime.Now.Day), roundNum(times.total * daysInMonth / DateTime.Now.Day)};
                dt.Rows.Add(itt);
            }else{
                // For any limit type other than Month, the estimate subtracts LimitStatistics'
                // tomorrowMinus values from the period totals, and the total column subtracts both
                // of them.
                itt = new String[4] {"Estimated", roundNum(times.totalUp - times.tomorrowMinusUpload), roundNum(times.totalDown - times.tomorrowMinusDownload), roundNum(times.total - times.tomorrowMinusDownload - times.tomorrowMinusUpload)};
                dt.Rows.Add(itt);
            }
            ugToday.DataSource = dt;

            //
            //DAILY
            //
            DateTime startOfMonth = new DateTime(DateTime.Now.Year, DateTime.Now.Month, 1);
            ugDaily.Text = startOfMonth.ToShortDateString() + " > " + DateTime.Today.ToShortDateString();

            // Running totals shared by the Daily, Weekly and Monthly sections. Each section resets
            // them to 0 after writing its Total row.
            long totu = 0;
            long totd = 0;
            long totud = 0;
            long conne = 0;

            DataTable dtm = new DataTable(ugDaily.Text);
            dtm.Columns.Add(" ");
            dtm.Columns.Add("Upload");
            dtm.Columns.Add("Download");
            dtm.Columns.Add("Total");
            dtm.Columns.Add("Time");

            ArrayList hists = null;
            if(cbShowAll){
                hists = hist.historyGetAll();
            }else{
                hists = hist.historyGetMonth(DateTime.Now);
            }
            foreach(DayHistory day in hists)
            {
                // Days with no connected time get no row and add nothing to the totals.
                if(day.timeConnected > 0)
                {
                    totu += day.upload;
                    totd += day.download;
                    totud += day.upload + day.download;
                    conne += day.timeConnected;
                    String[] itr = new String[5] { day.date.Day + "/" + day.date.Month + "/" + day.date.Year, roundNum(day.upload), roundNum(day.download), roundNum(day.upload + day.download), new DateTime(day.timeConnected * TimeSpan.TicksPerSecond).ToLongTimeString() };
                    dtm.Rows.Add(itr);
                }
            }

            // conne seconds become a DateTime counted from day 1, so Day - 1 gives the whole days
            // and the time string the rest. For example, 90,000 s prints as "1d" followed by
            // 01:00:00.
            String[] dailyTotal = new String[5] { "Total", roundNum(totu), roundNum(totd), roundNum(totud), (new System.DateTime(conne * TimeSpan.TicksPerSecond).Day - 1) + "d " + new DateTime(conne * TimeSpan.TicksPerSecond).ToLongTimeString() };
            dtm.Rows.Add(dailyTotal);
            totu = 0;
            totd = 0;
            totud = 0;
            conne = 0;
            ugDaily.DataSource = dtm;

            //
            //WEEKLY
            //
            //We need to get the first monday of the year first :-/
            DateTime loopStart = new DateTime(DateTime.Now.Year, 1, 1);
            while (loopStart.DayOfWeek != System.DayOfWeek.Monday)
            {
                loopStart = loopStart.AddDays(1);
            }

            ugWeekly.Text = loopStart.ToShortDateString() + " > " + DateTime.Today.ToShortDateString() + " (weekly)";

            // Position within the current week, from 1 to 7. When it reaches 7, the week's row is
            // written, the counter is set to 0 and then incremented back to 1.
            int loopDay = 1;
            DayHistory reg = null;
            int lastDay = 0;
            int lastMonth = 0;
            long totalu = 0;
            long totald = 0;
            long connect = 0;

            DataTable dtt = new DataTable(ugDaily.Text);
            dtt.Columns.Add(" ");
            dtt.Columns.Add("Upload");
            dtt.Columns.Add("Download");
            dtt.Columns.Add("Total");
            dtt.Columns.Add("Time");

            // Runs up to seven days past today, so the week containing today is completed and gets
            // a row. The year test stops at 31 December, and a week cut off there gets no row.
            while (loopStart.DayOfYear - 7 <= DateTime.Now.DayOfYear && loopStart.Year == DateTime.Now.Year)
            {
                // On a week's first day, the per-week totals are reset and the start day and month
                // are kept for the row label.
                if (loopDay == 1)
                {
                    totalu = 0;
                    totald = 0;
                    connect = 0;
                    lastDay = loopStart.Day;
                    lastMonth = loopStart.Month;
                }
                // A day without a record returns null and adds nothing.
                reg = hist.historyGet(loopStart);
                if(reg != null)
                {
                    totalu += reg.upload;
                    totald += reg.download;
                    connect += reg.timeConnected;
                    // The year totals take in every day of every week walked, whether or not the
                    // week's row is shown. The Total row therefore counts weeks that the filter
                    // hides.
                    totu += reg.upload;
                    totd += reg.download;
                    totud += reg.upload + reg.download;
                    conne += reg.timeConnected;
                }
                if (loopDay == 7)
                {

                    if (lastDay != 0)
                    {
                        // Without "show all", only weeks that started in the current month are
                        // listed, and only those with connected time.
                        if (cbShowAll || lastMonth == DateTime.Now.Month)
                        {
                            if (connect > 0)
                            {
                                DateTime weekTime = new DateTime(connect * TimeSpan.TicksPerSecond);
                                // The label is month/day of the week's first day. Hours include
                                // whole days, so 100,000 s gives Day 2, Hour 3 and prints
                                // "27:46:40". Minutes and seconds are not zero-padded.
                                String[] itr = new String[5] { lastMonth + "/" + lastDay, roundNum(totalu), roundNum(totald), roundNum(totalu + totald), (weekTime.Hour + (weekTime.Day - 1) * 24) + ":" + weekTime.Minute + ":" + weekTime.Second};
                                dtt.Rows.Add(itr);
                            }
                        }
                    }
                    loopDay = 0;
                }
                loopDay++;
                loopStart = loopStart.AddDays(1);

            }

            String[] weeklyTotal = new String[5] { "Total", roundNum(totu), roundNum(totd), roundNum(totud), (new System.DateTime(conne * TimeSpan.TicksPerSecond).Day - 1) + "d " + new DateTime(conne * TimeSpan.TicksPerSecond).ToLongTimeString() };
            dtt.Rows.Add(weeklyTotal);
            totu = 0;
            totd = 0;
            totud = 0;
            conne = 0;
            ugWeekly.DataSource = dtt;

            //
            //MONTHLY
            //
            ArrayList monthString = new ArrayList();
            ArrayList monthCount = new ArrayList();
            ArrayList monthExpl = new ArrayList();

            // Months are walked from January of the current year.
            loopStart = new DateTime(DateTime.Now.Year, 1, 1);
            ugMonthly.Text = loopStart.ToShortDateString() + " > " + DateTime.Today.ToShortDateString() + " (monthly)";

            DataTable dty = new DataTable(ugMonthly.Text);
            dty.Columns.Add(" ");
            dty.Columns.Add("Upload");
            dty.Columns.Add("Download");
            dty.Columns.Add("Total");
            dty.Columns.Add("Time");

            // The loop also ends through the break below, before AddMonths would leave the current
            // year.
            while (loopStart.DayOfYear <= DateTime.Now.DayOfYear)
            {
                bool valid = false;
                if(cbShowAll)
                    valid = true;
                else
                    if (loopStart.Year == DateTime.Now.Year)
                        valid = true;

                if(valid){
                    totalu = 0;
                    totald = 0;
                    connect = 0;
                // hists is reused here to hold the days of the month that loopStart falls in.
                hists = hist.historyGetMonth(loopStart);
                foreach(DayHistory day in hists)
                {
                    totalu += day.upload;
                    totald += day.download;
                    connect += day.timeConnected;
                    totu += day.upload;
                    totd += day.download;
                    totud += day.upload + day.download;
                    conne += day.timeConnected;
                    }

                // Only months with connected time get a grid row and a pie slice, which keeps
                // monthString, monthCount and monthExpl aligned.
                if (connect > 0)
                {
                    DateTime weekTime = new DateTime(connect * TimeSpan.TicksPerSecond);
                        String[] itr = new String[5] { loopStart.Year + "/" + loopStart.Month, roundNum(totalu), roundNum(totald), roundNum(totalu + totald), (weekTime.Hour + (weekTime.Day - 1) * 24) + ":" + weekTime.Minute + ":" + weekTime.Second };
                    dty.Rows.Add(itr);
                            

                        monthString.Add(loopStart.Year + "/" + loopStart.Month);
                        // The slice value is the total divided by 1,000,000 in integer division.
                        // For example, 2,500,000 bytes gives 2, and anything under 1,000,000 gives
                        // 0.
                        monthCount.Add((decimal)((totalu + totald) / 1000000));
                        monthExpl.Add(0.1f);
                    }
                }
                // After December, AddMonths(1) changes the year, so the walk stops.
                if (loopStart.AddMonths(1).Year != DateTime.Now.Year)
                    break;
                loopStart = loopStart.AddMonths(1);
                        }
            String[] monthlyTotal = new String[5] { "Total", roundNum(totu), roundNum(totd), roundNum(totud), (new System.DateTime(conne * TimeSpan.TicksPerSecond).Day - 1) + "d " + new DateTime(conne * TimeSpan.TicksPerSecond).ToLongTimeString() };
            dty.Rows.Add(monthlyTotal);
            totu = 0;
            totd = 0;
            totud = 0;
            conne = 0;
            ugMonthly.DataSource = dty;

            // Zero slice values, from months under 1,000,000 bytes, are raised to 1 so they stay
            // visible.
            for (int loopVal = 0; loopVal < monthCount.Count; loopVal++)
            {
                if ((decimal)monthCount[loopVal] == 0)
                {
                    monthCount[loopVal] = (decimal)1;
                }
            }

            // With no month that has data, pcMonth keeps whatever values it had before.
            if (monthCount.Count > 0)
            {
                pcMonth.Values = (decimal[])monthCount.ToArray(typeof(decimal));
                pcMonth.ToolTips = (String[])monthString.ToArray(typeof(String));
                pcMonth.SliceRelativeDisplacements = (float[])monthExpl.ToArray(typeof(float));
                pcMonth.LeftMargin = 5;
                pcMonth.TopMargin = 5;
                pcMonth.BottomMargin = 5;
                pcMonth.RightMargin = 5;
                pcMonth.ShadowStyle = ShadowStyle.GradualShadow;
                pcMonth.SliceRelativeHeight = 0.1f;
                pcMonth.InitialAngle = -30;
                pcMonth.EdgeLineWidth = 1f;
                pcMonth.EdgeColorType = EdgeColorType.DarkerThanSurface;
			}
            //
            //LIMIT
            //
            float cur = 0.0f;
            float cur2 = 0.0f;
            DateTime now = DateTime.Now;
            int days = 0;

            // Week mode looks back seven days and every other mode one month. The charted days
            // start the day after that point, so Week mode yields seven entries: the six days
            // before today and today.
            if(stat.limitType == "Week")
                loopStart = DateTime.Now.AddDays(-7);
            else
                loopStart = DateTime.Now.AddMonths(-1);
            DateTime endTime = loopStart.AddDays(1);
            // All four lists are cleared together so their indexes stay aligned for DrawChart.
            volumeUsed.Clear();
            dayNumbers.Clear();
            monthLabels.Clear();
            volumeAllowed.Clear();

            float x = 0;
            float used = 0;
            long val = 0;
            // The allowance grows by 1/days each day. days is 7 in Week mode, otherwise the length
            // of the charted day's month.
            days = System.DateTime.DaysInMonth(endTime.Year, endTime.Month);
            if(stat.limitType == "Week")
                days = 7;
            // In Month mode, the allowance starts at the share of the period already elapsed since
            // volumeDayStart. For example, start day 5, first charted day 20 and a 30-day month
            // give (20 - 5) / 30 = 0.5. A first charted day of 3 gives (30 - 5 + 3) / 30 ≈ 0.93.
            if (stat.limitType == "Month")
            {
                if (endTime.Day >= stat.volumeDayStart)
                {
                    x = ((float)endTime.Day - (float)stat.volumeDayStart) / days;
                }
                else
                {
                    x = ((float)days - (float)stat.volumeDayStart + (float)endTime.Day) / days;
                }
            }

            // In Month mode, this pre-scan covers the month before the first charted day. Usage
            // restarts at volumeDayStart, so used enters the main loop holding only the current
            // period's share.
            float vc2 = 0;
            DateTime beginChecking = endTime.AddMonths(-1);
            if (stat.limitType == "Month")
            {
                while(endTime.Ticks > beginChecking.Ticks){
                    if (hist.historyGet(beginChecking) != null)
                    {
                        if (cbVolDisplay.SelectedIndex == 0)
                        {
                            val = hist.historyGet(beginChecking).getTotal();
                        }
                        else if (cbVolDisplay.SelectedIndex == 1)
                        {
                            val = hist.historyGet(beginChecking).download;
                        }
                        else if (cbVolDisplay.SelectedIndex == 2)
                        {
                            val = hist.historyGet(beginChecking).upload;
                        }
                        // A day's value as a fraction of the limit. For example, 500 MB of a
                        // 10,000 MB limit gives 0.05.
                        vc2 = (float) ((double) val / stat.limitSize);
                        if(beginChecking.Day == stat.volumeDayStart)
                            used = 0;
                        used += vc2;
                    }
                    beginChecking = beginChecking.AddDays(1);
                }
            }
            // Each day from endTime up to now adds one entry to each of volumeUsed, dayNumbers,
            // monthLabels and volumeAllowed. This keeps the four lists index-aligned for DrawChart.
            while (endTime.Ticks <= now.Ticks)
            {
                // A day without a record adds nothing, but the day still gets an entry carrying
                // the current used value.
                if (hist.historyGet(endTime) != null)
                {
                    if (cbVolDisplay.SelectedIndex == 0)
                    {
                        val = hist.historyGet(endTime).getTotal();
                    }
                    else if (cbVolDisplay.SelectedIndex == 1)
                    {
                        val = hist.historyGet(endTime).download;
                    }
                    else if (cbVolDisplay.SelectedIndex == 2)
                    {
                        val = hist.historyGet(endTime).upload;
                    }
                    vc2 = (float) ((double) val / stat.limitSize);

                    // In Month mode, used usage restarts at 0 on the period's start day, before
                    // that day's traffic is added.
                    if(stat.limitType == "Month" && stat.volumeDayStart == endTime.Day)
                        used = 0;
                    used += vc2;
                }
                // Only the charted value is capped at 1. used itself keeps growing, so cur can
                // exceed 1.
                if (used > 1f)
                    volumeUsed.Add(1f);
                else
                    volumeUsed.Add(used);
                cur = used;
                // Outside Week mode, each day's allowance step follows the length of that day's
                // month.
                if (stat.limitType != "Week")
                    days = System.DateTime.DaysInMonth(endTime.Year, endTime.Month);
                // On the period's start day the allowance restarts, so that day shows 1/days.
                if (stat.limitType == "Month" && endTime.Day == stat.volumeDayStart)
                    x = 0;
                // Each day adds one day's share of the allowance. In a 30-day month that is 1/30,
                // about 0.033. The value is capped at a full allowance of 1.
                x += 1 / (float)days;
                if (x > 1f)
                    x = 1f;
                cur2 = x;
                volumeAllowed.Add(x);
                // The chart draws today's number in white by comparing this text with today's day
                // number. The month label is only filled in on the first of a month.
                dayNumbers.Add("" + endTime.Day);
                if (endTime.Day == 1)
                    monthLabels.Add(endTime.ToLongDateString());
                else
                    monthLabels.Add(" ");
                endTime = endTime.AddDays(1);
            }

            // Remaining volume is the limit minus the limitGetFree fraction of it. For example, a
            // limit of 10,000 MB with 0.25 gives 7,500 MB.
            long limitSize = stat.limitSize - (long)(stat.limitSize * hist.limitGetFree(stat));
            // Today's availability is the allowance fraction minus the used fraction, times the
            // limit. For example, 0.5 minus 0.4 of 10,000 MB gives 1,000 MB. The value is negative
            // when usage is ahead of the allowance.
            lblVolume.Text = "Volume available: " + roundNum(limitSize) + " Volume available today: " + roundNum((long)((cur2 - cur) * stat.limitSize));
        }
		#endregion

		#region Dispose(bool)
		/// <summary>
		/// Standard form disposal. components holds the image list, tooltip and timer created with
		/// this container.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion


        #region Windows Forms Designer generated code
        /// <summary>
        /// Designer layout. Besides placement, it wires all four checkboxes to
        /// cbShowAll_CheckedChanged, both date pickers to cbUpdatePorts, the volume selector,
        /// picture box Paint and timer Tick to their handlers, and sets the timer interval to 15
        /// seconds.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(Reports));
			this.panel1 = new System.Windows.Forms.Panel();
			this.button1 = new System.Windows.Forms.Button();
			this.panel5 = new System.Windows.Forms.Panel();
			this.button3 = new System.Windows.Forms.Button();
			this.btClose = new System.Windows.Forms.Button();
			this.panel2 = new System.Windows.Forms.Panel();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.ugToday = new System.Windows.Forms.DataGrid();
			this.panel8 = new System.Windows.Forms.Panel();
			this.cbShowAllo = new System.Windows.Forms.CheckBox();
			this.panel7 = new System.Windows.Forms.Panel();
			this.pcUpDown = new System.Drawing.PieChart.PieChartControl();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.ugDaily = new System.Windows.Forms.DataGrid();
			this.panel3 = new System.Windows.Forms.Panel();
			this.button7 = new System.Windows.Forms.Button();
			this.checkBox3 = new System.Windows.Forms.CheckBox();
			this.tabPage3 = new System.Windows.Forms.TabPage();
			this.ugWeekly = new System.Windows.Forms.DataGrid();
			this.panel9 = new System.Windows.Forms.Panel();
			this.button5 = new System.Windows.Forms.Button();
			this.checkBox1 = new System.Windows.Forms.CheckBox();
			this.tabPage4 = new System.Windows.Forms.TabPage();
			this.ugMonthly = new System.Windows.Forms.DataGrid();
			this.panel11 = new System.Windows.Forms.Panel();
			this.button6 = new System.Windows.Forms.Button();
			this.checkBox2 = new System.Windows.Forms.CheckBox();
			this.panel10 = new System.Windows.Forms.Panel();
			this.pcMonth = new System.Drawing.PieChart.PieChartControl();
			this.tabPage6 = new System.Windows.Forms.TabPage();
			this.lvPorts = new System.Windows.Forms.ListView();
			this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
			this.columnHeader3 = new System.Windows.Forms.ColumnHeader();
			this.panel14 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.dtStart = new System.Windows.Forms.DateTimePicker();
			this.label2 = new System.Windows.Forms.Label();
			this.dtEnd = new System.Windows.Forms.DateTimePicker();
			this.panel13 = new System.Windows.Forms.Panel();
			this.pcPorts = new System.Drawing.PieChart.PieChartControl();
			this.tabPage5 = new System.Windows.Forms.TabPage();
			this.pbChart = new System.Windows.Forms.PictureBox();
			this.panel12 = new System.Windows.Forms.Panel();
			this.cbVolDisplay = new System.Windows.Forms.ComboBox();
			this.button8 = new System.Windows.Forms.Button();
			this.lblVolume = new System.Windows.Forms.Label();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.OD = new System.Windows.Forms.OpenFileDialog();
			this.SD = new System.Windows.Forms.SaveFileDialog();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.timer1 = new System.Windows.Forms.Timer(this.components);
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ugToday)).BeginInit();
			this.panel8.SuspendLayout();
			this.panel7.SuspendLayout();
			this.tabPage2.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ugDaily)).BeginInit();
			this.panel3.SuspendLayout();
			this.tabPage3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ugWeekly)).BeginInit();
			this.panel9.SuspendLayout();
			this.tabPage4.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.ugMonthly)).BeginInit();
			this.panel11.SuspendLayout();
			this.panel10.SuspendLayout();
			this.tabPage6.SuspendLayout();
			this.panel14.SuspendLayout();
			this.panel13.SuspendLayout();
			this.tabPage5.SuspendLayout();
			this.panel12.SuspendLayout();
			this.SuspendLayout();
			//
			// panel1
			//
			this.panel1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.button1,
																				 this.panel5,
																				 this.button3,
																				 this.btClose});
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.DockPadding.Bottom = 4;
			this.panel1.DockPadding.Left = 4;
			this.panel1.DockPadding.Right = 4;
			this.panel1.Location = new System.Drawing.Point(0, 288);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(586, 28);
			this.panel1.TabIndex = 0;
			//
			// button1
			//
			this.button1.Dock = System.Windows.Forms.DockStyle.Left;
			this.button1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button1.Location = new System.Drawing.Point(102, 0);
			this.button1.Name = "button1";
			this.button1.Size = new System.Drawing.Size(82, 24);
			this.button1.TabIndex = 2;
			this.button1.Text = "Save...";
			this.toolTip1.SetToolTip(this.button1, "Export current statistics data to a file");
			this.button1.Click += new System.EventHandler(this.button1_Click);
			//
			// panel5
			//
			this.panel5.Dock = System.Windows.Forms.DockStyle.Left;
			this.panel5.Location = new System.Drawing.Point(94, 0);
			this.panel5.Name = "panel5";
			this.panel5.Size = new System.Drawing.Size(8, 24);
			this.panel5.TabIndex = 6;
			//
			// button3
			//
			this.button3.Dock = System.Windows.Forms.DockStyle.Left;
			this.button3.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button3.Location = new System.Drawing.Point(4, 0);
			this.button3.Name = "button3";
			this.button3.Size = new System.Drawing.Size(90, 24);
			this.button3.TabIndex = 5;
			this.button3.Text = "Export...";
			this.toolTip1.SetToolTip(this.button3, "Saves the data in the charts as a report in RTF (Rich Text Format)");
			this.button3.Click += new System.EventHandler(this.button3_Click);
			//
			// btClose
			//
			this.btClose.Dock = System.Windows.Forms.DockStyle.Right;
			this.btClose.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btClose.Location = new System.Drawing.Point(498, 0);
			this.btClose.Name = "btClose";
			this.btClose.Size = new System.Drawing.Size(84, 24);
			this.btClose.TabIndex = 0;
			this.btClose.Text = "Close";
			this.btClose.Click += new System.EventHandler(this.btClose_Click);
			//
			// panel2
			//
			this.panel2.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.tabControl1});
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.DockPadding.All = 4;
			this.panel2.Location = new System.Drawing.Point(0, 0);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(586, 288);
			this.panel2.TabIndex = 1;
			//
			// tabControl1
			//
			this.tabControl1.Appearance = System.Windows.Forms.TabAppearance.FlatButtons;
			this.tabControl1.Controls.AddRange(new System.Windows.Forms.Control[] {
																					  this.tabPage1,
																					  this.tabPage6,
																					  this.tabPage2,
																					  this.tabPage3,
																					  this.tabPage4,
																					  this.tabPage5});
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl1.HotTrack = true;
			this.tabControl1.ImageList = this.imageList1;
			this.tabControl1.Location = new System.Drawing.Point(4, 4);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(578, 280);
			this.tabControl1.TabIndex = 1;
			//
			// tabPage1
			//
			this.tabPage1.BackColor = System.Drawing.SystemColors.ControlLight;
			this.tabPage1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tabPage1.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.ugToday,
																				   this.panel8,
																				   this.panel7});
			this.tabPage1.DockPadding.All = 4;
			this.tabPage1.ImageIndex = 0;
			this.tabPage1.Location = new System.Drawing.Point(4, 26);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Size = new System.Drawing.Size(570, 250);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "Today  ";
			//
			// ugToday
			//
			this.ugToday.AllowNavigation = false;
			this.ugToday.AllowSorting = false;
			this.ugToday.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.ugToday.CaptionText = "Statistics:";
			this.ugToday.DataMember = "";
			this.ugToday.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ugToday.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.ugToday.Location = new System.Drawing.Point(4, 4);
			this.ugToday.Name = "ugToday";
			this.ugToday.PreferredColumnWidth = 99;
			this.ugToday.ReadOnly = true;
			this.ugToday.RowHeadersVisible = false;
			this.ugToday.Size = new System.Drawing.Size(396, 216);
			this.ugToday.TabIndex = 11;
			//
			// panel8
			//
			this.panel8.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.cbShowAllo});
			this.panel8.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel8.Location = new System.Drawing.Point(4, 220);
			this.panel8.Name = "panel8";
			this.panel8.Size = new System.Drawing.Size(396, 24);
			this.panel8.TabIndex = 16;
			//
			// cbShowAllo
			//
			this.cbShowAllo.BackColor = System.Drawing.SystemColors.ControlLight;
			this.cbShowAllo.Dock = System.Windows.Forms.DockStyle.Left;
			this.cbShowAllo.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cbShowAllo.Location = new System.Drawing.Point(0, 0);
			this.cbShowAllo.Name = "cbShowAllo";
			this.cbShowAllo.Size = new System.Drawing.Size(164, 24);
			this.cbShowAllo.TabIndex = 13;
			this.cbShowAllo.Text = "Show all statistics";
			this.toolTip1.SetToolTip(this.cbShowAllo, "Selecting this option will show all statistics and not only those of the current m" +
				"onth");
			this.cbShowAllo.CheckedChanged += new System.EventHandler(this.cbShowAll_CheckedChanged);
			//
			// panel7
			//
			this.panel7.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.pcUpDown});
			this.panel7.Dock = System.Windows.Forms.DockStyle.Right;
			this.panel7.Location = new System.Drawing.Point(400, 4);
			this.panel7.Name = "panel7";
			this.panel7.Size = new System.Drawing.Size(164, 240);
			this.panel7.TabIndex = 15;
			//
			// pcUpDown
			//
			this.pcUpDown.Location = new System.Drawing.Point(0, 0);
			this.pcUpDown.Name = "pcUpDown";
			this.pcUpDown.Size = new System.Drawing.Size(164, 164);
			this.pcUpDown.TabIndex = 14;
			this.pcUpDown.ToolTips = null;
			//
			// tabPage2
			//
			this.tabPage2.BackColor = System.Drawing.SystemColors.ControlLight;
			this.tabPage2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tabPage2.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.ugDaily,
																				   this.panel3});
			this.tabPage2.DockPadding.All = 4;
			this.tabPage2.ImageIndex = 1;
			this.tabPage2.Location = new System.Drawing.Point(4, 26);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Size = new System.Drawing.Size(570, 250);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "Daily";
			//
			// ugDaily
			//
			this.ugDaily.AllowNavigation = false;
			this.ugDaily.AllowSorting = false;
			this.ugDaily.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.ugDaily.CaptionText = "Statistics:";
			this.ugDaily.DataMember = "";
			this.ugDaily.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ugDaily.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.ugDaily.Location = new System.Drawing.Point(4, 4);
			this.ugDaily.Name = "ugDaily";
			this.ugDaily.PreferredColumnWidth = 99;
			this.ugDaily.ReadOnly = true;
			this.ugDaily.RowHeadersVisible = false;
			this.ugDaily.Size = new System.Drawing.Size(560, 218);
			this.ugDaily.TabIndex = 10;
			//
			// panel3
			//
			this.panel3.BackColor = System.Drawing.SystemColors.ControlLight;
			this.panel3.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.button7,
																				 this.checkBox3});
			this.panel3.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel3.Location = new System.Drawing.Point(4, 222);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(560, 22);
			this.panel3.TabIndex = 13;
			//
			// button7
			//
			this.button7.Dock = System.Windows.Forms.DockStyle.Right;
			this.button7.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button7.Location = new System.Drawing.Point(440, 0);
			this.button7.Name = "button7";
			this.button7.Size = new System.Drawing.Size(120, 22);
			this.button7.TabIndex = 11;
			this.button7.Text = "Show chart";
			this.button7.Click += new System.EventHandler(this.button7_Click);
			//
			// checkBox3
			//
			this.checkBox3.BackColor = System.Drawing.SystemColors.ControlLight;
			this.checkBox3.Dock = System.Windows.Forms.DockStyle.Left;
			this.checkBox3.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBox3.Location = new System.Drawing.Point(0, 0);
			this.checkBox3.Name = "checkBox3";
			this.checkBox3.Size = new System.Drawing.Size(164, 22);
			this.checkBox3.TabIndex = 12;
			this.checkBox3.Text = "Show all statistics";
			this.toolTip1.SetToolTip(this.checkBox3, "Selecting this option will show all statistics and not only those of the current m" +
				"onth");
			this.checkBox3.CheckStateChanged += new System.EventHandler(this.cbShowAll_CheckedChanged);
			//
			// tabPage3
			//
			this.tabPage3.BackColor = System.Drawing.SystemColors.ControlLight;
			this.tabPage3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tabPage3.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.ugWeekly,
																				   this.panel9});
			this.tabPage3.DockPadding.All = 4;
			this.tabPage3.ImageIndex = 2;
			this.tabPage3.Location = new System.Drawing.Point(4, 26);
			this.tabPage3.Name = "tabPage3";
			this.tabPage3.Size = new System.Drawing.Size(570, 250);
			this.tabPage3.TabIndex = 2;
			this.tabPage3.Text = "Weekly";
			//
			// ugWeekly
			//
			this.ugWeekly.AllowNavigation = false;
			this.ugWeekly.AllowSorting = false;
			this.ugWeekly.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.ugWeekly.CaptionText = "Statistics:";
			this.ugWeekly.DataMember = "";
			this.ugWeekly.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ugWeekly.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.ugWeekly.Location = new System.Drawing.Point(4, 4);
			this.ugWeekly.Name = "ugWeekly";
			this.ugWeekly.PreferredColumnWidth = 99;
			this.ugWeekly.ReadOnly = true;
			this.ugWeekly.RowHeadersVisible = false;
			this.ugWeekly.Size = new System.Drawing.Size(560, 218);
			this.ugWeekly.TabIndex = 10;
			//
			// panel9
			//
			this.panel9.BackColor = System.Drawing.SystemColors.ControlLight;
			this.panel9.Controls.AddRange(new System.Windows.Forms.Control[] {
																				 this.button5,
																				 this.checkBox1});
			this.panel9.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel9.Location = new System.Drawing.Point(4, 222);
			this.panel9.Name = "panel9";
			this.panel9.Size = new System.Drawing.Size(560, 22);
			this.panel9.TabIndex = 13;
			//
			// button5
			//
			this.button5.Dock = System.Windows.Forms.DockStyle.Right;
			this.button5.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button5.Location = new System.Drawing.Point(440, 0);
			this.button5.Name = "button5";
			this.button5.Size = new System.Drawing.Size(120, 22);
			this.button5.TabIndex = 11;
			this.button5.Text = "Show chart";
			this.button5.Click += new System.EventHandler(this.button5_Click);
			//
			// checkBox1
			//
			this.checkBox1.BackColor = System.Drawing.SystemColors.ControlLight;
			this.checkBox1.Dock = System.Windows.Forms.DockStyle.Left;
			this.checkBox1.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBox1.Location = new System.Drawing.Point(0, 0);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size(164, 22);
			this.checkBox1.TabIndex = 12;
			this.checkBox1.Text = "Show all statistics";
			this.toolTip1.SetToolTip(this.checkBox1, "Selecting this option will show all statistics and not only those of the current m" +
				"onth");
			this.checkBox1.CheckedChanged += new System.EventHandler(this.cbShowAll_CheckedChanged);
			//
			// tabPage4
			//
			this.tabPage4.BackColor = System.Drawing.SystemColors.ControlLight;
			this.tabPage4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tabPage4.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.ugMonthly,
																				   this.panel11,
																				   this.panel10});
			this.tabPage4.DockPadding.All = 4;
			this.tabPage4.ImageIndex = 3;
			this.tabPage4.Location = new System.Drawing.Point(4, 26);
			this.tabPage4.Name = "tabPage4";
			this.tabPage4.Size = new System.Drawing.Size(570, 250);
			this.tabPage4.TabIndex = 3;
			this.tabPage4.Text = "Monthly";
			//
			// ugMonthly
			//
			this.ugMonthly.AllowNavigation = false;
			this.ugMonthly.AllowSorting = false;
			this.ugMonthly.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.ugMonthly.CaptionText = "Statistics:";
			this.ugMonthly.DataMember = "";
			this.ugMonthly.Dock = System.Windows.Forms.DockStyle.Fill;
			this.ugMonthly.HeaderForeColor = System.Drawing.SystemColors.ControlText;
			this.ugMonthly.Location = new System.Drawing.Point(4, 4);
			this.ugMonthly.Name = "ugMonthly";
			this.ugMonthly.PreferredColumnWidth = 99;
			this.ugMonthly.ReadOnly = true;
			this.ugMonthly.RowHeadersVisible = false;
			this.ugMonthly.Size = new System.Drawing.Size(396, 216);
			this.ugMonthly.TabIndex = 10;
			//
			// panel11
			//
			this.panel11.BackColor = System.Drawing.SystemColors.ControlLight;
			this.panel11.Controls.AddRange(new System.Windows.Forms.Control[] {
																				  this.button6,
																				  this.checkBox2});
			this.panel11.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel11.Location = new System.Drawing.Point(4, 220);
			this.panel11.Name = "panel11";
			this.panel11.Size = new System.Drawing.Size(396, 24);
			this.panel11.TabIndex = 17;
			//
			// button6
			//
			this.button6.Dock = System.Windows.Forms.DockStyle.Right;
			this.button6.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button6.Location = new System.Drawing.Point(276, 0);
			this.button6.Name = "button6";
			this.button6.Size = new System.Drawing.Size(120, 24);
			this.button6.TabIndex = 11;
			this.button6.Text = "Show chart";
			this.button6.Click += new System.EventHandler(this.button6_Click);
			//
			// checkBox2
			//
			this.checkBox2.BackColor = System.Drawing.SystemColors.ControlLight;
			this.checkBox2.Dock = System.Windows.Forms.DockStyle.Left;
			this.checkBox2.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.checkBox2.Location = new System.Drawing.Point(0, 0);
			this.checkBox2.Name = "checkBox2";
			this.checkBox2.Size = new System.Drawing.Size(164, 24);
			this.checkBox2.TabIndex = 12;
			this.checkBox2.Text = "Show all statistics";
			this.toolTip1.SetToolTip(this.checkBox2, "Selecting this option will show all statistics and not only those of the current m" +
				"onth");
			this.checkBox2.CheckStateChanged += new System.EventHandler(this.cbShowAll_CheckedChanged);
			//
			// panel10
			//
			this.panel10.BackColor = System.Drawing.SystemColors.ControlLight;
			this.panel10.Controls.AddRange(new System.Windows.Forms.Control[] {
																				  this.pcMonth});
			this.panel10.Dock = System.Windows.Forms.DockStyle.Right;
			this.panel10.Location = new System.Drawing.Point(400, 4);
			this.panel10.Name = "panel10";
			this.panel10.Size = new System.Drawing.Size(164, 240);
			this.panel10.TabIndex = 16;
			//
			// pcMonth
			//
			this.pcMonth.Location = new System.Drawing.Point(0, 0);
			this.pcMonth.Name = "pcMonth";
			this.pcMonth.Size = new System.Drawing.Size(164, 164);
			this.pcMonth.TabIndex = 15;
			this.pcMonth.ToolTips = null;
			//
			// tabPage6
			//
			this.tabPage6.BackColor = System.Drawing.SystemColors.ControlLight;
			this.tabPage6.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tabPage6.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.lvPorts,
																				   this.panel14,
																				   this.panel13});
			this.tabPage6.DockPadding.All = 4;
			this.tabPage6.ImageIndex = 5;
			this.tabPage6.Location = new System.Drawing.Point(4, 26);
			this.tabPage6.Name = "tabPage6";
			this.tabPage6.Size = new System.Drawing.Size(570, 250);
			this.tabPage6.TabIndex = 5;
			this.tabPage6.Text = "Port usage";
			this.tabPage6.Click += new System.EventHandler(this.tabPage6_Click);
			//
			// lvPorts
			//
			this.lvPorts.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
																					  this.columnHeader2,
																					  this.columnHeader1,
																					  this.columnHeader3});
			this.lvPorts.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lvPorts.HoverSelection = true;
			this.lvPorts.Location = new System.Drawing.Point(4, 36);
			this.lvPorts.Name = "lvPorts";
			this.lvPorts.Size = new System.Drawing.Size(344, 208);
			this.lvPorts.Sorting = System.Windows.Forms.SortOrder.Descending;
			this.lvPorts.TabIndex = 5;
			this.lvPorts.View = System.Windows.Forms.View.Details;
			//
			// columnHeader2
			//
			this.columnHeader2.Text = "Usage";
			this.columnHeader2.Width = 50;
			//
			// columnHeader1
			//
			this.columnHeader1.Text = "Port";
			this.columnHeader1.Width = 50;
			//
			// columnHeader3
			//
			this.columnHeader3.Text = "Description";
			this.columnHeader3.Width = 225;
			//
			// panel14
			//
			this.panel14.Controls.AddRange(new System.Windows.Forms.Control[] {
																				  this.label1,
																				  this.dtStart,
																				  this.label2,
																				  this.dtEnd});
			this.panel14.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel14.Location = new System.Drawing.Point(4, 4);
			this.panel14.Name = "panel14";
			this.panel14.Size = new System.Drawing.Size(344, 32);
			this.panel14.TabIndex = 17;
			//
			// label1
			//
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(8, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(43, 17);
			this.label1.TabIndex = 2;
			this.label1.Text = "From: ";
			//
			// dtStart
			//
			this.dtStart.CustomFormat = "";
			this.dtStart.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.dtStart.Location = new System.Drawing.Point(56, 4);
			this.dtStart.Name = "dtStart";
			this.dtStart.Size = new System.Drawing.Size(108, 21);
			this.dtStart.TabIndex = 1;
			this.dtStart.ValueChanged += new System.EventHandler(this.cbUpdatePorts);
			//
			// label2
			//
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(168, 8);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(39, 17);
			this.label2.TabIndex = 4;
			this.label2.Text = "Until: ";
			//
			// dtEnd
			//
			this.dtEnd.CustomFormat = "";
			this.dtEnd.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.dtEnd.Location = new System.Drawing.Point(208, 4);
			this.dtEnd.Name = "dtEnd";
			this.dtEnd.Size = new System.Drawing.Size(104, 21);
			this.dtEnd.TabIndex = 3;
			this.dtEnd.ValueChanged += new System.EventHandler(this.cbUpdatePorts);
			//
			// panel13
			//
			this.panel13.Controls.AddRange(new System.Windows.Forms.Control[] {
																				  this.pcPorts});
			this.panel13.Dock = System.Windows.Forms.DockStyle.Right;
			this.panel13.Location = new System.Drawing.Point(348, 4);
			this.panel13.Name = "panel13";
			this.panel13.Size = new System.Drawing.Size(216, 240);
			this.panel13.TabIndex = 16;
			//
			// pcPorts
			//
			this.pcPorts.Location = new System.Drawing.Point(0, 0);
			this.pcPorts.Name = "pcPorts";
			this.pcPorts.Size = new System.Drawing.Size(216, 216);
			this.pcPorts.TabIndex = 15;
			this.pcPorts.ToolTips = null;
			//
			// tabPage5
			//
			this.tabPage5.BackColor = System.Drawing.SystemColors.ControlLight;
			this.tabPage5.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.tabPage5.Controls.AddRange(new System.Windows.Forms.Control[] {
																				   this.pbChart,
																				   this.panel12});
			this.tabPage5.DockPadding.All = 4;
			this.tabPage5.Font = new System.Drawing.Font("Arial", 6.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.tabPage5.ImageIndex = 4;
			this.tabPage5.Location = new System.Drawing.Point(4, 26);
			this.tabPage5.Name = "tabPage5";
			this.tabPage5.Size = new System.Drawing.Size(570, 250);
			this.tabPage5.TabIndex = 4;
			this.tabPage5.Text = "Volume  ";
			//
			// pbChart
			//
			this.pbChart.BackColor = System.Drawing.Color.Black;
			this.pbChart.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.pbChart.Dock = System.Windows.Forms.DockStyle.Fill;
			this.pbChart.Location = new System.Drawing.Point(4, 4);
			this.pbChart.Name = "pbChart";
			this.pbChart.Size = new System.Drawing.Size(560, 218);
			this.pbChart.TabIndex = 2;
			this.pbChart.TabStop = false;
			this.toolTip1.SetToolTip(this.pbChart, "Displays the amount of volume used for a period of time");
			this.pbChart.Paint += new System.Windows.Forms.PaintEventHandler(this.pbChart_Paint);
			//
			// panel12
			//
			this.panel12.BackColor = System.Drawing.SystemColors.ControlLight;
			this.panel12.Controls.AddRange(new System.Windows.Forms.Control[] {
																				  this.cbVolDisplay,
																				  this.button8,
																				  this.lblVolume});
			this.panel12.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel12.Location = new System.Drawing.Point(4, 222);
			this.panel12.Name = "panel12";
			this.panel12.Size = new System.Drawing.Size(560, 22);
			this.panel12.TabIndex = 14;
			//
			// cbVolDisplay
			//
			this.cbVolDisplay.Dock = System.Windows.Forms.DockStyle.Right;
			this.cbVolDisplay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbVolDisplay.Items.AddRange(new object[] {
															  "Volume",
															  "Download only",
															  "Upload only"});
			this.cbVolDisplay.Location = new System.Drawing.Point(328, 0);
			this.cbVolDisplay.Name = "cbVolDisplay";
			this.cbVolDisplay.Size = new System.Drawing.Size(128, 20);
			this.cbVolDisplay.TabIndex = 15;
			this.toolTip1.SetToolTip(this.cbVolDisplay, "Select wich chart to view here");
			this.cbVolDisplay.SelectedIndexChanged += new System.EventHandler(this.cbVolDisplay_SelectedIndexChanged);
			//
			// button8
			//
			this.button8.Dock = System.Windows.Forms.DockStyle.Right;
			this.button8.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.button8.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.button8.Location = new System.Drawing.Point(456, 0);
			this.button8.Name = "button8";
			this.button8.Size = new System.Drawing.Size(104, 22);
			this.button8.TabIndex = 12;
			this.button8.Text = "Save...";
			this.button8.Click += new System.EventHandler(this.button8_Click);
			//
			// lblVolume
			//
			this.lblVolume.BackColor = System.Drawing.SystemColors.ControlLight;
			this.lblVolume.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblVolume.Font = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblVolume.Location = new System.Drawing.Point(0, 0);
			this.lblVolume.Name = "lblVolume";
			this.lblVolume.Size = new System.Drawing.Size(560, 22);
			this.lblVolume.TabIndex = 13;
			this.lblVolume.Text = "Volume available: unknown";
			this.lblVolume.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			// imageList1
			//
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			//
			// timer1
			//
			this.timer1.Interval = 15000;
			this.timer1.Tick += new System.EventHandler(this.timer1_Tick);
			//
			// Reports
			//
			this.AutoScale = false;
			this.AutoScaleBaseSize = new System.Drawing.Size(6, 14);
			this.ClientSize = new System.Drawing.Size(586, 316);
			this.Controls.AddRange(new System.Windows.Forms.Control[] {
																		  this.panel2,
																		  this.panel1});
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "Reports";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Statistics";
			this.Resize += new System.EventHandler(this.Reports_Resize);
			this.panel1.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.tabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.ugToday)).EndInit();
			this.panel8.ResumeLayout(false);
			this.panel7.ResumeLayout(false);
			this.tabPage2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.ugDaily)).EndInit();
			this.panel3.ResumeLayout(false);
			this.tabPage3.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.ugWeekly)).EndInit();
			this.panel9.ResumeLayout(false);
			this.tabPage4.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.ugMonthly)).EndInit();
			this.panel11.ResumeLayout(false);
			this.panel10.ResumeLayout(false);
			this.tabPage6.ResumeLayout(false);
			this.panel14.ResumeLayout(false);
			this.panel13.ResumeLayout(false);
			this.tabPage5.ResumeLayout(false);
			this.panel12.ResumeLayout(false);
			this.ResumeLayout(false);

        }
        #endregion

        #region btClose_Click(...)
        private void btClose_Click(object sender, System.EventArgs e)
        {
            Close();
        }
		#endregion
        
        //
        //This function takes in an integer and returns a string
        //Integer input is *always* in bytes, output is in the "user size"
        //Default measure is Bytes, but Bits can be specified
        //
        #region roundNum
        private String roundNum(long num)
        {
            // The thresholds are decimal (1000) but the divisors are 1024. For example, 999 gives
            // "999 B", 1,500 gives 1.46, which rounds to "1.5 KB", and 999,999 gives "976.6 KB".
            // Negative values use their absolute size to pick the unit.
            if (BoBits)
            {
                if (Math.Abs(num) < 1000)
                    return "" + num + " B";
                if (Math.Abs(num) < 1000000)
                    return "" + Math.Round((double)num / 1024, 1) + " KB";
                if (Math.Abs(num) < 1000000000)
                    return "" + Math.Round((double)num / 1024 / 1024, 1) + " MB";
                return ("" + Math.Round((double)num / 1024 / 1024 / 1024, 2) + " GB");
            }else{
                // In bit mode the byte count is multiplied by 8 before formatting.
                return roundBits(num * 8);
            }
        }
		#endregion
        
		#region roundBits
        /// <summary>
        /// Uses powers of 1000 throughout. For example, 1,500 bytes become 12,000 bits and print as
        /// "12 KBits". Values of a billion or more print in GBits with two decimals.
        /// </summary>
        private String roundBits(long num)
        {
            if (Math.Abs(num) < 1000)
                return "" + num + " Bits";
            if (Math.Abs(num) < 1000000)
                return "" + Math.Round((double)num / 1000, 1) + " KBits";
            if (Math.Abs(num) < 1000000000)
                return "" + Math.Round((double)num / 1000 / 1000, 1) + " MBits";
            return ("" + Math.Round((double)num / 1000 / 1000 / 1000, 2) + " GBits");
        }
		#endregion

        #region DrawChart()
		/// <summary>
		/// Renders the four volume lists as one bar per day into buf, sized to the picture box.
		/// Usage is drawn over the translucent allowance, any excess over the allowance is
		/// highlighted, and day numbers and month labels go beneath.
		/// </summary>
		private void DrawChart()
		{
            //We're going to draw into a bitmap first, and then outcopy that bitmap into the picturebox
            if (buf != null)
            {
                // The old bitmap is released before a new one replaces it, since this runs on
                // every paint.
                buf.Dispose();
            }
            buf = new Bitmap(pbChart.Width, pbChart.Height);
            int X = 20;
            int Y = 5;
            // Leaves 20 px on the left for the axis and "%" mark, 5 px at the top and right, and
            // 24 px below for the two label lines. A 560 x 218 box gives a 535 x 184 plot area.
            int WChart = pbChart.Width - (5) - X;
            int HChart = pbChart.Height - Y - (5) - 24;
			Graphics g = Graphics.FromImage(buf);
			Brush bgr = new System.Drawing.Drawing2D.LinearGradientBrush(pbChart.ClientRectangle, Color.FromArgb(-167739137), Color.FromArgb(-16777152), 45, true);
			Pen chartBackgroundPen = new Pen(Color.FromArgb(70, Color.FromArgb(-1526726657)), 1);
			Pen gridPen = new Pen(Color.FromArgb(70, Color.FromArgb(-1526726657)), 1);
			Pen brdr = new Pen(Color.FromArgb(-1526726657), 1);
			Brush brd = new SolidBrush(Color.White);
			Brush uca = new System.Drawing.Drawing2D.LinearGradientBrush(pbChart.ClientRectangle, Color.FromArgb(-256), Color.FromArgb(-13447886), 90, true);
			Brush upcb = new System.Drawing.Drawing2D.LinearGradientBrush(pbChart.ClientRectangle, Color.FromArgb(-65536), Color.FromArgb(-256), 90, true);
			Brush lca = new System.Drawing.Drawing2D.LinearGradientBrush(pbChart.ClientRectangle, Color.FromArgb(40, Color.FromArgb(-256)), Color.FromArgb(40, Color.FromArgb(-13447886)), 90, true);

			g.FillRectangle(bgr, pbChart.ClientRectangle);
            g.DrawRectangle(chartBackgroundPen, X, Y, WChart, HChart);
            // Ten horizontal grid lines at equal spacing: 18.4 px for a 184 px plot.
            float lineD = ((float)HChart / 10);
            float linePosY = Y;
            while (linePosY < Y + HChart)
            {
				g.DrawLine(gridPen, new Point(X, (int)linePosY), new Point(X + WChart,
							   (int)linePosY));
				linePosY += lineD;
            }

            // One bar per entry sharing the plot width. For example, 28 days in 535 px are about
            // 19.1 px each. With no entries, the float division gives infinity and the loop exits
            // at once through the count check.
            float widthbars = ((float)WChart / (float) volumeUsed.Count);
            int pik = 0;
            float linePyX = 0;
            
            while (linePyX < WChart)
            {
                if (pik >= volumeUsed.Count)
                    break;

				// The allowance (volumeAllowed) is drawn first as a translucent bar, then usage
				// (volumeUsed) over it. The +1 keeps a zero value visible as a 1 px bar.
				g.FillRectangle(lca, (float) X + linePyX,
								(float) ((int) (Y + HChart - Math.Round(HChart * (float) volumeAllowed[pik])) + 1),
								widthbars,
								(float) ((int) Math.Round(HChart * (float) volumeAllowed[pik])) + 1);
				g.FillRectangle(uca, (float) X + linePyX,
								(float) ((int) (Y + HChart - Math.Round(HChart * (float) volumeUsed[pik])) + 1),
								widthbars,
								(float) ((int) Math.Round(HChart * (float) volumeUsed[pik])) + 1);

                // When usage exceeds a positive allowance, the part above the allowance is painted
                // over in a third brush. For example, used 0.6 over allowed 0.5 on a 184 px plot
                // marks a band of about 18 px from the top of the usage bar.
                if ((float)volumeAllowed[pik] < (float)volumeUsed[pik] && (float)volumeAllowed[pik] > 0){
                    float fr = (float)volumeUsed[pik] - (float)volumeAllowed[pik];
					g.FillRectangle(upcb, (float) X + linePyX,
									(float) ((int) Math.Round(Y + HChart - HChart * (float) volumeUsed[pik])) + 1,
									widthbars,
									(float) ((int) Math.Round(HChart * fr)) + 1);
				}
                // The first of a month gets a solid divider that extends 20 px into the label
                // area. Other days get a faint line inside the plot only.
                if ((String)dayNumbers[pik] == "1")
					g.DrawLine(brdr, new Point(X + (int) linePyX, Y),
							   new Point(X + (int) linePyX, Y + HChart + 20));
				else
					g.DrawLine(gridPen, new Point(X + (int) linePyX, Y),
							   new Point(X + (int) linePyX, Y + HChart));

                // dayNumbers must hold plain day numbers for Int32.Parse. Today's number is drawn
                // in white.
                if (Int32.Parse((String)dayNumbers[pik]) == DateTime.Now.Day)
					g.DrawString((String) dayNumbers[pik], tabPage5.Font, brd, X + linePyX,
								 Y + HChart + 2);
				else
					g.DrawString((String) dayNumbers[pik], tabPage5.Font, uca, X + linePyX,
								 Y + HChart + 2);
				// The month label sits 10 px below the day number, and is blank except on the
				// first of a month.
				g.DrawString((String) monthLabels[pik], tabPage5.Font, uca, X + linePyX,
						 Y + HChart + 2 + 10);
				pik++;
                linePyX += widthbars;
            }
			// Axis marker and left border are drawn last so the bars cannot cover them.
			g.DrawString("%", tabPage5.Font, uca, 5, 5);
			g.DrawLine(brdr, new Point(X, Y), new Point(X, Y + HChart + 20));

			// Every GDI object created above is released. The bitmap itself stays in buf for
			// painting and saving.
			bgr.Dispose(); chartBackgroundPen.Dispose(); gridPen.Dispose(); brdr.Dispose();
			brd.Dispose(); uca.Dispose(); upcb.Dispose(); lca.Dispose();
			g.Dispose();
			
		}
		#endregion

		#region button2_Click(...)
        private void button2_Click(object sender, System.EventArgs e)
        {
            
        }

        #endregion

		#region button1_Click

		/// <summary>
		/// Writes the raw history to a .tms file through hist.Save. Any exception from the write is
		/// reported in a warning box and nothing else changes.
		/// </summary>
		private void button1_Click(object sender, System.EventArgs e)
        {
            SD.Filter = "Traffic Meter Statistics|*.tms";
            if (SD.ShowDialog(this) == DialogResult.OK)
            {
                try
                {
                    hist.Save(SD.FileName);
                }
                catch (Exception tms)
                {
                    MessageBox.Show(tms.Message, "Cannot write statistics!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }
		#endregion

		#region button3_Click
		private void button3_Click(object sender, System.EventArgs e)
        {
            // FilterIndex is 1-based, so 1 is RTF and any other choice writes CSV.
            SD.Filter = "Rich Text Document (RTF)|*.rtf|Comma Seperated Values (CSV)|*.csv";
            if (SD.ShowDialog(this) == DialogResult.OK)
            {
                try
                {
                    if (SD.FilterIndex == 1)
                    {
                        toRTF(SD.FileName);
                    }
                    else
                    {
                        toCSV(SD.FileName);
                    }
                }
                catch (Exception tms)
                {
                    MessageBox.Show(tms.Message, "Cannot export statistics!", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }
		#endregion

		#region toCSV
		/// <summary>
		/// Builds the whole export as one string, then writes it in one go. Fields are separated by
		/// semicolons and each grid becomes a titled block through csvAddTable.
		/// </summary>
		private void toCSV(String file)
        {
            System.String txt = "";
            DataTable dt;

            txt += "Today\n";
            // These casts rely on updateCharts having set every grid's DataSource, which the
            // constructor does.
            dt = (DataTable)ugToday.DataSource;
            txt = csvAddTable(txt, dt);


            txt += "Daily\n";
            dt = (DataTable)ugDaily.DataSource;
            txt = csvAddTable(txt, dt);

            txt += "Weekly\n";
            dt = (DataTable)ugWeekly.DataSource;
            txt = csvAddTable(txt, dt);

            txt += "Monthly\n";
            dt = (DataTable)ugMonthly.DataSource;
            txt = csvAddTable(txt, dt);

            txt += "Volume\n";
            // Used volume is the limitGetFree fraction as a percentage with one decimal. Available
            // volume is the rest of the limit in MB. For example, a limit of 10,485,760,000 bytes
            // with 0.25 gives 7500 MB.
            txt = "" + txt + "Used volume;" + Math.Round(hist.limitGetFree(stat) * 100, 1) + "%";
            txt = "" + txt + "\nVolume available;" + Math.Round(((stat.limitSize - (hist.limitGetFree(stat) * stat.limitSize)) / 1024 / 1024), 2) + " MB";
            txt = "" + txt + "\nTotal volume;" + Math.Round((stat.limitSize / 1024d / 1024d), 2) + " MB";

            txt += "\n\nUsed ports\n";
            txt += "Usage;Port;Description";
            txt += "\n";

            // Port rows are written as displayed, so the padded "05%" form is kept and no unit
            // conversion applies.
            foreach (ListViewItem itm in lvPorts.Items)
            {
                txt += "" + itm.Text + ";" + itm.SubItems[1].Text + ";" + itm.SubItems[2].Text + "\n";
            }
            txt += "\n";

            // Create the file.
            TextWriter sw = File.CreateText(file);
            sw.Write(txt);
            sw.Close();
        }
        #endregion

		#region csvAddTable
        /// <summary>
        /// Returns bfr with the table appended: the column captions joined by ";", then one line
        /// per row with every cell passed through RemoveForm, then two blank lines.
        /// </summary>
        private String csvAddTable(String bfr, DataTable dt)
        {
            int x = 0;

            //Add columns
            foreach (DataColumn dcs in dt.Columns)
            {
                if (x == 0)
                {
                    bfr += dcs.Caption;
                }
                else
                {
                    bfr += ";" + dcs.Caption;
                }
                x++;
            }
            bfr += "\n";
            //Add row    
            foreach (DataRow drpp in dt.Rows)
            {
                x = 0;
                // Cells stored as null come back as DBNull, whose text is empty, so they export as
                // empty fields.
                foreach (Object objt in drpp.ItemArray)
                {
                    if (x == 0)
                    {
                        bfr += this.RemoveForm(objt.ToString());
                    }
                    else
                    {
                        bfr += ";" + this.RemoveForm(objt.ToString());
                    }
                    x++;
                }
                bfr += "\n";
            }
            bfr += "\n";
            bfr += "\n";
            return bfr;
        }
		#endregion

		#region RemoveForm
        //
        //Converts a formatted size to a plain number in kilobytes for the CSV output
        //
        private String RemoveForm(String inp)
        {
            // result starts as the input, so text that matches no unit passes through unchanged.
            String tx;
            String result = inp;
            inp.Replace(",", ".");

            // Sizes become kilobytes: "1.5 MB" gives 1536, "2 GB" gives 2097152 and "512 B" gives
            // 0.5; bits count in powers of 1000, eight to a byte: "12 KBits" gives 1.46484375.
            // Only the part before the first space is parsed, in the current culture. Text
            // without a matched unit, such as dates and times, is returned as given.
            if (inp.IndexOf("Bits") >= 0)
            {
                tx = inp.Split(' ')[0];
                // The first letter of the unit picks the power of 1000: K, M and G give 1, 2 and
                // 3. Plain "Bits" starts with B, which is not found, so the power is 0. For
                // example, "512 Bits" gives 512 / 8 / 1024 = 0.0625.
                result = "" + (float)(double.Parse(tx) * Math.Pow(1000, "KMG".IndexOf(inp.Split(' ')[1][0]) + 1) / 8 / 1024);
            }
            else if (inp.IndexOf("MB") >= 0)
            {
                tx = inp.Split(' ')[0];
                result = "" + (float.Parse(tx) * 1024);
            }
            else if (inp.IndexOf("KB") >= 0)
            {
                tx = inp.Split(' ')[0];
                result = "" + (float.Parse(tx));
            }
            else if (inp.IndexOf("GB") >= 0)
            {
                tx = inp.Split(' ')[0];
                result = "" + (float.Parse(tx) * 1024 * 1024);
            }
            else if (inp.IndexOf(" B") >= 0)
            {
                tx = inp.Split(' ')[0];
                result = "" + (float.Parse(tx) / 1024);
            }
            return result;
        }
		#endregion

		#region toRTF

        /// <summary>
        /// Builds the report in an off-screen RichTextBox. Each SelectionFont set before a
        /// SelectedText assignment styles the text inserted at the caret, so the font always has to
        /// be set before the text it applies to.
        /// </summary>
        private void toRTF(String file)
        {
            RichTextBox rtf = new RichTextBox();
            rtf.Font = new Font("Verdana", 10, FontStyle.Regular, GraphicsUnit.Point);

            rtf.SelectionFont = new Font("Verdana", 16, FontStyle.Bold, GraphicsUnit.Point);
            rtf.SelectedText = "NET Traffic Statistics\n";
            rtf.SelectionFont = new Font("Verdana", 14, FontStyle.Regular, GraphicsUnit.Point);
            rtf.SelectedText = "Today\n";
            DataTable dt = (DataTable)ugToday.DataSource;
            AddTable(dt, rtf);
            rtf.SelectionFont = new Font("Verdana", 14, FontStyle.Regular, GraphicsUnit.Point);
            rtf.SelectedText = "Daily\n";
            dt = (DataTable)ugDaily.DataSource;
            AddTable(dt, rtf);
            rtf.SelectionFont = new Font("Verdana", 14, FontStyle.Regular, GraphicsUnit.Point);
            rtf.SelectedText = "Weekly\n";
            dt = (DataTable)ugWeekly.DataSource;
            AddTable(dt, rtf);
            rtf.SelectionFont = new Font("Verdana", 14, FontStyle.Regular, GraphicsUnit.Point);
            rtf.SelectedText = "Monthly\n";
            dt = (DataTable)ugMonthly.DataSource;
            AddTable(dt, rtf);

            rtf.SelectionFont = new Font("Verdana", 14, FontStyle.Regular, GraphicsUnit.Point);
            rtf.SelectedText = "Volume\n";
            rtf.SelectionFont = new Font("Verdana", 10, FontStyle.Regular, GraphicsUnit.Point);
            rtf.SelectedText = "Used volume: " + Math.Round(hist.limitGetFree(stat) * 100, 1) + "%";
            rtf.SelectedText = "\nVolume available: " + Math.Round(((stat.limitSize - (hist.limitGetFree(stat) * stat.limitSize)) / 1024 / 1024), 2) + " MB";
            rtf.SelectedText = "\nTotal volume: " + Math.Round((stat.limitSize / 1024d / 1024d), 2) + " MB";


            rtf.SelectionFont = new Font("Verdana", 14, FontStyle.Regular, GraphicsUnit.Point);
            rtf.SelectedText = "\n\nUsed ports\n";
            // Tab stops every 120 px keep the usage, port and description columns aligned.
            int[] tabs = new int[] { 120, 240, 360, 480 };
            rtf.SelectionFont = new Font("Verdana", 10, FontStyle.Bold, GraphicsUnit.Point);
            rtf.SelectionTabs = tabs;
            rtf.SelectedText = "Usage\tPort\tDescription";
            rtf.SelectedText = "\n";

            foreach (ListViewItem itm in lvPorts.Items)
            {
                rtf.SelectionFont = new Font("Verdana", 10, FontStyle.Regular, GraphicsUnit.Point);
                rtf.SelectedText = "" + itm.Text + "\t" + itm.SubItems[1].Text + "\t" + itm.SubItems[2].Text + "\n";
            }
            rtf.SelectedText = "\n";

            rtf.SelectionFont = new Font("Verdana", 10, FontStyle.Regular, GraphicsUnit.Point);
            // Saves in the control's default rich-text format, then disposes the control since it
            // is never shown.
            rtf.SaveFile(file);
            rtf.Dispose();
        }
		#endregion

		#region AddTable
        //
        //Adds a DataTable to a RichTextBox: a bold header line with the column
        //captions, then one tab-separated line per row with the first cell in bold.
        //
        public void AddTable(DataTable dt, RichTextBox rtf)
        {
            int[] tabs = new int[] { 120, 240, 360, 480 };
            // Each caption is followed by a tab, so the header ends with a tab before its newline.
            foreach (DataColumn dc in dt.Columns)
            {
                rtf.SelectionFont = new Font("Verdana", 10, FontStyle.Bold, GraphicsUnit.Point);
                rtf.SelectionTabs = tabs;
                rtf.SelectedText = "" + dc.Caption + "\t";
            }
            rtf.SelectedText = "\n";
            foreach (DataRow dr in dt.Rows)
            {
                // Each row starts bold. After every cell the font switches to regular, so only the
                // first cell, the row label, is bold.
                rtf.SelectionFont = new Font("Verdana", 10, FontStyle.Bold, GraphicsUnit.Point);
                foreach (Object obj in dr.ItemArray)
                {
                    rtf.SelectionTabs = tabs;
                    rtf.SelectedText = "" + obj.ToString() + " \t";
                    rtf.SelectionFont = new Font("Verdana", 10, FontStyle.Regular, GraphicsUnit.Point);
                }
                rtf.SelectedText = "\n";
            }
            rtf.SelectedText = "\n";
            rtf.SelectionFont = new Font("Verdana", 10, FontStyle.Regular, GraphicsUnit.Point);

            
        }
		#endregion
        
		#region timer1_Tick
        /// <summary>
        /// Rebuilds all tables and lists on each tick. The chart itself redraws on the picture
        /// box's next paint.
        /// </summary>
        private void timer1_Tick(object sender, System.EventArgs e)
        {
            updateCharts();
        }
		#endregion
        
		#region button4_Click
		/// <summary>
		/// Asks for confirmation with the application's startup path as the title, then clears all
		/// stored history and rebuilds everything from the empty store.
		/// </summary>
		private void button4_Click(object sender, System.EventArgs e)
        {
            if (MessageBox.Show("This will remove all data gathered! Are you sure you want to continue?", Application.StartupPath, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                hist.ClearAll();
                updateCharts();
            }
        }
		#endregion

		#region cbShowAll_CheckedChanged
		/// <summary>
		/// Copies the clicked checkbox's state to the shared flag, to the other checkboxes and to
		/// stat.showAllStats. The guard makes the events raised by the synced checkboxes return at
		/// once, so updateCharts runs once per change.
		/// </summary>
		private void cbShowAll_CheckedChanged(object sender, System.EventArgs e)
        {
            if (updateCheckboxes)
            {
                cbShowAll = ((CheckBox)sender).Checked;
                updateCheckboxes = false;
                cbShowAllo.Checked = cbShowAll;
                checkBox1.Checked = cbShowAll;
                checkBox2.Checked = cbShowAll;
                checkBox3.Checked = cbShowAll;
                this.stat.showAllStats = cbShowAll;
                updateCheckboxes = true;
                this.updateCharts();
            }
        }
		#endregion

		#region button5_Click
		/// <summary>
		/// Opens a chart window over the Weekly grid's table. As an owned form it closes and
		/// minimizes along with this window. button6 and button7 do the same for Monthly and Daily.
		/// </summary>
		private void button5_Click(object sender, System.EventArgs e)
        {
            Chart chart = new Chart((DataTable)ugWeekly.DataSource, "Weekly statistics graphic", new GraphColors());
            AddOwnedForm(chart);
            chart.Show();
        }
		#endregion

		#region button6_Click
		private void button6_Click(object sender, System.EventArgs e)
        {
            Chart chart = new Chart((DataTable)ugMonthly.DataSource, "Monthly statistics graphic", new GraphColors());
            AddOwnedForm(chart);
            chart.Show();
        }
		#endregion

		#region button7_Click
		private void button7_Click(object sender, System.EventArgs e)
        {
            Chart chart = new Chart((DataTable)ugDaily.DataSource, "Daily statistics graphic", new GraphColors());
            AddOwnedForm(chart);
            chart.Show();
        }
		#endregion

		#region button9_Click

		private void button9_Click(object sender, System.EventArgs e)
        {
        }
		#endregion

		#region button8_Click
		/// <summary>
		/// Writes the current chart bitmap in the format chosen by FilterIndex: 1 for JPEG, 2 for
		/// PNG, 3 for BMP. A failed save is reported in an error box.
		/// </summary>
		private void button8_Click(object sender, System.EventArgs e)
        {
            SaveFileDialog sd = new SaveFileDialog();
            sd.Title = "Save graphic as...";
            sd.OverwritePrompt = true;
            sd.Filter = "JPEG Image|*.jpg|PNG Image|*.png|Windows Bitmap (BMP)|*.bmp";

            if (sd.ShowDialog(this) != DialogResult.Cancel)
            {
                try
                {
                    if (sd.FilterIndex == 1)
                        this.buf.Save(sd.FileName, System.Drawing.Imaging.ImageFormat.Jpeg);
                    if (sd.FilterIndex == 2)
                        this.buf.Save(sd.FileName, System.Drawing.Imaging.ImageFormat.Png);
                    if (sd.FilterIndex == 3)
                        this.buf.Save(sd.FileName, System.Drawing.Imaging.ImageFormat.Bmp);
                }
                catch (Exception exx)
                {
                    MessageBox.Show("Could not save this image: " + exx.Message + "!", this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
		#endregion

		#region tabPage6_Click
		private void tabPage6_Click(object sender, System.EventArgs e)
        {
        
        }
		#endregion

		#region cbUpdatePorts(object, EventArgs)
		/// <summary>
		/// Either date picker changing reruns the whole rebuild, including the port list for the
		/// new range.
		/// </summary>
		private void cbUpdatePorts(object sender, System.EventArgs e)
        {
            this.updateCharts();
        }
		#endregion

		#region Reports_Resize(object, EventArgs)
		private void Reports_Resize(object sender, System.EventArgs e)
        {   
        }
		#endregion

		#region pbChart_Paint(object, PaintEventArgs)
		/// <summary>
		/// Redraws buf at the picture box's current size on every paint, then copies it unscaled to
		/// the top-left corner.
		/// </summary>
		private void pbChart_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
        {
            DrawChart();
            e.Graphics.DrawImageUnscaled(buf, 0, 0);
        }
		#endregion

		#region cbPercent_CheckedChanged(...)
		/// <summary>
		/// Rebuilds the data and draws at once through a temporary Graphics, instead of waiting for
		/// the next Paint. The using block releases that Graphics.
		/// </summary>
		private void cbPercent_CheckedChanged(object sender, System.EventArgs e)
        {
            this.updateCharts();
            DrawChart();
            using (Graphics pg = pbChart.CreateGraphics()) pg.DrawImageUnscaled(buf, 0, 0);
        }
		#endregion

		#region button10_Click(...)
		private void button10_Click(object sender, System.EventArgs e)
        {
            this.updateCharts();
            DrawChart();
            using (Graphics pg = pbChart.CreateGraphics()) pg.DrawImageUnscaled(buf, 0, 0);
        }
		#endregion

		#region cbVolDisplay_SelectedIndexChanged
		/// <summary>
		/// Rebuilds the volume lists from the selected measure (total, download or upload), then
		/// redraws and copies the chart immediately so the new view shows without a repaint.
		/// </summary>
		private void cbVolDisplay_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.updateCharts();
            DrawChart();
            using (Graphics pg = pbChart.CreateGraphics()) pg.DrawImageUnscaled(buf, 0, 0);
        }
		#endregion
	}
}
