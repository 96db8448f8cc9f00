// Stand-in for the GarnoNia.Nirvana client and realm: TCP clients of the session's address are its data streams.
using System;
using System.Collections.Generic;
using System.Net.Sockets;
using System.Text;

namespace GarnoNia.Nirvana
{
    public interface IMessage { }

    public class Message : IMessage
    {
        readonly string data;
        public Message(string data, string tag) => this.data = data;
        public override string ToString() => data;
    }

    public interface IDataGroup
    {
        string Name { get; }
        void AddStream(Socket stream);
        void Publish(IMessage message);
    }

    class DataGroup(DataGroups groups, string name) : List<Socket>, IDataGroup
    {
        public string Name => name;

        public void AddStream(Socket stream)
        {
            lock (this) Add(stream);
            groups.Added(this, stream);
        }

        public void Publish(IMessage message)
        {
            var bytes = Encoding.UTF8.GetBytes(message + "\n");
            lock (this)
                foreach (var stream in ToArray())
                    try { stream.Send(bytes); }
                    catch (SocketException e) { Remove(stream); groups.Failed(e); }
        }
    }

    public class DataGroups : Dictionary<string, IDataGroup>
    {
        internal Action<Exception> Failed;
        public bool EnableAdmin;
        public event Action<(IDataGroup, Socket)> StreamAdded;
        public event Action<IDataGroup> Deleted;
        internal void Added(IDataGroup group, Socket stream) { if (EnableAdmin) StreamAdded?.Invoke((group, stream)); }
        public IDataGroup CreateDataGroup(string name) => this[name] = new DataGroup(this, name);
        public void DeleteDataGroup(string name) { var group = this[name]; Remove(name); Deleted?.Invoke(group); }
    }

    public class Session(string realm) : IDisposable
    {
        readonly TcpListener listener = TcpListener.Create(new Uri(realm).Port);
        public DataGroups DataGroups { get; } = new DataGroups();
        public event EventHandler<Exception> AsynchronousExceptionRaised;

        public async void Initialize()
        {
            DataGroups.CreateDataGroup("");
            DataGroups.Failed = e => AsynchronousExceptionRaised?.Invoke(this, e);
            listener.Start();
            try
            {
                while (true) DataGroups[""].AddStream(await listener.AcceptSocketAsync());
            }
            catch (SocketException) { }
        }

        public void Dispose() => listener.Stop();
    }
}
