using Utilities.Localization;

using FlatBuffers;

using engineflats;

using UnityEngine;
using UnityEngine.Events;

namespace GalroLio.GUI
{
    /// <summary>
    /// Controller for the Money display
    /// </summary>
    public class MoneyDisplayController
    {
        /// <summary>
        /// GUI element
        /// </summary>
        private readonly MoneyDisplay _moneyDisplay;

        /// <summary>
        /// The id of the company of the local player
        /// </summary>
        private uint _companyId;

        /// <summary>
        /// session reference
        /// </summary>
        private SessionManager _session;

        /// <summary>
        /// Registers for account and tendency updates of every entity, then replays the current
        /// state so the display is filled before the first change arrives.
        /// </summary>
        public MoneyDisplayController(SessionManager session, MoneyDisplay moneyDisplay, uint companyId)
        {
            _session = session;
            _moneyDisplay = moneyDisplay;
            _companyId = companyId;

            session.StateSync.RegisterStateUpdateCallback(StateType.Account, OnAccountUpdate);
            session.StateSync.RegisterStateUpdateCallback(StateType.TendencyStateType, OnTendencyUpdate);

            // Stored account states are replayed until the one for the player's company is found;
            // states of other entities are ignored by the callback.
            foreach (var item in session.StateSync.GetStatesOfType(StateType.Account).States)
            {
                OnAccountUpdate(item.Key, item.Value);

                if (item.Key == _companyId) break;
            }
            foreach (var item in session.StateSync.GetStatesOfType(StateType.TendencyStateType).States)
            {
                OnTendencyUpdate(item.Key, item.Value);

                if (item.Key == _companyId) break;
            }
        }

        /// <summary>
        /// Callback for the Account State update
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="buffer"></param>
        private void OnAccountUpdate(uint entity, ByteBuffer buffer)
        {
            // Updates arrive for every company's account, so anything not for the local player's
            // company is ignored.
            if (_companyId != entity)
            {
                return;
            }

            AccountState account = AccountState.GetRootAsAccountState(buffer);
            // The balance is cast to int for display; a balance beyond the int range would wrap
            // instead of showing its true value.
            _moneyDisplay.SetMoney((int)account.Balance);

            // Every account update that still reports OutOfBusiness calls EndGame again, so the
            // dialog can be requested more than once.
            if (account.OutOfBusiness)
            {
                EndGame();
            }
        }

        /// <summary>
        /// Callback for the tendency state
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="buffer"></param>
        private void OnTendencyUpdate(uint entity, ByteBuffer buffer)
        {
            if (_companyId != entity)
            {
                return;
            }

            TendencyState tendency = TendencyState.GetRootAsTendencyState(buffer);

            _moneyDisplay.SetTendency(tendency.Tendency);
        }

        private void EndGame()
        {
            // The single button closes the dialog and then leaves the session; the two arrays must
            // keep the same length, one action per label.
            _session.ModalDialog.ShowDialog(
                Localizer.Instance["LBL_Game_Over"],
                _session.AssetCollection.Sprites.Find("icons_character_status/tada"),
                Localizer.Instance["LBL_Game_Over_Description"],
                new UnityAction[1] { () =>
                {
                    _session.ModalDialog.Close();
                    _session.LeaveSession();
                } },
                new string[1] { Localizer.Instance["LBL_Leave_Game"] }
            );
            // Pausing after the dialog opens stops the simulation while the player reads the
            // game-over message.
            _session.MsgSender.SendPauseMessage(true);
        }
    }
}
