/*
 * Represents one keyboard shortcut as a key plus Control, Shift and Alt flags bound to an action
 * string, and converts it to and from XML. The element constructor reads the same child elements
 * that Save writes. The enclosing element is written and read by the caller.
 */
using System.Windows.Forms;
using System.Xml;

namespace NET_Traffic_Meter {
    public class Hotkey
    {
        public Keys key;
        public bool control;
        public bool shift;
        public bool alt;

        public string action = "";

        public Hotkey(Keys _key, string _action, bool _shift, bool _control, bool _alt)
        {
            this.shift = _shift;
            this.control = _control;
            this.action = _action;
            this.key = _key;
            this.alt = _alt;
        }

        /// <summary>
        /// An element missing from xe leaves its field at the default: key 0, action empty, flags
        /// false. Unknown element names are ignored.
        /// </summary>
        public Hotkey(XmlElement xe) {
            foreach (XmlElement child in xe.ChildNodes) {
                if (child.Name == "key") this.key = (Keys)int.Parse(child.InnerText);
                if (child.Name == "action") this.action = child.InnerText;
                if (child.Name == "control") this.control = bool.Parse(child.InnerText);
                if (child.Name == "alt") this.alt = bool.Parse(child.InnerText);
                if (child.Name == "shift") this.shift = bool.Parse(child.InnerText);
            }
        }

        public void Save(XmlTextWriter xt) {
            xt.WriteElementString("key", ((int)key).ToString());
            xt.WriteElementString("action", action);
            xt.WriteElementString("shift", shift.ToString());
            xt.WriteElementString("alt", alt.ToString());
            xt.WriteElementString("control", control.ToString());
        }
    }
}
