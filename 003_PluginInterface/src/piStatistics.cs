/*
 * Holds a read-only snapshot of traffic statistics, the type that Host.getStatistics hands to
 * plugins. The constructor stores each value once and the getters only return them, so the object
 * never changes after it is built; the used volume is the one value it derives rather than copies.
 */
namespace PluginInterface
{
    public class piStatistics
    {
        private int _maxUp;
        private int _maxDown;
        private long _sent;
        private long _received;
        private long _limitSize;
        private long _limitUsed;
        private long _time;
        private long _upload;
        private long _download;
        public piStatistics(int maxUp, int maxDown, long sent, long received, long limitSize, float limitUsed, long time, long volumeUpload, long volumeDownload)
        {
            _maxUp = maxUp;
            _maxDown = maxDown;
            _sent = sent;
            _received = received;
            _limitSize = limitSize;
            // limitUsed arrives as a fraction of limitSize and is stored as an absolute amount,
            // truncated toward zero: limitSize 1000 with limitUsed 0.25 gives 250, and a fraction
            // above 1 gives more than limitSize.
            _limitUsed = (long)((double)limitSize * limitUsed);
            _time = time;
            _upload = volumeUpload;
            _download = volumeDownload;
        }
        public int getMaximumUp()
        {
            return _maxUp;
        }
        public int getMaximumDown()
        {
            return _maxDown;
        }
        public long getBytesSent()
        {
            return _sent;
        }
        public long getBytesReceived()
        {
            return _received;
        }
        public long getVolumeSize()
        {
            return _limitSize;
        }
        /// <summary>
        /// Returns the amount derived in the constructor, not the fraction that was passed in.
        /// </summary>
        public long getVolumeUsed()
        {
            return _limitUsed;
        }
        public long getVolumeUpload()
        {
            return _upload;
        }
        public long getVolumeDownload()
        {
            return _download;
        }
        public long getTimeRunning()
        {
            return _time;
        }
    }
}
