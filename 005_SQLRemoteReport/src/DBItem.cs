using System;
using System.Xml;
namespace SQL_Remote_Report
{
	/// <summary>
	/// One database the report can read: where it is and how to log on.
	/// </summary>
	public class DBItem
	{
		public string name = "New database";	//The name shown in the list
		public string type = "MySQL";			//"MySQL" or "MS SQL"
		public string server = "localhost";
		public string database = "ntm";
		public string user = "";
		public string password = "";

		public DBItem()
		{
		}

		/// <summary>
		/// Elements with unknown names are ignored and fields missing from the element keep their
		/// defaults.
		/// </summary>
		public DBItem(XmlElement xe)
		{
			foreach (XmlElement xmlNode in xe.ChildNodes)
			{
				if (xmlNode.Name == "name")
					name = xmlNode.InnerText;
				if (xmlNode.Name == "type")
					type = xmlNode.InnerText;
				if (xmlNode.Name == "server")
					server = xmlNode.InnerText;
				if (xmlNode.Name == "database")
					database = xmlNode.InnerText;
				if (xmlNode.Name == "user")
					user = xmlNode.InnerText;
				if (xmlNode.Name == "password")
					password = xmlNode.InnerText;
			}
		}

		/// <summary>
		/// Element names must match those read by the constructor.
		/// </summary>
		public void Save(XmlTextWriter xt)
		{
			xt.WriteElementString("name", name);
			xt.WriteElementString("type", type);
			xt.WriteElementString("server", server);
			xt.WriteElementString("database", database);
			xt.WriteElementString("user", user);
			xt.WriteElementString("password", password);
		}
	}
}
