/*
 * Holds all program settings, the monitored interface names and the hotkeys, and persists them in
 * one XML file. The root holds one element per setting plus nested hotkey, Statistics and
 * GraphOptions elements. The path constructor either loads that file or, when it is missing, runs
 * the Wizard on this instance, and the loaded flag tells the caller whether usable settings
 * resulted. Save(string) writes the file through the private Save(XmlTextWriter), which produces
 * the elements the constructor reads back. It then adds or removes a startup entry under the
 * machine-wide Run registry key.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace NET_Traffic_Meter {
    public class Settings {
        /// <summary>
        /// Set true by the default constructor, by a complete file load, or when at least one
        /// interface is listed after the wizard closes. It stays false when reading the file
        /// throws.
        /// </summary>
        public bool loaded = false;
        public Statistics stats;
        public GraphOptions graph;
        public bool loadWithWindows;
        public bool preferBytesOverBits = true;
        public bool audioTicker;
        /// <summary>
        /// Defaults to Ticker.wav in the program's startup folder. A value stored in the file
        /// replaces it.
        /// </summary>
        public string audioTickerWave = Application.StartupPath + @"\Ticker.wav";
        public int audioTickerSize = 1048576;
        public bool noDock;
        public bool dontShowAtStartup;
        public bool active = true;
        public bool onTop = true;
        public bool activatingMouseMove = true;
        /// <summary>
        /// Empty here, but the path constructor sets it to English before reading, so only the
        /// default constructor leaves it empty.
        /// </summary>
        public string lang = "";
        public bool officeMenuLook = true;
        public bool disablePortSaving = true;
        public bool disablePortAnalyses;
        /// <summary>
        /// Holds strings compared with ordinal equality. addInterface keeps them unique, but the
        /// file loader appends directly, so it keeps any repeats stored in the file.
        /// </summary>
        ArrayList interfaces = new ArrayList();
        public ArrayList hotkeys = new ArrayList();
        public bool hideChart;
        public bool enableSplashscreen = true;
        public bool enableHotkeys;
        public bool hiddenMode;
        public int polling = 1;

        public object[] getInterfaces() {
            // ToArray returns a new array, so changing it does not alter the list.
            return interfaces.ToArray();
        }

        public void addInterface(string val) {
            if (isInterfaceSelected(val)) return;
            interfaces.Add(val);
        }

        /// <summary>
        /// Removes only the first match and does nothing when the name is absent.
        /// </summary>
        public void removeInterface(string val) {
            for (int i = 0; i < interfaces.Count; i++) {
                if ((string)interfaces[i] == val) {
                    interfaces.RemoveAt(i);
                    return;
                }
            }
        }

        public bool isInterfaceSelected(string val) {
            foreach (string c in interfaces) {
                if (c == val) return true;
            }
            return false;
        }

        #region con / des-structors
        /// <summary>
        /// Builds defaults without reading a file or showing the wizard, and marks them loaded even
        /// though no interface is selected.
        /// </summary>
        public Settings() {
            stats = new Statistics();
            graph = new GraphOptions();
            loaded = true;
        }

        /// <summary>
        /// xmlDoc is a file path. Exceptions raised while running the wizard or parsing are caught
        /// below and reported in a message box.
        /// </summary>
        public Settings(string xmlDoc) {
            try {
                this.lang = "English";
                if (!File.Exists(xmlDoc)) {
                    stats = new Statistics();
                    graph = new GraphOptions();
                    // The wizard receives this instance. Only the interface count after ShowDialog
                    // returns decides loaded.
                    Wizard w = new Wizard(this);
                    w.ShowDialog();
                    if (interfaces.Count > 0) {
                        loaded = true;
                    }
                }
                else {
                    XmlDocument sDoc = new XmlDocument();
                    // A null resolver stops loading from fetching external resources, such as a
                    // DTD, that the file refers to.
                    sDoc.XmlResolver = null;
                    sDoc.Load(xmlDoc);
                    // load up the variables
                    stats = new Statistics((XmlElement)sDoc.DocumentElement.GetElementsByTagName("Statistics")[0]);
                    graph = new GraphOptions((XmlElement)sDoc.DocumentElement.GetElementsByTagName("GraphOptions")[0]);
                    // Walks only the root's direct children. A repeated element overwrites the
                    // earlier value, and the Statistics and GraphOptions wrappers match no branch
                    // here.
                    foreach (XmlElement settings in sDoc.DocumentElement) {
                        if (settings.Name == "enableHotkeys") this.enableHotkeys = bool.Parse(settings.InnerText);
                        if (settings.Name == "enableSplashscreen") this.enableSplashscreen = bool.Parse(settings.InnerText);
                        if (settings.Name == "hideChart") hideChart = bool.Parse(settings.InnerText);
                        if (settings.Name == "disablePortSaving") this.disablePortSaving = bool.Parse(settings.InnerText);
                        if (settings.Name == "disablePortAnalyses") this.disablePortAnalyses = bool.Parse(settings.InnerText);
                        if (settings.Name == "dontShowAtStartup") this.dontShowAtStartup = bool.Parse(settings.InnerText);
                        if (settings.Name == "noDock") this.noDock = bool.Parse(settings.InnerText);
                        if (settings.Name == "hiddenMode") this.hiddenMode = bool.Parse(settings.InnerText);
                        if (settings.Name == "polling") this.polling = int.Parse(settings.InnerText);
                        if (settings.Name == "officeMenuLook") this.officeMenuLook = bool.Parse(settings.InnerText);
                        if (settings.Name == "interfacesToMonitor") {
                            // Example: eth0;wlan0; splits into eth0, wlan0 and an empty trailing
                            // piece, which is skipped, so two names are added.
                            string[] i2m = settings.InnerText.Split(';');
                            foreach (string c in i2m) {
                                if (c != "") this.interfaces.Add(c);
                            }
                        }
                        if (settings.Name == "preferBytesOverBits") this.preferBytesOverBits = bool.Parse(settings.InnerText);
                        if (settings.Name == "loadWithWindows") this.loadWithWindows = bool.Parse(settings.InnerText);
                        if (settings.Name == "audioTicker") this.audioTicker = bool.Parse(settings.InnerText);
                        if (settings.Name == "audioTickerWave") this.audioTickerWave = settings.InnerText;
                        if (settings.Name == "audioTickerSize") this.audioTickerSize = int.Parse(settings.InnerText);
                        if (settings.Name == "active") this.active = bool.Parse(settings.InnerText);
                        if (settings.Name == "onTop") this.onTop = bool.Parse(settings.InnerText);
                        if (settings.Name == "activatingMouseMove") this.activatingMouseMove = bool.Parse(settings.InnerText);
                        if (settings.Name == "lang") this.lang = settings.InnerText;
                        // Each hotkey element becomes one Hotkey built from its children, appended
                        // in file order.
                        if (settings.Name == "hotkey") {
                            Hotkey k = new Hotkey(settings);
                            hotkeys.Add(k);
                        }
                    }
                    sDoc = null;
                    this.loaded = true;
                }
            }
            catch (Exception g) {
                // On failure loaded stays false, and settings parsed before the error keep their
                // new values. Only stats and graph are reset to defaults.
                MessageBox.Show("NET Traffic Meter caused the following problem reading the 'config.xml' file: " + g.Message + "\n\nThis is usually caused by data corruption. If you delete this file, settings will return to the default state and the program will start again. This message is displayed so that you can try to manually repair the XML file yourself, before default settings should be returned", Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                stats = new Statistics();
                graph = new GraphOptions();
            }
        }

        /// <summary>
        /// Returns true once the XML is written, whatever happens in the registry. Returns false,
        /// after a message, when writing fails.
        /// </summary>
        public bool Save(string xmlDoc) {
            try {
                if (File.Exists(xmlDoc)) File.Delete(xmlDoc);
                XmlTextWriter xmlDocument = new XmlTextWriter(xmlDoc, System.Text.Encoding.UTF8);
                xmlDocument.Formatting = System.Xml.Formatting.Indented;
                // Passing true writes standalone="yes" in the declaration. Root becomes the
                // DocumentElement that the constructor reads.
                xmlDocument.WriteStartDocument(true);
                xmlDocument.WriteStartElement("Root");
                this.Save(xmlDocument);
                xmlDocument.WriteEndElement();
                xmlDocument.WriteEndDocument();
                xmlDocument.Close();
                // Both branches open the Run key under HKEY_LOCAL_MACHINE for writing. Any failure
                // there, such as missing write access, is swallowed by the empty catch, and the
                // startup entry is left as it was.
                if (this.loadWithWindows) {
                    try {
                        Microsoft.Win32.RegistryKey rk = Microsoft.Win32.Registry.LocalMachine.OpenSubKey
              ("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);
                        // Removes any entry named after the product alone, then stores the quoted
                        // executable path under a name made of the startup folder plus the product
                        // name. With false, DeleteValue ignores a missing value.
                        rk.DeleteValue(Application.ProductName, false);
                        rk.SetValue(Application.StartupPath + @"\" + Application.ProductName, '\"' + Application.StartupPath + @"\NET Traffic Meter.exe" + '\"');
                        rk.Close();
                    }
                    catch { }
                }
                else {
                    try {
                        Microsoft.Win32.RegistryKey rk2 = Microsoft.Win32.Registry.LocalMachine.OpenSubKey
              ("SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run", true);
                        rk2.DeleteValue(Application.ProductName, false);
                        // Removes both name forms, so turning the option off clears whichever one
                        // was stored.
                        rk2.DeleteValue(Application.StartupPath + @"\" + Application.ProductName, false);
                        rk2.Close();
                    }
                    catch { }
                }
                return true;
            }
            catch (Exception f) {
                MessageBox.Show("There was a problem trying to write / update statistics and settings: " + f.Message, Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
        }

        /// <summary>
        /// Writes the children of the Root element opened by the caller. Every name here matches a
        /// branch of the constructor's reading loop.
        /// </summary>
        private void Save(XmlTextWriter xmlDoc) {
            xmlDoc.WriteElementString("enableSplashscreen", this.enableSplashscreen.ToString());
            xmlDoc.WriteElementString("enableHotkeys", this.enableHotkeys.ToString());
            xmlDoc.WriteElementString("hideChart", hideChart.ToString());
            xmlDoc.WriteElementString("disablePortSaving", this.disablePortSaving.ToString());
            xmlDoc.WriteElementString("disablePortAnalyses", this.disablePortAnalyses.ToString());
            xmlDoc.WriteElementString("dontShowAtStartup", this.dontShowAtStartup.ToString());
            xmlDoc.WriteElementString("noDock", this.noDock.ToString());
            xmlDoc.WriteElementString("hiddenMode", this.hiddenMode.ToString());
            xmlDoc.WriteElementString("polling", this.polling.ToString());
            xmlDoc.WriteElementString("officeMenuLook", this.officeMenuLook.ToString());
            // Joins names with a trailing separator: eth0 and wlan0 become eth0;wlan0;, and an
            // empty list gives an empty string. The reader drops empty pieces.
            string i2m = "";
            foreach (string c in interfaces) {
                i2m += c + ";";
            }
            xmlDoc.WriteElementString("interfacesToMonitor", i2m);
            xmlDoc.WriteElementString("preferBytesOverBits", this.preferBytesOverBits.ToString());
            xmlDoc.WriteElementString("loadWithWindows", this.loadWithWindows.ToString());
            xmlDoc.WriteElementString("audioTicker", this.audioTicker.ToString());
            xmlDoc.WriteElementString("audioTickerWave", this.audioTickerWave);
            xmlDoc.WriteElementString("audioTickerSize", this.audioTickerSize.ToString());
            xmlDoc.WriteElementString("active", this.active.ToString());
            xmlDoc.WriteElementString("onTop", this.onTop.ToString());
            xmlDoc.WriteElementString("activatingMouseMove", this.activatingMouseMove.ToString());
            // Hotkey.Save writes only child elements, so the hotkey wrapper that the constructor
            // looks for is opened here.
            foreach (Hotkey k in hotkeys) {
                xmlDoc.WriteStartElement("hotkey");
                k.Save(xmlDoc);
                xmlDoc.WriteEndElement();
            }
            xmlDoc.WriteElementString("lang", this.lang);
            // Statistics and GraphOptions fill these wrappers themselves, and the constructor
            // finds the wrappers by tag name.
            xmlDoc.WriteStartElement("Statistics");
            stats.Save(xmlDoc);
            xmlDoc.WriteEndElement();
            xmlDoc.WriteStartElement("GraphOptions");
            graph.Save(xmlDoc);
            xmlDoc.WriteEndElement();
        }
        #endregion con / des-structors
    }
}
