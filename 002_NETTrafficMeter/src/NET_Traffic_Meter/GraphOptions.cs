/*
 * Holds the traffic graph's display settings, loads them from XML and saves them back, and keeps
 * the graph's rolling history. Settings are stored as child elements named after their fields,
 * with nested Font and Colors elements, and the Colors part is handled by GraphColors. Two float
 * histories, graph and graphUp, are sized to the working area of the screen at point 0,0. They
 * hold samples as fractions of the selected profile's total bandwidth, with the newest at index 0.
 * The add methods push samples, the Update methods rescale them, and the getters hand out the live
 * arrays.
 */
using System;
using System.Drawing;
using System.Xml;
using System.Windows.Forms;

namespace NET_Traffic_Meter{
	/// <summary>
	/// Summary description for GraphOptions.
	/// </summary>
	public class GraphOptions{
		public GraphColors colors;
		public int quality = 3;
		public int x, y;
		public int width = 250, height = 100;
		/// <summary>
		/// Flags without an initializer start false; the XML constructor changes only those whose
		/// element is present.
		/// </summary>
		public bool displayUpDownIcon = true, displayVolumeIcon,drawLineHeight = true,drawLines = true,drawNIC,drawUL = true,drawLimit = true,drawGraph = true,drawMax,halfOpacity,drawSpeedRulers,drawDetectionLines;
		public int lineSpace = 20, lineHeight = 10;
		/// <summary>
		/// Default font, replaced in the XML constructor from the Font element.
		/// </summary>
		public Font textFont = new Font("Verdana",8,FontStyle.Bold,GraphicsUnit.Point);
		public int opacity = 100;
		public bool drawUp = true;
		public int speedRuler = 20;

		public GraphOptions(){
			colors = new GraphColors();
		}
		public GraphOptions(XmlElement xmlDoc){
			// GetElementsByTagName searches all descendants, and the first Colors element found is
			// used.
			colors = new GraphColors((XmlElement)xmlDoc.GetElementsByTagName("Colors")[0]);
			// Direct children with a matching name overwrite their defaults; Font, Colors and
			// unknown names match nothing here. Boolean.Parse ignores case, so the True and False
			// text that Save writes reads back.
			foreach(XmlElement node in xmlDoc){
				if(node.Name == "drawNIC")																drawNIC = Boolean.Parse(node.InnerText);
				if(node.Name == "displayUpDownIcon") 									displayUpDownIcon = Boolean.Parse(node.InnerText);
				if(node.Name == "displayVolumeIcon") 									displayVolumeIcon = Boolean.Parse(node.InnerText);
				if(node.Name == "halfOpacity") 												halfOpacity = Boolean.Parse(node.InnerText);
				if(node.Name == "drawLineHeight") 										drawLineHeight = Boolean.Parse(node.InnerText);
				if(node.Name == "drawLines") 													drawLines = Boolean.Parse(node.InnerText);
				if(node.Name == "drawUL") 															drawUL = Boolean.Parse(node.InnerText);
				if(node.Name == "drawLimit") 													drawLimit = Boolean.Parse(node.InnerText);
				if(node.Name == "drawGraph") 													drawGraph = Boolean.Parse(node.InnerText);
				if(node.Name == "drawMax") 														drawMax = Boolean.Parse(node.InnerText);
				if(node.Name == "drawUp") 														drawUp = Boolean.Parse(node.InnerText);
				if(node.Name == "lineSpace") 													lineSpace = int	.Parse(node.InnerText);
				if(node.Name == "lineHeight") 												lineHeight = int.Parse(node.InnerText);
				if(node.Name == "opacity") 														opacity = int.Parse(node.InnerText);
				if(node.Name == "quality") 														quality = int.Parse(node.InnerText);
				if(node.Name == "width") 															width = int.Parse(node.InnerText);
				if(node.Name == "height") 														height = int.Parse(node.InnerText);
				if(node.Name == "x") 																	x = int.Parse(node.InnerText);
				if(node.Name == "y") 																	y = int.Parse(node.InnerText);
				if(node.Name == "drawSpeedRulers") 										drawSpeedRulers = bool .Parse(node.InnerText);
				if(node.Name == "drawDetectionLines") 								drawDetectionLines = bool .Parse(node.InnerText);
				if(node.Name == "speedRuler") 												speedRuler = int	.Parse(node.InnerText);
			
			}
			// Fallbacks for any part missing from the Font element.
			string Name = "Arial";
			float Size = 8;
			bool Bold = false,Italic = false;
			XmlElement xmlFont = (XmlElement)xmlDoc.GetElementsByTagName("Font")[0];
			foreach(XmlElement node in xmlFont){
				if(node.Name == "Name") 														Name = node.InnerText;
				if(node.Name == "Bold") 														Bold = Boolean.Parse(node.InnerText);
				if(node.Name == "Italic") 													Italic = Boolean.Parse(node.InnerText);
				if(node.Name == "Size") 														Size = float.Parse(node.InnerText);
			}
			// The four cases cover every Bold and Italic pair, so exactly one of them runs and
			// replaces the default font.
			if(Bold == true && Italic == true) 														textFont = new Font(Name,Size,FontStyle.Bold | FontStyle.Italic);
			if(Bold == true && Italic == false) 													textFont = new Font(Name,Size,FontStyle.Bold);
			if(Bold == false && Italic == true) 													textFont = new Font(Name,Size,FontStyle.Italic);
			if(Bold == false && Italic == false) 													textFont = new Font(Name,Size);
		}
		/// <summary>
		/// Save options to file.
		/// </summary>
		/// <param name="xmlDoc"></param>
		public void Save(XmlTextWriter xmlDoc){
			// Writes the settings as children of whatever element the caller has open, then the
			// nested Font and Colors elements, using the names the XML constructor reads.
			xmlDoc.WriteElementString("drawNIC",drawNIC.ToString());
			xmlDoc.WriteElementString("displayUpDownIcon",displayUpDownIcon.ToString());
			xmlDoc.WriteElementString("displayVolumeIcon",displayVolumeIcon.ToString());
			xmlDoc.WriteElementString("drawSpeedRulers",drawSpeedRulers.ToString());
			xmlDoc.WriteElementString("drawDetectionLines",drawDetectionLines.ToString());
			xmlDoc.WriteElementString("speedRuler",speedRuler.ToString());
			xmlDoc.WriteElementString("drawUp",drawUp.ToString());
			xmlDoc.WriteElementString("halfOpacity",halfOpacity.ToString());
			xmlDoc.WriteElementString("drawLineHeight",drawLineHeight.ToString());
			xmlDoc.WriteElementString("drawLines",drawLines.ToString());
			xmlDoc.WriteElementString("drawUL",drawUL.ToString());
			xmlDoc.WriteElementString("drawLimit",drawLimit.ToString());
			xmlDoc.WriteElementString("drawGraph",drawGraph.ToString());
			xmlDoc.WriteElementString("drawMax",drawMax.ToString());
			xmlDoc.WriteElementString("lineSpace",lineSpace.ToString());
			xmlDoc.WriteElementString("lineHeight",lineHeight.ToString());
			xmlDoc.WriteElementString("opacity",opacity.ToString());
			xmlDoc.WriteElementString("quality",quality.ToString());
			xmlDoc.WriteElementString("width",width.ToString());
			xmlDoc.WriteElementString("height",height.ToString());
			xmlDoc.WriteElementString("x",x.ToString());
			xmlDoc.WriteElementString("y",y.ToString());
			xmlDoc.WriteStartElement("Font");
				xmlDoc.WriteElementString("Size",textFont.Size.ToString());
				xmlDoc.WriteElementString("Name",textFont.Name);
				xmlDoc.WriteElementString("Bold",textFont.Bold.ToString());
				xmlDoc.WriteElementString("Italic",textFont.Italic.ToString());
			xmlDoc.WriteEndElement();
			xmlDoc.WriteStartElement("Colors");
				colors.Save(xmlDoc);
			xmlDoc.WriteEndElement();
		}

		/// <summary>
		/// Both histories start as long as that working area is wide.
		/// </summary>
		private float[] graph = new float[Screen.GetWorkingArea(new Point(0,0)).Width];
		private float[] graphUp = new float[Screen.GetWorkingArea(new Point(0,0)).Width];
		/// <summary>
		/// Pushes a sample. The array first grows if the working area is now wider, keeping the old
		/// entries. The leading entries then shift one place right, dropping the oldest. The new
		/// value goes in at index 0 as a fraction of the selected profile's bandDown + bandUp,
		/// capped at 1: with a sum of 1000, val 250 stores 0.25 and val 1500 stores 1.
		/// </summary>
		public void GraphAddValue(double val,Statistics stats){
			int oldW = Screen.GetWorkingArea(new Point(0,0)).Width;
			if(oldW > graph.Length){
				float[] oldGraph = (float[])graph.Clone();
				graph = new float[Screen.GetWorkingArea(new Point(0,0)).Width];
				for(int i=0;i<oldGraph.Length && i < graph.Length;i++)graph[i] = oldGraph[i];
			}
			// oldW is the current width, so when the working area has narrowed only that many
			// leading entries move.
			for(int i= oldW-1;i > 0;i--) graph[i] = graph[i-1];
			graph[0] = (float)val/(stats.getSelectedProfile().bandDown + stats.getSelectedProfile().bandUp);
			if(graph[0] > 1) graph[0] = 1;
		}
		/// <summary>
		/// Same steps as GraphAddValue but for graphUp, which is also divided by the sum of both
		/// bandwidths.
		/// </summary>
		public void GraphAddValueUp(double val,Statistics stats){
			int oldW = Screen.GetWorkingArea(new Point(0,0)).Width;
			if(oldW > graphUp.Length){
				float[] oldGraph = (float[])graphUp.Clone();
				graphUp = new float[Screen.GetWorkingArea(new Point(0,0)).Width];
				for(int i=0;i<oldGraph.Length && i < graphUp.Length;i++)graphUp[i] = oldGraph[i];
			}
			for(int i= oldW-1;i > 0;i--) graphUp[i] = graphUp[i-1];
			graphUp[0] = (float)val/(stats.getSelectedProfile().bandDown + stats.getSelectedProfile().bandUp);
			if(graphUp[0] > 1) graphUp[0] = 1;
		}
		/// <summary>
		/// Returns the field itself, not a copy, so the caller sees later pushes; after a growth,
		/// the new array is not the one an earlier call returned.
		/// </summary>
		public float[] GraphGetValues(){
			return graph;
		}
		public float[] GraphGetValuesUp(){
			return graphUp;
		}
		/// <summary>
		/// Multiplies every stored fraction of both histories by mult, so 0.5 halves them. The loop
		/// runs over graph's length, so graphUp entries past that length are left as they are.
		/// </summary>
		public void UpdateGraph(double mult){
			for(int i=0;i<graph.Length;i++){
				graph[i] *= (float)mult;
				if(i < graphUp.Length) graphUp[i] *= (float)mult;
			}
		}

		/// <summary>
		/// Scales only graphUp, where UpdateGraph scales both histories.
		/// </summary>
		public void UpdateGraphUp(double mult){
			for(int i=0;i<graphUp.Length;i++){
				graphUp[i] *= (float)mult;
			}
		}
		/// <summary>
		/// Scales only graph, leaving graphUp as it is.
		/// </summary>
		public void UpdateGraphDown(double mult){
			for(int i=0;i<graph.Length;i++){
				graph[i] *= (float)mult;
			}
		}

	}

}
