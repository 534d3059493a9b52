namespace ZalraFen.Library.UtilityHelpers
{
    using System;
    using System.Net.Sockets;

    /// <summary>
    /// Asks an SNTP server (UDP port 123) for the time and measures how far the local clock is off.
    /// </summary>
    public class SntpClient
    {
        /// <summary>
        /// NTP's well-known UDP port; the server replies from it, so Connect below also fixes the
        /// reply's source.
        /// </summary>
        private const int NtpPort = 123;
        private const int PacketLength = 48;
        private static readonly DateTime NtpEpoch = new DateTime(1900, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        private readonly string server;

        public SntpClient(string server)
        {
            this.server = server;
        }

        /// <summary>
        /// Gets the local clock's offset from the server's, in milliseconds, as of the last Connect.
        /// </summary>
        public long LocalClockOffset { get; private set; }

        /// <summary>
        /// Asks the server for the time and measures the local clock offset.
        /// </summary>
        /// <param name="updateSystemTime">Whether to set the system clock; the player never does.</param>
        public void Connect(bool updateSystemTime)
        {
            var request = new byte[PacketLength];
            request[0] = 0x1B; // leap indicator 0, version 3, mode 3 (client)

            using (var client = new UdpClient())
            {
                // Receive then throws a SocketException after 5 s instead of blocking forever when
                // no reply comes.
                client.Client.ReceiveTimeout = 5000;
                client.Connect(server, NtpPort);
                var originate = DateTime.UtcNow;
                // The transmit field; per SNTP the server echoes it back as the originate
                // timestamp.
                WriteTimestamp(request, 40, originate);
                client.Send(request, request.Length);
                System.Net.IPEndPoint remote = null;
                var reply = client.Receive(ref remote);
                var destination = DateTime.UtcNow;

                var receive = ReadTimestamp(reply, 32);
                var transmit = ReadTimestamp(reply, 40);
                // ((T2 - T1) + (T3 - T4)) / 2, which cancels a symmetric network delay. Example:
                // T1 = 0, T2 = 150, T3 = 160, T4 = 110 ms gives (150 + 50) / 2 = 100, the server
                // being 100 ms ahead.
                var offset = ((receive - originate).TotalMilliseconds + (transmit - destination).TotalMilliseconds) / 2;
                LocalClockOffset = (long)Math.Round(offset);
            }
        }

        private static DateTime ReadTimestamp(byte[] packet, int offset)
        {
            ulong seconds = 0, fraction = 0;
            for (var i = 0; i < 4; i++)
            {
                seconds = (seconds << 8) | packet[offset + i];
                fraction = (fraction << 8) | packet[offset + 4 + i];
            }

            // The fraction counts 2^-32 s, so 0x80000000 adds 500 ms.
            return NtpEpoch.AddMilliseconds(seconds * 1000.0 + fraction * 1000.0 / 0x100000000L);
        }

        private static void WriteTimestamp(byte[] packet, int offset, DateTime time)
        {
            var milliseconds = (time - NtpEpoch).TotalMilliseconds;
            var seconds = (ulong)(milliseconds / 1000);
            // Scales the leftover milliseconds to 2^-32 s units: 250 ms gives 0x40000000.
            var fraction = (ulong)((milliseconds % 1000) * 0x100000000L / 1000);
            // Big-endian, as NTP requires: the low byte goes last, then each shift exposes the
            // next byte up.
            for (var i = 3; i >= 0; i--)
            {
                packet[offset + i] = (byte)seconds;
                packet[offset + 4 + i] = (byte)fraction;
                seconds >>= 8;
                fraction >>= 8;
            }
        }
    }
}
