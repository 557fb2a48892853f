// Stand-in for the db4o server: keeps the records of Db4oFactory.OpenClient in one file and
// serves them on 127.0.0.1 only, to the one user and password it was started with.
// Usage: Db4oServer PORT USER PASSWORD DATAFILE
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Db4objects.Db4o;

namespace Db4oServer
{
    class Program
    {
        static void Main(string[] args)
        {
            int port = int.Parse(args[0]);
            RecordFile file = new RecordFile(args[3]);
            TcpListener listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Console.WriteLine("Serving " + args[3] + " on 127.0.0.1:" + port);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => serve(client, args[1], args[2], file)).Start();
            }
        }

        static void serve(TcpClient client, string user, string password, RecordFile file)
        {
            try
            {
                StreamReader reader = new StreamReader(client.GetStream());
                StreamWriter writer = new StreamWriter(client.GetStream());
                writer.AutoFlush = true;
                string[] login = (reader.ReadLine() ?? "").Split('\t');
                if (login.Length != 3 || login[0] != "LOGIN" || Uri.UnescapeDataString(login[1]) != user || Uri.UnescapeDataString(login[2]) != password)
                {
                    writer.WriteLine("REFUSED");
                    return;
                }
                writer.WriteLine("OK");
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    int tab = line.IndexOf('\t');
                    if (line.Substring(0, tab) == "APPEND")
                    {
                        file.Append(line.Substring(tab + 1));
                        writer.WriteLine("OK");
                    }
                    else
                    {
                        foreach (string record in file.Query(line.Substring(tab + 1)))
                            writer.WriteLine(record);
                        writer.WriteLine();
                    }
                }
            }
            catch (IOException) { }
            finally
            {
                client.Close();
            }
        }
    }
}
