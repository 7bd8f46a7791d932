/*
 * Pairs a notification ID with a NotificationFunction in a two-field FlatBuffers table. Writers
 * build it as one open table on a builder. Readers view the buffer in place, and each getter falls
 * back to a default when its slot is empty.
 */
namespace engineflats
{

using global::System;
using global::FlatBuffers;

public struct NotificationFunctionTriggeredMessage : IFlatbufferObject
{
  private Table __p;
  public ByteBuffer ByteBuffer { get { return __p.bb; } }
  public static NotificationFunctionTriggeredMessage GetRootAsNotificationFunctionTriggeredMessage(ByteBuffer _bb) { return GetRootAsNotificationFunctionTriggeredMessage(_bb, new NotificationFunctionTriggeredMessage()); }
  public static NotificationFunctionTriggeredMessage GetRootAsNotificationFunctionTriggeredMessage(ByteBuffer _bb, NotificationFunctionTriggeredMessage obj) { return (obj.__assign(_bb.GetInt(_bb.Position) + _bb.Position, _bb)); }
  public void __init(int _i, ByteBuffer _bb) { __p.bb_pos = _i; __p.bb = _bb; }
  public NotificationFunctionTriggeredMessage __assign(int _i, ByteBuffer _bb) { __init(_i, _bb); return this; }

  public uint NotificationID { get { int o = __p.__offset(4); return o != 0 ? __p.bb.GetUint(o + __p.bb_pos) : (uint)0; } }
  /// <summary>
  /// The enum is stored as one byte. An absent field yields Dismiss without reading the buffer.
  /// </summary>
  public NotificationFunction Function { get { int o = __p.__offset(6); return o != 0 ? (NotificationFunction)__p.bb.Get(o + __p.bb_pos) : NotificationFunction.Dismiss; } }

  public static Offset<NotificationFunctionTriggeredMessage> CreateNotificationFunctionTriggeredMessage(FlatBufferBuilder builder,
      uint notificationID = 0,
      NotificationFunction function = NotificationFunction.Dismiss) {
    // The four-byte ID is added before the one-byte function, so the builder need not pad between
    // them.
    builder.StartObject(2);
    NotificationFunctionTriggeredMessage.AddNotificationID(builder, notificationID);
    NotificationFunctionTriggeredMessage.AddFunction(builder, function);
    return NotificationFunctionTriggeredMessage.EndNotificationFunctionTriggeredMessage(builder);
  }

  public static void StartNotificationFunctionTriggeredMessage(FlatBufferBuilder builder) { builder.StartObject(2); }
  public static void AddNotificationID(FlatBufferBuilder builder, uint notificationID) { builder.AddUint(0, notificationID, 0); }
  /// <summary>
  /// A function whose byte is 0 equals the default and is left out, and the reader then returns
  /// Dismiss for it.
  /// </summary>
  public static void AddFunction(FlatBufferBuilder builder, NotificationFunction function) { builder.AddByte(1, (byte)function, 0); }
  public static Offset<NotificationFunctionTriggeredMessage> EndNotificationFunctionTriggeredMessage(FlatBufferBuilder builder) {
    int o = builder.EndObject();
    return new Offset<NotificationFunctionTriggeredMessage>(o);
  }
}


}
