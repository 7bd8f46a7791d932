// Stand-in for the game's native backend (DLLInterface): the game server's side of one client connection.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using FlatBuffers;
using GalroLio.Backend;

namespace BackendStandIn
{
    /// <summary>
    /// Reads the client's frames and queues the answers: after the handshake the game data (InitGameMessage
    /// with the manifest JSON), after ClientReadyForGame the time sync, the world's states and the player's
    /// spawn; requests the world answers get a response, a few messages change the world, the rest are ignored. A build
    /// needs free tiles, its price in the account and its buildable's materials in the player's inventory, and takes them.
    /// </summary>
    public class ClientSession
    {
        readonly World _world;
        readonly List<byte> _incoming = new List<byte>();
        readonly MemoryStream _outgoing = new MemoryStream();
        string _clientName;
        uint _player;

        public ClientSession(World world)
        {
            _world = world;
        }

        /// <summary>
        /// Set once the client is ready for the game; only then does it get the world's changes.
        /// </summary>
        public bool InGame { get; set; }

        /// <summary>
        /// Takes bytes as they come: complete frames are handled, a partial one waits for the rest.
        /// </summary>
        public void Receive(byte[] bytes)
        {
            _incoming.AddRange(bytes);
            while (_incoming.Count >= 5)
            {
                int length = (int)BitConverter.ToUInt32(new byte[] { _incoming[1], _incoming[2], _incoming[3], _incoming[4] }, 0);
                if (_incoming.Count < 5 + length)
                {
                    break;
                }
                var type = (MessageType)_incoming[0];
                byte[] content = _incoming.GetRange(5, length).ToArray();
                _incoming.RemoveRange(0, 5 + length);
                Handle(type, content);
            }
        }

        public void Queue(byte[] frame)
        {
            lock (_outgoing)
            {
                _outgoing.Write(frame, 0, frame.Length);
                Monitor.PulseAll(_outgoing);
            }
        }

        /// <summary>
        /// The queued frames, concatenated, or null when there are none.
        /// </summary>
        public byte[] TakeOutgoing()
        {
            return WaitOutgoing(0);
        }

        /// <summary>
        /// Like TakeOutgoing, waiting up to the given time for a frame to be queued; the date comes first when a day has
        /// passed.
        /// </summary>
        public byte[] WaitOutgoing(int milliseconds)
        {
            _world.PassDays();
            lock (_outgoing)
            {
                if (_outgoing.Length == 0 && milliseconds > 0)
                {
                    Monitor.Wait(_outgoing, milliseconds);
                }
                if (_outgoing.Length == 0)
                {
                    return null;
                }
                byte[] frames = _outgoing.ToArray();
                _outgoing.SetLength(0);
                return frames;
            }
        }

        void Handle(MessageType type, byte[] content)
        {
            var buffer = new ByteBuffer(content);
            switch (type)
            {
                case MessageType.StartCommunicationPackage:
                    _clientName = communicationflats.StartCommunication.GetRootAsStartCommunication(buffer).Clientname ?? string.Empty;
                    Queue(Frames.Frame(MessageType.InitGameMessage, Encoding.UTF8.GetBytes(_world.Data.Json)));
                    break;

                case MessageType.ClientReadyForGameMessage:
                    _player = _world.Enter(this, _clientName);
                    break;

                case MessageType.SetTimescaleMessage:
                    _world.SetTimescale(content[0]);
                    break;

                case MessageType.BuildMessage:
                    {
                        var build = engineflats.BuildMessage.GetRootAsBuildMessage(buffer);
                        engineflats.Coordinate2 position = build.Position.Value;
                        if (_world.CanBuild(_player, position.X, position.Y, build.Rotation, build.BuildableID) == 0 && _world.TakeBuildMaterials(_player, build.BuildableID))
                        {
                            _world.Build(_player, position.X, position.Y, build.Rotation, build.BuildableID);
                            _world.Charge(_player, build.BuildableID);
                        }
                    }
                    break;

                case MessageType.SetNameMessage:
                    {
                        var name = engineflats.SetNameMessage.GetRootAsSetNameMessage(buffer);
                        _world.SetName(name.ObjectID, name.Name);
                    }
                    break;

                case MessageType.SetPlayerCompanyMessage:
                    _world.SetCompany(_player, engineflats.SetPlayerCompanyMessage.GetRootAsSetPlayerCompanyMessage(buffer));
                    break;

                case MessageType.SetPlayerCharacterLookMessage:
                    _world.SetCharacterLook(_player, engineflats.SetPlayerCharacterLookMessage.GetRootAsSetPlayerCharacterLookMessage(buffer));
                    break;

                case MessageType.NewBlueprintMessage:
                    _world.NewBlueprint(_player, engineflats.NewBlueprintMessage.GetRootAsNewBlueprintMessage(buffer).ProductTypeID);
                    break;

                case MessageType.PlaceModuleInBlueprintGrid:
                    {
                        var place = engineflats.GridModuleAndBlueprint.GetRootAsGridModuleAndBlueprint(buffer);
                        _world.PlaceBlueprintModule(place.BlueprintID, place.GridModule.Value);
                    }
                    break;

                case MessageType.SelectBlueprintAssemblyMessage:
                    {
                        var select = engineflats.SelectBlueprintAssemblyMessage.GetRootAsSelectBlueprintAssemblyMessage(buffer);
                        _world.SelectAssemblyBlueprint(select.AssemblyMachineID, select.BlueprintID);
                    }
                    break;

                case MessageType.RequestMessage:
                    {
                        var requestType = (RequestType)BitConverter.ToUInt16(content, 0);
                        ushort requestID = BitConverter.ToUInt16(content, 2);
                        byte[] answer = Answer(requestType, new ByteBuffer(content, 4));
                        if (answer == null)
                        {
                            Console.Error.WriteLine("Backend stand-in: no answer to " + requestType);
                        }
                        else
                        {
                            Queue(Frames.Response(requestID, answer));
                        }
                    }
                    break;

                default:
                    if (!_world.Apply(_player, type, buffer))
                    {
                        _world.ApplyCompany(this, _player, type, buffer);
                    }
                    break;
            }
        }

        /// <summary>
        /// The world's answer to the request, in the layout its caller reads; null for a request no case of the world
        /// handles, which gets no answer.
        /// </summary>
        byte[] Answer(RequestType type, ByteBuffer request)
        {
            switch (type)
            {
                case RequestType.CanBuildRequest:
                    {
                        var build = engineflats.CanBuildRequest.GetRootAsCanBuildRequest(request);
                        return new byte[] { _world.CanBuild(_player, build.Position.Value.X, build.Position.Value.Y, build.Rotation, build.BuildableID) };
                    }

                case RequestType.CanEntityBeMovedRequest:
                    {
                        var move = engineflats.EntityTransformFlat.GetRootAsEntityTransformFlat(request);
                        return new byte[] { _world.CanMove(move.EntityID, move.Position.Value.X, move.Position.Value.Y, move.Rotation) };
                    }

                case RequestType.CanStartConveyorBeltRequest:
                    {
                        // 1: the tile counts as blocked, when it is taken or for want of the conveyor's materials.
                        engineflats.Coordinate2 position = engineflats.Position.GetRootAsPosition(request).Coordinate.Value;
                        return new byte[] { (byte)(_world.CanStartConveyor(_player, position.X, position.Y) ? 0 : 1) };
                    }

                case RequestType.CanModuleBePlacedInBlueprintGrid:
                case RequestType.CanModuleBeMovedInBlueprintGrid:
                    {
                        var asked = engineflats.GridModuleAndBlueprint.GetRootAsGridModuleAndBlueprint(request);
                        return new byte[] { _world.CanPlaceBlueprintModule(asked.BlueprintID, asked.GridModule.Value, type == RequestType.CanModuleBeMovedInBlueprintGrid) };
                    }

                case RequestType.AdvanceBlueprintPhaseRequest:
                    return new byte[] { _world.AdvanceBlueprint(request.GetUint(request.Position)) };

                case RequestType.SaveGameRequest:
                    {
                        string file = engineflats.SaveGameRequest.GetRootAsSaveGameRequest(request).SaveFile;
                        bool saved = !string.IsNullOrEmpty(file) && _world.Save(Path.GetFileName(file));
                        return new byte[] { (byte)(saved ? 1 : 0) };
                    }

                case RequestType.GetSavegamesRequest:
                    return SavegamesAnswer();

                case RequestType.StartConveyorBeltRequest:
                    {
                        engineflats.Coordinate2 position = engineflats.Position.GetRootAsPosition(request).Coordinate.Value;
                        return BitConverter.GetBytes(_world.StartConveyor(_player, position.X, position.Y));
                    }

                case RequestType.MaxAddConveyorSegmentsRequest:
                    {
                        var segments = engineflats.ConveyorSegments.GetRootAsConveyorSegments(request);
                        return new byte[] { _world.FreeConveyorTiles(segments.ConveyorID, segments.Direction, Math.Min(segments.Distance, (ushort)byte.MaxValue)) };
                    }

                default:
                    return _world.Answer(_player, type, request) ?? _world.AnswerCompany(_player, type, request);
            }
        }

        static byte[] SavegamesAnswer()
        {
            List<Savegames.Savegame> savegames = Savegames.List();
            var names = new StringOffset[savegames.Count];
            var playtimes = new float[savegames.Count];
            var saveTimes = new int[savegames.Count];
            var builder = new FlatBufferBuilder(256);
            for (int i = 0; i < savegames.Count; i++)
            {
                names[i] = builder.CreateString(savegames[i].Name);
                playtimes[i] = savegames[i].PlaytimeDays;
                saveTimes[i] = (int)savegames[i].SaveTime;
            }
            var answer = engineflats.SavegamesAnswer.CreateSavegamesAnswer(builder,
                engineflats.SavegamesAnswer.CreateSavegamesVector(builder, names),
                engineflats.SavegamesAnswer.CreateSavegamesPlaytimeVector(builder, playtimes),
                engineflats.SavegamesAnswer.CreateSavegamesSaveTimeVector(builder, saveTimes));
            return Frames.Finished(builder, answer.Value);
        }
    }
}
