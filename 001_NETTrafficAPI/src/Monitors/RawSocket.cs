using System;
using System.Net;
using System.Net.Sockets;
using System.IO;
using System.IO.Compression;
using NET_Traffic_API.Utils;
using NET_Traffic_API.Communication;

namespace NET_Traffic_API.Monitors
{
	/// <summary>
	/// 	This class represents a raw socket -- working with this class allows the
	/// 	programmer to listen to ALL traffic directed to the local machine.
	/// </summary>
	public class RawSocket
	{
		#region Instance Variables
		/// <summary>
		/// 	A boolean of whether an error occurred.
		/// </summary>
		private bool error_occurred = false;					
		/// <summary>
		/// 	A boolean saying whether to listen for incoming traffic or not
		/// </summary>
		public bool KeepRunning = false;							
		/// <summary>
		/// 	The length of the receiving buffer
		/// </summary>
		private static int len_receive_buf;	
		/// <summary>
		/// 	A byte array containing all received information.
		/// </summary>
		private byte[] receive_buf_bytes;					
		/// <summary>
		/// 	The socket used for this class
		/// </summary>
		private Socket socket = null;
		/// <summary>
		/// Address the socket is bound to; packets from it are marked outgoing.
		/// </summary>
		private IPAddress endpoint;
		#endregion

		#region Custom Delegates, Objects, and Enumerations
		/// <summary>
		/// The PacketArrivedEventHandler will be invoked when any packet arrives
		/// </summary>
		public delegate void PacketArrivedEventHandler(object sender, PacketArrivedEventArgs args);
		/// <summary>
		/// 	EventArgs for packet-arrival
		/// </summary>
		/// <remarks>
		/// 	A call to this event-arg class will provide all details about incoming
		/// 	packets.  Details can be seen in individual properties.
		/// </remarks>
		public class PacketArrivedEventArgs : EventArgs
		{
			#region Instance Variables
			/// <summary>
			/// 	The protocol for this packet.
			/// </summary>
			private int protocol;
			/// <summary>
			/// 	The destination port for this packet.
			/// </summary>
			private int destination_port;
			/// <summary>
			/// 	The origination port for this packet.
			/// </summary>
			private int origination_port;
			/// <summary>
			/// 	The destination address for this packet.
			/// </summary>
			private byte[] destination_address = new byte[4];
			/// <summary>
			/// 	The origination address for this packet.
			/// </summary>
			private byte[] origination_address = new byte[4];
			/// <summary>
			/// 	The IP version for this packet.
			/// </summary>
			private string ip_version = "";
			/// <summary>
			/// 	The total length for this packet.
			/// </summary>
			private uint total_packet_length;
			/// <summary>
			/// 	The message length for this packet.
			/// </summary>
			private uint message_length;
			/// <summary>
			/// 	The header length for this packet.
			/// </summary>
			private uint header_length;
			/// <summary>
			/// 	A byte array containing all information, including headers
			/// 	for this packet.
			/// </summary>
			private byte[] receive_buf_bytes;
			/// <summary>
			/// 	A byte array containing all information in the IP header.
			/// </summary>
			private byte[] ip_header_bytes;
			/// <summary>
			/// 	A byte array containing all information in the message for
			/// 	this packet.
			/// </summary>
			private byte[] message_bytes;
			/// <summary>
			/// True when the source address equals the bound address.
			/// </summary>
			private bool outgoing;
			#endregion

			/// <summary>
			/// 	Simple constructor method.
			/// </summary>
			public PacketArrivedEventArgs()
			{
				// Each event gets three buffers of the shared receive length (4096 after the
				// constructor runs); the header and message parts are copied into them.
				receive_buf_bytes = new byte[RawSocket.len_receive_buf];		
				ip_header_bytes = new byte[RawSocket.len_receive_buf];			
				message_bytes = new byte[RawSocket.len_receive_buf];			
			}

			#region Properties
			/// <summary>
			/// 	Getter method for the protocol of this packet.
			/// </summary>
			public int Protocol
			{
				get{return protocol;}
				set{this.protocol = value;}
			}

			/// <summary>
			/// 	Getter method for the destination port of this packet.
			/// </summary>
			public int DestinationPort
			{
				get{return destination_port;}
				set{this.destination_port = value;}
			}

			/// <summary>
			/// 	Getter method for the origination port of this packet.
			/// </summary>
			public int OriginationPort
			{
				get{return origination_port;}
				set{this.origination_port = value;}
			}

			/// <summary>
			/// 	Getter method for the destination address of this packet.
			/// </summary>
			public byte[] DestinationAddress
			{
				get{return destination_address;}
				set{this.destination_address = value;}
			}

			/// <summary>
			/// 	Getter method for the origination address of this packet.
			/// </summary>
			public byte[] OriginationAddress
			{
				get{return origination_address;}
				set{this.origination_address = value;}
			}

			/// <summary>
			/// 	Getter method for the IP version of this packet.
			/// </summary>
			public string IPVersion
			{
				get{return ip_version;}
				set{this.ip_version = value;}
			}

			/// <summary>
			/// 	Getter method for the total length of this packet.
			/// </summary>
			public uint PacketLength
			{
				get{return total_packet_length;}
				set{this.total_packet_length = value;}
			}

			/// <summary>
			/// 	Getter method for the message length of this packet.
			/// </summary>
			public uint MessageLength
			{
				get{return message_length;}
				set{message_length = value;}
			}

			/// <summary>
			/// 	Getter method for the header length of this packet.
			/// </summary>
			public uint HeaderLength
			{
				get{return header_length;}
				set{header_length = value;}
			}

			/// <summary>
			/// 	Getter method for the receiving byte array for this packet.
			/// </summary>
			public byte[] ReceiveBuffer
			{
				get{return receive_buf_bytes;}
				set{receive_buf_bytes = value;}
			}

			/// <summary>
			/// 	Getter method for the header byte array for this packet.
			/// </summary>
			public byte[] IPHeaderBuffer
			{
				get{return ip_header_bytes;}
				set{ip_header_bytes = value;}
			}

			/// <summary>
			/// 	Getter method for the message byte array for this packet.
			/// </summary>
			public byte[] MessageBuffer
			{
				get{return message_bytes;}
				set{message_bytes = value;}
			}

			public bool Outgoing
			{
				get{return outgoing;}
				set{outgoing = value;}
			}
			#endregion
		}
		#endregion

		#region EventHandlers
		/// <summary>
		/// Raised on the receive callback thread, once per accepted packet.
		/// </summary>
		public event PacketArrivedEventHandler PacketArrival;
		/// <summary>
		/// 	Constructor method for the RawSocket class.
		/// 	This class allows a programmer to listen to ALL
		/// 	TCP traffic on the NIC (or to connections directed
		/// 	to the local machine).
		/// </summary>
		public RawSocket()
		{
			error_occurred = false;

			// Static length shared with the event args; every instance resets it to 4096.
			len_receive_buf = 4096;
			receive_buf_bytes = new byte[len_receive_buf];

		}

		public void CreateAndBindSocket(string IP){
			//Create the socket
			socket = new Socket(AddressFamily.InterNetwork, SocketType.Raw, ProtocolType.IP);
            // Non-blocking mode has no effect on the asynchronous BeginReceive loop used in Run.
            socket.Blocking = false;
            
            // The address must be a dotted IPv4 string; Parse throws otherwise and the socket is
            // left unbound.
            endpoint = IPAddress.Parse(IP);
            //Bind the local endpoint to our socket
            socket.Bind(new IPEndPoint(endpoint, 0));
			
			//If the set do not succeed then error
			if (!SetSocketOption())
				error_occurred = true;
		}
		
		/// <summary>
		/// 	Shuts down and closes the socket connection, a call to here is good
		/// 	just before your application closes down.
		/// </summary>
		public void Shutdown()
		{
			if(socket != null){
				// Throws if the socket was never connected or is already closed; the caller sees
				// that exception.
				socket.Shutdown(SocketShutdown.Both);
				socket.Close();
			}
		}

		/// <summary>
		/// 	Called when the socket option needs to be set to allow for IP
		/// 	packet receive
		/// </summary>
		/// <returns>
		/// 	A boolean of whether or not the IP-option set successfully
		/// </returns>
		private bool SetSocketOption()
		{
			bool return_value = true;
			try
			{
				// Set before the receive-all control call.
				socket.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.AcceptConnection, 1);
				// A first byte of 1 switches the receive-all mode on for the bound card.
				byte[] InByte = new byte[]{1,0,0,0};
				byte[] OutByte = new byte[]{0,0,0,0};   //Capture outgoing byte

				//SIO_RCVALL is the IOControl opCode
				int SIO_RCVALL = unchecked((int)0x98000001);

				// The control call fills OutByte; any non-zero byte counts as failure.
				int ret_code = socket.IOControl(SIO_RCVALL, InByte, OutByte);

				// Summing the four bytes is zero only when all of them are zero.
				ret_code = OutByte[0]+OutByte[1]+OutByte[2]+OutByte[3];   //convert byte to int
				if(ret_code != 0)
					return_value = false;
			}
			catch (SocketException)
			{
				return_value = false;
            }
			
			return return_value;
		}

		/// <summary>
		/// 	Getter method for an error.
		/// </summary>
		/// <value>
		/// 	A boolean of whether or not an error occurred.
		/// </value>
		public bool ErrorOccurred
		{
			get{return error_occurred;}
		}
		#endregion
		
		/// <summary>
		/// 	This method is called when a packet arrives, it's the main
		/// 	worker method here.  This will build our PacketArrivedEventArgs
		/// 	class, where all information about packet is stored.
		/// </summary>
		/// <param name="buf">
		/// 	The receiving buffer, containing all packet information and headers
		/// </param>
		/// <param name="len">
		/// 	The length of the receiving buffer.
		/// </param>
		private void Receive(byte [] buf, int len) 
		{
			#region Instance Variables
			/// <summary>
			/// 	The protocol value of this packet.
			/// </summary>
			byte protocol_value = 0;
			/// <summary>
			/// 	The 'as of yet' unconverted value of this packet's destination address.
			/// </summary>
			uint destination_address = 0;						
			/// <summary>
			/// 	The 'as of yet' unconverted value of this packet's origination address.
			/// </summary>
			uint origination_address = 0;						

			/// <summary>
			/// 	The 'as of yet' unconverted value of this packet's destination port.
			/// </summary>
			short destination_port = 0;
			/// <summary>
			/// 	The 'as of yet' unconverted value of this pakcet's origination port.
			/// </summary>
			short origination_port = 0;
			/// <summary>
			/// 	IPAddress object used for converting
			/// </summary>
			IPAddress ip_address;
			#endregion

			#region some notes
			/*To better understand the next line, and others like it,
			 * let me explain some things:
			 *  The MOST important 4 bits of HL are the version.  That value
			 *  is always 4.  The 4 least important bits are the Header-Length
			 *  those 4 bits are ALWAYS a power of 4.  The way that you retrieve
			 *  the Header Length is:
			 *	
			 *	Example: if the HL value after & with 15 is 15, then the header
			 *	length of this packet is 15 * 4, which would give us a 
			 *	HL of 60.  Therefore the start of our message will be out of
			 *	the HL.
			 */
			#endregion

			//an IPv4 header is at least 20 bytes long
			if(buf == null || len < 20 || len > buf.Length)
				return;

			// Built before parsing; any early return below drops it without raising the event.
			PacketArrivedEventArgs e = new PacketArrivedEventArgs();

			//Working with pointers here...
			unsafe
			{
				fixed(byte * fixed_buf = buf)
				{
					IPHeader * mem_buf = (IPHeader *)fixed_buf;

					// The low nibble counts 32-bit words, so a value of 5 gives 5 << 2 = 20 bytes
					// and 15 gives 60.
					e.HeaderLength = (uint)((mem_buf->ip_verlen & 0x0F) << 2);
					// A header shorter than 20 bytes or longer than the data received is dropped.
					if(e.HeaderLength < 20 || e.HeaderLength > (uint)len)
						return;

					//retrieve the protocol value
					protocol_value = mem_buf->ip_protocol;
					e.Protocol = protocol_value;

					/*To retrieve the IP version, right shift the 8 bit MOST
					 * significant bits of version_HL* by 4.  For example:
					 *			(original value)	(after the shift)
					 *			01001100			0100
					 */
					e.IPVersion = (((uint)(mem_buf->ip_verlen & 0xF0) >> 4).ToString());

					//retrieve the origination and destination IP address
					origination_address = mem_buf->ip_srcaddr;
					destination_address = mem_buf->ip_destaddr;

					//store address into a byte array
					ip_address = new IPAddress(origination_address);
					e.OriginationAddress = ip_address.GetAddressBytes();
					ip_address = new IPAddress(destination_address);
					e.DestinationAddress = ip_address.GetAddressBytes();
					// Only packets whose source equals the bound address count as outgoing; all
					// others are incoming.
					if(Common.ipEquals(e.OriginationAddress, endpoint.GetAddressBytes()))
						e.Outgoing = true;

					//the ports start right after the IP header
					if((uint)len >= e.HeaderLength + 4)
					{
						origination_port = *( (short *) (&fixed_buf[(int)e.HeaderLength]) );
						destination_port = *( (short *) (&fixed_buf[(int)(e.HeaderLength + 2)]));
					}

					//store the ports, unsigned: 0 to 65535
					e.OriginationPort = (ushort)IPAddress.NetworkToHostOrder(origination_port);
					e.DestinationPort = (ushort)IPAddress.NetworkToHostOrder(destination_port);

					e.PacketLength = (uint)len;
					e.MessageLength = (uint)len - e.HeaderLength;
					// Shares the socket buffer rather than copying it, so its contents change when
					// the next receive starts.
					e.ReceiveBuffer = buf;
					Array.Copy(buf, 0, e.IPHeaderBuffer, 0, (int)e.HeaderLength);
					// The message length is len minus the header, e.g. 1500 - 20 = 1480 bytes; it
					// always fits the 4096-byte buffer because len does.
					Array.Copy(buf, (int)e.HeaderLength, e.MessageBuffer, 0, (int)e.MessageLength);
				}
			}
			// Handlers run before the next BeginReceive, so a slow handler delays capture.
			OnPacketArrival(e);
		
		}

		/// <summary>
		/// 	This method is used to run the Receiving Sockets
		/// </summary>
		public void Run()
		{
			//loop to receive continually

			socket.BeginReceive(receive_buf_bytes, 0, len_receive_buf, SocketFlags.None, new AsyncCallback(CallReceive), this);
		}

		/// <summary>
		/// 	This method is the AsyncCallback, it's where IOException's will
		/// 	most likely be thrown (because of an asynchronous shutdown).
		/// </summary>
		/// <param name="ar">
		/// 	A valid AsyncResult var (ar) must be used in all
		/// 	AsyncCallback methods.
		/// </param>
		private void CallReceive(IAsyncResult ar)
		{
			try
			{
				// get our length (bytes), and call our receive method
				int length = socket.EndReceive(ar);
				// A closed socket ends the loop; any other error, a handler's too, is logged and
				// the loop continues while KeepRunning is true.
				Receive(receive_buf_bytes, length);   
			}
			catch (ObjectDisposedException) { return; }
			catch (Exception e) { Log.Write("RawSocket", e.Message, true); }

			// Obviously if this loop is to keep running, we have to call it again.
			if(KeepRunning)
				Run();
		}

		/// <summary>
		/// 	Called when a packet arrives, invokes the event.
		/// </summary>
		/// <param name="e">EventArgsOnPacketArrival</param>
		protected virtual void OnPacketArrival(PacketArrivedEventArgs e)
		{
			// invoke the event..
			if(PacketArrival != null)
				PacketArrival(this, e);
		}
	}
}
