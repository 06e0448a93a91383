// Stand-in for the CD-key activation server: a local HTTP endpoint (usable as an HTTP proxy) that always refuses, answering "0".
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

public class CdKeyServer
{
    readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
    public int Port { get; private set; }
    public string ProxyUrl { get { return "http://127.0.0.1:" + Port; } }
    int requests;
    public int Requests { get { return Volatile.Read(ref requests); } }   // connections taken so far

    public static CdKeyServer Start()
    {
        var s = new CdKeyServer();
        s.listener.Start();
        s.Port = ((IPEndPoint)s.listener.LocalEndpoint).Port;
        new Thread(s.Loop) { IsBackground = true }.Start();
        return s;
    }

    public void Stop() { listener.Stop(); }

    void Loop()
    {
        while (true)
        {
            TcpClient c;
            try { c = listener.AcceptTcpClient(); } catch (SocketException) { return; } catch (System.ObjectDisposedException) { return; }
            new Thread(() => { Interlocked.Increment(ref requests); Serve(c); }) { IsBackground = true }.Start();
        }
    }

    static void Serve(TcpClient c)
    {
        using (c)
        {
            try
            {
                NetworkStream ns = c.GetStream();
                // Read the head up to the blank line, then the Content-Length body.
                var head = new StringBuilder();
                int b;
                while (!head.ToString().EndsWith("\r\n\r\n") && (b = ns.ReadByte()) >= 0) head.Append((char)b);
                int length = 0;
                foreach (string line in head.ToString().Split("\r\n"))
                    if (line.StartsWith("Content-Length:", System.StringComparison.OrdinalIgnoreCase))
                        int.TryParse(line.Substring(15).Trim(), out length);
                var buf = new byte[4096];
                for (int read = 0; read < length; )
                {
                    int n = ns.Read(buf, 0, System.Math.Min(buf.Length, length - read));
                    if (n <= 0) break;
                    read += n;
                }
                byte[] answer = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nContent-Length: 1\r\nConnection: close\r\n\r\n0");
                ns.Write(answer, 0, answer.Length);
                ns.Flush();
            }
            catch (System.IO.IOException) { }
        }
    }
}
