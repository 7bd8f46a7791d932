/*
 * Builds request payloads and sends them over a Connection, pairing each request with a callback.
 * Each flatbuffer sender resets the single shared FlatBufferBuilder, encodes its fields, finishes
 * the buffer and hands it to SendFlatbuffer. Integer requests skip the builder and go out through
 * SendUIntRequest or SendRequestPackage as raw bytes. Before anything is sent, the callback is
 * registered with the ResponseReceiver. The ID it returns travels with the request, and the
 * response is later matched against it. Because every builder call shares _flatbuilder, a request
 * must be fully built and sent before the next one starts.
 */
using System.Runtime.CompilerServices;
using FlatBuffers;
using UnityEngine;

public class RequestSender {
	/// <summary>
	/// Reused by every request; what it holds is meaningful only between a Clear and the matching
	/// send.
	/// </summary>
	private readonly FlatBufferBuilder _flatbuilder;

	private readonly Connection _connection;
	/// <summary>
	/// Created in the constructor and bound to the same connection, so each sender owns its own
	/// response routing and ID sequence.
	/// </summary>
	private readonly ResponseReceiver _responses;

	public RequestSender(Connection conn) {
		_connection = conn;
		_flatbuilder = new FlatBufferBuilder(256);
		_responses = new ResponseReceiver(_connection);
	}

	/// <summary>
	/// Registers the receiver first, so the ID already exists before any reply can arrive. It then
	/// sends whatever _flatbuilder currently holds, so callers must have finished the buffer.
	/// </summary>
	private ushort SendFlatbuffer(ResponseReceiver.Receiver receiver, GalroLio.Backend.RequestType requestType) {
		ushort id = _responses.RegisterListener(receiver);
		_connection.SendRequestFlatbuffer(requestType, id, _flatbuilder);
		return id;
	}

	/// <summary>
	/// Sends the integer as 4 raw bytes from BitConverter, in the platform's byte order; on a
	/// little-endian machine 258 becomes 02 01 00 00. No flatbuffer is built, and _flatbuilder is
	/// left untouched.
	/// </summary>
	private ushort SendUIntRequest(ResponseReceiver.Receiver receiver, GalroLio.Backend.RequestType requestType, uint requestData) {
		ushort id = _responses.RegisterListener(receiver);
		_connection.SendRequestPackage(requestType, id, System.BitConverter.GetBytes(requestData), 0,4);
		return id;
	}

	/// <summary>
	/// Clearing first makes the request go out with an empty builder instead of a leftover payload
	/// from the previous call.
	/// </summary>
	private ushort SendEmpty(ResponseReceiver.Receiver receiver, GalroLio.Backend.RequestType requestType) {
		_flatbuilder.Clear();
		return SendFlatbuffer(receiver, requestType);
	}
	
	/// <summary>
	/// Coordinates are cast to short, so values outside its range wrap: an X of 70000 is sent as
	/// 4464.
	/// </summary>
	public ushort SendCanBuild(ResponseReceiver.Receiver receiver, Coordinate2 position, byte rotation, ushort buildableID) {
		_flatbuilder.Clear();
		engineflats.CanBuildRequest.StartCanBuildRequest(_flatbuilder);
		engineflats.CanBuildRequest.AddPosition(_flatbuilder, engineflats.Coordinate2.CreateCoordinate2(_flatbuilder, (short) position.X,(short) position.Y));
		engineflats.CanBuildRequest.AddRotation(_flatbuilder, rotation);
		engineflats.CanBuildRequest.AddBuildableID(_flatbuilder, buildableID);
		_flatbuilder.Finish(engineflats.CanBuildRequest.EndCanBuildRequest(_flatbuilder).Value);
		return SendFlatbuffer(receiver, GalroLio.Backend.RequestType.CanBuildRequest);
	}

	/// <summary>
	/// Encodes the proposed position and rotation of an existing entity as an EntityTransformFlat,
	/// using the same short casts as SendCanBuild.
	/// </summary>
	public ushort SendCanMove(ResponseReceiver.Receiver receiver, Coordinate2 position, byte rotation, uint entityID) {
		_flatbuilder.Clear();
		engineflats.EntityTransformFlat.StartEntityTransformFlat(_flatbuilder);
		engineflats.EntityTransformFlat.AddPosition(_flatbuilder, engineflats.Coordinate2.CreateCoordinate2(_flatbuilder, (short) position.X,(short) position.Y));
		engineflats.EntityTransformFlat.AddRotation(_flatbuilder, rotation);
		engineflats.EntityTransformFlat.AddEntityID(_flatbuilder, entityID);

		Offset<engineflats.EntityTransformFlat> offset = engineflats.EntityTransformFlat.EndEntityTransformFlat(_flatbuilder);
		_flatbuilder.Finish(offset.Value);
		return SendFlatbuffer(receiver, GalroLio.Backend.RequestType.CanEntityBeMovedRequest);
	}

	/// <summary>
	/// Builds the same Position payload as SendStartConveyorBeltRequest; only the request type
	/// differs.
	/// </summary>
	public ushort SendCanStartConveyorRequest(ResponseReceiver.Receiver receiver, short x, short y) {
		_flatbuilder.Clear();
		
		Offset<engineflats.Coordinate2> coordOffset = engineflats.Coordinate2.CreateCoordinate2(_flatbuilder, x, y);
		engineflats.Position.StartPosition(_flatbuilder);
		engineflats.Position.AddCoordinate(_flatbuilder, coordOffset);
		_flatbuilder.Finish(engineflats.Position.EndPosition(_flatbuilder).Value);
		return SendFlatbuffer(receiver, GalroLio.Backend.RequestType.CanStartConveyorBeltRequest);
	}

	public ushort SendStartConveyorBeltRequest(ResponseReceiver.Receiver receiver, short x, short y) {
		_flatbuilder.Clear();
		
		Offset<engineflats.Coordinate2> coordOffset = engineflats.Coordinate2.CreateCoordinate2(_flatbuilder, x, y);
		engineflats.Position.StartPosition(_flatbuilder);
		engineflats.Position.AddCoordinate(_flatbuilder, coordOffset);
		_flatbuilder.Finish(engineflats.Position.EndPosition(_flatbuilder).Value);
		return SendFlatbuffer(receiver, GalroLio.Backend.RequestType.StartConveyorBeltRequest);
	}

	/// <summary>
	/// Carries the conveyor ID, a direction byte and a segment distance in one ConveyorSegments
	/// table.
	/// </summary>
	public ushort SendMaxAddConveyorSegmentsRequest(ResponseReceiver.Receiver receiver, uint conveyorID, byte direction, ushort distance) {
		_flatbuilder.Clear();

		engineflats.ConveyorSegments.StartConveyorSegments(_flatbuilder);
		engineflats.ConveyorSegments.AddConveyorID(_flatbuilder, conveyorID);
		engineflats.ConveyorSegments.AddDistance(_flatbuilder, distance);
		engineflats.ConveyorSegments.AddDirection(_flatbuilder, direction);
		_flatbuilder.Finish(engineflats.ConveyorSegments.EndConveyorSegments(_flatbuilder).Value);
		return SendFlatbuffer(receiver, GalroLio.Backend.RequestType.MaxAddConveyorSegmentsRequest);
	}

	/// <summary>
	/// Sends the conveyor ID as a plain 4-byte integer rather than as a flatbuffer.
	/// </summary>
	public ushort SendRemoveLastConveyorSegmentRequest(ResponseReceiver.Receiver receiver, uint conveyorID) {
		return SendUIntRequest(receiver, GalroLio.Backend.RequestType.RemoveLastConveyorSegment, conveyorID);
	}

	/// <summary>
	/// The string must be created before StartSaveGameRequest, because FlatBuffers cannot build a
	/// string while a table is open.
	/// </summary>
	public ushort SendSaveGameRequest(ResponseReceiver.Receiver receiver, string savefile) {
		_flatbuilder.Clear();

		StringOffset savefileOffset = _flatbuilder.CreateString(savefile);

		engineflats.SaveGameRequest.StartSaveGameRequest(_flatbuilder);
		engineflats.SaveGameRequest.AddSaveFile(_flatbuilder, savefileOffset);
		_flatbuilder.Finish(engineflats.SaveGameRequest.EndSaveGameRequest(_flatbuilder).Value);
		


		return SendFlatbuffer(receiver, GalroLio.Backend.RequestType.SaveGameRequest);
	}

	/// <summary>
	/// Both inventories are addressed by entity ID, with a slot on each side and the amount to
	/// move.
	/// </summary>
	public ushort SendInventoryTransferRequest(ResponseReceiver.Receiver receiver, uint fromInventory, uint toInventory, ushort fromSlot, ushort toSlot, ushort amount) {
		_flatbuilder.Clear();

		engineflats.InventoryTransferRequest.StartInventoryTransferRequest(_flatbuilder);
		engineflats.InventoryTransferRequest.AddFromEntityID(_flatbuilder, fromInventory);
		engineflats.InventoryTransferRequest.AddToEntityID(_flatbuilder, toInventory);
		engineflats.InventoryTransferRequest.AddFromSlot(_flatbuilder, fromSlot);
		engineflats.InventoryTransferRequest.AddToSlot(_flatbuilder, toSlot);
		engineflats.InventoryTransferRequest.AddAmount(_flatbuilder, amount);
		_flatbuilder.Finish(engineflats.InventoryTransferRequest.EndInventoryTransferRequest(_flatbuilder).Value);

		return SendFlatbuffer(receiver, GalroLio.Backend.RequestType.InventoryTransferRequest);
	}

	/// <summary>
	/// The target ID vector is created before the table is started, for the same reason as strings;
	/// an empty array yields an empty vector.
	/// </summary>
	public ushort SendInventoryAutoTransferRequest(ResponseReceiver.Receiver receiver, uint fromInventory, uint[] toInventories, ushort fromSlot, ushort amount) {
		_flatbuilder.Clear();
		
		VectorOffset toOffsets = engineflats.InventoryAutoTransferRequest.CreateToEntitiesVector(_flatbuilder, toInventories);
		engineflats.InventoryAutoTransferRequest.StartInventoryAutoTransferRequest(_flatbuilder);
		engineflats.InventoryAutoTransferRequest.AddFromEntityID(_flatbuilder, fromInventory);
		engineflats.InventoryAutoTransferRequest.AddToEntities(_flatbuilder, toOffsets);
		engineflats.InventoryAutoTransferRequest.AddFromSlot(_flatbuilder, fromSlot);
		engineflats.InventoryAutoTransferRequest.AddAmount(_flatbuilder, amount);
		
		_flatbuilder.Finish(engineflats.InventoryAutoTransferRequest.EndInventoryAutoTransferRequest(_flatbuilder).Value);

		return SendFlatbuffer(receiver, GalroLio.Backend.RequestType.InventoryAutoTransferRequest);
	}

	public ushort SendGetItemsForSaleRequest(ResponseReceiver.Receiver receiver) {
		return SendEmpty(receiver, GalroLio.Backend.RequestType.GetItemsForSaleRequest);
	}

	/// <summary>
	/// Position and dimensions are both cast to short, with the same wraparound as in SendCanBuild.
	/// </summary>
	public ushort SendCanPlaceWorkplaceRequest(ResponseReceiver.Receiver receiver, Coordinate2 position, Coordinate2 dimensions) {
		_flatbuilder.Clear();
		engineflats.CreateWorkplaceMessage.StartCreateWorkplaceMessage(_flatbuilder);
		engineflats.CreateWorkplaceMessage.AddPosition(_flatbuilder, engineflats.Coordinate2.CreateCoordinate2(_flatbuilder, (short) position.X, (short) position.Y));
		engineflats.CreateWorkplaceMessage.AddDimensions(_flatbuilder, engineflats.Coordinate2.CreateCoordinate2(_flatbuilder, (short) dimensions.X, (short) dimensions.Y));

		Offset<engineflats.CreateWorkplaceMessage> offset = engineflats.CreateWorkplaceMessage.EndCreateWorkplaceMessage(_flatbuilder);
		_flatbuilder.Finish(offset.Value);
		return SendFlatbuffer(receiver, GalroLio.Backend.RequestType.CanPlaceWorkplaceRequest);
	}

	public ushort SendGetSavegamesRequest(ResponseReceiver.Receiver receiver) {
		return SendEmpty(receiver, GalroLio.Backend.RequestType.GetSavegamesRequest);
	}

	/// <summary>
	/// Uses the same HandSlotTransferMessage layout as the take and put requests; a swap always
	/// sends an amount of 0.
	/// </summary>
	public ushort SendSwapWithHandSlotRequest(ResponseReceiver.Receiver receiver, uint inventoryEntity, ushort slot) {
		_flatbuilder.Clear();
		
		Offset<engineflats.HandSlotTransferMessage> offset = engineflats.HandSlotTransferMessage.CreateHandSlotTransferMessage(_flatbuilder, inventoryEntity, slot, 0); 
		_flatbuilder.Finish(offset.Value);
		return SendFlatbuffer(receiver, GalroLio.Backend.RequestType.SwapWithHandSlotRequest);
	}

	public ushort SendTakeFromHandSlotRequest(ResponseReceiver.Receiver receiver, uint inventoryEntity, ushort slot, ushort amount) {
		_flatbuilder.Clear();
		
		Offset<engineflats.HandSlotTransferMessage> offset = engineflats.HandSlotTransferMessage.CreateHandSlotTransferMessage(_flatbuilder, inventoryEntity, slot, amount); 
		_flatbuilder.Finish(offset.Value);
		return SendFlatbuffer(receiver, GalroLio.Backend.RequestType.TakeFromHandSlotRequest);
	}

	public ushort SendPutIntoHandSlotRequest(ResponseReceiver.Receiver receiver, uint inventoryEntity, ushort slot, ushort amount) {
		_flatbuilder.Clear();
		
		Offset<engineflats.HandSlotTransferMessage> offset = engineflats.HandSlotTransferMessage.CreateHandSlotTransferMessage(_flatbuilder, inventoryEntity, slot, amount); 
		_flatbuilder.Finish(offset.Value);
		return SendFlatbuffer(receiver, GalroLio.Backend.RequestType.PutIntoHandSlotRequest);
	}

	/// <summary>
	/// Uses the overload of SendRequestPackage without offset and count, passing the whole 4-byte
	/// array from BitConverter.
	/// </summary>
	public ushort SendCreateNewLogisticsLinkRequest(ResponseReceiver.Receiver receiver, uint workplaceID) {
		ushort id = _responses.RegisterListener(receiver);
		_connection.SendRequestPackage(GalroLio.Backend.RequestType.CreateNewLogisticsLinkRequest, id, System.BitConverter.GetBytes(workplaceID));
		return id;
	}

	public ushort SendAdvanceBlueprintRequest(ResponseReceiver.Receiver receiver, uint blueprintID) {
		ushort id = _responses.RegisterListener(receiver);
		_connection.SendRequestPackage(GalroLio.Backend.RequestType.AdvanceBlueprintPhaseRequest, id, System.BitConverter.GetBytes(blueprintID));
		return id;
	}
	
	/// <summary>
	/// Wraps the ID in a UIntMessage flatbuffer instead of sending raw bytes as SendUIntRequest
	/// does, so the server receives a table rather than four plain bytes.
	/// </summary>
	public ushort SendSwitchPalletModeRequest(ResponseReceiver.Receiver receiver, uint boxID) {
		_flatbuilder.Clear();

		Offset<engineflats.UIntMessage> offset = engineflats.UIntMessage.CreateUIntMessage(_flatbuilder, boxID);
		_flatbuilder.Finish(offset.Value);

		return SendFlatbuffer(receiver, GalroLio.Backend.RequestType.SwitchPalletModeRequest);
	}

	public ushort SendInventoryGroupItemsRequest(ResponseReceiver.Receiver receiver, uint groupId) {
		_flatbuilder.Clear();

		Offset<engineflats.UIntMessage> offset = engineflats.UIntMessage.CreateUIntMessage(_flatbuilder, groupId);
		_flatbuilder.Finish(offset.Value);

		return SendFlatbuffer(receiver, GalroLio.Backend.RequestType.InventoryGroupItemsRequest);
	}

	/// <summary>
	/// All five values go into one SetLogisticsRuleMessage, built in a single Create call.
	/// </summary>
	public ushort SendSendSetLogisticsRuleRequest(ResponseReceiver.Receiver receiver, uint inventoryID, byte ruleIndex, engineflats.LogisticsRuleType type, uint itemID,
		engineflats.LogisticsItemType itemType) {
		_flatbuilder.Clear();

		Offset<engineflats.SetLogisticsRuleMessage> offset = engineflats.SetLogisticsRuleMessage.CreateSetLogisticsRuleMessage(_flatbuilder, inventoryID, ruleIndex, type, itemID, itemType);
		_flatbuilder.Finish(offset.Value);

		return SendFlatbuffer(receiver, GalroLio.Backend.RequestType.SetLogisticsRule);
	}

	/// <summary>
	/// Takes the applicant ID before the receiver, unlike the other senders; the ID goes out as 4
	/// raw bytes.
	/// </summary>
	public ushort SendHireEmployeeRequest(uint applicantID, ResponseReceiver.Receiver receiver) {
		return SendUIntRequest(receiver, GalroLio.Backend.RequestType.HireEmployeeRequest, applicantID);
	}
	/// <summary>
	/// Public but sends nothing: it leaves a finished request in _flatbuilder for the next
	/// SendFlatbuffer call to transmit. Any other builder call made in between clears it.
	/// </summary>
	public void PrepareBatchedLogisticsConnectionRequestFlatbuffer(uint fromEntityID, int fromSlot, uint toEntityID, int toSlot, uint mode) {
		_flatbuilder.Clear();

		engineflats.BatchedLogisticsConnectionRequest.StartBatchedLogisticsConnectionRequest(_flatbuilder);
		Offset<engineflats.LogisticsConnection> connection = engineflats.LogisticsConnection.CreateLogisticsConnection(_flatbuilder, fromEntityID, fromSlot, toEntityID, toSlot);
		engineflats.CreateBatchedLogisticsConnectionRequest.AddConnection(_flatbuilder, connection);
		engineflats.CreateBatchedLogisticsConnectionRequest.AddMode(_flatbuilder, mode);
		var request = engineflats.CreateBatchedLogisticsConnectionRequest.EndCreateBatchedLogisticsConnectionRequest(_flatbuilder);
		_flatbuilder.Finish(request.Value);
	}

	/// <summary>
	/// Sends the same payload as SendCreateBatchedLogisticsConnectionRequest under a different
	/// request type.
	/// </summary>
	public ushort SendBatchedLogisticsConnectionResultRequest(ResponseReceiver.Receiver receiver, uint fromEntityID, int fromSlot, uint toEntityID, int toSlot, uint mode) {
		PrepareBatchedLogisticsConnectionRequestFlatbuffer(fromEntityID, fromSlot, toEntityID, toSlot, mode);
		return SendFlatbuffer(receiver, GalroLio.Backend.RequestType.BatchedLogisticsConnectionResult);
	}

	public ushort SendCreateBatchedLogisticsConnectionRequest(ResponseReceiver.Receiver receiver, uint fromEntityID, int fromSlot, uint toEntityID, int toSlot, uint mode) {
		PrepareBatchedLogisticsConnectionRequestFlatbuffer(fromEntityID, fromSlot, toEntityID, toSlot, mode);
		return SendFlatbuffer(receiver, GalroLio.Backend.RequestType.CreateBatchedLogisticsConnection);
	}

	/// <summary>
	/// The from and to ends are each an entity ID and slot pair, added to the open table one after
	/// the other.
	/// </summary>
	public ushort SendBreakLogisticsConnectionRequest(ResponseReceiver.Receiver receiver, uint fromEntityID, int fromSlot, uint toEntityID, int toSlot) {
		_flatbuilder.Clear();


		engineflats.BreakLogisticsConnectionRequest.StartBreakLogisticsConnectionRequest(_flatbuilder);
		Offset<engineflats.ConnectionEntity> from = engineflats.ConnectionEntity.CreateConnectionEntity(_flatbuilder, fromEntityID, fromSlot);
		engineflats.BreakLogisticsConnectionRequest.AddFrom(_flatbuilder, from);
		Offset<engineflats.ConnectionEntity> to = engineflats.ConnectionEntity.CreateConnectionEntity(_flatbuilder, toEntityID, toSlot);
		engineflats.BreakLogisticsConnectionRequest.AddTo(_flatbuilder, to);
		var request = engineflats.BreakLogisticsConnectionRequest.EndBreakLogisticsConnectionRequest(_flatbuilder);
		_flatbuilder.Finish(request.Value);

		return SendFlatbuffer(receiver, GalroLio.Backend.RequestType.BreakLogisticsConnectionRequest);
	}

	/// <summary>
	/// Identifies the connection point by a single entity ID and slot, stored as the center.
	/// </summary>
	public ushort SendBreakAllConnectionsRequest(ResponseReceiver.Receiver receiver, uint entityId, int slot) {
		_flatbuilder.Clear();

		engineflats.BreakAllConnectionsRequest.StartBreakAllConnectionsRequest(_flatbuilder);
		Offset<engineflats.ConnectionEntity> center = engineflats.ConnectionEntity.CreateConnectionEntity(_flatbuilder, entityId, slot);
		engineflats.BreakAllConnectionsRequest.AddCenter(_flatbuilder, center);
		var request = engineflats.BreakLogisticsConnectionRequest.EndBreakLogisticsConnectionRequest(_flatbuilder);
		_flatbuilder.Finish(request.Value);

		return SendFlatbuffer(receiver, GalroLio.Backend.RequestType.BreakAllConnectionsRequest);
	}

	/// <summary>
	/// The increase flag travels as a bool next to the entity slot whose bandwidth changes.
	/// </summary>
	public ushort SendChangeBandwidthRequest(ResponseReceiver.Receiver receiver, uint atEntityID, int atSlot, bool increase) {
		_flatbuilder.Clear();


		engineflats.ChangeBandwidthRequest.StartChangeBandwidthRequest(_flatbuilder);
		Offset<engineflats.ConnectionEntity> at = engineflats.ConnectionEntity.CreateConnectionEntity(_flatbuilder, atEntityID, atSlot);
		engineflats.ChangeBandwidthRequest.AddAt(_flatbuilder, at);
		engineflats.ChangeBandwidthRequest.AddIncrease(_flatbuilder, increase);
		var request = engineflats.ChangeBandwidthRequest.EndChangeBandwidthRequest(_flatbuilder);
		_flatbuilder.Finish(request.Value);

		return SendFlatbuffer(receiver, GalroLio.Backend.RequestType.ChangeBandwidthRequest);
	}
	
	/// <summary>
	/// delta is sent as a signed int, so negative values pass through unchanged.
	/// </summary>
	public ushort SendChangePriorityRequest(ResponseReceiver.Receiver receiver, uint fromEntityID, int  fromSlot, uint toEntityID, int  toSlot, int delta) {
		_flatbuilder.Clear();

		engineflats.ChangePriorityRequest.StartChangePriorityRequest(_flatbuilder);
		Offset<engineflats.ConnectionEntity> fromOffset = engineflats.ConnectionEntity.CreateConnectionEntity(_flatbuilder, fromEntityID, fromSlot);
		engineflats.ChangePriorityRequest.AddFrom(_flatbuilder, fromOffset);
		Offset<engineflats.ConnectionEntity> toOffset = engineflats.ConnectionEntity.CreateConnectionEntity(_flatbuilder, toEntityID, toSlot);
		engineflats.ChangePriorityRequest.AddTo(_flatbuilder, toOffset);
		engineflats.ChangePriorityRequest.AddDelta(_flatbuilder, delta);
		var request = engineflats.ChangePriorityRequest.EndChangePriorityRequest(_flatbuilder);
		_flatbuilder.Finish(request.Value);

		return SendFlatbuffer(receiver, GalroLio.Backend.RequestType.ChangePriorityRequest);
	}

	/// <summary>
	/// Wraps the script text in a SimpleStringFlat; ResponseReceiver.ConvertResponseToString reads
	/// the same table type from a response payload.
	/// </summary>
	public ushort SendExecuteScriptRequest(ResponseReceiver.Receiver receiver, string scriptContent) {
		_flatbuilder.Clear();
		
		StringOffset csoffset = _flatbuilder.CreateString(scriptContent);
		var request = engineflats.SimpleStringFlat.CreateSimpleStringFlat(_flatbuilder, csoffset);
		
		_flatbuilder.Finish(request.Value);
		return SendFlatbuffer(receiver, GalroLio.Backend.RequestType.ExecuteScriptMessage);
	}
	
	/// <summary>
	/// Builds an identical payload to SendExecuteScriptRequest; only the request type differs.
	/// </summary>
	public ushort SendExecuteScriptFileRequest(ResponseReceiver.Receiver receiver, string scriptContent) {
		_flatbuilder.Clear();
		
		StringOffset csoffset = _flatbuilder.CreateString(scriptContent);
		var request = engineflats.SimpleStringFlat.CreateSimpleStringFlat(_flatbuilder, csoffset);
		
		_flatbuilder.Finish(request.Value);
		return SendFlatbuffer(receiver, GalroLio.Backend.RequestType.ExecuteScriptFileMessage);
	}

	/// <summary>
	/// Grid positions are cast to sbyte, so only -128 to 127 survive unchanged: an X of 200 is sent
	/// as -56.
	/// </summary>
	public ushort SendCanModuleBePlacedInBlueprintGrid(ResponseReceiver.Receiver receiver, uint blueprintID, ushort moduleID, Coordinate2 pos, byte rotation) {
        _flatbuilder.Clear();
        Offset<engineflats.BlueprintGridModule> module = engineflats.BlueprintGridModule.CreateBlueprintGridModule(_flatbuilder, moduleID, (sbyte)pos.X, (sbyte)pos.Y, rotation);
        engineflats.GridModuleAndBlueprint.StartGridModuleAndBlueprint(_flatbuilder);
        engineflats.GridModuleAndBlueprint.AddGridModule(_flatbuilder, module);
        engineflats.GridModuleAndBlueprint.AddBlueprintID(_flatbuilder, blueprintID);
        Offset<engineflats.GridModuleAndBlueprint> offset = engineflats.GridModuleAndBlueprint.EndGridModuleAndBlueprint(_flatbuilder);
        _flatbuilder.Finish(offset.Value);
        return SendFlatbuffer(receiver, GalroLio.Backend.RequestType.CanModuleBePlacedInBlueprintGrid);
    }
	
	/// <summary>
	/// Puts a module index into the same BlueprintGridModule field that the placement request fills
	/// with a module ID.
	/// </summary>
	public ushort SendCanModuleBeMovedInBlueprintGrid(ResponseReceiver.Receiver receiver, uint blueprintID, byte moduleIndex, Coordinate2 pos, byte rotation) {
        _flatbuilder.Clear();
        Offset<engineflats.BlueprintGridModule> module = engineflats.BlueprintGridModule.CreateBlueprintGridModule(_flatbuilder, moduleIndex, (sbyte)pos.X, (sbyte)pos.Y, rotation);
        engineflats.GridModuleAndBlueprint.StartGridModuleAndBlueprint(_flatbuilder);
        engineflats.GridModuleAndBlueprint.AddGridModule(_flatbuilder, module);
        engineflats.GridModuleAndBlueprint.AddBlueprintID(_flatbuilder, blueprintID);
        Offset<engineflats.GridModuleAndBlueprint> offset = engineflats.GridModuleAndBlueprint.EndGridModuleAndBlueprint(_flatbuilder);
        _flatbuilder.Finish(offset.Value);
        return SendFlatbuffer(receiver, GalroLio.Backend.RequestType.CanModuleBeMovedInBlueprintGrid);
    }
}
