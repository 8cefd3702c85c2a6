using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace SQL_Remote_Report
{
	/// <summary>
	/// This class contains an ArrayList that is full of the database items that have been loaded
	/// from the XML document or file.
	/// </summary>
	public class Settings
	{
		public ArrayList dbs = new ArrayList();	//contains all database items that were loaded
		public Statistics stats;
		/// <summary>
		/// Creates empty settings.
		/// </summary>
		public Settings()
		{
		}

		/// <summary>
		/// This is called when you want to open a file of DBItems
		/// </summary>
		/// <param name="xmlDoc">The path to the XML document</param>
		public Settings(string xmlDoc)
		{
			// Any exception while loading, including a malformed element or a bad DBItem, is
			// reported in a message box and swallowed, so the object is still built with whatever
			// items were added before the failure.
			try
			{
				if (File.Exists(xmlDoc))
				{
					XmlDocument config = new XmlDocument();
					config.Load(xmlDoc);
					DBItem h;
					// Every child element of the root is treated as a DBItem, whatever its tag
					// name, which matches Save writing only DBItem elements under Root.
					foreach (XmlElement node in config.DocumentElement)
					{
						h = new DBItem(node); //Create the DBItem with the information in the XMLNode
						dbs.Add(h);	//Add the item.
					}
				}
			}
			catch (Exception ex)
			{
				MessageBox.Show("Could not read settings: " + ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		
		public bool Save(string xmlDoc)
		{
			try
			{
				// The old file is deleted before the new one is written, so a failure part way
				// through leaves no settings file at all.
				if (File.Exists(xmlDoc))
					File.Delete(xmlDoc);
				XmlTextWriter xt = new XmlTextWriter(xmlDoc, System.Text.Encoding.UTF8);
				xt.Formatting = Formatting.Indented;
				xt.WriteStartDocument(true);
				xt.WriteStartElement("Root");

				Save(xt);

				xt.WriteEndElement();
				xt.WriteEndDocument();
				xt.Close();
				return true;
			}
			catch(Exception ex)
			{
				MessageBox.Show("Problem trying to save settings: "+ex.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return false;
			}
		}

		private void Save(XmlTextWriter xmlDoc)							//writes every DBItem to the document
		{
			foreach(DBItem x in dbs)
			{
				xmlDoc.WriteStartElement("DBItem");
				x.Save(xmlDoc);
				xmlDoc.WriteEndElement();
			}
		}
	}
}
