/*
 * Frames and buffers messages for both local and remote backend connections. Outgoing data gets a
 * 5-byte header holding the type and a little-endian length. Requests also carry a 2-byte request
 * type and a 2-byte ID, and the subclass's SendBuffer sends the result. DoUpdate takes the
 * packages gathered in _backPackages, swaps them to the front list under lock(this), and raises
 * OnPackagesArrived on the thread that calls it. EventReceiver listens to that event and passes
 * event messages to receivers by their ID.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using FlatBuffers;
using GalroLio.Backend;
using U3D.Threading.Tasks;
using MessageType = GalroLio.Backend.MessageType;


public abstract class Connection
{

    public enum Type {
        Local,
        Remote
    }

    public enum DisconnectReason {
        None,
        ClientRequest,
        Error
    }

    /// <summary>
    /// Five bytes is the header length that SendBytePackage writes, so this is a header with no
    /// content after it.
    /// </summary>
    protected static readonly byte[] _pingMessage = new byte[5];

    public string ClientName {get; protected set; }
    public string ServerName { get;  protected set; }
    public int    Port       { get;  protected set; }


    /// <summary>
    /// Each event starts with an empty delegate, so raising it needs no null check even when
    /// nothing has subscribed.
    /// </summary>
    public event Action                      OnConnectionEstablished = delegate { };
    public event Action<DisconnectReason>    OnDisconnected          = delegate { };
    public event Action<List<BytePackage>>   OnPackagesArrived       = delegate { };

    /// Returns time spent connected to server in ms
    public int GetConnectionTime() {

        // The read locks the stopwatch object itself, so subclasses that start or stop
        // _connectionStopwatch from another thread should take the same lock.
        lock (_connectionStopwatch) {
            return (int) _connectionStopwatch.ElapsedMilliseconds;
        }
    }

    public virtual void LocalConnect(string playername) {}

    public virtual void RemoteConnect(string playername, string server, int port) {}

    protected void RaiseOnConnectionEstablished() {
        OnConnectionEstablished();
    }

    protected void RaiseOnDisconnected() {
        OnDisconnected(ReasonForDisconnect);
    }

    public Type GetConnectionType() {
        return _connectionType;
    }

    /// <summary>
    /// Every read and write goes through _reasonLock, and RaiseOnDisconnected passes whatever value
    /// is current when it is called.
    /// </summary>
    protected DisconnectReason ReasonForDisconnect {
        get {
            lock (_reasonLock) {
                return _reasonForDisconnect;
            }
        }
        set {
            lock (_reasonLock) {
                _reasonForDisconnect = value;
            }
        }
    }

    /// <summary>
    /// Byte 0 holds the message type and bytes 1 to 4 hold count, low byte first. For example,
    /// count 300 (0x12C) gives 0x2C, 0x01, 0x00, 0x00. The buffer must be at least 5 bytes long.
    /// </summary>
    private void WriteMessageHeader(MessageType packageType, byte[] buffer, uint count) {
        buffer[0] = (byte)packageType;
        buffer[1] = (byte) count;
        buffer[2] = (byte) (count >> 8);
        buffer[3] = (byte) (count >> 16);
        buffer[4] = (byte) (count >> 24);
    }

    public void SendBytePackage(MessageType packageType, byte[] bytes) {
        SendBytePackage( packageType, bytes, 0, bytes.Length );
    }


    /// <summary>
    /// Copies bytes[from .. from+count) into a new buffer after the 5-byte header, so 10 bytes of
    /// content become a 15-byte message and count 0 sends the header alone.
    /// </summary>
    public void SendBytePackage(MessageType packageType, byte[] bytes, int from, int count) {
        // message structure: [1 byte - message type][4 bytes - content size][N bytes - content]
        int fullMessageSize = count + 5;
        byte[] byteBuffer = new byte[fullMessageSize];

        WriteMessageHeader( packageType, byteBuffer, (uint)count );

        if (count > 0 ) {
             Array.Copy(bytes, from, byteBuffer, 5, count );
        }

        SendBuffer(byteBuffer);
    }

    public void SendRequestPackage(RequestType requestType, ushort requestID, byte[] bytes) {
        SendRequestPackage( requestType, requestID, bytes, 0, bytes.Length );
    }

    /// <summary>
    /// The header length covers the 4 bytes of request type and ID plus the content, so 10 content
    /// bytes give a header length of 14 and a 19-byte message.
    /// </summary>
    public void SendRequestPackage( RequestType requestType, ushort requestID, byte[] bytes, int from, int count ) {
        // request message structure: [1 byte - message type][4 bytes - package length][2 bytes - request type][2 bytes - request ID][N bytes - content]
        int fullMessageSize = count + 9;
        byte[] byteBuffer = new byte[fullMessageSize];

        WriteMessageHeader( MessageType.RequestMessage, byteBuffer, (uint)count + 4 );

        // Request type and ID are each written low byte first, like the header length, so ID
        // 0x0102 becomes bytes 0x02, 0x01.
        byteBuffer[5] = (byte)(((ushort)requestType) & 0x00ffu);
        byteBuffer[6] = (byte)(((ushort)requestType) >> 8);

        byteBuffer[7] = (byte)(requestID & 0x00ffu);
        byteBuffer[8] = (byte)(requestID >> 8);

        if( count > 0 ) {
            Array.Copy( bytes, from, byteBuffer, 9, count );
        }

        SendBuffer( byteBuffer );
    }

    public void SendRequestFlatbuffer( RequestType requestType, ushort requestID, FlatBufferBuilder flatbuilder ) {
        SendRequestPackage(requestType, requestID, flatbuilder.DataBuffer.ToSizedArray());
    }

    public void SendFinishedFlatbuffer(MessageType packageType, FlatBufferBuilder flatbuilder) {
        SendBytePackage(packageType, flatbuilder.DataBuffer.ToSizedArray());
    }

    protected Connection() {
        _frontPackages      = new List<BytePackage>();
        _backPackages       = new List<BytePackage>();
        _connectionStopwatch = new Stopwatch();
        _reasonLock = new object();
    }


    /// <summary>
    /// Under lock(this), DoUpdate swaps the lists only when the back list holds packages. Anything
    /// that adds to _backPackages must hold the same lock, so that it always writes into the list
    /// that is current after the swap.
    /// </summary>
    public void DoUpdate() {
        // swap buffer
        lock (this) {
            if (_backPackages.Count > 0) {
                var swap = _frontPackages;
                _frontPackages = _backPackages;
                _backPackages  = swap;
                // The old front list was already emptied by the previous DoUpdate and now becomes
                // the back list; clearing it here keeps it empty.
                _backPackages.Clear();
            }            
        }

        // pass on to user
        if(_frontPackages.Count > 0) {
            // Subscribers get the live front list and must copy anything they want to keep,
            // because the list is cleared as soon as they return.
            OnPackagesArrived(_frontPackages);
            _frontPackages.Clear();
        }
    }

    public abstract bool Connected();
    public abstract void Disconnect();
    protected abstract void SendBuffer(byte[] buffer);
    protected abstract void SendStartCommunicationPackage();

    protected List<BytePackage> _frontPackages;
    protected List<BytePackage> _backPackages;

    protected Stopwatch  _connectionStopwatch;
    protected Task       _receiveThread;
    protected bool       _connected;
    protected Type   _connectionType;
    private   object     _reasonLock;
    private   DisconnectReason _reasonForDisconnect;
}



namespace GalroLio.Backend {
    using GalroLio.Utilities;

    /// <summary>
    /// Sends event messages from a Connection to receivers stored under a 16-bit event ID. The
    /// constructor subscribes to OnPackagesArrived, so the dispatch runs inside the connection's
    /// DoUpdate.
    /// </summary>
    public class EventReceiver {
        public delegate void Receiver(ushort eventType, byte[] content, int offset);

        private class EventEntry {
            public Receiver Subscribers;
        }

        private readonly UintDictionary<EventEntry> _events;
        private readonly Connection _connection;

        public EventReceiver(Connection connection) {
            _events = new UintDictionary<EventEntry>(4);
            _connection = connection;
            _connection.OnPackagesArrived += HandlePackages;
        }

        private void HandlePackages(List<BytePackage> packages) {
            for (int i = 0; i < packages.Count; ++i) {
                if (packages[i].Type == MessageType.EventMessage) {
                    byte[] content = packages[i].Content;
                    // The first two content bytes hold the event ID, read with BitConverter in the
                    // machine's byte order. Subscribers get the whole content with offset 2, which
                    // points past the ID.
                    ushort eventType = BitConverter.ToUInt16(content, 0);
                    // An unknown ID is logged and skipped, so an event reaches receivers only
                    // after some Subscribe call has registered its ID.
                    if(!_events.Contains(eventType)) {
                        UnityEngine.Debug.LogError("Received event message with unknown event ID " + eventType);
                        continue;
                    }
                    if (_events[eventType].Subscribers != null) {
                        _events[eventType].Subscribers(eventType, packages[i].Content, 2);
                    }
                }
            }
        }

        public void Subscribe(EventType eventType, Receiver receiver) {
            // The entry is created on the first subscription, and later receivers are added to the
            // same multicast delegate.
            if (!_events.TryGet((ushort)eventType, out var entry)) {
                entry = new EventEntry();
                _events.Add((ushort)eventType, entry);
            }
            entry.Subscribers += receiver;
        }

        /// <summary>
        /// The entry is never removed, so after its last receiver leaves the ID stays known and its
        /// messages are dropped without a log.
        /// </summary>
        public void Unsubscribe(ushort eventType, Receiver receiver) {
            _events[eventType].Subscribers -= receiver;
        }
    }
}
