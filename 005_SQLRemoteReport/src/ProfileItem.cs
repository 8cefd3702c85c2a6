using System;
using System.Xml;
namespace SQL_Remote_Report
{
	/// <summary>
	/// This is the information associated in a profile.
	/// </summary>
	public class ProfileItem
	{
		public int minimumUp = 1024;		//Miniumum speed, upload (1024 bytes)
		public int minimumDown = 1024;		//Minimum download speed (1024 bytes)
		public int bandUp = 1024;			//upload graph band size (max standerd)
		public int bandDown = 1024;			//download graph band size (max standard)
		/// <summary>
		/// Auto-adjust grows the band to the rates seen; fallback settings control stepping it back
		/// down by fallbackSize.
		/// </summary>
		public bool autoAdjustBand = true;	//True to auto adjust band. Stops this from learning at high rates
		public bool fallbackBand = false;	//Downgrades the auto adjust limit
		public int fallbackSize = 1024;		//Size to step down to (1024)
		public bool drawUpRelative = false; //Draw the upload irrelevant to download (start at bottom)
		public string name = "Automatic";	//The name of the profile.
		public int hideTime = 5;			//Seconds before hide
		public int hideTransfer = 3;		//Kilobytes before hiding
		public bool hideOn = false;			//Enable auto hide

		public ProfileItem()
		{
		}

		/// <summary>
		/// Elements with unknown names are ignored and fields missing from the element keep their
		/// defaults; a value that fails to parse throws and stops reading the rest.
		/// </summary>
		public void Read(XmlElement xe)
		{	//Sets the current item with the values found in the XmlElement
			foreach (XmlElement xmlNode in xe.ChildNodes)
			{
				if (xmlNode.Name == "hideOn")
					hideOn = Boolean.Parse(xmlNode.InnerText);
				if (xmlNode.Name == "hideTime")
					hideTime = Int32.Parse(xmlNode.InnerText);
				if (xmlNode.Name == "hideTransfer")
					hideTransfer = Int32.Parse(xmlNode.InnerText);
				if (xmlNode.Name == "minimumUp")
					minimumUp = Int32.Parse(xmlNode.InnerText);
				if (xmlNode.Name == "minimumDown")
					minimumDown = Int32.Parse(xmlNode.InnerText);
				if (xmlNode.Name == "bandUp")
					bandUp = Int32.Parse(xmlNode.InnerText);
				if (xmlNode.Name == "bandDown")
					bandDown = Int32.Parse(xmlNode.InnerText);
				if (xmlNode.Name == "fallbackSize")
					fallbackSize = Int32.Parse(xmlNode.InnerText);
				if (xmlNode.Name == "name")
					name = xmlNode.InnerText;
				if (xmlNode.Name == "autoAdjustBand")
					autoAdjustBand = Boolean.Parse(xmlNode.InnerText);
				if (xmlNode.Name == "fallbackBand")
					fallbackBand = Boolean.Parse(xmlNode.InnerText);
				if (xmlNode.Name == "drawUpRelative")
					drawUpRelative = Boolean.Parse(xmlNode.InnerText);
			}
		}

		/// <summary>
		/// Element names must match those checked in Read or the value is lost on the next load.
		/// </summary>
		public void Save(XmlTextWriter xt)
		{//Writes the current settings of this item to the XmlDoc
			xt.WriteElementString("hideTransfer", hideTransfer.ToString());
			xt.WriteElementString("hideTime", hideTime.ToString());
			xt.WriteElementString("hideOn", hideOn.ToString());
			xt.WriteElementString("minimumUp", minimumUp.ToString());
			xt.WriteElementString("minimumDown", minimumDown.ToString());
			xt.WriteElementString("bandUp", bandUp.ToString());
			xt.WriteElementString("bandDown", bandDown.ToString());
			xt.WriteElementString("fallbackSize", fallbackSize.ToString());
			xt.WriteElementString("name", name);
			xt.WriteElementString("autoAdjustBand", autoAdjustBand.ToString());
			xt.WriteElementString("fallbackBand", fallbackBand.ToString());
			xt.WriteElementString("drawUpRelative", drawUpRelative.ToString());
		}
	}
}
