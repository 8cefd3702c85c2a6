using System;
using System.Collections;
using System.Xml;
namespace SQL_Remote_Report
{
	/// <summary>
	/// This class definse the history of a 24 Hour period. From upload and downloading
	/// Also contains the different ports that made that transfer
	/// </summary>
	public class DayHistory
	{
		public DateTime date = new DateTime();	//Start date and time.
		public long upload = 0;					//TOTAL upload bytes
		public long download = 0;				//TOTAL download bytes
		/// <summary>
		/// Starts at 1 rather than 0 so the averages below never divide by zero on a fresh day.
		/// </summary>
		public long timeConnected = 1;			//TOTAL time spent on the internet
		public ArrayList ports = new ArrayList();	//Contains the ID of the port used
		public ArrayList counts = new ArrayList();	//How many times each port was used

		/// <summary>
		/// the total transfer used, download and upload combined,
		/// with no addition.
		/// </summary>
		/// <returns></returns>
		public long total()
		{
			return upload + download;
		}

		/// <summary>
		/// returns the number the average upload use.
		/// </summary>
		/// <returns></returns>
		public int avgup()
		{
			// Zero is reset to 1 here as well, which also changes the stored field; a day with no
			// time connected reports the whole upload as its average.
			if (timeConnected == 0) { timeConnected = 1; }
			return (int)(upload / timeConnected);
		}

		/// <summary>
		/// The average download used, over all the time connected.
		/// </summary>
		/// <returns></returns>
		public int avgdown()
		{
			if (timeConnected == 0) { timeConnected = 1; }
			return (int)(download / timeConnected);
		}

		//must get total number of days in the month to calculate the correct amount
		//of bandwidth per day. For months with 31 days, vs 28, 29, 30 days.
		/// <summary>
		/// This guesses how much data will be used this month.
		/// </summary>
		/// <returns></returns>
		public long estimated()
		{
			int d = DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month);
			// Scales the used amount from the days passed to the whole month. Example: 300 used
			// on day 10 of a 30-day month gives 300*30/10 = 900.
			return ((upload + download) * d) / DateTime.Now.Day;
		}

		/// <summary>
		/// Guesses how much uploaded data will be used this month.
		/// </summary>
		/// <returns></returns>
		public long estimatedup()
		{
			int d = DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month);			//Again, need correct day value for month
			// Same scaling for upload alone: 90 on day 15 of 30 gives 180.
			return (upload * d) / DateTime.Now.Day;
		}

		/// <summary>
		/// Guesses how much download data will be used this month.
		/// </summary>
		/// <returns></returns>
		public long estimateddown()
		{
			int d = DateTime.DaysInMonth(DateTime.Now.Year, DateTime.Now.Month);			//Again, need correct day value for month
			// Same scaling for download alone: 60 on day 31 of 31 gives 60.
			return (download * d) / DateTime.Now.Day;
		}


		//Old ways of calling this
		public long getTotal() { return download + upload; }

		public void AddHistory(DayHistory h)
		{	//Combines History information with other history information.
			//Useful when stats has different history class that need to be combined.
			try
			{
				upload += h.upload;
				download += h.download;
				// Totals are added before ports are merged, so if the port merge throws, the byte
				// and time totals are kept while the port lists may be partly merged.
				timeConnected += h.timeConnected;

				int idx = 0, count2 = 0;
				bool match = false;

				// ports and counts are parallel lists; count2 tracks the position in h.counts
				// matching each port of h.
				foreach (int o in h.ports)
				{
					match = false;
					idx = 0;
					foreach (int i in ports)
					{
						if (i == o)
						{			//If port is already used, than just add to the total.
							// Counts are stored boxed as long, so they must be unboxed as long;
							// unboxing as int would throw.
							counts[idx] = (long)counts[idx] + (long)h.counts[count2];
							match = true;
						}
						idx++;
					}
					if (!match)
					{	//Otherwise, if not already used, create a new port for it to use.
						// The boxed value is added from h as it is, keeping the pairing of port
						// and count at the same index.
						counts.Add(h.counts[count2]);
						ports.Add(o);
					}
					count2++;
				}
			}
			catch { }
		}
		
		/// <summary>
		/// Ports and counts are added in document order, so each port element must be followed by
		/// its count for the two lists to stay paired as Save writes them.
		/// </summary>
		private void loadPorts(XmlElement xmlDoc)
		{
			foreach (XmlElement node in xmlDoc)
			{
				if (node.Name == "port")
					ports.Add(Int32.Parse(node.InnerText));
				if (node.Name == "count")
					counts.Add(Int64.Parse(node.InnerText));
			}
		}
		/// <summary>
		/// called when you want to add a port to this history
		/// </summary>
		/// <param name="port">Port to be added. If port already exist, just adds to the count.</param>
		public void addPort(int port)
		{
			bool match = false;
			int idx = 0;
			foreach (int i in ports)
			{
				if (i == port)
				{
					match = true;
					counts[idx] = (long)counts[idx] + 1;
				}
				idx++;
			}
			if (!match)
			{
				ports.Add(port);
				// Stored as a long so later casts to long in this class succeed.
				counts.Add((long)1);
			}
		}
		/// <summary>
		/// Gets the total amounts of ports used
		/// </summary>
		/// <returns></returns>
		public long getPortCounts()
		{
			long c = 0;
			foreach (long i in counts)
				c += i;
			return c;
		}

		/// <summary>
		/// Returns the value of the specified port used,
		/// returns 0 if port does not exist.
		/// </summary>
		/// <param name="port"></param>
		/// <returns></returns>
		public long getPort(int port)
		{
			int idx = 0;
			foreach (int i in ports)
			{
				if (i == port)
					return (long)counts[idx];
				idx++;
			}
			return 0;
		}
		/// <summary>
		/// For saving with statistics.
		/// </summary>
		/// <param name="xmlDoc"></param>
		public void Save(XmlTextWriter xmlDoc)
		{
			xmlDoc.WriteElementString("date", this.date.Ticks.ToString());
			xmlDoc.WriteElementString("upload", this.upload.ToString());
			xmlDoc.WriteElementString("download", this.download.ToString());
			xmlDoc.WriteElementString("timeConnected", this.timeConnected.ToString());
			xmlDoc.WriteStartElement("ports");
			for (int i = 0; i < this.ports.Count; i++)
			{
				// Writes each port directly followed by its count, the order loadPorts
				// relies on to rebuild both lists.
				xmlDoc.WriteElementString("port", "" + (int)this.ports[i]);
				xmlDoc.WriteElementString("count", "" + (long)this.counts[i]);
			}
			xmlDoc.WriteEndElement();
		}
	}
}
