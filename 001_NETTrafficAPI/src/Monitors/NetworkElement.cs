/*
 * Takes a snapshot of one NetworkInterface: its description, name, id, speed and up state, plus
 * its address bytes. When the interface is up, it opens a RawSocket bound to that address.
 * IPHeader maps the 20-byte fixed IPv4 header onto a struct with explicit field offsets.
 */
using System.Net.NetworkInformation;

namespace NET_Traffic_API.Monitors
{
    public class NetworkElement
    {
        private RawSocket socket;
        private string networkName;
        private string deviceName, deviceId;
        private long speed;

        private bool active;
        /// <summary>
        /// Address bytes as passed in. The constructor reads the first four of them whenever the
        /// interface is up.
        /// </summary>
        private byte[] ip;

        public RawSocket Socket
        {
            get { return socket; }
        }
        public string NetworkName
        {
            get { return networkName; }
        }
        public string DeviceName
        {
            get { return deviceName; }
        }
        public string DeviceId
        {
            get { return deviceId; }
        }
        public long Speed
        {
            get { return speed; }
        }
        public bool Active
        {
            get { return active; }
        }
        public byte[] Ip
        {
            get { return ip; }
        }

        public NetworkElement(NetworkInterface ni, byte[] ip)
        {
            this.networkName = ni.Description;
            this.deviceName = ni.Name;
            this.deviceId = ni.Id;
            this.speed = ni.Speed;            
            this.active = ni.OperationalStatus == OperationalStatus.Up;
            this.ip = ip;     
            
            if (active && ip[0]>0)
            {
				socket = new RawSocket();
				socket.CreateAndBindSocket(ip[0]+"."+ip[1]+"."+ip[2]+"."+ip[3]);
            }
        }

        public override string ToString()
        {
            if (active)
                return "NE (" + deviceId + ", " + networkName + ") ip: " + new System.Net.IPAddress(ip) + " @ " + speed;
            else
                return "NE (" + deviceId + ", " + networkName + ") disabled @ " + speed;
        }

        /// <summary>
        /// Only drops the socket reference and clears active; nothing is called on the socket here.
        /// </summary>
        internal void Disable()
        {
			socket = null;
            active = false;         
        }
    }

    /// <summary>
    /// The fields cover bytes 0 to 19. Multi-byte fields take host byte order, while the wire
    /// header is big-endian, so on little-endian machines they need swapping before use.
    /// </summary>
    [System.Runtime.InteropServices.StructLayoutAttribute(System.Runtime.InteropServices.LayoutKind.Explicit)]
    public struct IPHeader
    {
        /// <summary>
        /// The version sits in the high four bits and the header length, counted in 32-bit words,
        /// in the low four.
        /// </summary>
        [System.Runtime.InteropServices.FieldOffset(0)]
        public byte ip_verlen;       /* IP version & length */
        [System.Runtime.InteropServices.FieldOffset(1)]
        public byte ip_tos;			 /* IP type of service */
        [System.Runtime.InteropServices.FieldOffset(2)]
        public ushort ip_totallength;	/* Total length */
        [System.Runtime.InteropServices.FieldOffset(4)]
        public ushort ip_id;			/* Unique identifier */
        [System.Runtime.InteropServices.FieldOffset(6)]
        public ushort ip_offset;      /* Fragment offset field */
        [System.Runtime.InteropServices.FieldOffset(8)]
        public byte ip_ttl;          /* Time to live */
        [System.Runtime.InteropServices.FieldOffset(9)]
        public byte ip_protocol;     /* Protocol(TCP,UDP, etc) */
        [System.Runtime.InteropServices.FieldOffset(10)]
        public ushort ip_checksum;		/* IP Checksum */
        [System.Runtime.InteropServices.FieldOffset(12)]
        public uint ip_srcaddr;		/* Source Address */
        [System.Runtime.InteropServices.FieldOffset(16)]
        public uint ip_destaddr;		/* Destination Address */	
    }
}
