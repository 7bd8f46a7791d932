/*
 * Turns client actions into outgoing network messages on one Connection, each tagged with a
 * MessageType. Simple payloads (nothing, one ushort, one or more uints, a single byte) go through
 * SendBytePackage as raw bytes. Structured payloads are built with FlatBuffers and handed over
 * through SendFinishedFlatbuffer. Every FlatBuffers-based method uses the single shared
 * _flatbuilder in the same order: Clear, create strings, vectors and child objects, build the root
 * table, Finish, then send. Because the builder is shared, two sends must not run at the same
 * time, and each new message replaces whatever the previous one left in it. A RequestSender on the
 * same connection is exposed through Requests.
 */
using FlatBuffers;
using GalroLio.Backend;
using System;
using System.Text;
using UnityEngine;
using chatflats;
using engineflats;

/// <summary>
/// Each Send method is a thin encoder for one MessageType and holds no message state beyond the
/// shared builder. A new message is added by writing a method that follows one of the two patterns
/// used here: the raw byte path or the FlatBuffers path.
/// </summary>
public class MessageSender {
    /// <summary>
    /// Carries every message sent by this class. The constructor also hands it to RequestSender, so
    /// both write to the same link.
    /// </summary>
    private Connection _connection;
    /// <summary>
    /// Reused by every FlatBuffers-based send instead of allocating per message. 256 is only the
    /// starting capacity, since FlatBufferBuilder grows its buffer when a message needs more room.
    /// </summary>
    private FlatBufferBuilder _flatbuilder;

    /// <summary>
    /// The connection must not be null, because IsConnected and every send dereference it without a
    /// check.
    /// </summary>
    public MessageSender(Connection connection) {
        this._connection = connection;
        this.Requests = new RequestSender(connection);
        this._flatbuilder = new FlatBufferBuilder(256);
    }

    /// <summary>
    /// Set once in the constructor and never replaced, so requests and plain messages always go out
    /// over the same connection.
    /// </summary>
    public RequestSender Requests { get; private set; }

    /// <summary>
    /// Asks the connection on every read and caches nothing. The send methods do not check this
    /// value before writing.
    /// </summary>
    public bool IsConnected {
        get { return this._connection.Connected(); }
    }

    #region send

    /// <summary>
    /// Sends only the header: a null buffer with offset 0 and length 0, so the MessageType alone
    /// carries the meaning. The end-communication, client-ready and upgrade-company messages use
    /// this path.
    /// </summary>
    public void SendEmptyMessage(MessageType messageType) {
        this._connection.SendBytePackage(messageType, null, 0, 0);
    }

    /// <summary>
    /// BitConverter writes the value in the machine's byte order, so the payload is always 2 bytes
    /// in host order. On a little-endian machine, 0x0102 becomes {0x02, 0x01}.
    /// </summary>
    public void SendUshortMessage(MessageType messageType, ushort messageData) {
        this._connection.SendBytePackage(messageType, BitConverter.GetBytes(messageData), 0, 2);
    }

    /// <summary>
    /// Same as the ushort form but with 4 bytes. On a little-endian machine, 5 becomes {0x05, 0x00,
    /// 0x00, 0x00}. Most single-ID stop, remove and contract messages in this class go through
    /// here.
    /// </summary>
    public void SendUintMessage(MessageType messageType, uint messageData) {
        this._connection.SendBytePackage(messageType, BitConverter.GetBytes(messageData), 0, 4);
    }

    /// <summary>
    /// Packs the values back to back, 4 bytes each, with no count prefix, so the count follows only
    /// from the payload length. An empty array sends a zero-length payload; a null array throws
    /// when messageData.Length is read.
    /// </summary>
    public void SendUintsMessage(MessageType messageType, uint[] messageData) {
        // For example, {7, 9} gives an 8-byte buffer. Element i lands at byte offset i*4, so 9
        // fills bytes 4 to 7.
        byte[] final = new byte[messageData.Length * 4];
        for (int i = 0; i < messageData.Length; i++) {
            Array.Copy(BitConverter.GetBytes(messageData[i]), 0, final, i * 4, 4);
        }

        // The whole buffer is sent, since final.Length is always Length * 4.
        this._connection.SendBytePackage(messageType, final, 0, final.Length);
    }

    /// <summary>
    /// Passes a builder owned by the caller straight to the connection. Every internal use calls
    /// Finish before sending, and a caller's builder needs the same treatment.
    /// </summary>
    public void SendFinishedFlatbuffer(MessageType messageType, FlatBufferBuilder flatbuilder) {
        this._connection.SendFinishedFlatbuffer(messageType, flatbuilder);
    }

    /// <summary>
    /// Header-only message with no payload.
    /// </summary>
    public void SendEndCommunicationMessage() {
        this.SendEmptyMessage(MessageType.EndCommunicationPackage);
    }

    /// <summary>
    /// The generated Create helper takes time first and then x and y, which differs from this
    /// method's parameter order.
    /// </summary>
    public void SendMovementChangeMessage(sbyte x, sbyte y, float time) {
        // Clear resets the shared builder so this message carries no bytes from the previous one.
        this._flatbuilder.Clear();
        var res = MovementChangeMessage.CreateMovementChangeMessage(this._flatbuilder, time, x, y);
        this._flatbuilder.Finish(res.Value);
        this._connection.SendFinishedFlatbuffer(MessageType.MovementChangeMessage, this._flatbuilder);
    }

    /// <summary>
    /// The coordinates are already shorts, so no narrowing cast is needed here, unlike the
    /// Coordinate2-based methods further down.
    /// </summary>
    public void SendWalkToPositionMessage( short x, short y) {
        this._flatbuilder.Clear();

        WalkToPositionMessage.StartWalkToPositionMessage(this._flatbuilder);
        // The Coordinate2 is created between Start and End because FlatBuffers writes structs
        // inline while their table is open. Creating it before Start would place it outside the
        // table.
        WalkToPositionMessage.AddTarget(this._flatbuilder, engineflats.Coordinate2.CreateCoordinate2(this._flatbuilder, x, y));
        var player = WalkToPositionMessage.EndWalkToPositionMessage(this._flatbuilder);
        // Finish marks the root table. Only after this call does the builder hold a complete
        // message that SendFinishedFlatbuffer can transmit.
        this._flatbuilder.Finish(player.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.WalkToPositionMessage, this._flatbuilder);
    }

    public void SendSetPlayerCharacterLookMessage(byte characterType, ushort[] characterLookParts, byte hairColor, byte skinColor, byte colorPalette) {
        this._flatbuilder.Clear();

        // The vector is built before the table, because FlatBuffers cannot start a vector while a
        // table is open. Its offset is then stored in the table by the Create helper.
        var lookPartsVector = SetPlayerCharacterLookMessage.CreateCharacterLookPartsVector(this._flatbuilder, characterLookParts);

        var res = SetPlayerCharacterLookMessage.CreateSetPlayerCharacterLookMessage(this._flatbuilder, characterType, lookPartsVector, hairColor, skinColor, colorPalette);
        // Finish runs after the Create helper has closed the table, so the root offset is final.
        this._flatbuilder.Finish(res.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.SetPlayerCharacterLookMessage, this._flatbuilder);
    }

    /// <summary>
    /// Packs the crafter ID and count into the shared UIntAndByteMessage layout. As with the other
    /// UIntAndByte methods below, only the MessageType tells the receiver what the pair means.
    /// </summary>
    public void SendStartCraftingMessage(uint crafterObjectID, byte amount) {
        this._flatbuilder.Clear();
        var res = UIntAndByteMessage.CreateUIntAndByteMessage(this._flatbuilder, crafterObjectID, amount);
        this._flatbuilder.Finish(res.Value);
        this._connection.SendFinishedFlatbuffer(MessageType.StartCraftingMessage, this._flatbuilder);
    }

    /// <summary>
    /// Stopping needs only the ID, so it takes the raw 4-byte path instead of a FlatBuffer.
    /// </summary>
    public void SendStopCraftingMessage(uint crafterObjectID) {
        this.SendUintMessage(MessageType.StopCraftingMessage, crafterObjectID);
    }

    /// <summary>
    /// Uses the UIntAndUShortMessage layout: a 32-bit crafter ID plus a 16-bit module ID.
    /// </summary>
    public void SendSwitchSelectedModuleMessage(uint crafterObjectID, ushort moduleID) {
        this._flatbuilder.Clear();
        var res = UIntAndUShortMessage.CreateUIntAndUShortMessage(this._flatbuilder, crafterObjectID, moduleID);
        this._flatbuilder.Finish(res.Value);
        this._connection.SendFinishedFlatbuffer(MessageType.SwitchSelectedModuleMessage, this._flatbuilder);
    }

    /// <summary>
    /// The X and Y of the Coordinate2 parameter are each cast to short, so they must fit
    /// -32768..32767. For an int X in the default unchecked context, 40000 wraps to -25536.
    /// </summary>
    public void SendBuildMessage(Coordinate2 position, byte rotation, ushort buildableID) {
        this._flatbuilder.Clear();
        BuildMessage.StartBuildMessage(this._flatbuilder);
        // The position is written inline inside the open table, ahead of rotation and ID.
        // FlatBuffers allows table fields to be added in any order.
        BuildMessage.AddPosition(this._flatbuilder, engineflats.Coordinate2.CreateCoordinate2(this._flatbuilder, (short)position.X, (short)position.Y));
        BuildMessage.AddRotation(this._flatbuilder, rotation);
        BuildMessage.AddBuildableID(this._flatbuilder, buildableID);
        var player = BuildMessage.EndBuildMessage(this._flatbuilder);
        this._flatbuilder.Finish(player.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.BuildMessage, this._flatbuilder);
    }

    /// <summary>
    /// Uses the EntityTransformFlat layout (position, rotation, entity ID) under MoveEntityMessage.
    /// The same short-cast range applies as in SendBuildMessage.
    /// </summary>
    public void SendMoveMessage(Coordinate2 position, byte rotation, uint entityID) {
        this._flatbuilder.Clear();
        EntityTransformFlat.StartEntityTransformFlat(this._flatbuilder);
        EntityTransformFlat.AddPosition(this._flatbuilder, engineflats.Coordinate2.CreateCoordinate2(this._flatbuilder, (short)position.X, (short)position.Y));
        EntityTransformFlat.AddRotation(this._flatbuilder, rotation);
        EntityTransformFlat.AddEntityID(this._flatbuilder, entityID);
        var player = EntityTransformFlat.EndEntityTransformFlat(this._flatbuilder);
        this._flatbuilder.Finish(player.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.MoveEntityMessage, this._flatbuilder);
    }

    /// <summary>
    /// Increase and decrease build byte-identical SetMaterialOrderMessage payloads. Only the
    /// MessageType sent with them differs.
    /// </summary>
    public void SendIncreaseMaterialOrderMessage(uint objectID, ushort materialID) {
        this._flatbuilder.Clear();
        var res = SetMaterialOrderMessage.CreateSetMaterialOrderMessage(this._flatbuilder, objectID, materialID);
        this._flatbuilder.Finish(res.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.IncreaseMaterialOrderMessage, this._flatbuilder);
    }

    /// <summary>
    /// Mirrors SendIncreaseMaterialOrderMessage apart from the MessageType.
    /// </summary>
    public void SendDecreaseMaterialOrderMessage(uint objectID, ushort materialID) {
        this._flatbuilder.Clear();
        var res = SetMaterialOrderMessage.CreateSetMaterialOrderMessage(this._flatbuilder, objectID, materialID);
        this._flatbuilder.Finish(res.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.DecreaseMaterialOrderMessage, this._flatbuilder);
    }

    /// <summary>
    /// Object ID, tile position and rotation go into one ObjectWithTileTransform table. The tile
    /// position is cast to short like the other Coordinate2 methods.
    /// </summary>
    public void SendPutDownMessage(uint objectID, Coordinate2 position, byte rotation) {
        this._flatbuilder.Clear();
        ObjectWithTileTransform.StartObjectWithTileTransform(this._flatbuilder);
        ObjectWithTileTransform.AddObjectID(this._flatbuilder, objectID);
        ObjectWithTileTransform.AddTilePos(this._flatbuilder, engineflats.Coordinate2.CreateCoordinate2(this._flatbuilder, (short)position.X, (short)position.Y));
        ObjectWithTileTransform.AddRotation(this._flatbuilder, rotation);
        var res = ObjectWithTileTransform.EndObjectWithTileTransform(this._flatbuilder);
        this._flatbuilder.Finish(res.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.PutDownMessage, this._flatbuilder);
    }

    /// <summary>
    /// Wraps the ID in an ObjectIDMessage FlatBuffer, while other single-ID messages use the raw
    /// 4-byte path. The form used for a MessageType has to match what the receiver decodes for it.
    /// </summary>
    public void SendPickUpMessage(uint objectID) {
        this._flatbuilder.Clear();
        var res = ObjectIDMessage.CreateObjectIDMessage(this._flatbuilder, objectID);
        this._flatbuilder.Finish(res.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.PickUpMessage, this._flatbuilder);
    }

    /// <summary>
    /// Raw 4-byte payload: the employee ID only.
    /// </summary>
    public void SendFireEmployeeMessage(uint employeeID) {
        this.SendUintMessage(MessageType.FireEmployeeMessage, employeeID);
    }

    public void SendSetNameMessage(uint objectID, string newName) {
        this._flatbuilder.Clear();
        // The string is created before the table that references it, because strings are separate
        // objects in the buffer and cannot be written while a table is open.
        var name = this._flatbuilder.CreateString(newName);
        var res = SetNameMessage.CreateSetNameMessage(this._flatbuilder, objectID, name);
        this._flatbuilder.Finish(res.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.SetNameMessage, this._flatbuilder);
    }

    /// <summary>
    /// Sends a single ID inside a FlatBuffer table rather than as raw bytes.
    /// </summary>
    public void SendStartDeconstructionMessage(uint constructID) {
        this._flatbuilder.Clear();
        var res = StartDeconstructionMessage.CreateStartDeconstructionMessage(this._flatbuilder, constructID);
        this._flatbuilder.Finish(res.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.StartDeconstructionMessage, this._flatbuilder);
    }

    /// <summary>
    /// The name string comes first, then the table with two inline coordinates. Dimensions use the
    /// same short cast as positions, so a width of 70000 does not fit.
    /// </summary>
    public void SendCreateWorkplaceMessage(string name, Coordinate2 position, Coordinate2 dimensions, WorkplaceType workplaceType) {
        this._flatbuilder.Clear();

        // Created before StartCreateWorkplaceMessage, for the same reason as in
        // SendSetNameMessage.
        var nameString = this._flatbuilder.CreateString(name);

        CreateWorkplaceMessage.StartCreateWorkplaceMessage(this._flatbuilder);
        CreateWorkplaceMessage.AddName(this._flatbuilder, nameString);
        CreateWorkplaceMessage.AddPosition(this._flatbuilder, engineflats.Coordinate2.CreateCoordinate2(this._flatbuilder, (short)position.X, (short)position.Y));
        CreateWorkplaceMessage.AddDimensions(this._flatbuilder, engineflats.Coordinate2.CreateCoordinate2(this._flatbuilder, (short)dimensions.X, (short)dimensions.Y));
        CreateWorkplaceMessage.AddWorkType(this._flatbuilder, workplaceType);
        var res = CreateWorkplaceMessage.EndCreateWorkplaceMessage(this._flatbuilder);

        this._flatbuilder.Finish(res.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.CreateWorkplaceMessage, this._flatbuilder);
    }

    /// <summary>
    /// Three inline coordinates and no string, so the table can start right after Clear. Each
    /// coordinate is cast to short.
    /// </summary>
    public void SendCustomizeWorkplaceMessage(uint workplaceID, Coordinate2 position, Coordinate2 dimensions, Coordinate2 anchorPos) {
        this._flatbuilder.Clear();
        CustomizeWorkplaceMessage.StartCustomizeWorkplaceMessage(this._flatbuilder);
        CustomizeWorkplaceMessage.AddWorkplaceID(this._flatbuilder, workplaceID);
        CustomizeWorkplaceMessage.AddPosition(this._flatbuilder, engineflats.Coordinate2.CreateCoordinate2(this._flatbuilder, (short)position.X, (short)position.Y));
        CustomizeWorkplaceMessage.AddDimensions(this._flatbuilder, engineflats.Coordinate2.CreateCoordinate2(this._flatbuilder, (short)dimensions.X, (short)dimensions.Y));
        CustomizeWorkplaceMessage.AddAnchorPos(this._flatbuilder, engineflats.Coordinate2.CreateCoordinate2(this._flatbuilder, (short)anchorPos.X, (short)anchorPos.Y));
        var res = CustomizeWorkplaceMessage.EndCustomizeWorkplaceMessage(this._flatbuilder);
        this._flatbuilder.Finish(res.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.CustomizeWorkplaceMessage, this._flatbuilder);
    }

    /// <summary>
    /// Raw 4-byte payload: the workplace ID only.
    /// </summary>
    public void SendRemoveWorkplaceMessage(uint workplaceID) {
        this.SendUintMessage(MessageType.RemoveWorkplaceMessage, workplaceID);
    }

    public void SendChatMessage(string message) {
        this._flatbuilder.Clear();
        var messageData = this._flatbuilder.CreateString(message);
        // The chatflats prefix is required because, inside this class, the bare name
        // SendChatMessage refers to this method.
        var res = chatflats.SendChatMessage.CreateSendChatMessage(this._flatbuilder, messageData);
        this._flatbuilder.Finish(res.Value);
        this._connection.SendFinishedFlatbuffer(MessageType.ChatMessage, this._flatbuilder);
    }

    /// <summary>
    /// One 16-bit product type ID wrapped in a FlatBuffer table.
    /// </summary>
    public void SendNewBlueprintMessage(ushort productTypeID) {
        this._flatbuilder.Clear();
        var res = NewBlueprintMessage.CreateNewBlueprintMessage(this._flatbuilder, productTypeID);
        this._flatbuilder.Finish(res.Value);
        this._connection.SendFinishedFlatbuffer(MessageType.NewBlueprintMessage, this._flatbuilder);
    }

    /// <summary>
    /// Raw 4-byte payload: the blueprint ID only.
    /// </summary>
    public void SendRemoveBlueprintMessage(uint blueprintID) {
        this.SendUintMessage(MessageType.RemoveBlueprintMessage, blueprintID);
    }

    public void SendSetBlueprintSettingsMessage(uint blueprintID, string name, ushort caseModuleID) {
        this._flatbuilder.Clear();

        // The name string is created before the settings table is built, as strings must precede
        // the table that points to them.
        var nameOffset = this._flatbuilder.CreateString(name);
        var res = SetBlueprintSettings.CreateSetBlueprintSettings(this._flatbuilder, blueprintID, nameOffset, caseModuleID);
        this._flatbuilder.Finish(res.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.SetBlueprintSettingsMessage, this._flatbuilder);
    }

    /// <summary>
    /// Grid positions are cast to sbyte, so X and Y must lie within -128..127. For an int in the
    /// unchecked context, 200 becomes -56.
    /// </summary>
    public void SendPlaceModuleInBlueprintGrid(uint blueprintID, ushort moduleID, Coordinate2 pos, byte rotation) {

        this._flatbuilder.Clear();

        // gridMod is created before the outer table is started, and only its offset is added to
        // the outer message afterwards.
        var gridMod = BlueprintGridModule.CreateBlueprintGridModule(this._flatbuilder, moduleID, (sbyte)pos.X, (sbyte)pos.Y, rotation);

        GridModuleAndBlueprint.StartGridModuleAndBlueprint(this._flatbuilder);
        GridModuleAndBlueprint.AddGridModule(this._flatbuilder, gridMod);
        GridModuleAndBlueprint.AddBlueprintID(this._flatbuilder, blueprintID);
        var res = GridModuleAndBlueprint.EndGridModuleAndBlueprint(this._flatbuilder);
        this._flatbuilder.Finish(res.Value);
        this._connection.SendFinishedFlatbuffer(MessageType.PlaceModuleInBlueprintGrid, this._flatbuilder);
    }

    /// <summary>
    /// Builds the same payload shape as placement, with moduleIndex widened from a byte into the
    /// helper's first argument. Only the MessageType differs.
    /// </summary>
    public void SendMoveBlueprintGridModule(uint blueprintID, byte moduleIndex, Coordinate2 pos, byte rotation) {
        this._flatbuilder.Clear();

        var gridMod = BlueprintGridModule.CreateBlueprintGridModule(this._flatbuilder, moduleIndex, (sbyte)pos.X, (sbyte)pos.Y, rotation);

        GridModuleAndBlueprint.StartGridModuleAndBlueprint(this._flatbuilder);
        GridModuleAndBlueprint.AddGridModule(this._flatbuilder, gridMod);
        GridModuleAndBlueprint.AddBlueprintID(this._flatbuilder, blueprintID);
        var res = GridModuleAndBlueprint.EndGridModuleAndBlueprint(this._flatbuilder);
        this._flatbuilder.Finish(res.Value);
        this._connection.SendFinishedFlatbuffer(MessageType.MoveBlueprintGridModule, this._flatbuilder);
    }

    /// <summary>
    /// Sends the blueprint ID plus a byte index, so only positions 0..255 can be addressed.
    /// </summary>
    public void SendReMoveBlueprintGridModule(uint blueprintID, byte moduleIndex) {
        this._flatbuilder.Clear();
        var res = UIntAndByteMessage.CreateUIntAndByteMessage(this._flatbuilder, blueprintID, moduleIndex);
        this._flatbuilder.Finish(res.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.RemoveBlueprintGridModule, this._flatbuilder);
    }

    /// <summary>
    /// Sends the machine ID plus an amount in UIntAndByteMessage. A byte caps a single request at
    /// 255.
    /// </summary>
    public void SendStartAssemblyMessage(uint assemblyMachineID, byte amount) {
        this._flatbuilder.Clear();
        var res = UIntAndByteMessage.CreateUIntAndByteMessage(this._flatbuilder, assemblyMachineID, amount);
        this._flatbuilder.Finish(res.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.StartAssemblyMessage, this._flatbuilder);
    }

    /// <summary>
    /// Raw 4-byte payload: the machine ID only.
    /// </summary>
    public void SendCancelAssemblyMessage(uint assemblyMachineID) {
        this.SendUintMessage(MessageType.CancelAssemblyMessage, assemblyMachineID);
    }

    /// <summary>
    /// Two 32-bit IDs in a dedicated table: the machine, then the blueprint it should use.
    /// </summary>
    public void SendSelectBlueprintAssemblyMessage(uint assemblyMachineID, uint blueprintID) {
        this._flatbuilder.Clear();
        var res = SelectBlueprintAssemblyMessage.CreateSelectBlueprintAssemblyMessage(this._flatbuilder, assemblyMachineID, blueprintID);
        this._flatbuilder.Finish(res.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.SelectBlueprintAssemblyMessage, this._flatbuilder);
    }

    /// <summary>
    /// Sign, deliver and archive each send the contract ID as 4 raw bytes. Only the MessageType
    /// tells them apart.
    /// </summary>
    public void SendSignContractMessage(uint contractID) {
        this.SendUintMessage(MessageType.SignContractMessage, contractID);
    }

    public void SendDeliverContractMessage(uint contractID) {
        this.SendUintMessage(MessageType.DeliverContractMessage, contractID);
    }

    public void SendArchiveContractMessage(uint contractID) {
        this.SendUintMessage(MessageType.ArchiveContractMessage, contractID);
    }

    /// <summary>
    /// Header-only message with no payload.
    /// </summary>
    public void SendClientReadyForGameMessage() {
        this.SendEmptyMessage(MessageType.ClientReadyForGameMessage);
    }

    /// <summary>
    /// Raw 4-byte payload: the trash can entity ID only.
    /// </summary>
    public void SendRemoveTrashMessage(uint trashCanEntity) {
        this.SendUintMessage(MessageType.RemoveTrashMessage, trashCanEntity);
    }

    public void SendUpgradeCompanyMessage() {
        this.SendEmptyMessage(MessageType.UpgradeCompanyMessage);
    }

    /// <summary>
    /// Sends the scenario ID plus the pressed button's index, so buttons beyond index 255 cannot be
    /// reported.
    /// </summary>
    public void SendScenarioButtonPressedMessage(uint scenarioID, byte buttonIndex) {
        this._flatbuilder.Clear();
        var res = UIntAndByteMessage.CreateUIntAndByteMessage(this._flatbuilder, scenarioID, buttonIndex);
        this._flatbuilder.Finish(res.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.ScenarioButtonPressed, this._flatbuilder);
    }

    public void SendSetPlayerCompanyMessage(string name, byte logo, byte logoColor, byte logoBG, byte logoBGColor, byte textColor, byte textAlign) {
        this._flatbuilder.Clear();
        // Only the name is variable-length, so it alone must be created before the Create helper
        // builds the table around it.
        var nameString = this._flatbuilder.CreateString(name);
        var res = SetPlayerCompanyMessage.CreateSetPlayerCompanyMessage(this._flatbuilder, nameString, logo, logoBG, logoColor, logoBGColor, textColor, textAlign);
        this._flatbuilder.Finish(res.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.SetPlayerCompanyMessage, this._flatbuilder);
    }

    /// <summary>
    /// Station ID, 16-bit data type ID and byte amount, all scalars, so no child objects are built
    /// first.
    /// </summary>
    public void SendStartResearchMessage(uint stationID, ushort datatypeID, byte amount) {
        this._flatbuilder.Clear();
        var res = StartResearchMessage.CreateStartResearchMessage(this._flatbuilder, stationID, datatypeID, amount);
        this._flatbuilder.Finish(res.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.StartResearchMessage, this._flatbuilder);
    }

    public void SendStopResearchMessage(uint stationID) {
        this.SendUintMessage(MessageType.StopResearchMessage, stationID);
    }

    /// <summary>
    /// Same layout shape as research, with a module ID in place of the data type.
    /// </summary>
    public void SendStartSamplingMessage(uint stationID, ushort moduleID, byte amount) {
        this._flatbuilder.Clear();
        var res = StartSamplingMessage.CreateStartSamplingMessage(this._flatbuilder, stationID, moduleID, amount);
        this._flatbuilder.Finish(res.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.StartSamplingMessage, this._flatbuilder);
    }

    public void SendStopSamplingMessage(uint stationID) {
        this.SendUintMessage(MessageType.StopSamplingMessage, stationID);
    }

    public void SendDuplicateBlueprintMessage(uint blueprintID) {
        this.SendUintMessage(MessageType.DuplicateBlueprintMessage, blueprintID);
    }

    /// <summary>
    /// The NotificationFunction enum value is written as a scalar field next to the notification
    /// ID.
    /// </summary>
    public void SendNotificationFunctionTriggeredMessage(uint notificationID, NotificationFunction function) {
        this._flatbuilder.Clear();
        var res = NotificationFunctionTriggeredMessage.CreateNotificationFunctionTriggeredMessage(this._flatbuilder, notificationID, function);
        this._flatbuilder.Finish(res.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.NotificationFunctionTriggeredMessage, this._flatbuilder);
    }

    /// <summary>
    /// newBehaviour is a raw byte, so any value 0..255 is sent without checking it against known
    /// behaviours.
    /// </summary>
    public void SendSwitchAIBehaviour(uint aiEntityID, byte newBehaviour) {
        this._flatbuilder.Clear();
        var res = UIntAndByteMessage.CreateUIntAndByteMessage(this._flatbuilder, aiEntityID, newBehaviour);
        this._flatbuilder.Finish(res.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.SwitchAIBehaviour, this._flatbuilder);
    }

    /// <summary>
    /// In this AI group, the set and add messages carry a second 32-bit entity ID in
    /// UIntPairMessage. The matching remove messages carry a byte index into the entity's list
    /// instead.
    /// </summary>
    public void SendSetAIWorkplace(uint aiEntityID, uint workplaceEntityID) {
        this._flatbuilder.Clear();
        var res = UIntPairMessage.CreateUIntPairMessage(this._flatbuilder, aiEntityID, workplaceEntityID);
        this._flatbuilder.Finish(res.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.SetAIWorkplaceMessage, this._flatbuilder);
    }

    public void SendAddAIEquipment(uint aiEntityID, uint equipmentEntityID) {
        this._flatbuilder.Clear();
        var res = UIntPairMessage.CreateUIntPairMessage(this._flatbuilder, aiEntityID, equipmentEntityID);
        this._flatbuilder.Finish(res.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.AddAIEquipment, this._flatbuilder);
    }

    /// <summary>
    /// equipmentIndex is a position, not an entity ID, so only the first 256 entries can be
    /// removed.
    /// </summary>
    public void SendRemoveAIEquipment(uint aiEntityID, byte equipmentIndex) {
        this._flatbuilder.Clear();
        var res = UIntAndByteMessage.CreateUIntAndByteMessage(this._flatbuilder, aiEntityID, equipmentIndex);
        this._flatbuilder.Finish(res.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.RemoveAIEquipment, this._flatbuilder);
    }

    /// <summary>
    /// Start and end interaction both send the AI entity ID as raw 4 bytes.
    /// </summary>
    public void SendStartEmployeeInteraction(uint aiEntityID) {
        this.SendUintMessage(MessageType.StartEmployeeInteraction, aiEntityID);
    }

    public void SendEndEmployeeInteraction(uint aiEntityID) {
        this.SendUintMessage(MessageType.EndEmployeeInteraction, aiEntityID);
    }

    /// <summary>
    /// A dedicated table, because this message combines two IDs, an item type enum and a slot
    /// index.
    /// </summary>
    public void SendAddAILogisticsItemSlot(uint aiEntityID, uint itemId, AILogisticsItemType type, byte slotIndex) {
        this._flatbuilder.Clear();
        var res = AddAILogisticsItemSlotMessage.CreateAddAILogisticsItemSlotMessage(this._flatbuilder, aiEntityID, itemId, type, slotIndex);
        this._flatbuilder.Finish(res.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.AddAILogisticsItemSlot, this._flatbuilder);
    }

    public void SendRemoveAILogisticsItemSlot(uint aiEntityID, byte slotIndex) {
        this._flatbuilder.Clear();
        var res = UIntAndByteMessage.CreateUIntAndByteMessage(this._flatbuilder, aiEntityID, slotIndex);
        this._flatbuilder.Finish(res.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.RemoveAILogisticsItemSlot, this._flatbuilder);
    }

    public void SendAddAILogisticsWaypoint(uint aiEntityID, uint targetEntityID) {
        this._flatbuilder.Clear();
        var res = UIntPairMessage.CreateUIntPairMessage(this._flatbuilder, aiEntityID, targetEntityID);
        this._flatbuilder.Finish(res.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.AddAILogisticsWaypoint, this._flatbuilder);
    }

    public void SendRemoveAILogisticsWaypoint(uint aiEntityID, byte waypointIndex) {
        this._flatbuilder.Clear();
        var res = UIntAndByteMessage.CreateUIntAndByteMessage(this._flatbuilder, aiEntityID, waypointIndex);
        this._flatbuilder.Finish(res.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.RemoveAILogisticsWaypoint, this._flatbuilder);
    }

    /// <summary>
    /// slotIndex and waypointIndex refer to positions set up by the add-slot and add-waypoint
    /// messages. amount is 16-bit, so at most 65535.
    /// </summary>
    public void SendSetAILogisitcsAction(uint aiEntityID, byte slotIndex, byte waypointIndex, AILogisticsWaypointItemActionType actionType, ushort amount) {
        this._flatbuilder.Clear();
        var res = SetAILogisticsActionMessage.CreateSetAILogisticsActionMessage(this._flatbuilder, aiEntityID, slotIndex, waypointIndex, actionType, amount);
        this._flatbuilder.Finish(res.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.SetAILogisticsAction, this._flatbuilder);
    }

    /// <summary>
    /// The node position is written inline while the table is open, cast to short like the other
    /// coordinates.
    /// </summary>
    public void SendSetInterfaceNode(uint entityID, byte nodeIndex, Coordinate2 position) {
        this._flatbuilder.Clear();
        SetInterfaceNodeMessage.StartSetInterfaceNodeMessage(this._flatbuilder);
        SetInterfaceNodeMessage.AddEntityID(this._flatbuilder, entityID);
        SetInterfaceNodeMessage.AddNodeIndex(this._flatbuilder, nodeIndex);
        SetInterfaceNodeMessage.AddPosition(this._flatbuilder, engineflats.Coordinate2.CreateCoordinate2(this._flatbuilder, (short)position.X, (short)position.Y));
        var res = SetInterfaceNodeMessage.EndSetInterfaceNodeMessage(this._flatbuilder);
        this._flatbuilder.Finish(res.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.SetInterfaceNode, this._flatbuilder);
    }

    /// <summary>
    /// Pairs the AI entity with a receive area ID; the remove form below uses a byte index.
    /// </summary>
    public void SendAddAIPurchaseReceiveArea(uint aiEntityID, uint receiveAreaID) {
        this._flatbuilder.Clear();
        var res = UIntPairMessage.CreateUIntPairMessage(this._flatbuilder, aiEntityID, receiveAreaID);
        this._flatbuilder.Finish(res.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.AddAIPurchaseReceiveArea, this._flatbuilder);
    }

    public void SendRemoveAIPurchaseReceiveArea(uint aiEntityID, byte receiveAreaIndex) {
        this._flatbuilder.Clear();
        var res = UIntAndByteMessage.CreateUIntAndByteMessage(this._flatbuilder, aiEntityID, receiveAreaIndex);
        this._flatbuilder.Finish(res.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.RemoveAIPurchaseReceiveArea, this._flatbuilder);
    }

    /// <summary>
    /// Pairs the AI entity with a storage ID; the remove form below uses a byte index.
    /// </summary>
    public void SendAddAIPurchaseTargetStorage(uint aiEntityID, uint targetStorageID) {
        this._flatbuilder.Clear();
        var res = UIntPairMessage.CreateUIntPairMessage(this._flatbuilder, aiEntityID, targetStorageID);
        this._flatbuilder.Finish(res.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.AddAIPurchaseTargetStorage, this._flatbuilder);
    }

    public void SendRemoveAIPurchaseTargetStorage(uint aiEntityID, byte targetStorageIndex) {
        this._flatbuilder.Clear();
        var res = UIntAndByteMessage.CreateUIntAndByteMessage(this._flatbuilder, aiEntityID, targetStorageIndex);
        this._flatbuilder.Finish(res.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.RemoveAIPurchaseTargetStorage, this._flatbuilder);
    }

    /// <summary>
    /// The setting at settingIndex receives a material, quantity and threshold, each limited to
    /// 0..65535.
    /// </summary>
    public void SendSetAIPurchaseSetting(uint aiEntityID, byte settingIndex, ushort materialID, ushort quantity, ushort threshold) {
        this._flatbuilder.Clear();
        var res = SetAIPurchaseSettingMessage.CreateSetAIPurchaseSettingMessage(this._flatbuilder, aiEntityID, settingIndex, materialID, quantity, threshold);
        this._flatbuilder.Finish(res.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.SetAIPurchaseSetting, this._flatbuilder);
    }

    public void SendRemoveAIPurchaseSetting(uint aiEntityID, byte settingIndex) {
        this._flatbuilder.Clear();
        var res = UIntAndByteMessage.CreateUIntAndByteMessage(this._flatbuilder, aiEntityID, settingIndex);
        this._flatbuilder.Finish(res.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.RemoveAIPurchaseSetting, this._flatbuilder);
    }

    /// <summary>
    /// Raw 2-byte payload, in the machine's byte order like SendUshortMessage.
    /// </summary>
    public void SendSwitchCurrentResearchProject(ushort newResearchProject) {
        this.SendUshortMessage(MessageType.SwitchCurrentResearchProjectMessage, newResearchProject);
    }

    /// <summary>
    /// Two 16-bit values: module ID, then price, so a price above 65535 cannot be sent.
    /// </summary>
    public void SendSetModulePrice(ushort moduleID, ushort newPrice) {
        this._flatbuilder.Clear();
        var res = UShortPairMessage.CreateUShortPairMessage(this._flatbuilder, moduleID, newPrice);
        this._flatbuilder.Finish(res.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.SetModulePriceMessage, this._flatbuilder);
    }

    /// <summary>
    /// The discount is a signed int, so negative values are sent as they are.
    /// </summary>
    public void SendSetProductDiscount(uint blueprintID, int newDiscount) {
        this._flatbuilder.Clear();
        var res = UIntAndIntMessage.CreateUIntAndIntMessage(this._flatbuilder, blueprintID, newDiscount);
        this._flatbuilder.Finish(res.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.SetProductDiscountMessage, this._flatbuilder);
    }

    /// <summary>
    /// Direction is a byte and distance a ushort, written in one table together with the conveyor
    /// ID.
    /// </summary>
    public void SendAddConveyorBeltSegments(uint conveyorID, byte direction, ushort distance) {
        this._flatbuilder.Clear();
        var res = ConveyorSegments.CreateConveyorSegments(this._flatbuilder, conveyorID, direction, distance);
        this._flatbuilder.Finish(res.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.AddConveyorBeltSegmentsMessage, this._flatbuilder);
    }

    /// <summary>
    /// The input and output variants build identical AITransportAllInventorySlot payloads. Only the
    /// MessageType selects the side.
    /// </summary>
    public void SendSetAITransportAllInputEntityMessage(uint employeeID, byte index, uint inventoryID) {
        this._flatbuilder.Clear();
        var res = AITransportAllInventorySlot.CreateAITransportAllInventorySlot(this._flatbuilder, employeeID, index, inventoryID);
        this._flatbuilder.Finish(res.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.SetAITransportAllInputEntityMessage, this._flatbuilder);
    }

    public void SendSetAITransportAllOutputEntityMessage(uint employeeID, byte index, uint inventoryID) {
        this._flatbuilder.Clear();
        var res = AITransportAllInventorySlot.CreateAITransportAllInventorySlot(this._flatbuilder, employeeID, index, inventoryID);
        this._flatbuilder.Finish(res.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.SetAITransportAllOutputEntityMessage, this._flatbuilder);
    }

    /// <summary>
    /// Adding and removing send the same pair layout (group, inventory) and differ only in
    /// MessageType.
    /// </summary>
    public void SendAddToInventoryGroup(uint inventoryGroup, uint newInventory) {
        this._flatbuilder.Clear();
        var res = UIntPairMessage.CreateUIntPairMessage(this._flatbuilder, inventoryGroup, newInventory);
        this._flatbuilder.Finish(res.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.AddToInventoryGroup, this._flatbuilder);
    }

    public void SendRemoveFromInventoryGroup(uint inventoryGroup, uint inventory) {
        this._flatbuilder.Clear();
        var res = UIntPairMessage.CreateUIntPairMessage(this._flatbuilder, inventoryGroup, inventory);
        this._flatbuilder.Finish(res.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.RemoveFromInventoryGroup, this._flatbuilder);
    }

    /// <summary>
    /// The byte interaction type is sent with the target ID in UIntAndByteMessage.
    /// </summary>
    public void SendWalkToInteractableMessage(uint targetInteractableID, byte interactionType) {
        this._flatbuilder.Clear();
        var res = UIntAndByteMessage.CreateUIntAndByteMessage(this._flatbuilder, targetInteractableID, interactionType);
        this._flatbuilder.Finish(res.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.WalkToInteractableMessage, this._flatbuilder);
    }

    /// <summary>
    /// Allow and disallow build the same UIntAndUShortMessage payload and differ only in
    /// MessageType.
    /// </summary>
    public void SendAllowModuleForSamplingMessage(uint targetStation, ushort moduleID) {
        this._flatbuilder.Clear();
        var res = UIntAndUShortMessage.CreateUIntAndUShortMessage(this._flatbuilder, targetStation, moduleID);
        this._flatbuilder.Finish(res.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.AllowModuleForSamplingMessage, this._flatbuilder);
    }

    public void SendDisallowModuleForSamplingMessage(uint targetStation, ushort moduleID) {
        this._flatbuilder.Clear();
        var res = UIntAndUShortMessage.CreateUIntAndUShortMessage(this._flatbuilder, targetStation, moduleID);
        this._flatbuilder.Finish(res.Value);
        this._connection.SendFinishedFlatbuffer(MessageType.DisallowModuleForSamplingMessage, this._flatbuilder);
    }

    public void SendUnlockBuildingMessage(uint buildingID) {
        this._flatbuilder.Clear();
        this.SendUintMessage(MessageType.UnlockBuildingMessage, buildingID);
    }

    /// <summary>
    /// Shares SetTimescaleMessage with SendFastForwardMessage. Pausing sends timescale 0 and
    /// unpausing sends 1, so unpausing also ends any fast-forward.
    /// </summary>
    public void SendPauseMessage(bool paused) {
        this._connection.SendBytePackage(MessageType.SetTimescaleMessage, new byte[] { (byte)(paused ? 0 : 1) }, 0, 1);
    }

    /// <summary>
    /// Sends the given byte unchanged: 3 sends {0x03}, and 0 sends the same bytes as
    /// SendPauseMessage(true).
    /// </summary>
    public void SendFastForwardMessage(byte timescale) {
        this._connection.SendBytePackage(MessageType.SetTimescaleMessage, new byte[]{timescale}, 0, 1);
    }

    public void SendSetPlayerPetStateMessage(string asset, PetBehaviourState behaviour, bool visible) {
        this._flatbuilder.Clear();

        // A null or empty asset leaves the offset at its default of 0, so no string is written.
        // FlatBuffers reads offset 0 as an absent field.
        StringOffset stringName = new StringOffset();
        if (!String.IsNullOrEmpty(asset))
        {
            // CreateString runs before PetState is built, since strings cannot be created while a
            // table is open.
            stringName = this._flatbuilder.CreateString(asset);
        }

        var res = PetState.CreatePetState(this._flatbuilder, stringName, visible, behaviour);
        this._flatbuilder.Finish(res.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.SetPlayerPetStateMessage, this._flatbuilder);
    }

    public void SendChangeBlueprintLookMessage(uint blueprintID, int formFactor, int color) {
        this._flatbuilder.Clear();
        ChangeBlueprintLookMessage.StartChangeBlueprintLookMessage(this._flatbuilder);
        ChangeBlueprintLookMessage.AddBlueprintID(this._flatbuilder, blueprintID);
        // BlueprintLook is created after the table has started, so it is written inline as part of
        // the open table, the way FlatBuffers stores structs.
        var blueprintLook = BlueprintLook.CreateBlueprintLook(this._flatbuilder, formFactor, color);
        ChangeBlueprintLookMessage.AddLook(this._flatbuilder, blueprintLook);
        var res = ChangeBlueprintLookMessage.EndChangeBlueprintLookMessage(this._flatbuilder);
        this._flatbuilder.Finish(res.Value);
        this._connection.SendFinishedFlatbuffer(MessageType.ChangeBlueprintLook, this._flatbuilder);
    }

    /// <summary>
    /// Sends the entity ID and a color byte in the shared UIntAndByteMessage layout.
    /// </summary>
    public void SendSetColorMessage(uint entityID, byte color) {
        this._flatbuilder.Clear();
        var res = UIntAndByteMessage.CreateUIntAndByteMessage(this._flatbuilder, entityID, color);
        this._flatbuilder.Finish(res.Value);

        this._connection.SendFinishedFlatbuffer(MessageType.SetColorMessage, this._flatbuilder);
    }

    #endregion send
}
