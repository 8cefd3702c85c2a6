using System.Net.Sockets;
using NET_Traffic_API.Data;
using NET_Traffic_API.Utils;

namespace NET_Traffic_API.Communication
{
	/// <summary>
	/// Helper Class for com server/servant
	/// </summary>
	internal class ComServant
	{
		/// <summary>
		/// Empty constructor; the class holds no state.
		/// </summary>
		public ComServant()
		{
		}
	}
}
