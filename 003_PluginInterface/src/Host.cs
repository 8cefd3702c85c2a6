using System;

namespace PluginInterface
{
    public interface Host
    {
        /// <summary>
        /// Returns the interface names
        /// </summary>
        object[] getDeviceName();

        /// <summary>
        /// Returns the specified value inside the statistics data
        /// </summary>
        string getStatsValue(DateTime day, string valueName);

        /// <summary>
        /// Returns the specified value inside the configuration
        /// </summary>
        string getConfigValue(string valueName);

        /// <summary>
        /// Request an action to the host
        /// </summary>
        bool execAction(string action, System.Collections.ArrayList arguments, Plugin plugin);

        /// <summary>
        /// Sets the value, will add it to the DB if needed
        /// </summary>
        bool setStatsValue(DateTime day, string valueName, string val);

        /// <summary>
        /// Returns the path to the NetworkTrafficMonitor.exe
        /// </summary>
        string getNTMPath();

        /// <summary>
        /// Returns a snapshot; figures do not update after it is taken.
        /// </summary>
        piStatistics getStatistics();

        /// <summary>
        /// The sending plugin is passed along with the message, and other plugins receive it
        /// through Plugin.receiveBroadcast.
        /// </summary>
        void sendBroadcast(string message, System.Collections.ArrayList arguments, Plugin plugin);

        string getVersion();

        /// <summary>
        /// Meant to be used as a pair with returnChartWnd.
        /// </summary>
        void hideChartWnd();
        void returnChartWnd();
    }
}
