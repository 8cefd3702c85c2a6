using System;

namespace PluginInterface
{
    /// <summary>
    /// Contract each add-on implements; the host assigns the host property so the plugin can call
    /// back.
    /// </summary>
    public interface Plugin
    {
        /// <summary>
        /// Set by the host; calls to host members need it to be assigned first.
        /// </summary>
        Host host { get; set; }
        string name { get; }
        string description { get; }
        string supportedArchitecture { get; }
        string author { get; }
        /// <summary>
        /// Packet delivery can be frequent, so receivePacket should return quickly.
        /// </summary>
        bool requestPackets { get; } //Request packets (PluginInterface.Plugin.receivePacket METHOD)
        bool requestBPS { get; } //Request BPS (PluginInterface.Plugin.receiveBPS METHOD)
        bool runnable { get; }
        bool listener { get; }
        bool hasUI { get; }

        /// <summary>
        /// Relevant only for plugins that report hasUI as true.
        /// </summary>
        void showUI();

        /// <summary>
        /// Constantly called when Enabled and requestBPS = true
        /// </summary>
        /// <param name="upload">Current upload speed</param>
        /// <param name="download">Current download speed</param>
        void receiveBPS(int upload, int download);

        /// <summary>
        /// Constantly called when Enabled and requestPackets = true
        /// </summary>
        /// <param name="arrival">Packet arrival datetime</param>
        /// <param name="nic">Nic name, used to get information about the interface</param>
        /// <param name="sip">Source IP</param>
        /// <param name="dip">Destination IP</param>
        /// <param name="sport">Source Port</param>
        /// <param name="dport">Destination Port</param>
        /// <param name="size">Packet size in bytes</param>
        /// <param name="protocol">Protocol ID (this might change in a future build)</param>
        /// <param name="message">Packet payload (as byte array)</param>
        void receivePacket(DateTime arrival, string nic, string sip, string dip, int sport, int dport, int size, int protocol, byte[] message);

        /// <summary>
        /// Receives messages sent through Host.sendBroadcast; the arguments list may hold any
        /// objects the sender chose.
        /// </summary>
        void receiveBroadcast(string message, System.Collections.ArrayList arguments);

        void networkInterfacedChanged();
        void showConfiguration();
        void showHelp();
        /// <summary>
        /// Relevant only for plugins that report runnable as true.
        /// </summary>
        void run();
        void setOnTop(bool ontop);
        void setVisible(bool visible);
        /// <summary>
        /// Returns false when the plugin cannot start.
        /// </summary>
        bool init();
        /// <summary>
        /// No host or UI calls should follow this.
        /// </summary>
        void destroy();//Should be called when the plugin is being disposed
    }
}
