// Stand-in for the makers' blog and release feed servers that UserInterface.Release.CheckForUpdate
// reads. Run it with a loopback port and a feed file, and start the program with
// http_proxy=http://127.0.0.1:PORT: every request, proxy requests with an absolute URI included,
// gets the bytes of the file, read anew for each request.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace ReleaseFeed
{
    static class Program
    {
        static void Main(string[] args)
        {
            if (args.Length != 2)
            {
                Console.Error.WriteLine("Usage: ReleaseFeed.exe PORT FEED-FILE");
                Environment.Exit(2);
            }

            TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
            listener.Start();
            Console.WriteLine("Serving " + args[1] + " on 127.0.0.1:" + args[0]);
            while (true)
            {
                using (TcpClient client = listener.AcceptTcpClient())
                {
                    try
                    {
                        Answer(client.GetStream(), args[1]);
                    }
                    catch (IOException ex)
                    {
                        Console.Error.WriteLine(ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the request up to the blank line that ends its headers, then sends the file.
        /// </summary>
        static void Answer(NetworkStream stream, string file)
        {
            StreamReader reader = new StreamReader(stream, Encoding.ASCII);
            Console.WriteLine(reader.ReadLine());
            while (!String.IsNullOrEmpty(reader.ReadLine()))
            {
            }

            byte[] body = File.ReadAllBytes(file);
            byte[] status = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Type: application/rss+xml\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
            stream.Write(status, 0, status.Length);
            stream.Write(body, 0, body.Length);
        }
    }
}
