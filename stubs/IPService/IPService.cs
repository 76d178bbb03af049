using System;
using System.Net;
using System.Text;
using System.Threading;

// Stand-in for the WAN address service that PC.GetWanIP asks, which can't be reached from here:
// it answers a GET with the caller's own address as plain text, taken from the request.
// Start: IPService <loopback address> <port>
namespace Rallelix.COIN.Monitor.Stubs
{
    public static class IPService
    {
        public static HttpListener Start(string host, int port)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add("http://" + host + ":" + port + "/");
            listener.Start();
            new Thread(() => Serve(listener)) { IsBackground = true }.Start();
            return listener;
        }

        private static void Serve(HttpListener listener)
        {
            while (listener.IsListening)
            {
                try
                {
                    HttpListenerContext context = listener.GetContext();
                    byte[] body = Encoding.GetEncoding("euc-kr").GetBytes(context.Request.RemoteEndPoint.Address.ToString());
                    context.Response.ContentType = "text/plain";
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        public static void Main(string[] args)
        {
            Start(args[0], int.Parse(args[1]));
            Console.WriteLine("Listening on http://" + args[0] + ":" + args[1] + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
