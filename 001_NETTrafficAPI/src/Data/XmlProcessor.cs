/*
 * Stores traffic statistics as gzip-compressed XML. ReadData builds a table keyed by DateTime;
 * each value is a table that maps "element:name" keys to TrafficData. WriteData writes the same
 * shape through writeTable and the three-argument WriteData, which emit one dt element per
 * timestamp and one child per network. It writes to a temporary file first, reloads that file to
 * confirm it parses, then replaces the data file, and retries when any step fails.
 */
using System;
using System.Text;
using System.Collections;
using System.IO.Compression;
using System.IO;
using System.Xml;
using System.Windows.Forms;
using System.Threading;

namespace NET_Traffic_API.Data
{
	internal class XmlProcessor : DataProcessor
	{
		private string path = "traffic-statistics.data"; //can be changed
		private string tmp_path = "traffic-statistics.temp"; //can be changed

		/// <summary>
		/// Returns whatever parsed. A bad timestamp, network or attribute is skipped on its own,
		/// and any failure sets shownErrorMsg so the message box appears once, after the streams
		/// are closed.
		/// </summary>
		public Hashtable ReadData()
		{
			Hashtable data = new Hashtable();
			if (!File.Exists(path)) return data; //no data yet

			XmlDocument xmlDoc = new XmlDocument();

			bool shownErrorMsg = false;
			FileStream fs = null;
			GZipStream zip = null;
			try
			{
				fs = File.Open(path, FileMode.Open, FileAccess.Read);
				zip = new GZipStream(fs, CompressionMode.Decompress);
				xmlDoc.Load(zip);
				//get time stamps
				foreach (XmlElement xml_ts in xmlDoc.DocumentElement.ChildNodes)
				{
					try
					{
						string id = xml_ts.Attributes["id"].Value;
						// The id attribute holds DateTime ticks, the form writeTable writes.
						DateTime val = new DateTime(long.Parse(id));
						//get networks
						Hashtable back_data = new Hashtable();
						foreach (XmlElement xmlN in xml_ts.ChildNodes)
						{
							try
							{
								string networkId = xmlN.Name;
								string networkName = "";
								TrafficData traffic_data = new TrafficData();

								//load all the attributes
								foreach (XmlAttribute attribute in xmlN.Attributes)
								{
									try
									{
										if (attribute.Name == "name")
											networkName = attribute.Value;
										else if (attribute.Name == "up")
											traffic_data.up = long.Parse(attribute.Value);
										else if (attribute.Name == "down")
											traffic_data.down = long.Parse(attribute.Value);
										else
										{
											// Any other attribute is a port count: Substring(2)
											// drops the two-character prefix, so "p_80" yields
											// port 80.
											int port = int.Parse(attribute.Name.Substring(2));
											long port_val = long.Parse(attribute.Value);
											traffic_data.ports.Add(port, port_val);
										}
									}
									catch
									{
										shownErrorMsg = true;
									}

								}

								// Rebuilds the key that was split on write, e.g. element abc with
								// name Ethernet gives "abc:Ethernet". A duplicate key throws here,
								// and that network is skipped.
								back_data.Add(networkId + ":" + networkName, traffic_data);
							}
							catch
							{
								shownErrorMsg = true;
							}
						}
						// A duplicate timestamp throws here, which drops the whole dt element.
						data.Add(val, back_data);
					}
					catch
					{
						shownErrorMsg = true;
					}
				}
			}
			catch
			{
				shownErrorMsg = true;
			}
			finally
			{
				if (zip != null) zip.Close();
				if (fs != null) fs.Close();
			}

			if (shownErrorMsg)
			{
				MessageBox.Show("NET Traffic Meter 3 has a corrupt data files, the statistics cannot be loaded at this time.",
						"Problem reading data or settings", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}

			return data;
		}

		public void WriteData(Hashtable data)
		{
			WriteData(data, 5); //write data, retry 5 times
		}

		/// <summary>
		/// NOT THREAD SAFE!!!
		/// </summary>
		private void WriteData(Hashtable data, int attempt)
		{
			// Starting from 5, attempts 5 down to 0 all run, so there are at most six tries.
			if (attempt < 0) return; //give up we've tried....

			//write out to file
			FileStream fs = null;
			GZipStream zip = null;
			try
			{
				fs = File.Create(tmp_path);
				zip = new GZipStream(fs, CompressionMode.Compress);

				XmlTextWriter writer = new XmlTextWriter(zip, System.Text.Encoding.UTF8);
				writer.WriteStartDocument();
				writer.WriteStartElement("data");

				foreach (DateTime key in data.Keys)
				{
					Hashtable value = (Hashtable)data[key];
					writeTable(writer, value, key);
				}

				writer.WriteEndElement();
				writer.WriteEndDocument();
				writer.Flush();
				zip.Flush();
			}
			catch
			{
				// The temporary file is closed before the retry creates it again; the retry does
				// the rest.
				if( zip!=null) zip.Close();
				if( fs!= null) fs.Close();
				Thread.Sleep(1000);
				attempt--;
				WriteData(data, attempt);
				return;
			}
			finally
			{
				if( zip!=null) zip.Close();
				if( fs!= null) fs.Close();
			}

			try
			{
				// Reloads the temporary file to confirm it is complete, parseable XML before it
				// replaces the data file. A load failure falls through to the retry below.
				FileStream fs_orig = File.Open(tmp_path, FileMode.Open, FileAccess.Read);
				GZipStream zip_orig = new GZipStream(fs_orig, CompressionMode.Decompress);
				XmlDocument xmlDoc = new XmlDocument();
				try { xmlDoc.Load(zip_orig); }
				finally { zip_orig.Close(); fs_orig.Close(); }

				if (File.Exists(path))
				{
					// File.Move throws when the destination exists, so the old file is deleted
					// first.
					File.Delete(path);
					File.Move(tmp_path, path);
				}
				else
				{
					File.Move(tmp_path, path);
				}
			}
			catch
			{
				Thread.Sleep(1000);
				attempt--;
				WriteData(data, attempt);
			}
		}



		/// <summary>
		/// Emits one dt element whose id is the timestamp's ticks, with one child element per
		/// network entry.
		/// </summary>
		private void writeTable(XmlTextWriter writer, Hashtable table, DateTime key)
		{
			writer.WriteStartElement("dt");
			writer.WriteAttributeString("id", key.Ticks.ToString());

			foreach (string id in table.Keys)
			{
				WriteData(writer, (TrafficData)table[id], id);
			}

			writer.WriteEndElement();
		}

		private void WriteData(XmlTextWriter writer, TrafficData trafficData, string id)
		{
			// The id must be a three-character element name, one separator character, then the
			// network name: "abc:Ethernet" becomes <abc name="Ethernet">. An id shorter than four
			// characters throws from Substring.
			writer.WriteStartElement(id.Substring(0, 3));

			writer.WriteAttributeString("name", id.Substring(4));
			writer.WriteAttributeString("up", trafficData.up.ToString());
			writer.WriteAttributeString("down", trafficData.down.ToString());
			foreach (int port in trafficData.ports.Keys)
			{
				// Ports are written as p_ plus the number, the form ReadData parses back.
				writer.WriteAttributeString("p_" + port, ((long)trafficData.ports[port]).ToString());
			}
			writer.WriteEndElement();
		}

	}
}
