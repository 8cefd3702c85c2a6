/*
 * Keeps one day's traffic: upload, download and connected-time counters, 24 hourly buckets, and
 * per-port counts in two parallel lists where counts[i] belongs to ports[i]. AddHistory sums
 * records into week or month totals, and addPort grows the port lists. Save writes the names the
 * XML constructor reads.
 */
using System;
using System.Xml;
using System.Collections;

namespace NET_Traffic_Meter
{
	/// <summary>
	/// Summary description for DayHistory.
	/// </summary>
	public class DayHistory
	{
		public DateTime date;
		public long upload;
		public long download;
		public long timeConnected;
		public ArrayList ports = new ArrayList();
		public ArrayList counts = new ArrayList();
		public long[] hourly = new long[24];

		public DayHistory()
		{
			// Date part only, so the time is midnight today.
			date = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
		}
		
		public long getTotal()
		{
			return this.download+this.upload;
		}

		/// <summary>
		/// Buckets above border are left out entirely, not capped: buckets 100, 500, 50 with border
		/// 200 give 150.
		/// </summary>
		public long getTotalBorder(long border)
		{
			long total=0;
			for (int i=0; i<this.hourly.Length; i++)
			{
				if (this.hourly[i]<=border) total+=this.hourly[i];
			}
			return total;
		}

		/// <summary>
		/// With addPorts, a port already present gets h's count added, and a new port is appended.
		/// The counts must be boxed longs for the casts to unbox. Any exception is swallowed, so a
		/// merge can stop partway.
		/// </summary>
		public void AddHistory(DayHistory h, bool addPorts)
		{
			try
			{
				this.upload+=h.upload;
				this.download+=h.download;
				this.timeConnected+=h.timeConnected;
				for (int i=0; i<hourly.Length; i++)
				{
					hourly[i]+=h.hourly[i];
				}
				if (addPorts)
				{
					int a=0;
					int bb=0;
					bool exists=false;
					foreach(int b in h.ports)
					{
						exists=false;
						a=0;
						foreach(int bl in ports)
						{
							if (bl==b)
							{
								counts[a]=(long)counts[a]+(long)h.counts[bb];
								exists=true;
							}
							a++;
						}
						if (!exists)
						{
							counts.Add(h.counts[bb]);
							ports.Add(b);
						}
						bb++;
					}
				}
			}
			catch
			{
			}
		}

		private void loadPorts(XmlElement xmlDoc)
		{
			foreach(XmlElement xe in xmlDoc)
			{
				if (xe.Name=="port") ports.Add(Int32.Parse(xe.InnerText));
				if (xe.Name=="count") counts.Add(Int64.Parse(xe.InnerText));
			}
		}

		/// <summary>
		/// The date is either Y/M/D, as Save writes it, or a single tick count. Save's trailing ';'
		/// yields a 25th empty piece that the loop never reads.
		/// </summary>
		public DayHistory(XmlElement xmlDoc)
		{
			string s=xmlDoc.GetElementsByTagName("date")[0].InnerText;
			string[] ssplit=s.Split('/');
			if (ssplit.Length==1) date = new DateTime(Int64.Parse(ssplit[0]));
			else date = new DateTime(Int32.Parse(ssplit[0]), Int32.Parse(ssplit[1]), Int32.Parse(ssplit[2]));

			foreach(XmlElement xe in xmlDoc)
			{
				if (xe.Name=="upload") upload=Int64.Parse(xe.InnerText);
				if (xe.Name=="download") download=Int64.Parse(xe.InnerText);
				if (xe.Name=="timeConnected") timeConnected=Int64.Parse(xe.InnerText);
				if (xe.Name=="ports") this.loadPorts(xe);
				if (xe.Name=="hourly") 
				{
					string[] hourl=xe.InnerText.Split(';');
					for (int i=0; i<hourly.Length; i++)
						hourly[i]=Int64.Parse(hourl[i]);
				}
			}			
		}

		/// <summary>
		/// Add port to ports statistic (packets)
		/// </summary>
		/// <param name="port"></param>
		public void addPort(int port)
		{
			// A match adds 1 to its count; otherwise the port is appended with a count of 1, boxed
			// as long so that later (long) casts work.
			bool exists=false;
			int i=0;
			foreach(int a in ports)
			{
				if (a==port) 
				{
					exists=true;
					counts[i]=(long)counts[i]+1;
				}
				i++;
			}
			if (!exists) 
			{
				ports.Add(port);
				counts.Add((long)1);
			}
		}

		/// <summary>
		/// Add port to ports statistic (counting with size)
		/// </summary>
		/// <param name="port"></param>
		public void addPort(int port, int size)
		{
			// Adds size instead of 1, so counts hold summed sizes rather than hits.
			bool exists=false;
			int i=0;
			foreach(int a in ports)
			{
				if (a==port) 
				{
					exists=true;
					counts[i]=(long)counts[i]+size;
				}
				i++;
			}
			if (!exists) 
			{
				ports.Add(port);
				counts.Add((long)size);
			}
		}

		public long getPortCounts()
		{
			long count=0;
			foreach (long a in this.counts)
			{
				count+=a;
			}
			return count;
		}

		public long getPort(int port)
		{
			int i=0;
			foreach (int a in this.ports)
			{
				if (a==port) return (long)this.counts[i];
				i++;
			}
			return 0;
		}

		public void Save(XmlTextWriter xmlDoc, bool savePort)
		{
			string d=this.date.Year+"/"+this.date.Month+"/"+this.date.Day;
			xmlDoc.WriteElementString("date", d);
			xmlDoc.WriteElementString("upload", this.upload.ToString());
			xmlDoc.WriteElementString("download", this.download.ToString());
			xmlDoc.WriteElementString("timeConnected", this.timeConnected.ToString());
			string hours="";
			for (int i=0; i<hourly.Length; i++)
			{
				hours+=hourly[i]+";";
			}
			xmlDoc.WriteElementString("hourly", hours);
			xmlDoc.WriteStartElement("ports");
			if (savePort)
			{
				long portCounts=0;
				for (int i=0; i<this.ports.Count; i++)
				{
					portCounts+=(long)counts[i];
				}
				for (int i=0; i<this.ports.Count; i++)
				{
					// Keeps ports whose integer share is at least 1%: with a total of 1000, a
					// count of 9 gives 900/1000 = 0 and is dropped, while 10 gives 1 and is kept.
					if (((long)counts[i]*100/portCounts)>=1) 
					{
						xmlDoc.WriteElementString("port", ""+(int)ports[i]);
						xmlDoc.WriteElementString("count", ""+(long)counts[i]);
					}
				}
			}
			xmlDoc.WriteEndElement();
		}
	}
}
