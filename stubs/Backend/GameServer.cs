// Stand-in for the game's native backend (DLLInterface): the game-server part, which answers nothing yet.
namespace BackendStandIn
{
    /// <summary>
    /// The in-process game server behind StartBackend, LocalPlayerConnect/Disconnect, SendToBackend and
    /// ReceiveFromBackend; frames are [1 byte type][u32 LE length][content] both ways.
    /// </summary>
    public class GameServer
    {
        public virtual void StartBackend(string savegame, bool singleSave, string mod, bool remote, bool load)
        {
        }

        public virtual void CloseBackend()
        {
        }

        public virtual void LocalPlayerConnect()
        {
        }

        public virtual void LocalPlayerDisconnect()
        {
        }

        /// <summary>
        /// One or more frames from the client, copied out of the client's buffer.
        /// </summary>
        public virtual void SendToBackend(byte[] messages)
        {
        }

        /// <summary>
        /// The frames waiting for the client, concatenated; null or empty when there are none.
        /// </summary>
        public virtual byte[] ReceiveFromBackend()
        {
            return null;
        }
    }
}
