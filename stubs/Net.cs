// Stand-in for XNA 4.0 Microsoft.Xna.Framework.Net (System Link and Xbox LIVE network sessions), which no
// registry serves: a small working replacement that runs both session types the game uses (SystemLink, PlayerMatch)
// over TCP. The host listens on DARKANDLIGHT_PORT (default 31337) at the address DARKANDLIGHT_HOST resolves to
// (default "localhost", i.e. this machine's loopback); finding and joining connect to
// DARKANDLIGHT_HOST:DARKANDLIGHT_PORT. The host relays everything
// (star topology). Packets are length-prefixed frames on one TCP stream per client, so they are reliable and in
// order whatever SendDataOptions says. Socket I/O runs on background threads; every change the game can see
// (gamers joining and leaving, ready flags, session state, received packets, the session ending) is queued and
// applied only by NetworkSession.Update() on the game thread.

using System;
using System.Buffers.Binary;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Microsoft.Xna.Framework.GamerServices;

namespace Microsoft.Xna.Framework.Net
{
    #region Enums, event arguments, exceptions, properties

    public enum NetworkSessionType
    {
        SystemLink,
        PlayerMatch,
    }

    public enum NetworkSessionState
    {
        Lobby,
        Playing,
        Ended,
    }

    public enum NetworkSessionEndReason
    {
        ClientSignedOut,
        HostEndedSession,
        Disconnected,
    }

    public enum NetworkSessionJoinError
    {
        SessionNotFound,
        SessionNotJoinable,
        SessionFull,
    }

    /// <summary>How to send a packet. This transport always delivers reliably and in order.</summary>
    [Flags]
    public enum SendDataOptions
    {
        None = 0,
        Reliable = 1,
        InOrder = 2,
        ReliableInOrder = Reliable | InOrder,
        Chat = 4,
    }

    public class NetworkSessionEndedEventArgs : EventArgs
    {
        public NetworkSessionEndedEventArgs(NetworkSessionEndReason endReason) { EndReason = endReason; }
        public NetworkSessionEndReason EndReason { get; private set; }
    }

    public class NetworkSessionJoinException : NetworkException
    {
        public NetworkSessionJoinException(string message, Exception innerException) : base(message, innerException) { JoinError = NetworkSessionJoinError.SessionNotFound; }
        public NetworkSessionJoinException(string message, NetworkSessionJoinError joinError) : base(message) { JoinError = joinError; }

        public NetworkSessionJoinError JoinError { get; private set; }
    }

    /// <summary>Eight optional integers describing a session; a search matches on the slots it sets.</summary>
    public class NetworkSessionProperties : IEnumerable<int?>
    {
        internal const int SlotCount = 8;
        readonly int?[] values = new int?[SlotCount];

        public NetworkSessionProperties()
        {
        }

        public int? this[int index]
        {
            get { return values[index]; }
            set { values[index] = value; }
        }

        public int Count
        {
            get { return SlotCount; }
        }

        public IEnumerator<int?> GetEnumerator()
        {
            return ((IEnumerable<int?>)values).GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return values.GetEnumerator();
        }

        internal NetworkSessionProperties Copy()
        {
            NetworkSessionProperties copy = new NetworkSessionProperties();
            Array.Copy(values, copy.values, SlotCount);
            return copy;
        }

        /// <summary>True when every slot set in search holds the same value here.</summary>
        internal bool Matches(NetworkSessionProperties search)
        {
            if (search == null)
                return true;
            for (int i = 0; i < SlotCount; i++)
                if (search.values[i].HasValue && values[i] != search.values[i])
                    return false;
            return true;
        }

        internal void Write(BinaryWriter w)
        {
            for (int i = 0; i < SlotCount; i++)
            {
                w.Write(values[i].HasValue);
                w.Write(values[i].GetValueOrDefault());
            }
        }

        internal static NetworkSessionProperties Read(BinaryReader r)
        {
            NetworkSessionProperties p = new NetworkSessionProperties();
            for (int i = 0; i < SlotCount; i++)
            {
                bool has = r.ReadBoolean();
                int v = r.ReadInt32();
                p.values[i] = has ? v : (int?)null;
            }
            return p;
        }
    }

    #endregion

    #region Packets

    /// <summary>Builds one outgoing packet. SendData takes everything written since the last send and resets the writer; Flush discards nothing.</summary>
    public class PacketWriter : BinaryWriter
    {
        public PacketWriter()
            : base(new MemoryStream(), new UTF8Encoding(false, true))
        {
        }

        /// <summary>Returns the packet written so far and empties the writer.</summary>
        internal byte[] TakePacket()
        {
            Flush();
            MemoryStream stream = (MemoryStream)BaseStream;
            byte[] packet = stream.ToArray();
            stream.SetLength(0);
            stream.Position = 0;
            return packet;
        }
    }

    /// <summary>Reads one received packet: ReceiveData loads it at position 0.</summary>
    public class PacketReader : BinaryReader
    {
        public PacketReader()
            : base(new MemoryStream(), new UTF8Encoding(false, true))
        {
        }

        internal void Load(byte[] packet)
        {
            MemoryStream stream = (MemoryStream)BaseStream;
            stream.SetLength(0);
            stream.Position = 0;
            stream.Write(packet, 0, packet.Length);
            stream.Position = 0;
        }
    }

    #endregion

    #region Gamers

    /// <summary>A gamer in a network session, on this machine or another.</summary>
    public class NetworkGamer : Gamer
    {
        internal readonly NetworkSession session;
        internal readonly byte id;
        readonly bool isHost;
        internal bool ready;

        internal NetworkGamer(NetworkSession session, byte id, string gamertag, bool isHost, bool ready)
            : base(gamertag)
        {
            this.session = session;
            this.id = id;
            this.isHost = isHost;
            this.ready = ready;
        }

        public virtual bool IsLocal
        {
            get { return false; }
        }

        public bool IsHost
        {
            get { return isHost; }
        }

        public bool IsReady
        {
            get { return ready; }
        }

        /// <summary>No voice chat here: always false.</summary>
        public bool HasVoice
        {
            get { return false; }
        }

        /// <summary>No voice chat here: always false.</summary>
        public bool IsTalking
        {
            get { return false; }
        }

        /// <summary>No voice chat here: always false.</summary>
        public bool IsMutedByLocalUser
        {
            get { return false; }
        }
    }

    /// <summary>A gamer of the session playing on this machine: sends and receives the packets.</summary>
    public class LocalNetworkGamer : NetworkGamer
    {
        internal struct Packet
        {
            internal NetworkGamer Sender;
            internal byte[] Data;
        }

        readonly SignedInGamer signedInGamer;
        internal readonly Queue<Packet> inbox = new Queue<Packet>();

        internal LocalNetworkGamer(NetworkSession session, byte id, SignedInGamer signedInGamer, bool isHost)
            : base(session, id, signedInGamer.Gamertag, isHost, false)
        {
            this.signedInGamer = signedInGamer;
        }

        public override bool IsLocal
        {
            get { return true; }
        }

        public SignedInGamer SignedInGamer
        {
            get { return signedInGamer; }
        }

        /// <summary>Ready flag; setting it is seen at once here and by the other machines after their Update.</summary>
        public new bool IsReady
        {
            get { return ready; }
            set
            {
                if (ready == value)
                    return;
                ready = value;
                session.LocalReadyChanged(this);
            }
        }

        /// <summary>True when a packet delivered by NetworkSession.Update waits to be read.</summary>
        public bool IsDataAvailable
        {
            get { return inbox.Count > 0; }
        }

        /// <summary>Loads the next packet into data (position 0) and returns its length; 0 and a null sender when none waits.</summary>
        public int ReceiveData(PacketReader data, out NetworkGamer sender)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            if (inbox.Count == 0)
            {
                data.Load(new byte[0]);
                sender = null;
                return 0;
            }
            Packet packet = inbox.Dequeue();
            data.Load(packet.Data);
            sender = packet.Sender;
            return packet.Data.Length;
        }

        /// <summary>Sends what was written to data since the last send, as one packet, to every gamer in the session (local ones included), and resets data.</summary>
        public void SendData(PacketWriter data, SendDataOptions options)
        {
            SendData(data, options, null);
        }

        /// <summary>Sends what was written to data since the last send, as one packet, to recipient (every gamer if null), and resets data.</summary>
        public void SendData(PacketWriter data, SendDataOptions options, NetworkGamer recipient)
        {
            if (data == null)
                throw new ArgumentNullException("data");
            if (recipient != null && recipient.session != session)
                throw new ArgumentException("The recipient is not in this session.", "recipient");
            byte[] packet = data.TakePacket();
            session.LocalSend(this, recipient, packet);
        }
    }

    #endregion

    #region Sessions

    /// <summary>A session found by NetworkSession.BeginFind.</summary>
    public sealed class AvailableNetworkSession
    {
        internal AvailableNetworkSession(string host, int port, long sessionId, NetworkSessionType sessionType,
                                         IList<SignedInGamer> localGamers, string hostGamertag, int currentGamerCount,
                                         int openPublicGamerSlots)
        {
            Host = host;
            Port = port;
            SessionId = sessionId;
            SessionType = sessionType;
            LocalGamers = localGamers;
            HostGamertag = hostGamertag;
            CurrentGamerCount = currentGamerCount;
            OpenPublicGamerSlots = openPublicGamerSlots;
        }

        internal string Host { get; private set; }
        internal int Port { get; private set; }
        internal long SessionId { get; private set; }
        internal NetworkSessionType SessionType { get; private set; }
        internal IList<SignedInGamer> LocalGamers { get; private set; }

        public string HostGamertag { get; private set; }
        public int CurrentGamerCount { get; private set; }
        public int OpenPublicGamerSlots { get; private set; }
    }

    public sealed class AvailableNetworkSessionCollection : ReadOnlyCollection<AvailableNetworkSession>, IDisposable
    {
        internal AvailableNetworkSessionCollection(IList<AvailableNetworkSession> list)
            : base(list)
        {
        }

        /// <summary>Nothing to release: the search has closed its connections.</summary>
        public void Dispose()
        {
        }
    }

    /// <summary>A network session. Call Update every frame: it applies what the network brought since the last call.</summary>
    public sealed class NetworkSession : IDisposable
    {
        readonly NetworkSessionType sessionType;
        readonly bool isHost;
        readonly List<NetworkGamer> allGamers = new List<NetworkGamer>();
        readonly List<LocalNetworkGamer> localGamers = new List<LocalNetworkGamer>();
        readonly List<NetworkGamer> remoteGamers = new List<NetworkGamer>();
        readonly GamerCollection<NetworkGamer> allGamersView;
        readonly GamerCollection<LocalNetworkGamer> localGamersView;
        readonly GamerCollection<NetworkGamer> remoteGamersView;
        readonly ConcurrentQueue<Action> pending = new ConcurrentQueue<Action>();
        readonly object updateLock = new object();
        internal ISessionTransport transport;
        volatile NetworkSessionState state;
        volatile bool isDisposed;

        internal NetworkSession(NetworkSessionType sessionType, bool isHost, NetworkSessionState state)
        {
            this.sessionType = sessionType;
            this.isHost = isHost;
            this.state = state;
            allGamersView = new GamerCollection<NetworkGamer>(allGamers);
            localGamersView = new GamerCollection<LocalNetworkGamer>(localGamers);
            remoteGamersView = new GamerCollection<NetworkGamer>(remoteGamers);
        }

        #region Public instance members

        public GamerCollection<NetworkGamer> AllGamers
        {
            get { return allGamersView; }
        }

        public GamerCollection<LocalNetworkGamer> LocalGamers
        {
            get { return localGamersView; }
        }

        public GamerCollection<NetworkGamer> RemoteGamers
        {
            get { return remoteGamersView; }
        }

        /// <summary>True on the machine that created the session.</summary>
        public bool IsHost
        {
            get { return isHost; }
        }

        /// <summary>True when every gamer in the session is ready.</summary>
        public bool IsEveryoneReady
        {
            get
            {
                if (allGamers.Count == 0)
                    return false;
                foreach (NetworkGamer gamer in allGamers)
                    if (!gamer.ready)
                        return false;
                return true;
            }
        }

        public NetworkSessionState SessionState
        {
            get { return state; }
        }

        public bool IsDisposed
        {
            get { return isDisposed; }
        }

        public event EventHandler<NetworkSessionEndedEventArgs> SessionEnded;

        /// <summary>Host only: Lobby to Playing; the other machines see it after their Update.</summary>
        public void StartGame()
        {
            if (isDisposed)
                throw new ObjectDisposedException("NetworkSession");
            if (!isHost)
                throw new InvalidOperationException("Only the host can start the game.");
            if (state != NetworkSessionState.Lobby)
                throw new InvalidOperationException("The session is not in the lobby.");
            transport.StartGame();
            state = NetworkSessionState.Playing;
        }

        /// <summary>Applies, in arrival order, every join, leave, ready flag, state change and packet received since the last call, and raises the events.</summary>
        public void Update()
        {
            if (isDisposed)
                return;
            lock (updateLock)
            {
                CheckSignedOut();
                int count = pending.Count;
                Action action;
                while (count-- > 0 && !isDisposed && pending.TryDequeue(out action))
                    action();
            }
        }

        /// <summary>Leaves the session: the other machines see this machine's gamers leave; if this is the host, the session ends for everyone.</summary>
        public void Dispose()
        {
            if (isDisposed)
                return;
            isDisposed = true;
            try
            {
                if (transport != null)
                    transport.Leave();
            }
            catch (Exception)
            {
            }
            state = NetworkSessionState.Ended;
            Action ignored;
            while (pending.TryDequeue(out ignored))
            {
            }
        }

        #endregion

        #region Static create / find / join

        /// <summary>Creates a session hosted by this machine, listening on DARKANDLIGHT_PORT.</summary>
        public static IAsyncResult BeginCreate(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers,
                                               int maxGamers, int privateGamerSlots,
                                               NetworkSessionProperties sessionProperties,
                                               AsyncCallback callback, object asyncState)
        {
            List<SignedInGamer> gamers = new List<SignedInGamer>(localGamers);
            NetworkSessionProperties properties = sessionProperties == null
                ? new NetworkSessionProperties() : sessionProperties.Copy();
            string host = NetSettings.Host;
            int port = NetSettings.Port;
            return NetAsyncResult.Start("Create", () =>
            {
                NetworkSession session = new NetworkSession(sessionType, true, NetworkSessionState.Lobby);
                HostTransport hostTransport = new HostTransport(session, sessionType, maxGamers, privateGamerSlots, properties);
                foreach (SignedInGamer gamer in gamers)
                {
                    byte id = hostTransport.AddLocalMember(gamer.Gamertag);
                    session.AddInitialGamer(new LocalNetworkGamer(session, id, gamer, true));
                }
                session.transport = hostTransport;
                try
                {
                    hostTransport.Listen(host, port);
                }
                catch
                {
                    session.Dispose();
                    throw;
                }
                return session;
            }, callback, asyncState);
        }

        public static NetworkSession EndCreate(IAsyncResult result)
        {
            return (NetworkSession)NetAsyncResult.End("Create", result);
        }

        /// <summary>Asks DARKANDLIGHT_HOST:DARKANDLIGHT_PORT for its session; it is found if its type matches, every non-null search property matches, it is in the lobby and has an open public slot.</summary>
        public static IAsyncResult BeginFind(NetworkSessionType sessionType, IEnumerable<SignedInGamer> localGamers,
                                             NetworkSessionProperties searchProperties,
                                             AsyncCallback callback, object asyncState)
        {
            List<SignedInGamer> gamers = new List<SignedInGamer>(localGamers);
            NetworkSessionProperties search = searchProperties == null ? null : searchProperties.Copy();
            string host = NetSettings.Host;
            int port = NetSettings.Port;
            return NetAsyncResult.Start("Find", () => HostTransport.Find(host, port, sessionType, gamers, search),
                                        callback, asyncState);
        }

        public static AvailableNetworkSessionCollection EndFind(IAsyncResult result)
        {
            return (AvailableNetworkSessionCollection)NetAsyncResult.End("Find", result);
        }

        /// <summary>Joins a found session with the local gamers given to BeginFind. Fails with NetworkSessionJoinException.</summary>
        public static IAsyncResult BeginJoin(AvailableNetworkSession availableSession, AsyncCallback callback, object asyncState)
        {
            return NetAsyncResult.Start("Join", () => ClientTransport.Join(availableSession), callback, asyncState);
        }

        public static NetworkSession EndJoin(IAsyncResult result)
        {
            return (NetworkSession)NetAsyncResult.End("Join", result);
        }

        #endregion

        #region Internal: called by the gamers (game thread) and by the transports

        internal NetworkSessionType SessionType
        {
            get { return sessionType; }
        }

        /// <summary>Queues a change; it is applied by the next Update on the game thread.</summary>
        internal void Post(Action action)
        {
            if (!isDisposed)
                pending.Enqueue(action);
        }

        /// <summary>Puts a gamer in the collections before the session is handed to the game.</summary>
        internal void AddInitialGamer(NetworkGamer gamer)
        {
            AddToLists(gamer);
        }

        internal void LocalReadyChanged(LocalNetworkGamer gamer)
        {
            if (isDisposed || state == NetworkSessionState.Ended)
                return;
            transport.SendReady(gamer.id, gamer.ready);
        }

        internal void LocalSend(LocalNetworkGamer sender, NetworkGamer recipient, byte[] packet)
        {
            if (isDisposed || state == NetworkSessionState.Ended)
                return;
            if (recipient == null)
            {
                Post(() => ApplyData(sender.id, -1, packet));
                transport.SendData(sender.id, -1, packet);
            }
            else if (recipient.IsLocal)
            {
                Post(() => ApplyData(sender.id, recipient.id, packet));
            }
            else
            {
                transport.SendData(sender.id, recipient.id, packet);
            }
        }

        internal NetworkGamer FindGamer(byte id)
        {
            foreach (NetworkGamer gamer in allGamers)
                if (gamer.id == id)
                    return gamer;
            return null;
        }

        // The Apply methods run on the game thread, from Update.

        internal void ApplyGamerJoined(NetworkGamer gamer)
        {
            if (state == NetworkSessionState.Ended || FindGamer(gamer.id) != null)
                return;
            AddToLists(gamer);
        }

        internal void ApplyGamerLeft(byte id)
        {
            NetworkGamer gamer = FindGamer(id);
            if (gamer == null)
                return;
            RemoveFromLists(gamer);
        }

        internal void ApplyReady(byte id, bool ready)
        {
            NetworkGamer gamer = FindGamer(id);
            if (gamer != null && !gamer.IsLocal)
                gamer.ready = ready;
        }

        internal void ApplyState(NetworkSessionState newState)
        {
            if (state != NetworkSessionState.Ended)
                state = newState;
        }

        internal void ApplyData(byte senderId, int recipientId, byte[] packet)
        {
            NetworkGamer sender = FindGamer(senderId);
            if (sender == null)
                return;
            foreach (LocalNetworkGamer gamer in localGamers)
            {
                if (recipientId < 0 || gamer.id == recipientId)
                {
                    LocalNetworkGamer.Packet p;
                    p.Sender = sender;
                    p.Data = packet;
                    gamer.inbox.Enqueue(p);
                }
            }
        }

        internal void ApplyEnded(NetworkSessionEndReason reason)
        {
            if (state == NetworkSessionState.Ended)
                return;
            foreach (NetworkGamer gamer in remoteGamers.ToArray())
                RemoveFromLists(gamer);
            state = NetworkSessionState.Ended;
            if (SessionEnded != null)
                SessionEnded(this, new NetworkSessionEndedEventArgs(reason));
        }

        /// <summary>A local gamer who signs out ends the session for this machine (XNA: ClientSignedOut).</summary>
        void CheckSignedOut()
        {
            if (state == NetworkSessionState.Ended)
                return;
            foreach (LocalNetworkGamer gamer in localGamers)
            {
                if (gamer.SignedInGamer != null && !gamer.SignedInGamer.IsStillSignedIn)
                {
                    try
                    {
                        transport.Leave();
                    }
                    catch (Exception)
                    {
                    }
                    ApplyEnded(NetworkSessionEndReason.ClientSignedOut);
                    return;
                }
            }
        }

        void AddToLists(NetworkGamer gamer)
        {
            allGamers.Add(gamer);
            LocalNetworkGamer local = gamer as LocalNetworkGamer;
            if (local != null)
                localGamers.Add(local);
            else
                remoteGamers.Add(gamer);
        }

        void RemoveFromLists(NetworkGamer gamer)
        {
            allGamers.Remove(gamer);
            LocalNetworkGamer local = gamer as LocalNetworkGamer;
            if (local != null)
                localGamers.Remove(local);
            else
                remoteGamers.Remove(gamer);
        }

        #endregion
    }

    #endregion

    #region Settings, async results, wire format

    /// <summary>Settings read from the environment.</summary>
    internal static class NetSettings
    {
        internal const string HostVariable = "DARKANDLIGHT_HOST";
        internal const string PortVariable = "DARKANDLIGHT_PORT";
        internal const string DefaultHost = "localhost";
        internal const int DefaultPort = 31337;

        internal const int ConnectTimeoutMs = 3000;
        internal const int HandshakeTimeoutMs = 5000;
        internal const int CloseLingerMs = 2000;

        internal static string Host
        {
            get
            {
                string host = Environment.GetEnvironmentVariable(HostVariable);
                return string.IsNullOrWhiteSpace(host) ? DefaultHost : host.Trim();
            }
        }

        internal static int Port
        {
            get
            {
                string text = Environment.GetEnvironmentVariable(PortVariable);
                if (string.IsNullOrWhiteSpace(text))
                    return DefaultPort;
                int port;
                if (!int.TryParse(text.Trim(), out port) || port < 1 || port > 65535)
                    throw new NetworkNotAvailableException(PortVariable + "='" + text + "' is not a TCP port (1-65535).");
                return port;
            }
        }

        internal static IPAddress[] Resolve(string host)
        {
            try
            {
                IPAddress[] addresses = Dns.GetHostAddresses(host);
                if (addresses.Length > 0)
                    return addresses;
            }
            catch (Exception e)
            {
                throw new NetworkNotAvailableException("Cannot resolve " + HostVariable + "='" + host + "'.", e);
            }
            throw new NetworkNotAvailableException("Cannot resolve " + HostVariable + "='" + host + "'.");
        }

        /// <summary>Connects to the first address that answers; null when nobody listens.</summary>
        internal static TcpClient Connect(string host, int port)
        {
            foreach (IPAddress address in Resolve(host))
            {
                TcpClient client = new TcpClient(address.AddressFamily);
                try
                {
                    if (client.ConnectAsync(address, port).Wait(ConnectTimeoutMs) && client.Connected)
                    {
                        client.NoDelay = true;
                        return client;
                    }
                }
                catch (Exception)
                {
                }
                client.Close();
            }
            return null;
        }
    }

    /// <summary>The IAsyncResult of Begin{Create,Find,Join}: the work runs on a background thread, then the callback runs.</summary>
    internal sealed class NetAsyncResult : IAsyncResult
    {
        readonly string kind;
        readonly ManualResetEvent done = new ManualResetEvent(false);
        volatile bool isCompleted;
        object value;
        Exception error;

        NetAsyncResult(string kind, object asyncState)
        {
            this.kind = kind;
            AsyncState = asyncState;
        }

        public object AsyncState { get; private set; }
        public WaitHandle AsyncWaitHandle { get { return done; } }
        public bool CompletedSynchronously { get { return false; } }
        public bool IsCompleted { get { return isCompleted; } }

        internal static IAsyncResult Start(string kind, Func<object> work, AsyncCallback callback, object asyncState)
        {
            NetAsyncResult result = new NetAsyncResult(kind, asyncState);
            Thread thread = new Thread(() =>
            {
                try
                {
                    result.value = work();
                }
                catch (Exception e)
                {
                    result.error = e;
                }
                result.isCompleted = true;
                result.done.Set();
                if (callback != null)
                    callback(result);
            });
            thread.IsBackground = true;
            thread.Name = "NetworkSession." + kind;
            thread.Start();
            return result;
        }

        /// <summary>Waits for the operation and returns its value, or rethrows its failure.</summary>
        internal static object End(string kind, IAsyncResult asyncResult)
        {
            if (asyncResult == null)
                throw new ArgumentNullException("result");
            NetAsyncResult result = asyncResult as NetAsyncResult;
            if (result == null || result.kind != kind)
                throw new ArgumentException("This IAsyncResult was not returned by NetworkSession.Begin" + kind + ".", "result");
            result.done.WaitOne();
            if (result.error != null)
                throw result.error;
            return result.value;
        }
    }

    /// <summary>Frames: a little-endian int32 length, then the payload, whose first byte is the message code.</summary>
    internal static class Wire
    {
        internal const string Magic = "DarkAndLight.Net/1";
        const int MaxFrame = 16 * 1024 * 1024;

        // Handshake (one per connection).
        internal const byte Query = 1;        // c->h: magic
        internal const byte Info = 2;         // h->c: session description
        internal const byte Join = 3;         // c->h: magic, session id, type, gamertags
        internal const byte Accept = 4;       // h->c: state, members, the joiner's ids
        internal const byte Reject = 5;       // h->c: NetworkSessionJoinError
        // Session.
        internal const byte GamerJoinedMsg = 10; // h->c: id, gamertag, isHost, ready
        internal const byte GamerLeftMsg = 11;   // h->c: id
        internal const byte Ready = 12;          // both: id, ready
        internal const byte State = 13;          // h->c: NetworkSessionState
        internal const byte Data = 14;           // both: sender id, recipient id (-1 = all), packet
        internal const byte Leave = 15;          // c->h
        internal const byte End = 16;            // h->c: NetworkSessionEndReason

        internal static byte[] Build(byte code, Action<BinaryWriter> fill)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                using (BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8, true))
                {
                    writer.Write(code);
                    if (fill != null)
                        fill(writer);
                }
                return stream.ToArray();
            }
        }

        internal static BinaryReader Open(byte[] payload, out byte code)
        {
            BinaryReader reader = new BinaryReader(new MemoryStream(payload, false), Encoding.UTF8);
            code = reader.ReadByte();
            return reader;
        }

        internal static void WriteFrame(Stream stream, byte[] payload)
        {
            byte[] frame = new byte[4 + payload.Length];
            BinaryPrimitives.WriteInt32LittleEndian(frame, payload.Length);
            Buffer.BlockCopy(payload, 0, frame, 4, payload.Length);
            stream.Write(frame, 0, frame.Length);
            stream.Flush();
        }

        /// <summary>Reads one frame; null at a clean end of stream.</summary>
        internal static byte[] ReadFrame(Stream stream)
        {
            byte[] header = new byte[4];
            int got = stream.ReadAtLeast(header, 4, false);
            if (got == 0)
                return null;
            if (got < 4)
                throw new EndOfStreamException();
            int length = BinaryPrimitives.ReadInt32LittleEndian(header);
            if (length < 1 || length > MaxFrame)
                throw new InvalidDataException("Bad frame length " + length + ".");
            byte[] payload = new byte[length];
            stream.ReadExactly(payload, 0, length);
            return payload;
        }

        /// <summary>Ends a handshake-only connection: stop sending, wait (briefly) for the other side to close, close.</summary>
        internal static void CloseGracefully(TcpClient client)
        {
            try
            {
                client.Client.Shutdown(SocketShutdown.Send);
                client.ReceiveTimeout = CloseLinger;
                byte[] sink = new byte[256];
                Stream stream = client.GetStream();
                while (stream.Read(sink, 0, sink.Length) > 0)
                {
                }
            }
            catch (Exception)
            {
            }
            client.Close();
        }

        const int CloseLinger = NetSettings.CloseLingerMs;
    }

    /// <summary>One TCP connection of a running session: a reader thread and a writer thread with a send queue.</summary>
    internal sealed class Connection
    {
        readonly TcpClient client;
        readonly NetworkStream stream;
        readonly BlockingCollection<byte[]> outgoing = new BlockingCollection<byte[]>();
        readonly ManualResetEventSlim readerDone = new ManualResetEventSlim(false);
        Action<Connection, byte[]> onFrame;
        Action<Connection> onClosed;
        volatile bool closing;
        int closedReported;

        internal Connection(TcpClient client)
        {
            this.client = client;
            client.NoDelay = true;
            stream = client.GetStream();
        }

        /// <summary>Starts the threads. Frames queued with Send before Start go out first.</summary>
        internal void Start(Action<Connection, byte[]> onFrame, Action<Connection> onClosed, string name)
        {
            this.onFrame = onFrame;
            this.onClosed = onClosed;
            client.ReceiveTimeout = 0;
            client.SendTimeout = 0;
            Thread reader = new Thread(ReaderLoop);
            reader.IsBackground = true;
            reader.Name = name + " reader";
            Thread writer = new Thread(WriterLoop);
            writer.IsBackground = true;
            writer.Name = name + " writer";
            reader.Start();
            writer.Start();
        }

        internal void Send(byte[] payload)
        {
            try
            {
                outgoing.Add(payload);
            }
            catch (InvalidOperationException)
            {
                // Closed: the frame is dropped.
            }
        }

        /// <summary>Sends what is queued, then closes; nothing more is reported.</summary>
        internal void Close()
        {
            closing = true;
            try
            {
                outgoing.CompleteAdding();
            }
            catch (ObjectDisposedException)
            {
            }
        }

        void ReaderLoop()
        {
            try
            {
                while (true)
                {
                    byte[] frame = Wire.ReadFrame(stream);
                    if (frame == null)
                        break;
                    if (!closing)
                        onFrame(this, frame);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                readerDone.Set();
                if (!closing && Interlocked.Exchange(ref closedReported, 1) == 0)
                {
                    try
                    {
                        onClosed(this);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }

        void WriterLoop()
        {
            try
            {
                foreach (byte[] payload in outgoing.GetConsumingEnumerable())
                    Wire.WriteFrame(stream, payload);
                client.Client.Shutdown(SocketShutdown.Send);
                readerDone.Wait(NetSettings.CloseLingerMs);
            }
            catch (Exception)
            {
            }
            finally
            {
                try
                {
                    client.Close();
                }
                catch (Exception)
                {
                }
            }
        }
    }

    #endregion

    #region Transports

    /// <summary>What a session asks of the machine-to-machine layer (called on the game thread).</summary>
    internal interface ISessionTransport
    {
        void SendReady(byte gamerId, bool ready);
        void SendData(byte senderId, int recipientId, byte[] packet);
        void StartGame();
        void Leave();
    }

    /// <summary>The host: listens, answers searches, admits joiners and relays between them. Its membership list is the reference.</summary>
    internal sealed class HostTransport : ISessionTransport
    {
        sealed class Member
        {
            internal byte Id;
            internal string Gamertag;
            internal bool IsHost;
            internal bool Ready;
            internal Peer Peer; // null: a gamer on the host machine
        }

        sealed class Peer
        {
            internal Connection Connection;
            internal readonly List<Member> Members = new List<Member>();
        }

        readonly object sync = new object();
        readonly NetworkSession session;
        readonly NetworkSessionType sessionType;
        readonly int maxGamers;
        readonly int privateGamerSlots;
        readonly NetworkSessionProperties properties;
        readonly long sessionId;
        readonly List<Member> members = new List<Member>();
        readonly List<Peer> peers = new List<Peer>();
        readonly List<TcpListener> listeners = new List<TcpListener>();
        NetworkSessionState state = NetworkSessionState.Lobby;
        bool closed;

        internal HostTransport(NetworkSession session, NetworkSessionType sessionType, int maxGamers,
                               int privateGamerSlots, NetworkSessionProperties properties)
        {
            this.session = session;
            this.sessionType = sessionType;
            this.maxGamers = maxGamers;
            this.privateGamerSlots = privateGamerSlots;
            this.properties = properties;
            byte[] random = new byte[8];
            System.Security.Cryptography.RandomNumberGenerator.Fill(random);
            sessionId = BitConverter.ToInt64(random, 0);
        }

        internal byte AddLocalMember(string gamertag)
        {
            lock (sync)
            {
                Member member = new Member { Id = FreeId(), Gamertag = gamertag, IsHost = true };
                members.Add(member);
                return member.Id;
            }
        }

        byte FreeId()
        {
            for (int id = 0; id < 256; id++)
            {
                bool used = false;
                foreach (Member m in members)
                    if (m.Id == id)
                        used = true;
                if (!used)
                    return (byte)id;
            }
            throw new InvalidOperationException("No free gamer id.");
        }

        int OpenPublicSlots
        {
            get { return Math.Max(0, maxGamers - privateGamerSlots - members.Count); }
        }

        #region Listening and handshakes

        /// <summary>Listens on port at each address of host (localhost: the IPv4 and IPv6 loopback).</summary>
        internal void Listen(string host, int port)
        {
            Exception lastError = null;
            foreach (IPAddress address in NetSettings.Resolve(host))
            {
                TcpListener listener = new TcpListener(address, port);
                try
                {
                    listener.Start();
                }
                catch (SocketException e)
                {
                    if (e.SocketErrorCode == SocketError.AddressAlreadyInUse)
                    {
                        StopListening();
                        throw new NetworkException("Port " + port + " (" + NetSettings.PortVariable + ") is already in use: is another session open?", e);
                    }
                    lastError = e;
                    continue; // for example no IPv6 loopback on this machine
                }
                lock (sync)
                    listeners.Add(listener);
                Thread thread = new Thread(() => AcceptLoop(listener));
                thread.IsBackground = true;
                thread.Name = "NetworkSession accept " + address;
                thread.Start();
            }
            lock (sync)
            {
                if (listeners.Count == 0)
                    throw new NetworkNotAvailableException("Cannot listen on " + host + ":" + port + ".", lastError);
            }
        }

        void StopListening()
        {
            lock (sync)
            {
                foreach (TcpListener listener in listeners)
                {
                    try
                    {
                        listener.Stop();
                    }
                    catch (Exception)
                    {
                    }
                }
                listeners.Clear();
            }
        }

        void AcceptLoop(TcpListener listener)
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return; // stopped
                }
                Thread thread = new Thread(() => Handshake(client));
                thread.IsBackground = true;
                thread.Name = "NetworkSession handshake";
                thread.Start();
            }
        }

        void Handshake(TcpClient client)
        {
            try
            {
                client.NoDelay = true;
                client.ReceiveTimeout = NetSettings.HandshakeTimeoutMs;
                client.SendTimeout = NetSettings.HandshakeTimeoutMs;
                NetworkStream stream = client.GetStream();
                byte[] first = Wire.ReadFrame(stream);
                if (first == null)
                {
                    client.Close();
                    return;
                }
                byte code;
                BinaryReader reader = Wire.Open(first, out code);
                if ((code != Wire.Query && code != Wire.Join) || reader.ReadString() != Wire.Magic)
                {
                    client.Close();
                    return;
                }
                if (code == Wire.Query)
                {
                    byte[] info;
                    lock (sync)
                    {
                        string hostTag = members.Count > 0 ? members[0].Gamertag : string.Empty;
                        NetworkSessionState s = closed ? NetworkSessionState.Ended : state;
                        int count = members.Count;
                        int open = OpenPublicSlots;
                        info = Wire.Build(Wire.Info, w =>
                        {
                            w.Write(sessionId);
                            w.Write((int)sessionType);
                            w.Write((int)s);
                            w.Write(hostTag);
                            w.Write(count);
                            w.Write(open);
                            w.Write(privateGamerSlots);
                            properties.Write(w);
                        });
                    }
                    Wire.WriteFrame(stream, info);
                    Wire.CloseGracefully(client);
                    return;
                }

                long wantedSession = reader.ReadInt64();
                NetworkSessionType wantedType = (NetworkSessionType)reader.ReadInt32();
                int count2 = reader.ReadInt32();
                if (count2 < 1 || count2 > 4)
                {
                    client.Close();
                    return;
                }
                List<string> tags = new List<string>();
                for (int i = 0; i < count2; i++)
                    tags.Add(reader.ReadString());
                AdmitOrReject(client, stream, wantedSession, wantedType, tags);
            }
            catch (Exception)
            {
                try
                {
                    client.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        void AdmitOrReject(TcpClient client, NetworkStream stream, long wantedSession, NetworkSessionType wantedType, List<string> tags)
        {
            NetworkSessionJoinError? error = null;
            lock (sync)
            {
                if (closed || wantedSession != sessionId || wantedType != sessionType)
                    error = NetworkSessionJoinError.SessionNotFound;
                else if (state != NetworkSessionState.Lobby)
                    error = NetworkSessionJoinError.SessionNotJoinable;
                else if (tags.Count > OpenPublicSlots)
                    error = NetworkSessionJoinError.SessionFull;
                else
                    Admit(client, tags);
            }
            if (error.HasValue)
            {
                NetworkSessionJoinError e = error.Value;
                Wire.WriteFrame(stream, Wire.Build(Wire.Reject, w => w.Write((int)e)));
                Wire.CloseGracefully(client);
            }
        }

        /// <summary>Adds the joiner's gamers and tells everyone (called under the lock).</summary>
        void Admit(TcpClient client, List<string> tags)
        {
            Connection connection = new Connection(client);
            Peer peer = new Peer { Connection = connection };
            foreach (string tag in tags)
            {
                Member member = new Member { Id = FreeId(), Gamertag = tag, Peer = peer };
                members.Add(member);
                peer.Members.Add(member);
            }
            NetworkSessionState s = state;
            int max = maxGamers;
            List<Member> everyone = new List<Member>(members);
            connection.Send(Wire.Build(Wire.Accept, w =>
            {
                w.Write((int)s);
                w.Write(max);
                w.Write(everyone.Count);
                foreach (Member m in everyone)
                {
                    w.Write(m.Id);
                    w.Write(m.Gamertag);
                    w.Write(m.IsHost);
                    w.Write(m.Ready);
                }
                w.Write(peer.Members.Count);
                foreach (Member m in peer.Members)
                    w.Write(m.Id);
            }));
            foreach (Member m in peer.Members)
            {
                byte[] joined = Wire.Build(Wire.GamerJoinedMsg, w =>
                {
                    w.Write(m.Id);
                    w.Write(m.Gamertag);
                    w.Write(m.IsHost);
                    w.Write(m.Ready);
                });
                foreach (Peer other in peers)
                    other.Connection.Send(joined);
                NetworkGamer gamer = new NetworkGamer(session, m.Id, m.Gamertag, false, false);
                session.Post(() => session.ApplyGamerJoined(gamer));
            }
            peers.Add(peer);
            connection.Start((c, frame) => OnPeerFrame(peer, frame), c => OnPeerClosed(peer), "NetworkSession host link");
        }

        #endregion

        #region Messages from clients (reader threads)

        void OnPeerFrame(Peer peer, byte[] frame)
        {
            byte code;
            BinaryReader reader = Wire.Open(frame, out code);
            switch (code)
            {
                case Wire.Ready:
                    {
                        byte id = reader.ReadByte();
                        bool ready = reader.ReadBoolean();
                        lock (sync)
                        {
                            Member member = peer.Members.Find(m => m.Id == id);
                            if (member == null || !peers.Contains(peer))
                                return;
                            member.Ready = ready;
                            foreach (Peer other in peers)
                                if (other != peer)
                                    other.Connection.Send(frame);
                            session.Post(() => session.ApplyReady(id, ready));
                        }
                        break;
                    }
                case Wire.Data:
                    {
                        byte senderId = reader.ReadByte();
                        int recipientId = reader.ReadInt32();
                        int length = reader.ReadInt32();
                        byte[] packet = reader.ReadBytes(length);
                        lock (sync)
                        {
                            if (!peers.Contains(peer) || peer.Members.Find(m => m.Id == senderId) == null)
                                return;
                            if (recipientId < 0)
                            {
                                foreach (Peer other in peers)
                                    if (other != peer)
                                        other.Connection.Send(frame);
                                session.Post(() => session.ApplyData(senderId, -1, packet));
                            }
                            else
                            {
                                Member recipient = members.Find(m => m.Id == recipientId);
                                if (recipient == null)
                                    return;
                                if (recipient.Peer == null)
                                    session.Post(() => session.ApplyData(senderId, recipientId, packet));
                                else if (recipient.Peer != peer)
                                    recipient.Peer.Connection.Send(frame);
                            }
                        }
                        break;
                    }
                case Wire.Leave:
                    RemovePeer(peer);
                    break;
            }
        }

        void OnPeerClosed(Peer peer)
        {
            RemovePeer(peer);
        }

        void RemovePeer(Peer peer)
        {
            lock (sync)
            {
                if (!peers.Remove(peer))
                    return;
                foreach (Member m in peer.Members)
                {
                    members.Remove(m);
                    byte id = m.Id;
                    byte[] left = Wire.Build(Wire.GamerLeftMsg, w => w.Write(id));
                    foreach (Peer other in peers)
                        other.Connection.Send(left);
                    session.Post(() => session.ApplyGamerLeft(id));
                }
            }
            peer.Connection.Close();
        }

        #endregion

        #region ISessionTransport (game thread)

        public void SendReady(byte gamerId, bool ready)
        {
            lock (sync)
            {
                Member member = members.Find(m => m.Id == gamerId);
                if (member == null || closed)
                    return;
                member.Ready = ready;
                byte[] frame = Wire.Build(Wire.Ready, w =>
                {
                    w.Write(gamerId);
                    w.Write(ready);
                });
                foreach (Peer peer in peers)
                    peer.Connection.Send(frame);
            }
        }

        public void SendData(byte senderId, int recipientId, byte[] packet)
        {
            byte[] frame = BuildData(senderId, recipientId, packet);
            lock (sync)
            {
                if (closed)
                    return;
                if (recipientId < 0)
                {
                    foreach (Peer peer in peers)
                        peer.Connection.Send(frame);
                }
                else
                {
                    Member recipient = members.Find(m => m.Id == recipientId);
                    if (recipient != null && recipient.Peer != null)
                        recipient.Peer.Connection.Send(frame);
                }
            }
        }

        internal static byte[] BuildData(byte senderId, int recipientId, byte[] packet)
        {
            return Wire.Build(Wire.Data, w =>
            {
                w.Write(senderId);
                w.Write(recipientId);
                w.Write(packet.Length);
                w.Write(packet);
            });
        }

        public void StartGame()
        {
            lock (sync)
            {
                state = NetworkSessionState.Playing;
                byte[] frame = Wire.Build(Wire.State, w => w.Write((int)NetworkSessionState.Playing));
                foreach (Peer peer in peers)
                    peer.Connection.Send(frame);
            }
        }

        public void Leave()
        {
            List<Peer> toClose;
            lock (sync)
            {
                if (closed)
                    return;
                closed = true;
                state = NetworkSessionState.Ended;
                toClose = new List<Peer>(peers);
                peers.Clear();
                byte[] end = Wire.Build(Wire.End, w => w.Write((int)NetworkSessionEndReason.HostEndedSession));
                foreach (Peer peer in toClose)
                    peer.Connection.Send(end);
            }
            StopListening();
            foreach (Peer peer in toClose)
                peer.Connection.Close();
        }

        #endregion

        #region Find (client side of a Query)

        internal static AvailableNetworkSessionCollection Find(string host, int port, NetworkSessionType sessionType,
                                                               List<SignedInGamer> localGamers,
                                                               NetworkSessionProperties search)
        {
            List<AvailableNetworkSession> found = new List<AvailableNetworkSession>();
            TcpClient client = NetSettings.Connect(host, port);
            if (client == null)
                return new AvailableNetworkSessionCollection(found);
            try
            {
                client.ReceiveTimeout = NetSettings.HandshakeTimeoutMs;
                client.SendTimeout = NetSettings.HandshakeTimeoutMs;
                NetworkStream stream = client.GetStream();
                Wire.WriteFrame(stream, Wire.Build(Wire.Query, w => w.Write(Wire.Magic)));
                byte[] reply = Wire.ReadFrame(stream);
                if (reply == null)
                    return new AvailableNetworkSessionCollection(found);
                byte code;
                BinaryReader reader = Wire.Open(reply, out code);
                if (code != Wire.Info)
                    return new AvailableNetworkSessionCollection(found);
                long id = reader.ReadInt64();
                NetworkSessionType type = (NetworkSessionType)reader.ReadInt32();
                NetworkSessionState state = (NetworkSessionState)reader.ReadInt32();
                string hostTag = reader.ReadString();
                int count = reader.ReadInt32();
                int openPublic = reader.ReadInt32();
                int openPrivate = reader.ReadInt32();
                NetworkSessionProperties properties = NetworkSessionProperties.Read(reader);
                if (type == sessionType && state == NetworkSessionState.Lobby && openPublic > 0 &&
                    properties.Matches(search))
                {
                    found.Add(new AvailableNetworkSession(host, port, id, type, localGamers, hostTag, count,
                                                          openPublic));
                }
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
        }

        #endregion
    }

    /// <summary>A machine that joined a session: one connection to the host.</summary>
    internal sealed class ClientTransport : ISessionTransport
    {
        readonly NetworkSession session;
        readonly Connection connection;
        volatile bool leaving;
        volatile bool ended;

        ClientTransport(NetworkSession session, Connection connection)
        {
            this.session = session;
            this.connection = connection;
        }

        internal static NetworkSession Join(AvailableNetworkSession available)
        {
            TcpClient client;
            try
            {
                client = NetSettings.Connect(available.Host, available.Port);
            }
            catch (NetworkException e)
            {
                throw new NetworkSessionJoinException(e.Message, e);
            }
            if (client == null)
                throw new NetworkSessionJoinException("No session host answers at " + available.Host + ":" + available.Port + ".",
                                                      NetworkSessionJoinError.SessionNotFound);
            try
            {
                client.ReceiveTimeout = NetSettings.HandshakeTimeoutMs;
                client.SendTimeout = NetSettings.HandshakeTimeoutMs;
                NetworkStream stream = client.GetStream();
                IList<SignedInGamer> gamers = available.LocalGamers;
                Wire.WriteFrame(stream, Wire.Build(Wire.Join, w =>
                {
                    w.Write(Wire.Magic);
                    w.Write(available.SessionId);
                    w.Write((int)available.SessionType);
                    w.Write(gamers.Count);
                    foreach (SignedInGamer g in gamers)
                        w.Write(g.Gamertag);
                }));
                byte[] reply = Wire.ReadFrame(stream);
                if (reply == null)
                    throw new NetworkSessionJoinException("The host closed the connection.", NetworkSessionJoinError.SessionNotFound);
                byte code;
                BinaryReader reader = Wire.Open(reply, out code);
                if (code == Wire.Reject)
                {
                    NetworkSessionJoinError error = (NetworkSessionJoinError)reader.ReadInt32();
                    throw new NetworkSessionJoinException("The host refused to let us join: " + error + ".", error);
                }
                if (code != Wire.Accept)
                    throw new NetworkSessionJoinException("Unexpected answer from the host.", NetworkSessionJoinError.SessionNotFound);

                NetworkSessionState state = (NetworkSessionState)reader.ReadInt32();
                reader.ReadInt32(); // maxGamers
                int count = reader.ReadInt32();
                List<Tuple<byte, string, bool, bool>> everyone = new List<Tuple<byte, string, bool, bool>>();
                for (int i = 0; i < count; i++)
                    everyone.Add(Tuple.Create(reader.ReadByte(), reader.ReadString(), reader.ReadBoolean(), reader.ReadBoolean()));
                int mine = reader.ReadInt32();
                List<byte> myIds = new List<byte>();
                for (int i = 0; i < mine; i++)
                    myIds.Add(reader.ReadByte());

                NetworkSession session = new NetworkSession(available.SessionType, false, state);
                foreach (Tuple<byte, string, bool, bool> m in everyone)
                {
                    int mineIndex = myIds.IndexOf(m.Item1);
                    if (mineIndex >= 0 && mineIndex < gamers.Count)
                        session.AddInitialGamer(new LocalNetworkGamer(session, m.Item1, gamers[mineIndex], false));
                    else
                        session.AddInitialGamer(new NetworkGamer(session, m.Item1, m.Item2, m.Item3, m.Item4));
                }
                Connection connection = new Connection(client);
                ClientTransport transport = new ClientTransport(session, connection);
                session.transport = transport;
                connection.Start(transport.OnFrame, transport.OnClosed, "NetworkSession client link");
                return session;
            }
            catch (NetworkSessionJoinException)
            {
                client.Close();
                throw;
            }
            catch (Exception e)
            {
                client.Close();
                throw new NetworkSessionJoinException("Joining failed: " + e.Message, e);
            }
        }

        void OnFrame(Connection c, byte[] frame)
        {
            byte code;
            BinaryReader reader = Wire.Open(frame, out code);
            switch (code)
            {
                case Wire.GamerJoinedMsg:
                    {
                        NetworkGamer gamer = new NetworkGamer(session, reader.ReadByte(), reader.ReadString(),
                                                              reader.ReadBoolean(), reader.ReadBoolean());
                        session.Post(() => session.ApplyGamerJoined(gamer));
                        break;
                    }
                case Wire.GamerLeftMsg:
                    {
                        byte id = reader.ReadByte();
                        session.Post(() => session.ApplyGamerLeft(id));
                        break;
                    }
                case Wire.Ready:
                    {
                        byte id = reader.ReadByte();
                        bool ready = reader.ReadBoolean();
                        session.Post(() => session.ApplyReady(id, ready));
                        break;
                    }
                case Wire.State:
                    {
                        NetworkSessionState state = (NetworkSessionState)reader.ReadInt32();
                        session.Post(() => session.ApplyState(state));
                        break;
                    }
                case Wire.Data:
                    {
                        byte senderId = reader.ReadByte();
                        int recipientId = reader.ReadInt32();
                        int length = reader.ReadInt32();
                        byte[] packet = reader.ReadBytes(length);
                        session.Post(() => session.ApplyData(senderId, recipientId, packet));
                        break;
                    }
                case Wire.End:
                    {
                        NetworkSessionEndReason reason = (NetworkSessionEndReason)reader.ReadInt32();
                        ended = true;
                        session.Post(() => session.ApplyEnded(reason));
                        connection.Close();
                        break;
                    }
            }
        }

        void OnClosed(Connection c)
        {
            if (!leaving && !ended)
            {
                ended = true;
                session.Post(() => session.ApplyEnded(NetworkSessionEndReason.Disconnected));
            }
            connection.Close();
        }

        public void SendReady(byte gamerId, bool ready)
        {
            connection.Send(Wire.Build(Wire.Ready, w =>
            {
                w.Write(gamerId);
                w.Write(ready);
            }));
        }

        public void SendData(byte senderId, int recipientId, byte[] packet)
        {
            connection.Send(HostTransport.BuildData(senderId, recipientId, packet));
        }

        public void StartGame()
        {
            throw new InvalidOperationException("Only the host can start the game.");
        }

        public void Leave()
        {
            if (leaving)
                return;
            leaving = true;
            if (!ended)
                connection.Send(Wire.Build(Wire.Leave, null));
            connection.Close();
        }
    }

    #endregion
}
