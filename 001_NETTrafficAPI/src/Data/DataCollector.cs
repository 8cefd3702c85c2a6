/*
 * Accumulates byte and port counters per hour for each network card and each application, folds
 * them into a longer-lived table, and hands that table to registered processors for writing.
 * PushData records into dailyData, pushDailyData merges dailyData into allData and clears it, and
 * WriteData performs that merge and then writes allData through each processor. WriteData runs on
 * a timer or can be called directly. Locks are always taken on dailyData before allData.
 */
using System;
using System.Collections;
using NET_Traffic_API.Communication;
using System.Timers;

namespace NET_Traffic_API.Data
{
	/// <summary>
	/// Classes working with the data files. Should probably be divided into
	/// some smaller classes, but anyway...
	/// </summary>
	public class DataCollector
	{
		private Hashtable allData;
		private Hashtable dailyData;
		private ArrayList writers;
		private Timer timer;
		/// <summary>
		/// Milliseconds, so one minute; the constructor reads it only once to create the timer.
		/// </summary>
		public int diskTimeInterval = 1000*60;
		private static DataCollector instance;

		/// <summary>
		/// The reader's ReadData result seeds allData, and that same object is the only writer
		/// registered.
		/// </summary>
		public DataCollector(DataProcessor reader){
			allData = reader.ReadData();
			dailyData = new Hashtable();
			writers = new ArrayList();
			writers.Add(reader);
			timer = new Timer(diskTimeInterval);
			timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
			timer.Start();
		}

		private void timer_Elapsed(object sender, ElapsedEventArgs e)
		{
			WriteData(false);
		}

		public static DataCollector GetInstance(){
			if(instance == null){
				instance = new DataCollector(new XmlProcessor());
			}
			return instance;
		}
		
		public void PushData(bool upload, int packetsize, int port, string netname, string appname){
			lock(dailyData){
				DateTime dateKey = getKey();
				Hashtable dataTable = getData(dailyData, dateKey);
				// Keys are prefixed with NIC: or EXE: so a card and an application with the same
				// name stay separate; a null appname is counted only for the card.
				TrafficData netCardData = getTrafficData(dataTable, "NIC:"+netname);
				TrafficData applicationData = null;
				if(appname != null){
					applicationData = getTrafficData(dataTable, "EXE:"+appname);
				}
				if(upload){
					netCardData.up += packetsize;
					if(applicationData != null)
						applicationData.up += packetsize;
				}else{
					netCardData.down += packetsize;
					if(applicationData != null)
						applicationData.down += packetsize;
				}
				countPort(netCardData, port);
				if(applicationData != null)
					countPort(applicationData, port);
				// Count is the number of hour keys, not packets.
				if(dailyData.Count > 1000000){
					pushDailyData();
				}
			}
		}

		private void countPort(TrafficData data, int port){
			if(data.ports.ContainsKey(port)){
				long count = (long)data.ports[port];
				count++;
				data.ports[port] = count;
			}else{
				data.ports.Add(port, 1L);
			}
		}

		/// <summary>
		/// Truncates local time to the hour: 14:37:52 becomes 14:00:00, so every packet in that
		/// hour shares one key.
		/// </summary>
		private DateTime getKey(){
			DateTime time = DateTime.Now;
			return new DateTime(time.Year, time.Month, time.Day, time.Hour, 0, 0);
		}

		private Hashtable getData(Hashtable source, DateTime key){
			Hashtable ret = null;
			if(source.ContainsKey(key)){
				ret = (Hashtable)source[key];
			}else{
				ret = new Hashtable();
				source.Add(key, ret);
			}
			return ret;
		}

		private TrafficData getTrafficData(Hashtable dataTable, string key){
			TrafficData ret = null;
			if(dataTable.ContainsKey(key)){
				ret = (TrafficData)dataTable[key];
			}else{
				ret = new TrafficData();
				dataTable.Add(key, ret);
			}
			return ret;
		}

		private void pushDailyData(){
			lock(allData)
			{
				Log.Write("DataCollector", "Pushing daily data...", false);
				// Hours or ids absent from allData are added as the same objects dailyData held,
				// and clearing dailyData afterwards drops only its references to them.
				foreach(DateTime key in dailyData.Keys){
					if(allData.ContainsKey(key)){
						Hashtable dailyTable = (Hashtable)dailyData[key];
						Hashtable allTable = (Hashtable)allData[key];
						foreach(string id in dailyTable.Keys){
							if(allTable.ContainsKey(id)){
								TrafficData allTraffic = (TrafficData)allTable[id];
								TrafficData dailyTraffic = (TrafficData)dailyTable[id];
								allTraffic.up += dailyTraffic.up;
								allTraffic.down += dailyTraffic.down;
								foreach(int port in dailyTraffic.ports.Keys){
									if(allTraffic.ports.ContainsKey(port)){
										long i = (long)allTraffic.ports[port];
										i += (long)dailyTraffic.ports[port];
										allTraffic.ports[port] = i;
									}else{
										allTraffic.ports.Add(port, dailyTraffic.ports[port]);
									}
								}
							} else{
								allTable.Add(id, dailyTable[id]);
							}
						}
					} else {
						allData.Add(key, dailyData[key]);
					}
				}
				dailyData.Clear();
				Log.Write("DataCollector", "Pushing daily data... done", false);
			}
		}

		public void WriteData(bool closeDown){
			lock(dailyData){
				pushDailyData();
			}
			lock(allData)
			{
				foreach(DataProcessor reader in writers){
					reader.WriteData(allData);
				}
			}
			if(closeDown){
				timer.Stop();
			}
		}

	}

	public class TrafficData{
		public long up;
		public long down;
		public Hashtable ports = new Hashtable();
	}
}
