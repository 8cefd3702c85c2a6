/*
 * Holds the twelve colours used to draw the graph and moves them to and from XML. Each colour is
 * stored as its signed ARGB integer in an element named after its field. The XML constructor reads
 * the same names that Save writes, so a saved set loads back with the same values.
 */
using System.Drawing;
using System.Xml;

namespace NET_Traffic_Meter{
	/// <summary>
	/// Summary description for GraphColors.
	/// </summary>
	public class GraphColors{
		/// <summary>
		/// Defaults, given as ARGB integers; a loaded element replaces its field, and a missing one
		/// leaves the default.
		/// </summary>
		public Color backLight = Color.FromArgb(-1);
		public Color backPlain = Color.FromArgb(-4144960);
		public Color highlight = Color.FromArgb(-1526726657);
		public Color blockLight = Color.FromArgb(-167739137);
		public Color blockPlain = Color.FromArgb(-16777152);
		public Color limitFreelight = Color.FromArgb(-13447886);
		public Color limitFreeDark = Color.FromArgb(-256);
		public Color limitUsedLight = Color.FromArgb(-256);
		public Color limitUsedDark = Color.FromArgb(-65536);
		public Color textColor = Color.FromArgb(-16777088);
		public Color graphStats = Color.FromArgb(-256);
		public Color graphStatsUp = Color.FromArgb(-65536);
		public GraphColors(){
		}
		/// <summary>
		/// Reads the direct children of the given element. Each known name overwrites its colour, a
		/// repeated name keeps its last value, and unknown names are ignored. int.Parse throws on
		/// text that is not an integer.
		/// </summary>
		public GraphColors(XmlElement xmlDoc){
			foreach(XmlElement node in xmlDoc){
				if(node.Name == "backLight") backLight = Color.FromArgb(int.Parse(node.InnerText));
				if(node.Name == "backPlain") backPlain = Color.FromArgb(int.Parse(node.InnerText));
				if(node.Name == "highlight") highlight = Color.FromArgb(int.Parse(node.InnerText));
				if(node.Name == "blockLight") blockLight = Color.FromArgb(int.Parse(node.InnerText));
				if(node.Name == "blockPlain") blockPlain = Color.FromArgb(int.Parse(node.InnerText));
				if(node.Name == "limitFreelight") limitFreelight = Color.FromArgb(int.Parse(node.InnerText));
				if(node.Name== "limitFreeDark") limitFreeDark = Color.FromArgb(int.Parse(node.InnerText));
				if(node.Name == "limitUsedLight") limitUsedLight = Color.FromArgb(int.Parse(node.InnerText));
				if(node.Name == "limitUsedDark") limitUsedDark = Color.FromArgb(int.Parse(node.InnerText));
				if(node.Name == "graphStats") graphStats = Color.FromArgb(int.Parse(node.InnerText));
				if(node.Name == "graphStatsUp") graphStatsUp = Color.FromArgb(int.Parse(node.InnerText));
				if(node.Name == "textColor") textColor = Color.FromArgb(int.Parse(node.InnerText));
			}
		}
		/// <summary>
		/// Save Colors to file.
		/// </summary>
		/// <param name="xmlDoc">Write to this file.</param>
		public void Save(XmlTextWriter xmlDoc){
			// Only the colour elements are written, into whatever element the caller has open;
			// GraphOptions.Save wraps them in Colors. ToArgb gives the same signed integers the
			// constructor parses back.
			xmlDoc.WriteElementString("backLight",backLight.ToArgb().ToString());
			xmlDoc.WriteElementString("backPlain",backPlain.ToArgb().ToString());
			xmlDoc.WriteElementString("highlight",highlight.ToArgb().ToString());
			xmlDoc.WriteElementString("blockLight",blockLight.ToArgb().ToString());
			xmlDoc.WriteElementString("blockPlain",blockPlain.ToArgb().ToString());
			xmlDoc.WriteElementString("limitFreelight",limitFreelight.ToArgb().ToString());
			xmlDoc.WriteElementString("limitFreeDark",limitFreeDark.ToArgb().ToString());
			xmlDoc.WriteElementString("limitUsedLight",limitUsedLight.ToArgb().ToString());
			xmlDoc.WriteElementString("limitUsedDark",limitUsedDark.ToArgb().ToString());
			xmlDoc.WriteElementString("textColor",textColor.ToArgb().ToString());
			xmlDoc.WriteElementString("graphStats",graphStats.ToArgb().ToString());
			xmlDoc.WriteElementString("graphStatsUp",graphStatsUp.ToArgb().ToString());
		}
	}

}
