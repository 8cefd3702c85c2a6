/*
 * Declares the contract for loading and saving the traffic statistics table.
 */
using System.Collections;

namespace NET_Traffic_API.Data
{
	public interface DataProcessor
	{
		Hashtable ReadData();
		void WriteData( Hashtable data);
	}
}
