/*
 * Tests the traffic API parts one at a time. The collector sums traffic per hour and writes a
 * gzip-compressed XML file. Other tests cover the reader on a corrupt file, the writer's wait on a
 * locked temp file, the netstat and ipconfig lookups, and the raw socket's packet parsing and
 * receive loop. The formatting, logging and plugin statistics helpers are checked last. Private
 * fields and methods are reached by name, so each part gets fixed input without live capture.
 */
using System;
using System.Collections;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;
using NET_Traffic_API.Communication;
using NET_Traffic_API.Data;
using NET_Traffic_API.External;
using NET_Traffic_API.Monitors;
using NET_Traffic_API.Utils;
using Xunit;

namespace Tests
{
	public class TrafficApiTests
	{
		/// <summary>
		/// Gives the current time cut to the hour, the key of the collector's per-hour tables.
		/// </summary>
		static DateTime Hour()
		{
			DateTime n = DateTime.Now;
			return new DateTime(n.Year, n.Month, n.Day, n.Hour, 0, 0);
		}

		[Fact]
		public void DataCollectorSumsPerHourCardProgramAndPortAndWritesTheFile()
		{
			using (new TempDir())
			{
				DataCollector dc = new DataCollector(new XmlProcessor());
				// Per the checks below, true counts as upload and false as download. Each push
				// adds its bytes and one use of its port.
				dc.PushData(true, 100, 80, "eth0", "browser");
				dc.PushData(false, 1000, 80, "eth0", "browser");
				// A null program name adds to the card only, so the EXE entry never sees port 53.
				dc.PushData(false, 50, 53, "eth0", null);
				dc.WriteData(true);
				Assert.True(File.Exists("traffic-statistics.data"));

				Hashtable read = new XmlProcessor().ReadData();
				Hashtable hour = (Hashtable)read[Hour()];
				TrafficData nic = (TrafficData)hour["NIC:eth0"];
				TrafficData exe = (TrafficData)hour["EXE:browser"];
				Assert.Equal(100, nic.up);
				// Down is 1000 + 50, and port 80 counts two pushes, not their bytes.
				Assert.Equal(1050, nic.down);
				Assert.Equal(2L, (long)nic.ports[80]);
				Assert.Equal(1L, (long)nic.ports[53]);
				Assert.Equal(1000, exe.down);
				Assert.False(exe.ports.ContainsKey(53));

				// A second collector starts from the saved totals and adds to them.
				DataCollector again = new DataCollector(new XmlProcessor());
				again.PushData(true, 1, 80, "eth0", null);
				again.WriteData(true);
				nic = (TrafficData)((Hashtable)new XmlProcessor().ReadData()[Hour()])["NIC:eth0"];
				// Up is the saved 100 plus 1 new; port 80 goes from 2 to 3.
				Assert.Equal(101, nic.up);
				Assert.Equal(3L, (long)nic.ports[80]);
			}
		}

		[Fact]
		public void CorruptDataFileShowsItsMessageAndKeepsWhatParsed()
		{
			using (new TempDir())
			{
				long ticks = Hour().Ticks;
				// Hour keys are stored as tick counts; the p_80 value and the second dt id are not
				// numbers.
				string xml = "<data><dt id=\"" + ticks + "\"><NIC name=\"eth0\" up=\"7\" down=\"9\" p_80=\"x\" /></dt><dt id=\"bad\" /></data>";
				using (FileStream fs = File.Create("traffic-statistics.data"))
				using (GZipStream zip = new GZipStream(fs, CompressionMode.Compress))
				{
					byte[] b = Encoding.UTF8.GetBytes(xml);
					zip.Write(b, 0, b.Length);
				}
				Hashtable read = null;
				// The reader is expected to show a message but still return the hour that parsed,
				// with its up and down intact, as its only entry.
				string shown = TempDir.CloseDialogs(() => read = new XmlProcessor().ReadData());
				Assert.Contains("Problem reading data", shown);
				TrafficData nic = (TrafficData)((Hashtable)read[new DateTime(ticks)])["NIC:eth0"];
				Assert.Equal(7, nic.up);
				Assert.Equal(9, nic.down);
				Assert.Single(read);
			}
		}

		static string OwnProgramName()
		{
			// Returns the short name of the running process from Linux's /proc; FindApplication is
			// expected to return it for ports this process holds.
			return File.ReadAllText("/proc/self/comm").Trim();
		}

		[Fact]
		public void WritingWaitsForABrieflyLockedTemporaryFileAndWritesOnce()
		{
			using (new TempDir())
			{
				TrafficData nic = new TrafficData();
				nic.up = 5;
				Hashtable hour = new Hashtable();
				hour["NIC:eth0"] = nic;
				Hashtable data = new Hashtable();
				data[Hour()] = hour;
				// FileShare.None makes every other open of the temp file fail until this stream
				// closes 1.5 s later.
				FileStream locked = File.Open("traffic-statistics.temp", FileMode.Create, FileAccess.ReadWrite, FileShare.None);
				Task.Delay(1500).ContinueWith(t => locked.Close());
				Stopwatch watch = Stopwatch.StartNew();
				new XmlProcessor().WriteData(data);
				// The tries at 0 and 1 s meet the lock, the one at 2 s writes; nothing is written again.
				Assert.InRange(watch.ElapsedMilliseconds, 1500, 3000);
				Assert.Equal(5, ((TrafficData)((Hashtable)new XmlProcessor().ReadData()[Hour()])["NIC:eth0"]).up);
			}
		}

		[Fact]
		public void NetStatNamesTheProgramOfALocalPortCachesItAndRereadsAfterMisses()
		{
			// Port 0 lets the system pick a free port, which is read back from LocalEndpoint.
			TcpListener first = new TcpListener(IPAddress.Loopback, 0);
			first.Start();
			string firstKey = "127.0.0.1:" + ((IPEndPoint)first.LocalEndpoint).Port;
			NetStat ns = new NetStat();
			// The first port is already listening when the instance is made, so it is found at
			// once.
			Assert.Equal(OwnProgramName(), ns.FindApplication(firstKey, "none"));
			first.Stop();

			TcpListener second = new TcpListener(IPAddress.Loopback, 0);
			second.Start();
			string secondKey = "127.0.0.1:" + ((IPEndPoint)second.LocalEndpoint).Port;
			try
			{
				// Not in the output read at start: misses until the 16th, then netstat is read again.
				for (int i = 0; i < 16; i++)
					Assert.Null(ns.FindApplication(secondKey, "none"));
				Assert.Equal(OwnProgramName(), ns.FindApplication(secondKey, "none"));
				// The closed port is no longer in netstat's output, but the cache still answers.
				Assert.Equal(OwnProgramName(), ns.FindApplication("none", firstKey));
			}
			finally { second.Stop(); }
		}

		[Fact]
		public void NetStatGivesNoProgramToAnEntryWithoutOneAndStopsWithoutATimer()
		{
			NetStat ns = new NetStat();
			// The text is set in Windows netstat -b layout: one entry followed by an ownership
			// error, then one followed by a service line and a bracketed program.
			Inside.Set(ns, "netstatText", "  TCP    0.0.0.0:445    host:0    LISTENING\n Can not obtain ownership information\n"
				+ "  TCP    0.0.0.0:135    host:0    LISTENING\n  RpcSs\n [svchost.exe]\n");
			// An entry followed by the ownership error gets no program, while the other gets the
			// name inside the brackets.
			Assert.Null(ns.FindApplication("0.0.0.0:445", "none"));
			Assert.Equal("svchost.exe", ns.FindApplication("0.0.0.0:135", "none"));
			// Stop must return normally on an instance whose text was set by hand.
			ns.Stop();
		}

		[Fact]
		public void IpConfigFindsTheLoopbackAddressAndZeroForAnUnknownCard()
		{
			IpConfig ipc = new IpConfig();
			Assert.Equal(new byte[] { 127, 0, 0, 1 }, ipc.FindIpAddress("adapter lo:"));
			// An unknown card gives four zero bytes, not null.
			Assert.Equal(new byte[4], ipc.FindIpAddress("no-such-card"));
		}

		/// <summary>
		/// Sets the private bound endpoint and calls the private Receive with a buffer and its
		/// length. Returns the event args, or null when no event was raised.
		/// </summary>
		static RawSocket.PacketArrivedEventArgs Receive(byte[] buf, string bound)
		{
			RawSocket rs = new RawSocket();
			typeof(RawSocket).GetField("endpoint", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(rs, IPAddress.Parse(bound));
			RawSocket.PacketArrivedEventArgs got = null;
			rs.PacketArrival += (s, e) => got = e;
			typeof(RawSocket).GetMethod("Receive", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(rs, new object[] { buf, buf.Length });
			return got;
		}

		static byte[] Packet()
		{
			byte[] buf = new byte[60];
			// 0x45 is IPv4 with a five-word, 20-byte header, and protocol 6 is TCP. Bytes 12 to 19
			// are the source address, then the destination address.
			buf[0] = 0x45; buf[9] = 6;
			new byte[] { 10, 0, 0, 5, 93, 184, 216, 34 }.CopyTo(buf, 12);
			buf[20] = 0xC0; buf[21] = 0x01; // source port 49153
			buf[22] = 0x01; buf[23] = 0xBB; // destination port 443
			return buf;
		}

		[Fact]
		public void RawSocketParsesTheIpHeaderAndMarksOutgoing()
		{
			RawSocket.PacketArrivedEventArgs e = Receive(Packet(), "10.0.0.5");
			Assert.Equal(6, e.Protocol);
			Assert.Equal("4", e.IPVersion);
			Assert.Equal(new byte[] { 10, 0, 0, 5 }, e.OriginationAddress);
			Assert.Equal(new byte[] { 93, 184, 216, 34 }, e.DestinationAddress);
			Assert.Equal(49153, e.OriginationPort);
			Assert.Equal(443, e.DestinationPort);
			// Message length is packet length minus header length: 60 - 20 = 40.
			Assert.Equal(60u, e.PacketLength);
			Assert.Equal(20u, e.HeaderLength);
			Assert.Equal(40u, e.MessageLength);
			// The packet is outgoing because its source equals the bound endpoint; with another
			// bound address it is not.
			Assert.True(e.Outgoing);

			Assert.False(Receive(Packet(), "10.0.0.6").Outgoing);
			// 19 bytes is shorter than a minimal IPv4 header, so no event is raised.
			Assert.Null(Receive(new byte[19], "10.0.0.5"));
			byte[] badHeader = Packet();
			// 0x44 gives a four-word, 16-byte header, below the 20-byte minimum, so this packet
			// raises no event either.
			badHeader[0] = 0x44;
			Assert.Null(Receive(badHeader, "10.0.0.5"));
		}

		[Fact]
		public void RawSocketLoopLogsAHandlersErrorAndEndsWhenTheSocketCloses()
		{
			using (new TempDir())
			{
				Socket udp = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
				udp.Bind(new IPEndPoint(IPAddress.Loopback, 0));
				RawSocket rs = new RawSocket();
				// A bound UDP socket and the loopback endpoint go into the private fields, so Run
				// reads ordinary datagrams.
				Inside.Set(rs, "socket", udp);
				Inside.Set(rs, "endpoint", IPAddress.Loopback);
				// The handler throws on every packet, so the loop's error path writes to the log.
				rs.PacketArrival += (s, e) => { throw new InvalidOperationException("handler failed"); };
				FileStream log = File.Create("log.txt");
				Log.addWriter(log);
				rs.KeepRunning = true;
				rs.Run();
				using (UdpClient client = new UdpClient())
					client.Send(Packet(), 60, (IPEndPoint)udp.LocalEndPoint);
				// The sleeps give the receive loop time to take the datagram and then to see the
				// closed socket.
				Thread.Sleep(500);
				// Closed while KeepRunning is still true: the loop ends instead of failing on a pool thread.
				udp.Close();
				Thread.Sleep(500);
				Log.removeWriter(log);
				log.Close();
				Assert.Contains("ERROR RawSocket: handler failed", File.ReadAllText("log.txt"));
			}
		}

		[Fact]
		public void CommonFormatsSpeedsAndAddresses()
		{
			Assert.Equal("1000B/s", Common.getSpeedString(1000));
			// Units step by 1024 and keep two decimals: 1536 / 1024 = 1.5, and 1500000 / 1048576
			// rounds to 1.43. ToString supplies the current culture's decimal separator.
			Assert.Equal((1.5).ToString() + "KB/s", Common.getSpeedString(1536));
			Assert.Equal((1.43).ToString() + "MB/s", Common.getSpeedString(1500000));
			Assert.Equal((2.0).ToString() + "GB/s", Common.getSpeedString(2L * 1024 * 1024 * 1024));
			// ipToString joins the bytes with commas and gives an empty string for an empty array;
			// ipEquals is false when the lengths differ.
			Assert.Equal("192,168,0,1", Common.ipToString(new byte[] { 192, 168, 0, 1 }));
			Assert.Equal("", Common.ipToString(new byte[0]));
			Assert.True(Common.ipEquals(new byte[] { 1, 2 }, new byte[] { 1, 2 }));
			Assert.False(Common.ipEquals(new byte[] { 1, 2 }, new byte[] { 1, 2, 3 }));
		}

		[Fact]
		public void LogWritesToRegisteredFiles()
		{
			using (TempDir dir = new TempDir())
			{
				FileStream fs = File.Create("log.txt");
				Log.addWriter(fs);
				// The true flag adds the ERROR prefix; the second write comes after removal and
				// must not reach the file.
				Log.Write("Test", "hello", true);
				Log.removeWriter(fs);
				Log.Write("Test", "after", false);
				fs.Close();
				string text = File.ReadAllText("log.txt");
				Assert.Contains("ERROR Test: hello", text);
				Assert.DoesNotContain("after", text);
			}
		}

		[Fact]
		public void PiStatisticsTurnsTheUsedFractionIntoBytes()
		{
			PluginInterface.piStatistics p = new PluginInterface.piStatistics(1, 2, 3, 4, 1000000, 0.25f, 5, 6, 7);
			// Used volume is the fraction times the size: 0.25 * 1000000 = 250000.
			Assert.Equal(250000, p.getVolumeUsed());
			Assert.Equal(1000000, p.getVolumeSize());
		}
	}
}
