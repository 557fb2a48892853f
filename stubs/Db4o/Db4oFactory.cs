// Stand-in for the db4o object database, which no package registry here serves. It holds only
// what HighScoreClient calls: a container over a local file or over the server stand-in in
// stubs/Db4oServer, with Store, Delete, QueryByExample(typeof(X)) and Close.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;

namespace Db4objects.Db4o
{
    public interface IObjectSet : IEnumerable
    {
    }

    public interface IObjectContainer
    {
        void Store(object obj);
        void Delete(object obj);
        /// <summary>
        /// Gives every stored object of the class passed as a Type.
        /// </summary>
        IObjectSet QueryByExample(object template);
        bool Close();
    }

    public static class Db4oFactory
    {
        public static IObjectContainer OpenFile(string path)
        {
            return new ObjectContainer(new RecordFile(path));
        }

        /// <summary>
        /// Throws when nothing answers at host:port or the server refuses the user or password.
        /// </summary>
        public static IObjectContainer OpenClient(string host, int port, string user, string password)
        {
            return new ObjectContainer(new ServerConnection(host, port, user, password));
        }
    }

    /// <summary>
    /// Where the records live. A record is one line: an id, the class name, then name=value for
    /// each public field, separated by tabs. A line holding only an id deletes that record.
    /// </summary>
    public interface IRecordStore
    {
        void Append(string line);
        List<string> Query(string className);
        void Close();
    }

    /// <summary>
    /// Keeps the records as a log in one file, so what one process appends the next one reads.
    /// </summary>
    public class RecordFile : IRecordStore
    {
        private readonly string path;

        public RecordFile(string path)
        {
            this.path = path;
            if (!File.Exists(path))
                File.WriteAllText(path, "");
        }

        public void Append(string line)
        {
            lock (this)
                File.AppendAllText(path, line + "\n");
        }

        public List<string> Query(string className)
        {
            Dictionary<string, string> live = new Dictionary<string, string>();
            lock (this)
                foreach (string line in File.ReadAllLines(path))
                {
                    string[] parts = line.Split('\t');
                    if (parts.Length == 1)
                        live.Remove(parts[0]);
                    else if (parts[1] == className)
                        live[parts[0]] = line;
                }
            return new List<string>(live.Values);
        }

        public void Close()
        {
        }
    }

    /// <summary>
    /// Sends each record to the server stand-in and waits for its answer.
    /// </summary>
    class ServerConnection : IRecordStore
    {
        private readonly TcpClient client;
        private readonly StreamReader reader;
        private readonly StreamWriter writer;

        public ServerConnection(string host, int port, string user, string password)
        {
            client = new TcpClient(host, port);
            client.ReceiveTimeout = 10000;
            reader = new StreamReader(client.GetStream());
            writer = new StreamWriter(client.GetStream());
            writer.AutoFlush = true;
            writer.WriteLine("LOGIN\t" + Uri.EscapeDataString(user) + "\t" + Uri.EscapeDataString(password));
            if (reader.ReadLine() != "OK")
            {
                client.Close();
                throw new IOException("The server refused the user or password.");
            }
        }

        public void Append(string line)
        {
            writer.WriteLine("APPEND\t" + line);
            if (reader.ReadLine() != "OK")
                throw new IOException("The server did not store the record.");
        }

        public List<string> Query(string className)
        {
            writer.WriteLine("QUERY\t" + className);
            List<string> records = new List<string>();
            string line;
            while ((line = reader.ReadLine()) != "")
            {
                if (line == null)
                    throw new IOException("The server closed the connection.");
                records.Add(line);
            }
            return records;
        }

        public void Close()
        {
            client.Close();
        }
    }

    /// <summary>
    /// Turns objects into records and back, and remembers which record each object it stored or
    /// handed out stands for.
    /// </summary>
    class ObjectContainer : IObjectContainer
    {
        private readonly IRecordStore store;
        private readonly Dictionary<object, string> ids = new Dictionary<object, string>();

        public ObjectContainer(IRecordStore store)
        {
            this.store = store;
        }

        public void Store(object obj)
        {
            string id;
            if (!ids.TryGetValue(obj, out id))
                ids[obj] = id = Guid.NewGuid().ToString("N");
            string line = id + "\t" + obj.GetType().FullName;
            foreach (FieldInfo field in obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                object value = field.GetValue(obj);
                // A null field is left out and so comes back as null.
                if (value != null)
                    line += "\t" + field.Name + "=" + Uri.EscapeDataString(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            store.Append(line);
        }

        public void Delete(object obj)
        {
            string id;
            if (ids.TryGetValue(obj, out id))
            {
                store.Append(id);
                ids.Remove(obj);
            }
        }

        public IObjectSet QueryByExample(object template)
        {
            Type type = (Type)template;
            ObjectSet set = new ObjectSet();
            foreach (string line in store.Query(type.FullName))
            {
                string[] parts = line.Split('\t');
                // Built without a constructor, as the stored class may have no parameterless one.
                object obj = FormatterServices.GetUninitializedObject(type);
                for (int i = 2; i < parts.Length; i++)
                {
                    int equals = parts[i].IndexOf('=');
                    FieldInfo field = type.GetField(parts[i].Substring(0, equals));
                    field.SetValue(obj, Convert.ChangeType(Uri.UnescapeDataString(parts[i].Substring(equals + 1)), field.FieldType, CultureInfo.InvariantCulture));
                }
                ids[obj] = parts[0];
                set.Add(obj);
            }
            return set;
        }

        public bool Close()
        {
            store.Close();
            return true;
        }
    }

    class ObjectSet : List<object>, IObjectSet
    {
    }
}
