/*
 * Contract through which a listener receives download and upload counts with statistics.
 */
namespace NET_Traffic_Meter
{
	public interface NotifyIF
	{
		void NotifyMe(int down, int up, Statistics stats);

		bool isDisposed();
	}
}
