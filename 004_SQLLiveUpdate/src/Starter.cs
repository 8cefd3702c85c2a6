using System;
using System.Collections;
using System.Windows.Forms;
using PluginInterface;
namespace SQL_Live_Update
{
	public class Starter : Plugin
	{
		private Host ntm;
		private Form1 wnd;
		public Starter()
		{
		}

		
		/* This function should show the form used to configure the plugin.
		 */
		public void showConfiguration() {
			// wnd is only assigned in init, so this and the other wnd calls fail if init has not
			// succeeded first.
			wnd.showConfig();
		}
		
		/** A plugin is required to be able to have some form of visible UI. This should return a bool stating whether it has one or not.
		*/
		public bool hasUI {
			get {
				return true;
			}
		}

		/** This function is required to display the User Interface, if the plugin has one. It's perfectly ok for this function to do
		 * nothing if hasUI returns false.
		 */
		public void showUI() {
			wnd.showConfig();
		}
		
		/** If a plugin has some form of window on the screen it might be nice to be able to move it to top.
		*/
		public void setOnTop(bool val){
		}
		/** When requested, a plugin must hide or show it's user interface.
		*/
		public void setVisible(bool val) {
		}
		/// <summary>
		/// BPS updates are not requested, so receiveBPS stays empty.
		/// </summary>
		public bool requestBPS {
			get {
				return false;
			} 
		}
		/// <summary>
		/// Main host object wrappers for Main App
		/// </summary>
		public Host host {
			get {
				return ntm;
			}
			set {
				ntm = value;
			}
		}
			
		/* Dispose all components of the plugin from memory
		 */
		public void destroy() {
			wnd.Close();
		}
		
		/* The following properties are read as Strings and shown in the plugin list.
		 */ 
		public string author {
			get {
				return "Sample Author (Sample Tools)";
			}
		}
		public string description {
			get {
				return "Exports statistic information to a mySQL or msSQL database";
			}
		}
		public void receivePacket(DateTime arrival, string nic, string sip, string dip, int sport, int dport, int size, int protocol, byte[] message) {
		}
		
		/* This function is true if the plugin relies on receivePacket being called, that is, if it receives network traffic for analyzing.
		 */
		public bool listener {
			get {
				return false;
			}
		}
		
		/// <summary>
		/// Both requestPackets and listener return false, so receivePacket is left empty and the
		/// plugin gets no traffic.
		/// </summary>
		public bool requestPackets {
		    get {
		        return false;
		    }
		}

		public void run() {
		}
		#region Plugin Members

		/** For debugging, this exe could be called as itself and will allow testing the plugin without the need
		 *  of a separate testing application
		 */
		[STAThread]
		public static void Main()
		{
		    // Builds the form with a null host so the plugin can be tried without the monitoring
		    // application.
				Form1 t1 = new Form1(null);
				t1.Show();
		    t1.Visible = false;
		    Application.Run(t1);
	  }
	  
	  /* This will be called before the plugin will be required to do anything. It's good to implement this to do
	   * other initialization tasks since it will be called right before the plugin is put in the list of loaded
	   * plugins.
	   */
	  public bool init(){
		try{
			// The window is created here rather than in the constructor because ntm is only set
			// through the host property after construction. Any failure makes the plugin report
			// that it could not load.
			wnd = new Form1(ntm);
			// Show followed by Visible = false creates the window and its handle but keeps it
			// hidden until showConfig or showHelp is called.
			wnd.Show();
			wnd.Visible = false;		
			return true;
		}catch{
		        return false;
		    }
	} 
		

		/** This is called if a network character changes either by itself or by the user clicking the button.
		 * Use receipt of this to change your filter or other associations to the network card, as the network card
		 * may have been changed by the user.
		 */

	public void networkInterfacedChanged() {
		}
		
	public string supportedArchitecture {
		    get {
		        return "REV0";
		    }
	}

	public void showHelp() {
			wnd.showHelp();
	    }
    
	/// <summary>
	/// Not runnable, so run does nothing.
	/// </summary>
	public bool runnable {
		get {
			return false;
			}
		}	
	
	public void receiveBroadcast(String message, ArrayList arguments) {
		}
  
	public void receiveBPS(int upload, int download) { 
		}
                
	public string name {
		get {
				    return "SQL Live Update";
			}
		}
		#endregion
	}
}
