/*
 * Holds one named set of traffic thresholds and display options with built-in defaults, and
 * converts it to and from XML. Read fills the fields from the child elements of a given element.
 * Save writes every field as a child of whatever element the caller has already opened. The two
 * therefore meet only through the caller's wrapper element.
 */
using System.Xml;

namespace NET_Traffic_Meter
{
    public class ProfileItem {
        public int minimumUp = 1024;
        public int minimumDown = 1024;
        public int bandUp = 1024;
        public int bandDown = 1024;
        public bool autoAdjustBand = true;
        public int fallbackSize = 1024;
        public string name = "Automatic";
        public int hideTime = 5;
        public int hideTransfer = 3;
        public double sensitive = 0.1;
        public bool fallbackBand;
        public bool drawUpRelative;
        public bool hideOn;

        /// <summary>
        /// Children are matched by name in any order, so it does not matter that Save writes them
        /// in a different order. A field whose element is missing keeps its current value, and
        /// unknown names are skipped. Malformed numbers or booleans make Parse throw; fields
        /// assigned before that point stay changed.
        /// </summary>
        public void Read(XmlElement xe) {
            foreach (XmlElement child in xe.ChildNodes) {
                if (child.Name == "sensitive") sensitive = double.Parse(child.InnerText);
                if (child.Name == "hideOn") hideOn = bool.Parse(child.InnerText);
                if (child.Name == "hideTime") hideTime = int.Parse(child.InnerText);
                if (child.Name == "hideTransfer") hideTransfer = int.Parse(child.InnerText);
                if (child.Name == "minimumUp") minimumUp = int.Parse(child.InnerText);
                if (child.Name == "minimumDown") minimumDown = int.Parse(child.InnerText);
                if (child.Name == "bandUp") bandUp = int.Parse(child.InnerText);
                if (child.Name == "bandDown") bandDown = int.Parse(child.InnerText);
                if (child.Name == "fallbackSize") fallbackSize = int.Parse(child.InnerText);
                if (child.Name == "name") name = child.InnerText;
                if (child.Name == "autoAdjustBand") autoAdjustBand = bool.Parse(child.InnerText);
                if (child.Name == "fallbackBand") fallbackBand = bool.Parse(child.InnerText);
                if (child.Name == "drawUpRelative") drawUpRelative = bool.Parse(child.InnerText);
            }
        }

        /// <summary>
        /// Writes all thirteen fields. Booleans come out as True or False via ToString, which
        /// bool.Parse in Read accepts.
        /// </summary>
        public void Save(XmlTextWriter xt) {
            xt.WriteElementString("sensitive", sensitive.ToString());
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
