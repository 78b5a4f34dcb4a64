// Stand-in for XNA 4.0 Microsoft.Xna.Framework.Net (System Link and Xbox LIVE network sessions), which no
// registry serves: a small working replacement for the sessions the game makes, of two gamers, one host and one
// joiner, over one TCP stream. Both session types the game uses (SystemLink, PlayerMatch) run the same way. The
// host listens at DARKANDLIGHT_HOST:DARKANDLIGHT_PORT (default localhost:31337); finding and joining connect
// there. Frames are length-prefixed, so packets are reliable and in order; a background thread reads them, and
// what they change (the other gamer, ready flags, session state, packets, the session ending) is applied only by
// NetworkSession.Update() on the game thread. There is no voice chat.

using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    public enum NetworkSessionType { SystemLink, PlayerMatch }

    public enum NetworkSessionState { Lobby, Playing, Ended }

    public enum NetworkSessionJoinError { SessionNotFound, SessionNotJoinable, SessionFull }

    /// <summary>How to send a packet: the one stream always delivers reliably and in order.</summary>
    public enum SendDataOptions { ReliableInOrder }

    public class NetworkSessionEndedEventArgs : EventArgs { }

    public class NetworkSessionJoinException : NetworkException
    {
        public NetworkSessionJoinException(string message, NetworkSessionJoinError joinError) : base(message) { JoinError = joinError; }

        public NetworkSessionJoinError JoinError { get; private set; }
    }

    /// <summary>Eight optional integers describing a session; a search matches on the slots it sets.</summary>
    public class NetworkSessionProperties
    {
        internal readonly int?[] values = new int?[8];

        public int? this[int index]
        {
            get { return values[index]; }
            set { values[index] = value; }
        }
    }

    /// <summary>Builds one outgoing packet: SendData takes everything written since the last send.</summary>
    public class PacketWriter : BinaryWriter
    {
        public PacketWriter() : base(new MemoryStream()) { }

        /// <summary>Returns the packet written so far and empties the writer.</summary>
        internal byte[] TakePacket()
        {
            Flush();
            MemoryStream stream = (MemoryStream)BaseStream;
            byte[] packet = stream.ToArray();
            stream.SetLength(0);
            return packet;
        }
    }

    /// <summary>Reads one received packet: ReceiveData loads it at position 0.</summary>
    public class PacketReader : BinaryReader
    {
        public PacketReader() : base(new MemoryStream()) { }

        internal void Load(byte[] packet)
        {
            MemoryStream stream = (MemoryStream)BaseStream;
            stream.SetLength(0);
            stream.Write(packet, 0, packet.Length);
            stream.Position = 0;
        }
    }

    /// <summary>A gamer in a network session, on this machine or the other one.</summary>
    public class NetworkGamer : Gamer
    {
        internal bool ready;

        internal NetworkGamer(string gamertag, bool isHost, bool ready)
            : base(gamertag)
        {
            IsHost = isHost;
            this.ready = ready;
        }

        public virtual bool IsLocal { get { return false; } }

        public bool IsHost { get; private set; }

        public bool IsReady { get { return ready; } }

        // No voice chat here: always false.
        public bool HasVoice { get { return false; } }
        public bool IsTalking { get { return false; } }
        public bool IsMutedByLocalUser { get { return false; } }
    }

    /// <summary>The gamer of the session playing on this machine: sends packets to the other gamer and receives theirs.</summary>
    public class LocalNetworkGamer : NetworkGamer
    {
        readonly NetworkSession session;
        internal readonly Queue<KeyValuePair<NetworkGamer, byte[]>> inbox = new Queue<KeyValuePair<NetworkGamer, byte[]>>();

        internal LocalNetworkGamer(NetworkSession session, SignedInGamer signedInGamer, bool isHost)
            : base(signedInGamer.Gamertag, isHost, false)
        {
            this.session = session;
            SignedInGamer = signedInGamer;
        }

        public override bool IsLocal { get { return true; } }

        public SignedInGamer SignedInGamer { get; private set; }

        /// <summary>Ready flag; setting it is seen at once here and by the other machine after its Update.</summary>
        public new bool IsReady
        {
            get { return ready; }
            set
            {
                if (ready == value)
                    return;
                ready = value;
                session.Send(Wire.Ready, new[] { value ? (byte)1 : (byte)0 });
            }
        }

        /// <summary>True when a packet delivered by NetworkSession.Update waits to be read.</summary>
        public bool IsDataAvailable { get { return inbox.Count > 0; } }

        /// <summary>Loads the next packet into data (position 0) and returns its length; 0 and a null sender when none waits.</summary>
        public int ReceiveData(PacketReader data, out NetworkGamer sender)
        {
            KeyValuePair<NetworkGamer, byte[]> packet = inbox.Count > 0 ? inbox.Dequeue() : new KeyValuePair<NetworkGamer, byte[]>(null, new byte[0]);
            data.Load(packet.Value);
            sender = packet.Key;
            return packet.Value.Length;
        }

        /// <summary>Sends what was written to data since the last send, as one packet, to the other gamer (the recipient), and empties data.</summary>
        public void SendData(PacketWriter data, SendDataOptions options, NetworkGamer recipient)
        {
            session.Send(Wire.Data, data.TakePacket());
        }
    }

    /// <summary>A session found by NetworkSession.BeginFind.</summary>
    public sealed class AvailableNetworkSession
    {
        internal string Host;
        internal int Port;
        internal NetworkSessionType SessionType;
        internal SignedInGamer LocalGamer;

        public string HostGamertag { get; internal set; }
        public int CurrentGamerCount { get; internal set; }
        public int OpenPublicGamerSlots { get; internal set; }
    }

    public sealed class AvailableNetworkSessionCollection : ReadOnlyCollection<AvailableNetworkSession>, IDisposable
    {
        internal AvailableNetworkSessionCollection(IList<AvailableNetworkSession> list) : base(list) { }

        /// <summary>Nothing to release: the search has closed its connection.</summary>
        public void Dispose() { }
    }

    /// <summary>A session of two gamers. Call Update every frame: it applies what the network brought since the last call.</summary>
    public sealed class NetworkSession : IDisposable
    {
        readonly NetworkSessionType sessionType;
        readonly NetworkSessionProperties properties;
        readonly List<NetworkGamer> allGamers = new List<NetworkGamer>();
        readonly List<LocalNetworkGamer> localGamers = new List<LocalNetworkGamer>();
        readonly List<NetworkGamer> remoteGamers = new List<NetworkGamer>();
        readonly ConcurrentQueue<Action> pending = new ConcurrentQueue<Action>();
        readonly object sync = new object();
        TcpListener listener;
        TcpClient link; // the stream to the other machine; null while the host waits for a joiner
        volatile NetworkSessionState state;
        volatile bool isDisposed;

        NetworkSession(NetworkSessionType sessionType, NetworkSessionProperties properties, SignedInGamer gamer, bool isHost)
        {
            this.sessionType = sessionType;
            this.properties = properties;
            LocalNetworkGamer local = new LocalNetworkGamer(this, gamer, isHost);
            allGamers.Add(local);
            localGamers.Add(local);
            AllGamers = new GamerCollection<NetworkGamer>(allGamers);
            LocalGamers = new GamerCollection<LocalNetworkGamer>(localGamers);
            RemoteGamers = new GamerCollection<NetworkGamer>(remoteGamers);
            IsHost = isHost;
        }

        public GamerCollection<NetworkGamer> AllGamers { get; private set; }

        public GamerCollection<LocalNetworkGamer> LocalGamers { get; private set; }

        public GamerCollection<NetworkGamer> RemoteGamers { get; private set; }

        /// <summary>True on the machine that created the session.</summary>
        public bool IsHost { get; private set; }

        /// <summary>True when every gamer in the session is ready.</summary>
        public bool IsEveryoneReady { get { return allGamers.TrueForAll(g => g.ready); } }

        public NetworkSessionState SessionState { get { return state; } }

        public bool IsDisposed { get { return isDisposed; } }

        /// <summary>Raised by Update on the joiner when the host leaves.</summary>
        public event EventHandler<NetworkSessionEndedEventArgs> SessionEnded;

        /// <summary>Host: Lobby to Playing; the joiner sees it after its Update.</summary>
        public void StartGame()
        {
            state = NetworkSessionState.Playing;
            Send(Wire.Start, new byte[0]);
        }

        /// <summary>Applies, in arrival order, everything the other machine sent since the last call.</summary>
        public void Update()
        {
            Action action;
            while (!isDisposed && pending.TryDequeue(out action))
                action();
        }

        /// <summary>Leaves the session: closing the stream ends the joiner's session, or takes the joiner out of the host's.</summary>
        public void Dispose()
        {
            isDisposed = true;
            state = NetworkSessionState.Ended;
            lock (sync)
            {
                if (listener != null)
                    listener.Stop();
                Close(link);
                link = null;
            }
        }

        /// <summary>Creates a session hosted by this machine, listening at DARKANDLIGHT_HOST:DARKANDLIGHT_PORT; it holds two gamers, whatever maxGamers says.</summary>
        public static IAsyncResult BeginCreate(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers,
                                               int maxGamers, int privateGamerSlots,
                                               NetworkSessionProperties sessionProperties,
                                               AsyncCallback callback, object asyncState)
        {
            SignedInGamer gamer = new List<SignedInGamer>(localGamers)[0];
            return Begin(() =>
            {
                NetworkSession session = new NetworkSession(sessionType, sessionProperties ?? new NetworkSessionProperties(), gamer, true);
                try
                {
                    session.listener = new TcpListener(Dns.GetHostAddresses(Wire.Host)[0], Wire.Port);
                    session.listener.Start();
                }
                catch (SocketException e)
                {
                    if (e.SocketErrorCode == SocketError.AddressAlreadyInUse)
                        throw new NetworkException("Port " + Wire.Port + " (DARKANDLIGHT_PORT) is already in use: is another session open?", e);
                    throw new NetworkNotAvailableException("Cannot listen at " + Wire.Host + ":" + Wire.Port + ".", e);
                }
                new Thread(session.AcceptLoop) { IsBackground = true, Name = "NetworkSession host" }.Start();
                return session;
            }, callback, asyncState);
        }

        public static NetworkSession EndCreate(IAsyncResult result) { return End<NetworkSession>(result); }

        /// <summary>Asks DARKANDLIGHT_HOST:DARKANDLIGHT_PORT for its session: found if its type and every search property set match, in the lobby with its slot open.</summary>
        public static IAsyncResult BeginFind(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers,
                                             NetworkSessionProperties searchProperties,
                                             AsyncCallback callback, object asyncState)
        {
            SignedInGamer gamer = new List<SignedInGamer>(localGamers)[0];
            return Begin(() =>
            {
                List<AvailableNetworkSession> found = new List<AvailableNetworkSession>();
                TcpClient client = Wire.Connect(Wire.Host, Wire.Port);
                if (client == null)
                    return new AvailableNetworkSessionCollection(found);
                try
                {
                    Wire.Write(client, Wire.Query, new byte[0]);
                    BinaryReader info = Wire.Read(client, Wire.Info);
                    AvailableNetworkSession available = new AvailableNetworkSession
                    {
                        Host = Wire.Host, Port = Wire.Port, SessionType = sessionType, LocalGamer = gamer,
                        HostGamertag = info.ReadString(), CurrentGamerCount = info.ReadInt32(), OpenPublicGamerSlots = info.ReadInt32()
                    };
                    bool matches = (NetworkSessionType)info.ReadInt32() == sessionType && (NetworkSessionState)info.ReadInt32() == NetworkSessionState.Lobby
                                   && available.OpenPublicGamerSlots > 0;
                    for (int i = 0; i < 8; i++)
                    {
                        int? value = info.ReadBoolean() ? info.ReadInt32() : (int?)null;
                        if (searchProperties != null && searchProperties[i].HasValue && searchProperties[i] != value)
                            matches = false;
                    }
                    if (matches)
                        found.Add(available);
                }
                catch (Exception)
                {
                    // Not a session host, or it did not answer: nothing found.
                }
                finally
                {
                    client.Close();
                }
                return new AvailableNetworkSessionCollection(found);
            }, callback, asyncState);
        }

        public static AvailableNetworkSessionCollection EndFind(IAsyncResult result) { return End<AvailableNetworkSessionCollection>(result); }

        /// <summary>Joins a found session with the gamer given to BeginFind. Fails with NetworkSessionJoinException.</summary>
        public static IAsyncResult BeginJoin(AvailableNetworkSession availableSession, AsyncCallback callback, object asyncState)
        {
            return Begin(() =>
            {
                TcpClient client = Wire.Connect(availableSession.Host, availableSession.Port);
                if (client == null)
                    throw new NetworkSessionJoinException("No session host answers.", NetworkSessionJoinError.SessionNotFound);
                try
                {
                    Wire.Write(client, Wire.Join, Wire.Build(w => w.Write(availableSession.LocalGamer.Gamertag)));
                    BinaryReader welcome = Wire.Read(client, Wire.Welcome);
                    NetworkSession session = new NetworkSession(availableSession.SessionType, null, availableSession.LocalGamer, false);
                    session.state = (NetworkSessionState)welcome.ReadInt32();
                    NetworkGamer host = new NetworkGamer(welcome.ReadString(), true, welcome.ReadBoolean());
                    session.AddRemote(host);
                    session.Connected(client, host);
                    return session;
                }
                catch (Exception e)
                {
                    client.Close();
                    if (e is NetworkSessionJoinException)
                        throw;
                    throw new NetworkSessionJoinException("Joining failed: " + e.Message, NetworkSessionJoinError.SessionNotFound);
                }
            }, callback, asyncState);
        }

        public static NetworkSession EndJoin(IAsyncResult result) { return End<NetworkSession>(result); }

        /// <summary>Runs work on a background thread; the task is the IAsyncResult, and the callback runs when it is done.</summary>
        static IAsyncResult Begin<T>(Func<T> work, AsyncCallback callback, object asyncState)
        {
            Task<T> task = Task.Factory.StartNew(s => work(), asyncState, CancellationToken.None, TaskCreationOptions.LongRunning, TaskScheduler.Default);
            if (callback != null)
                task.ContinueWith(t => callback(t));
            return task;
        }

        /// <summary>Waits for the operation and returns its value, or throws its failure.</summary>
        static T End<T>(IAsyncResult result)
        {
            return ((Task<T>)result).GetAwaiter().GetResult();
        }

        /// <summary>Host: answers searches, and takes one joiner at a time while in the lobby.</summary>
        void AcceptLoop()
        {
            while (!isDisposed)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch (Exception) { return; } // stopped
                try
                {
                    client.ReceiveTimeout = Wire.TimeoutMs;
                    byte code;
                    BinaryReader request = Wire.Read(client, out code);
                    LocalNetworkGamer host = localGamers[0];
                    lock (sync)
                    {
                        if (code == Wire.Query)
                        {
                            Wire.Write(client, Wire.Info, Wire.Build(w =>
                            {
                                w.Write(host.Gamertag);
                                w.Write(link == null ? 1 : 2);
                                w.Write(link == null ? 1 : 0);
                                w.Write((int)sessionType);
                                w.Write((int)state);
                                foreach (int? value in properties.values)
                                {
                                    w.Write(value.HasValue);
                                    w.Write(value.GetValueOrDefault());
                                }
                            }));
                        }
                        else if (code == Wire.Join)
                        {
                            NetworkGamer joiner = new NetworkGamer(request.ReadString(), false, false);
                            if (state != NetworkSessionState.Lobby || link != null)
                            {
                                NetworkSessionJoinError error = link != null ? NetworkSessionJoinError.SessionFull : NetworkSessionJoinError.SessionNotJoinable;
                                Wire.Write(client, Wire.Refused, Wire.Build(w => w.Write((int)error)));
                            }
                            else
                            {
                                Wire.Write(client, Wire.Welcome, Wire.Build(w =>
                                {
                                    w.Write((int)state);
                                    w.Write(host.Gamertag);
                                    w.Write(host.ready);
                                }));
                                pending.Enqueue(() => AddRemote(joiner));
                                Connected(client, joiner);
                                continue;
                            }
                        }
                    }
                }
                catch (Exception) { }
                Close(client);
            }
        }

        void AddRemote(NetworkGamer gamer)
        {
            allGamers.Add(gamer);
            remoteGamers.Add(gamer);
        }

        /// <summary>Makes client the stream to the other machine, the other gamer's, and reads it on a background thread.</summary>
        void Connected(TcpClient client, NetworkGamer other)
        {
            client.ReceiveTimeout = 0;
            link = client;
            new Thread(() => ReadLoop(client, other)) { IsBackground = true, Name = "NetworkSession link" }.Start();
        }

        /// <summary>Queues each frame of the other gamer for Update; when the stream ends, queues their leaving.</summary>
        void ReadLoop(TcpClient client, NetworkGamer other)
        {
            try
            {
                while (true)
                {
                    byte code;
                    BinaryReader frame = Wire.Read(client, out code);
                    if (frame == null)
                        break;
                    if (code == Wire.Ready)
                    {
                        bool ready = frame.ReadBoolean();
                        pending.Enqueue(() => other.ready = ready);
                    }
                    else if (code == Wire.Start)
                        pending.Enqueue(() => state = NetworkSessionState.Playing);
                    else if (code == Wire.Data)
                    {
                        byte[] packet = frame.ReadBytes((int)frame.BaseStream.Length);
                        pending.Enqueue(() => localGamers[0].inbox.Enqueue(new KeyValuePair<NetworkGamer, byte[]>(other, packet)));
                    }
                }
            }
            catch (Exception) { }
            // The other gamer leaves; the host waits for another joiner, the joiner's session ends.
            lock (sync)
            {
                if (isDisposed || link != client)
                    return;
                link = null;
                pending.Enqueue(() =>
                {
                    allGamers.Remove(other);
                    remoteGamers.Remove(other);
                    if (IsHost)
                        return;
                    state = NetworkSessionState.Ended;
                    if (SessionEnded != null)
                        SessionEnded(this, new NetworkSessionEndedEventArgs());
                });
            }
            Close(client);
        }

        /// <summary>Sends one frame to the other machine, if there is one.</summary>
        internal void Send(byte code, byte[] payload)
        {
            lock (sync)
            {
                // When the stream is gone, its reader reports the leaving.
                try { if (link != null) Wire.Write(link, code, payload); }
                catch (Exception) { }
            }
        }

        /// <summary>Stops sending, so the other side reads the end of the stream, then closes.</summary>
        static void Close(TcpClient client)
        {
            if (client == null)
                return;
            try { client.Client.Shutdown(SocketShutdown.Send); }
            catch (Exception) { }
            client.Close();
        }
    }

    /// <summary>The host and port settings, and the frames: a little-endian int32 length, a code byte, then the payload.</summary>
    internal static class Wire
    {
        internal const int TimeoutMs = 5000;

        internal const byte Query = 1;   // joiner: what session is there?
        internal const byte Info = 2;    // host: gamertag, gamer count, open slots, type, state, properties
        internal const byte Join = 3;    // joiner: gamertag
        internal const byte Welcome = 4; // host: state, gamertag, ready
        internal const byte Refused = 5; // host: NetworkSessionJoinError
        internal const byte Ready = 6;   // both: ready flag
        internal const byte Start = 7;   // host: the game starts
        internal const byte Data = 8;    // both: a packet

        internal static string Host { get { return Environment.GetEnvironmentVariable("DARKANDLIGHT_HOST") ?? "localhost"; } }

        internal static int Port { get { return int.Parse(Environment.GetEnvironmentVariable("DARKANDLIGHT_PORT") ?? "31337"); } }

        /// <summary>Connects to the host; null when nobody listens there.</summary>
        internal static TcpClient Connect(string host, int port)
        {
            TcpClient client = new TcpClient();
            try
            {
                if (client.ConnectAsync(host, port).Wait(TimeoutMs))
                {
                    client.NoDelay = true;
                    client.ReceiveTimeout = TimeoutMs;
                    return client;
                }
            }
            catch (Exception) { }
            client.Close();
            return null;
        }

        internal static byte[] Build(Action<BinaryWriter> fill)
        {
            MemoryStream stream = new MemoryStream();
            using (BinaryWriter writer = new BinaryWriter(stream))
                fill(writer);
            return stream.ToArray();
        }

        internal static void Write(TcpClient client, byte code, byte[] payload)
        {
            byte[] frame = new byte[5 + payload.Length];
            BitConverter.TryWriteBytes(frame, 1 + payload.Length);
            frame[4] = code;
            payload.CopyTo(frame, 5);
            client.GetStream().Write(frame, 0, frame.Length);
        }

        /// <summary>Reads one frame and returns its payload; null at the end of the stream.</summary>
        internal static BinaryReader Read(TcpClient client, out byte code)
        {
            NetworkStream stream = client.GetStream();
            byte[] header = new byte[4];
            code = 0;
            if (stream.ReadAtLeast(header, 4, false) < 4)
                return null;
            byte[] frame = new byte[BitConverter.ToInt32(header, 0)];
            stream.ReadExactly(frame, 0, frame.Length);
            code = frame[0];
            return new BinaryReader(new MemoryStream(frame, 1, frame.Length - 1));
        }

        /// <summary>Reads the one answer expected: a frame with this code; a refused join throws its error.</summary>
        internal static BinaryReader Read(TcpClient client, byte expected)
        {
            byte code;
            BinaryReader frame = Read(client, out code);
            if (code == Refused)
            {
                NetworkSessionJoinError error = (NetworkSessionJoinError)frame.ReadInt32();
                throw new NetworkSessionJoinException("The host refused the join: " + error + ".", error);
            }
            if (frame == null || code != expected)
                throw new IOException("Not a session host.");
            return frame;
        }
    }
}
