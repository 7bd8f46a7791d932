/*
 * Routes responses to callbacks by request ID. RegisterListener hands out sequential 16-bit IDs
 * and stores the callback. The constructor subscribes to the connection's OnPackagesArrived event,
 * and each arriving ResponseMessage package is matched by the ID in its first two content bytes.
 * The callback receives the whole content array and offset 2, where the payload starts.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using FlatBuffers;
using GalroLio.Backend;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class ResponseReceiver {
    public delegate void Receiver(ushort requestID, byte[] content, int offset);

    private Dictionary<ushort, Receiver> _receivers = new Dictionary<ushort, Receiver>();
    /// <summary>
    /// Increments without a check, so after 65535 it wraps to 0, and later registrations overwrite
    /// the entry stored under the earlier ID.
    /// </summary>
    private ushort _nextRequestID = 0;

    public ResponseReceiver(Connection connection) {
        connection.OnPackagesArrived += OnPackagesArrived;
    }

    public ushort RegisterListener(Receiver receiver) {
        ushort id = _nextRequestID;
        _nextRequestID++;
        // A null receiver still consumes an ID, but nothing is stored, so any response to it is
        // ignored.
        if (receiver != null) {
            _receivers[id] = receiver;
        }

        return id;
    }

    private void OnPackagesArrived(List<BytePackage> packages) {
        // handle only packages of type ResponseMessage
        for (int i = 0; i < packages.Count; i++) {
            if (packages[i].Type == MessageType.ResponseMessage) {
                HandleMessage(packages[i]);
            }
        }
    }

    private void HandleMessage(BytePackage package) {
        if (package.Content.Length < 2) {
            Debug.LogWarning("Received response message that is too short to contain a message ID!");
            return;
        }

        // The ID is read in BitConverter's platform byte order. Entries are not removed here after
        // they are used.
        ushort msgId = BitConverter.ToUInt16(package.Content, 0);
        Receiver receiver;
        if (_receivers.TryGetValue(msgId, out receiver)) {
            receiver.Invoke(msgId, package.Content, 2);
        }
    }
    
    public static string ConvertResponseToString(byte[] content, int offset) {
        string response;
        // A payload of two or more bytes is parsed as a SimpleStringFlat. With content of length 2
        // and offset 2, nothing remains, so the fixed success text is returned.
        if (content.Length - offset > 1) {
            ByteBuffer byteBuffer = new ByteBuffer(content, offset);
            engineflats.SimpleStringFlat simpleStringFlat = engineflats.SimpleStringFlat.GetRootAsSimpleStringFlat(byteBuffer);
            response = simpleStringFlat.StringContent;
        } else {
            response="lua script executed successfully.";
        }

        return response;
    }
}
