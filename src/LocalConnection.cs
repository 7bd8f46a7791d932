/*
 * Talks to a backend in the same process through the native DLLInterface instead of a socket.
 * LocalConnect registers the player, sends the start package and marks the connection live, then
 * starts a task that polls the backend about once a millisecond. Each poll appends the new bytes
 * and turns complete frames into packages on _backPackages under lock(this). Disconnect clears
 * _connected under the same lock so the polling loop ends, and aborts the task if it is still
 * running.
 */
using System.Threading;
using System.Net.Sockets;
using System;
using GalroLio.Backend;

public class LocalConnection : Connection {
    private System.Collections.Generic.List<byte> _receivedBytes = null;

    public LocalConnection() {
        _connectionType = Connection.Type.Local;
        ServerName = "127.0.0.1";
    }

    public override bool Connected() {
        // Locked on this, like the write in Disconnect and the package list, so threads reading
        // the flag see the current value.
        lock(this) {
            return _connected;
        }
    }

    void ReceiveThread() {
        // Created on the receive thread before its first poll; only that thread uses it.
        _receivedBytes = new System.Collections.Generic.List<byte>();

        while (_connected) {
            ReceiveMessages();
            Thread.Sleep(1);
        }
    }

    /// <summary>
    /// Takes what the backend holds for this client and cuts the complete frames
    /// ([type][u32 LE length][content]) out of the bytes received so far; a frame not yet complete
    /// waits in _receivedBytes for the rest. Empty content stays null, as on the remote connection.
    /// </summary>
    unsafe void ReceiveMessages() {
        byte* buffer;
        int size;
        DLLInterface.ReceiveFromBackend(&buffer, &size);
        if (size <= 0) {
            return;
        }

        byte[] bytes = new byte[size];
        System.Runtime.InteropServices.Marshal.Copy((IntPtr)buffer, bytes, 0, size);
        _receivedBytes.AddRange(bytes);

        int position = 0;
        // Five bytes make a frame header: one type byte plus four length bytes.
        while (_receivedBytes.Count - position >= 5) {
            // Little-endian: length bytes 01 02 00 00 give 1 + 2*256 = 513.
            int length = _receivedBytes[position + 1]
                       | _receivedBytes[position + 2] << 8
                       | _receivedBytes[position + 3] << 16
                       | _receivedBytes[position + 4] << 24;
            if (_receivedBytes.Count - position - 5 < length) {
                break;
            }

            BytePackage pkg = new BytePackage {
                Type = (MessageType) _receivedBytes[position]
            };
            if (length > 0) {
                pkg.Content = _receivedBytes.GetRange(position + 5, length).ToArray();
            }
            pkg.ReceivedAt = GetConnectionTime();

            lock (this) {
                _backPackages.Add(pkg);
            }
            position += 5 + length;
        }
        // Only consumed frames are dropped; e.g. 12 bytes holding a frame of length 2 (7 bytes)
        // and a partial 5-byte header leave position at 7, and those 5 bytes wait for the next
        // poll.
        _receivedBytes.RemoveRange(0, position);
    }

    public override void LocalConnect(string playername) {
        ClientName = playername;
        _connectionStopwatch.Reset();
        _connectionStopwatch.Start();

        DLLInterface.LocalPlayerConnect();

        SendStartCommunicationPackage();
        RaiseOnConnectionEstablished();

        // Set before the task starts because ReceiveThread leaves its loop at once while
        // _connected is false.
        _connected = true;

        _receiveThread = U3D.Threading.Tasks.Task.Run(new Action(ReceiveThread), null);
    }

    public override void Disconnect() {
        ReasonForDisconnect = DisconnectReason.ClientRequest;


        DLLInterface.LocalPlayerDisconnect();

        lock(this) {
            _connected = false;
        }

        // The abort is skipped when the polling task has already ended after seeing _connected
        // cleared.
        if(_receiveThread != null && _receiveThread.IsCompleted == false) {
            _receiveThread.AbortThread();
        }


    }
    
    protected override void SendBuffer(byte[] buffer) {
        IntPtr ptr = System.Runtime.InteropServices.Marshal.AllocHGlobal(buffer.Length);
        System.Runtime.InteropServices.Marshal.Copy(buffer, 0, ptr, buffer.Length);
        DLLInterface.SendToBackend(ptr, buffer.Length);
    }

    protected override void SendStartCommunicationPackage() {
        FlatBuffers.FlatBufferBuilder builder = new FlatBuffers.FlatBufferBuilder(128);
        FlatBuffers.StringOffset name = builder.CreateString(ClientName);
        var startOffset = communicationflats.StartCommunication.CreateStartCommunication(builder, 0u, communicationflats.ClientType.Unity, name);
        builder.Finish(startOffset.Value);

        byte[] flatbuffer = builder.SizedByteArray();

        System.Collections.Generic.List<byte> buffer = new System.Collections.Generic.List<byte>();
        buffer.Add((byte)MessageType.StartCommunicationPackage);
        // BitConverter writes the length in machine byte order, little-endian on common hardware,
        // which matches how ReceiveMessages reads the header.
        byte[] sizes = BitConverter.GetBytes((uint)flatbuffer.Length);
        buffer.AddRange(sizes);
        buffer.AddRange(flatbuffer);

        byte[] rawBytes = buffer.ToArray();

        SendBuffer(rawBytes);
    }
}
