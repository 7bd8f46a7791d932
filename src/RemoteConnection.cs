/*
 * Runs a TCP client connection on a background task: RemoteConnect stores the target and starts
 * ReceiveThread, which connects, sends a StartCommunication handshake and then loops reading
 * framed messages. Each frame is a type byte, a 32-bit length and that many content bytes. Ping
 * frames are answered at once. All other frames are timestamped and queued in _backPackages under
 * lock(this). Outgoing data goes through the shared BinaryWriter, which is locked for each write.
 * When the read loop ends or fails, the thread closes the streams, raises the disconnect event on
 * the main thread and calls PerformDisconnect, which Disconnect also uses.
 */
using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using FlatBuffers;
using GalroLio.Backend;
using UnityEngine;
using U3D.Threading.Tasks;

public class RemoteConnection : Connection {
	/// <summary>
	/// Set only after the handshake frame has been written; Connected requires it together with a
	/// live client and a writer.
	/// </summary>
	private bool _handshakeSuccessful;
	private TcpClient _client;
	private BinaryWriter _writer;

	public RemoteConnection() {
		_connectionType = Type.Remote;
	}

	public override bool Connected() {
		lock (this) {
			return _handshakeSuccessful && _client != null && _client.Connected && _writer != null;
		}
	}

	private void ReceiveMessages(BinaryReader binRead) {
		while (_client != null && _client.Connected) {
			try {
				MessageType type = (MessageType) binRead.ReadByte();

				// A ping is answered with _pingMessage before its 4-byte length is read; that
				// length is consumed and discarded, and no content bytes are read for a ping.
				if (type == MessageType.PingPackage) {
					SendBuffer(_pingMessage);
					binRead.ReadUInt32();
					continue;
				}

				BytePackage pkg = new BytePackage {
					Type = type
				};
				uint length = binRead.ReadUInt32();
				// The length is cast to int for ReadContent, so values above int.MaxValue are
				// rejected; InvalidDataException is not an IOException, so it escapes this loop
				// and reaches ReceiveThread's general catch.
				if (length > int.MaxValue) {
					throw new InvalidDataException("Received message with invalid length " + length + ".");
				}
				// A zero length reads nothing and leaves Content at its default.
				if (length > 0) {
					pkg.Content = ReadContent(binRead, (int) length);
				}

				lock (_connectionStopwatch) {
					pkg.ReceivedAt = (int) _connectionStopwatch.ElapsedMilliseconds;
				}

				lock (this) {
					_backPackages.Add(pkg);
				}
			} catch (IOException) {
				Task.RunInMainThread(() => { Debug.Log("IO Exception in the socket read loop! The connection was probably closed."); });
				break;
			}
		}
	}

	private static byte[] ReadContent(BinaryReader binRead, int length) {
		using (MemoryStream content = new MemoryStream()) {
			// Reads in chunks of at most 81920 bytes; if Read returns 0 before length bytes have
			// arrived, the loop stops and the returned array is shorter than length.
			byte[] chunk = new byte[Math.Min(length, 81920)];
			int remaining = length;
			while (remaining > 0) {
				int read = binRead.Read(chunk, 0, Math.Min(remaining, chunk.Length));
				if (read == 0) {
					break;
				}
				content.Write(chunk, 0, read);
				remaining -= read;
			}
			return content.ToArray();
		}
	}

	private void ReceiveThread() {
		try {
			Task.RunInMainThread(() => { Debug.Log("connect thread started"); });

			_client.Connect(ServerName, Port);

			NetworkStream ns = _client.GetStream();
			_writer = new BinaryWriter(ns);
			BinaryReader binRead = new BinaryReader(ns);

			Thread.Sleep(200);

			SendStartCommunicationPackage();
			lock (this) {
				_handshakeSuccessful = true;
				_connected = true;
			}

			Task.RunInMainThread(() => {
				Debug.Log("should be connected now");
				RaiseOnConnectionEstablished();
			});
			ReceiveMessages(binRead);

			_writer.Close();
			binRead.Close();
			ns.Close();
			Task.RunInMainThread(() => { Debug.Log("Connection was terminated!"); });
		} catch (Exception e) {
			ReasonForDisconnect = DisconnectReason.Error;
			Task.RunInMainThread(() => { Debug.Log("Connectionthread threw an exception." + e.Message); });
		} finally {
			if (_client != null && _client.Connected) {
				_client.Close(); //will cause the BinaryReader and BinaryWriter to fail and close with an exception
			}
		}

		Task.RunInMainThread(() => { RaiseOnDisconnected(); });
		PerformDisconnect();
	}

	public override void Disconnect() {
		ReasonForDisconnect = Connection.DisconnectReason.ClientRequest;
		PerformDisconnect();
	}

	private void PerformDisconnect() {
		if (_client != null) {
			_client.Close();
			_client = null;
		}

		if (_receiveThread != null && !_receiveThread.IsCompleted) {
			_receiveThread.AbortThread();
		}
	}

	public override void RemoteConnect(string playername, string server, int port) {
		// Throws while a client object exists; PerformDisconnect sets _client back to null.
		if (_client != null) {
			throw new InvalidOperationException("This connection is already in use. Please create a new connection instance for each connection you need.");
		}

		Debug.Log("connecting to server " + server + ":" + port);
		// Restarting the stopwatch here makes each package's ReceivedAt count milliseconds from
		// this call.
		_connectionStopwatch.Reset();
		_connectionStopwatch.Start();

		ClientName = playername;
		ServerName = server;
		ReasonForDisconnect = Connection.DisconnectReason.None;
		Port = port;
		_client = new TcpClient {
			NoDelay = true
		};
		_handshakeSuccessful = false;
		_receiveThread = Task.Run(new Action(ReceiveThread), null);
	}

	protected override void SendBuffer(byte[] buffer) {
		if (_connected) {
			lock (_writer) {
				_writer.Write(buffer, 0, buffer.Length);
			}
		} else {
			Debug.LogError("Cannot SendBytePackage, we are not connected!");
		}
	}

	/// <summary>
	/// Writes the frame directly instead of through SendBuffer, because SendBuffer refuses to write
	/// until _connected is set, and that happens only after this call returns.
	/// </summary>
	protected override void SendStartCommunicationPackage() {
		FlatBufferBuilder fbb = new FlatBufferBuilder(128);
		StringOffset nameOffset = fbb.CreateString(ClientName);
		Offset<communicationflats.StartCommunication> offset = communicationflats.StartCommunication.CreateStartCommunication(fbb, 0, communicationflats.ClientType.Unity, nameOffset);
		fbb.Finish(offset.Value);
		byte[] sizedByteArray = fbb.SizedByteArray();

		lock (_writer) {
			_writer.Write((byte) MessageType.StartCommunicationPackage);
			_writer.Write((uint) sizedByteArray.Length);
			_writer.Write(sizedByteArray);
			_writer.Flush();
		}
	}
}
