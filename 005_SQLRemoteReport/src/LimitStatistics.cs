namespace SQL_Remote_Report
{
	/// <summary>
	/// The traffic of the current limit period, and what leaves a rolling period tomorrow.
	/// </summary>
	public class LimitStatistics
	{
		public long totalUp;
		public long totalDown;
		public long total;
		public long tomorrowMinusUpload;
		public long tomorrowMinusDownload;
	}
}
