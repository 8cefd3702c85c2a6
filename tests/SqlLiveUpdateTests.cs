/*
 * Checks the SQL Live Update plugin against a local MySQL database. Helpers write the plugin's
 * settings file, query the table directly and build a host holding today's statistics. One test
 * loads the plugin through the host and lets init export. It then changes the values and exports
 * again through the plugin's private window. The other tests cover a server that cannot be reached
 * and a settings round trip through the window.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ExampleHost;
using MySqlConnector;
using SQL_Live_Update;
using Xunit;

namespace Tests
{
	public class SqlLiveUpdateTests
	{
		/// <summary>
		/// RemoteReportTests uses this too, so both suites read and write the same database.
		/// </summary>
		public const string Connection = "Server=localhost;Database=ntm;User ID=ntm;Password=ntm";

		internal static void WriteSettings(string server)
		{
			// Overwrites the plugin's settings file with MySQL, fixed credentials and an export
			// interval of 5.
			File.WriteAllText(Form1.SettingsFile, "<SQLLiveUpdate><type>MySQL</type><server>" + server + "</server><database>ntm</database><user>ntm</user><password>ntm</password><interval>5</interval></SQLLiveUpdate>");
		}

		internal static object Query(string sql)
		{
			using (MySqlConnection con = new MySqlConnection(Connection))
			{
				con.Open();
				// Opens a new connection for each call and returns the first column of the first
				// row, or null when no row matches.
				return new MySqlCommand(sql, con).ExecuteScalar();
			}
		}

		static DayTableHost Host(string up, string down, string time, string ports)
		{
			DayTableHost host = new DayTableHost();
			host.setStatsValue(DateTime.Today, "upload", up);
			host.setStatsValue(DateTime.Today, "download", down);
			host.setStatsValue(DateTime.Today, "timeConnected", time);
			host.setStatsValue(DateTime.Today, "ports", ports);
			return host;
		}

		[Fact]
		public void HostedPluginExportsTodayAndUpdatesTheSameRow()
		{
			WriteSettings("localhost");
			// Dropping the table first leaves only the rows this test writes.
			Query("DROP TABLE IF EXISTS " + Form1.Table);
			DayTableHost host = Host("1000", "2000", "60", "80:5;443:7;");
			PluginInterface.Plugin plugin = DayTableHost.Load(typeof(Starter).Assembly.Location);
			plugin.host = host;
			// Init exports at once, so today's row can be read back straight away.
			Assert.True(plugin.init());
			Assert.Equal(2000L, Convert.ToInt64(Query("SELECT download FROM " + Form1.Table + " WHERE day = CURDATE()")));
			Assert.Equal("80:5;443:7;", Query("SELECT ports FROM " + Form1.Table));

			host.setStatsValue(DateTime.Today, "upload", "1500");
			host.setStatsValue(DateTime.Today, "ports", "80:6;");
			Inside.Get<Form1>(plugin, "wnd").Export();
			// A second export on the same day updates that row rather than adding one.
			// timeConnected keeps 60 because only upload and ports changed.
			Assert.Equal(1L, Convert.ToInt64(Query("SELECT COUNT(*) FROM " + Form1.Table)));
			Assert.Equal(1500L, Convert.ToInt64(Query("SELECT upload FROM " + Form1.Table)));
			Assert.Equal(60L, Convert.ToInt64(Query("SELECT timeConnected FROM " + Form1.Table)));
			Assert.Equal("80:6;", Query("SELECT ports FROM " + Form1.Table));
			plugin.destroy();
		}

		[Fact]
		public void UnreachableServerLeavesAStatusMessage()
		{
			WriteSettings("unreachable.invalid");
			Starter plugin = new Starter();
			plugin.host = Host("1", "2", "3", "");
			// Init still reports success when the server cannot be reached; the failure shows only
			// in the status label.
			Assert.True(plugin.init());
			Assert.StartsWith("Export failed", Inside.Get<Label>(Inside.Get<Form1>(plugin, "wnd"), "lbStatus").Text);
			plugin.destroy();
		}

		[Fact]
		public void SavedSettingsReadBack()
		{
			File.Delete(Form1.SettingsFile);
			// A null host is enough for the settings window alone, and deleting the file first
			// makes it start from defaults.
			Form1 f = new Form1(null);
			// Index 1 is MS SQL, as the read-back below expects.
			Inside.Get<ComboBox>(f, "cbType").SelectedIndex = 1;
			Inside.Get<TextBox>(f, "txServer").Text = "db.example";
			Inside.Get<TextBox>(f, "txUser").Text = "me";
			Inside.Get<TextBox>(f, "txPassword").Text = "secret";
			Inside.Get<NumericUpDown>(f, "udInterval").Value = 12;
			Inside.Call(f, "btSave_Click");

			Form1 back = new Form1(null);
			Assert.Equal("MS SQL", Inside.Get<ComboBox>(back, "cbType").SelectedItem);
			Assert.Equal("db.example", Inside.Get<TextBox>(back, "txServer").Text);
			Assert.Equal("me", Inside.Get<TextBox>(back, "txUser").Text);
			Assert.Equal("secret", Inside.Get<TextBox>(back, "txPassword").Text);
			Assert.Equal(12, Inside.Get<NumericUpDown>(back, "udInterval").Value);
			File.Delete(Form1.SettingsFile);
		}
	}
}
