/// <summary>
/// Blocking NTP query: DNS lookup plus a UDP round trip with up to 3 s receive timeout, run on the
/// calling thread.
/// </summary>
public static class NTPTest
{
    // "host" or "host:port"; NTP_SERVER sets it, so tests can use a local responder.
    public static string server = System.Environment.GetEnvironmentVariable("NTP_SERVER") ?? "pool.ntp.org";

    public static System.DateTime now
    {
        get
        {
            return CurrentTime();
        }
    }

    private static System.DateTime CurrentTime()
    {
        var ntpData = new byte[48];
        ntpData[0] = 0x1B; //LeapIndicator = 0 (no warning), VersionNum = 3 (IPv4 only), Mode = 3 (Client Mode)

        try
        {
            var hostAndPort = server.Split(':');
            var addresses = System.Net.Dns.GetHostEntry(hostAndPort[0]).AddressList;
            var ipEndPoint = new System.Net.IPEndPoint(addresses[0], hostAndPort.Length > 1 ? int.Parse(hostAndPort[1]) : 123);
            using var socket = new System.Net.Sockets.Socket(System.Net.Sockets.AddressFamily.InterNetwork, System.Net.Sockets.SocketType.Dgram, System.Net.Sockets.ProtocolType.Udp);
            socket.Connect(ipEndPoint);
            socket.ReceiveTimeout = 3000;
            socket.Send(ntpData);
            socket.Receive(ntpData);
            socket.Close();
        }
        catch
        {
            // Any network failure falls back to the device clock, so the result may be the local
            // time.
            return System.DateTime.Now;
        }

        //Offset to get to the "Transmit Timestamp" field (time at which the reply 
        //departed the server for the client, in 64-bit timestamp format."
        const byte serverReplyTime = 40;

        //Get the seconds part
        ulong intPart = System.BitConverter.ToUInt32(ntpData, serverReplyTime);

        //Get the seconds fraction
        ulong fractPart = System.BitConverter.ToUInt32(ntpData, serverReplyTime + 4);

        //Convert From big-endian to little-endian
        intPart = SwapEndianness(intPart);
        fractPart = SwapEndianness(fractPart);

        // The fraction is in units of 1/2^32 s; e.g. 0x80000000 gives 500 ms.
        var milliseconds = (intPart * 1000) + ((fractPart * 1000) / 0x100000000L);

        //**UTC** time
        var networkDateTime = (new System.DateTime(1900, 1, 1, 0, 0, 0, System.DateTimeKind.Utc)).AddMilliseconds((long)milliseconds);

        return networkDateTime.ToLocalTime();
    }

    /// <summary>
    /// NTP fields are big-endian; this reverses the 4 bytes of the low 32 bits.
    /// </summary>
    private static uint SwapEndianness(ulong x)
    {
        return (uint)(((x & 0x000000ff) << 24) +
                       ((x & 0x0000ff00) << 8) +
                       ((x & 0x00ff0000) >> 8) +
                       ((x & 0xff000000) >> 24));
    }
}
