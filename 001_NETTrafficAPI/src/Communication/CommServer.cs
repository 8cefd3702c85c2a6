namespace NET_Traffic_API.Communication
{
	/// <summary>
	/// Helper Class for com server/servant
	/// </summary>
	internal class CommServer
	{
		/// <summary>
		/// Empty constructor; the class holds no state.
		/// </summary>
		public CommServer()
		{
		}
	}
}
