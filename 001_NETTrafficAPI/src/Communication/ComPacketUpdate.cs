namespace NET_Traffic_API.Communication
{
	/// <summary>
	/// Helper Class for com server/servant
	/// </summary>
	internal class ComPacketUpdate
	{
		/// <summary>
		/// Empty constructor; the class holds no state.
		/// </summary>
		public ComPacketUpdate()
		{
		}
	}
}
