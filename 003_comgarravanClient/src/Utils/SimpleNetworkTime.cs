using System;
using System.Net;
using System.Net.Sockets;

namespace com.garravan.Client.Utils
{
    /// <summary>
    /// Implements a simple UDP based network time retriever
    /// </summary>
    public class SimpleNetworkTime
    {
        #region Types

        /// <summary>
        /// Simple enumeration used to reference different bytes within the response from a time server
        /// </summary>
        private enum NtpResponseOffset
        {
            // Response from time server consists of 48 bytes. The following
            // are indexes to different locations within the response

            /// <summary>
            /// Value used to extract the seconds portion of the most recent network time from a response from a time server
            /// </summary>
            Second = 12,

            /// <summary>
            /// Value used to extract the milliseconds portion of the most recent network time from a response from a time server
            /// </summary>
            Millisecond = 16,

            /// <summary>
            /// Value used to extract the seconds portion of the current network time from a response from a time server
            /// </summary>
            CurrentSecond = 24,

            /// <summary>
            /// Value used to extract the milliseconds portion of the current network time from a response from a time server
            /// </summary>
            CurrentMillisecond = 32,

            /// <summary>
            /// Value used to extract the subsecond fractions of the current network time from a response from a time server
            /// </summary>
            CurrentSecondFragments = 40,
        };

        #endregion

        #region Private Member Variables

        /// <summary>
        /// Specifies the receive timeout value to use in the request to the time server
        /// </summary>
        private int rcvTimeout = 2000;

        /// <summary>
        /// Specifies the port number of the time server
        /// </summary>
        private int port = 123;

        /// <summary>
        /// Specifies the FQDN of the time server
        /// </summary>
        private string server = "time.windows.com";

        /// <summary>
        /// Specifies the send timeout value to use in the request to the time server
        /// </summary>
        private int sndTimeout = 1000;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the FQDN of the time server
        /// </summary>
        public string Host
        {
            get
            {
                return server;
            }
            set
            {
                server = value;
            }
        }

        /// <summary>
        /// Gets or sets the port number of the time server
        /// </summary>
        public int Port
        {
            get
            {
                return port;
            }
            set
            {
                port = value;
            }
        }

        /// <summary>
        /// Gets or sets the receive timeout value to use in the request to the time server
        /// </summary>
        public int ReceiveTimeout
        {
            get
            {
                return rcvTimeout;
            }
            set
            {
                rcvTimeout = value;
            }
        }

        /// <summary>
        /// Gets or sets the send timeout value to use in the request to the time server
        /// </summary>
        public int SendTimeout
        {
            get
            {
                return sndTimeout;
            }
            set
            {
                sndTimeout = value;
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// A simple method that will request the network time from a network time server
        /// </summary>
        /// <returns>An array of bytes representing the network time</returns>
        private byte[] GetNetworkTimeFromServer()
        {
            // NTP message size - 48 bytes (RFC 2030)
            byte[] ntpData = new byte[48];

            // A new byte array is already zeroed, so this loop only makes explicit that every
            // field after the first byte stays 0.
            for (int item = 1; item < 48; item++)
                ntpData[item] = 0;

            ntpData[0] = 0x1B; //LI = 0 (no warning), VN = 3 (IPv4 only), Mode = 3 (Client Mode)

            // Resolve server address
            IPAddress[] addresses = Dns.GetHostEntry(server).AddressList;
            // Only the first resolved address is tried; other addresses for the host are ignored.
            IPEndPoint ep = new IPEndPoint(addresses[0], port);

            UdpClient client = new UdpClient();
            // The timeouts apply to the underlying socket, so Receive throws a SocketException
            // instead of waiting indefinitely for a lost UDP reply.
            client.Client.SendTimeout = sndTimeout;
            client.Client.ReceiveTimeout = rcvTimeout;

            // Connect to server
            client.Connect(ep);

            // Send the request
            client.Send(ntpData, ntpData.Length);

            // Receive the response, pass by ref
            byte[] response = client.Receive(ref ep);
            client.Close();

            client = null;

            // A shorter reply cannot hold the 8-byte timestamp at offset 40, so it is rejected
            // before it is parsed.
            if (response == null || response.Length < ntpData.Length)
                throw new ProtocolViolationException("The time server response is shorter than the expected " + ntpData.Length + " bytes.");

            return response; // return response
        }

        /// <summary>
        /// Parses the network time from a network time response and returns the millisecond value
        /// </summary>
        /// <param name="response">The network server time response to parse</param>
        /// <param name="index">A <see cref="System.UInt16"/> specifying the location in the network time response to start looking for the time</param>
        /// <returns>An <see cref="System.UInt64"/> specifying the time in milliseconds</returns>
        private static ulong GetNetworkMilliseconds(byte[] response, NtpResponseOffset index)
        {
            ushort startOffset = (ushort)index;

            // The guard needs offset + 8 bytes. For example, offset 40 needs at least 48 bytes.
            if (response == null || response.Length < startOffset + 8)
                throw new ProtocolViolationException("The time server response does not contain a time value at the requested offset.");

            ulong seconds = 0;
            ulong milliseconds = 0;

            // Both 32-bit words are big-endian, so each byte is shifted in from the most
            // significant end.
            for (int x = 0; x <= 3; x++)
                seconds = (256 * seconds + response[startOffset + x]);
            for (int x = 4; x <= 7; x++)
                milliseconds = (256 * milliseconds + response[startOffset + x]);

            ulong totalMilliseconds = seconds * (ulong)1000;
            // The second word is a fraction of a second in units of 2^-32. For example, 0x80000000
            // * 1000 / 2^32 gives 500 ms. Multiplying first keeps the precision, and the product
            // stays below 2^42, so it cannot overflow a ulong.
            totalMilliseconds += milliseconds * (ulong)1000 / (ulong)0x100000000;

            return totalMilliseconds;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Requests and returns the current network time
        /// </summary>
        /// <returns>A <see cref="System.DateTime"/> object holding the current time</returns>
        public DateTime GetNetworkTime()
        {
            byte[] response = GetNetworkTimeFromServer();

            // Get the starting window time
            DateTime datBuf = new DateTime(1900, 1, 1);

            // Convert to number of milliseconds
            TimeSpan rvalTmp = TimeSpan.FromMilliseconds(GetNetworkMilliseconds(response, NtpResponseOffset.CurrentSecondFragments));

            // Add the milliseconds
            return datBuf + rvalTmp;
        }

        #endregion
    }
}
