/*
 * Panel for a logistics linking tool: a from entity on the left, a to entity on the right, a list
 * of ConnectionResultElement rows, and a hint box. Initialize must run first, because it stores
 * the controller and database and builds the pooled row list. DisplayFromContent adds rows for the
 * from entity's slots, and DisplayToContent paints a batched connection result onto those rows or
 * shows its error in the hint. ClearToContent strips the to side back off, and ClearAllContent
 * resets both sides. Slot arguments use codes: an index of 0 or more is one reservation slot, and
 * −2 means every slot. Reservation indices reach rows through ReservationToRepresentation.
 */
using GalroLio.Assets;
using GalroLio.Utilities;
using Utilities.Localization;
using Sirenix.OdinInspector;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI {

    [GUIElement(Type = ElementType.Panel)]
    public class LogisticsEditPanel : GUIPanel {
        /// <summary>
        /// Contract for reading and switching the current LogisticsInteractionType.
        /// </summary>
        public interface IControl {

            LogisticsInteractionType GetMode();

            void ChangeMode(LogisticsInteractionType mode);
        }

        [Header("Header")]
        [SerializeField]
        private GameObject _headerObject = default;

        [SerializeField]
        private ItemImageComponent _fromEntityImage = default;

        [SerializeField]
        private TextMeshProUGUI _fromEntityLabel = default;

        [SerializeField]
        private TextMeshProUGUI _fromLabel = default;

        [SerializeField]
        private TextMeshProUGUI _fromWarning = default;

        [SerializeField]
        private ItemImageComponent _toEntityImage = default;

        [SerializeField]
        private TextMeshProUGUI _toEntityLabel = default;

        [SerializeField]
        private TextMeshProUGUI _toLabel = default;

        [SerializeField]
        private TextMeshProUGUI _toWarning = default;

        [Header("Hint Box")]
        [SerializeField]
        private LogisticsEditPanelHint _hint = default;

        [Header("Elements Area")]
        [SerializeField]
        private ConnectionResultElement _elementPrefab = default;

        [SerializeField]
        private RectTransform _elementsContentRect = default;

        [SerializeField]
        private Image _elementsContentBG_L = default;

        [SerializeField]
        private Image _elementsContentBG_R = default;

        /// <summary>
        /// Row index equals the from model's representation slot index for rows made by
        /// DisplayFromContent with −2. Rows for surplus to slots are appended after them.
        /// </summary>
        private GUIList<ConnectionResultElement> _resultElements;
        private LogisticsEditPanelControl _controller;
        private GameDB _gameDB;

        private GUISelection<DefaultListItem> _selection;
        private Sprite _questionmarkSprite;

        [SerializeField]
        private UITheme _theme = default;

        public override string GetPanelName()
        {
            return Localizer.Instance["LBL_Logistics"];
        }

        public void Initialize(LogisticsEditPanelControl controller, GameDB gameDB)
        {
            _controller = controller;
            _gameDB = gameDB;

            _selection = new GUISelection<DefaultListItem>(false, false);
            _questionmarkSprite = gameDB.Assets.Sprites.Find("icons_common/question");

            _hint.SetShortcutText(0, Localizer.Instance["LOG_Hint_Modifier_Invert"]);
            _hint.SetShortcutIcon(0, gameDB.Assets.Sprites.Find("icons_keys/ctrl"));

            // Rows come from a pooled lifetime built on _elementPrefab, with each row's Initialize
            // passed as its setup callback.
            _resultElements = new GUIList<ConnectionResultElement>(_elementsContentRect, Lifetime.Pooled(_elementPrefab, ((slot) => slot.Initialize())));
        }

        /// <summary>
        /// Any code not listed, including None, falls to the default apology text.
        /// </summary>
        private string GetErrorText(engineflats.BatchedConnectionError error)
        {
            switch (error)
            {
                case engineflats.BatchedConnectionError.NothingHappens:
                    return "NOTHING";

                case engineflats.BatchedConnectionError.MissingInventorySlot:
                    return Localizer.Instance["LOG_Error_MissingInventorySlot"];

                case engineflats.BatchedConnectionError.MissingReservationSlot:
                    return Localizer.Instance["LOG_Error_MissingReservationSlot"];

                case engineflats.BatchedConnectionError.MissingOutputConnection:
                    return Localizer.Instance["LOG_Error_MissingOutputConnection"];

                case engineflats.BatchedConnectionError.MissingInputConnection:
                    return Localizer.Instance["LOG_Error_MissingInputConnection"];

                case engineflats.BatchedConnectionError.SameFromAndTo:
                    return Localizer.Instance["LOG_Error_SameFromAndTo"];

                case engineflats.BatchedConnectionError.NoInventory:
                    return Localizer.Instance["LOG_Error_NoInventory"];

                case engineflats.BatchedConnectionError.OnlyNewSlot:
                    return Localizer.Instance["LOG_Error_OnlyNewSlot"];

                case engineflats.BatchedConnectionError.ItemTypeMismatch:
                    return Localizer.Instance["LOG_Error_ItemTypeMismatch"];

                case engineflats.BatchedConnectionError.OccupiedInventorySlot:
                    return Localizer.Instance["LOG_Error_OccupiedInventorySlot"];
                default:
                    return "Ooops! Sorry about this. You really shouldn't be seeing this. This means we did something wrong and it has nothing to do with the validity of the connection you are trying to make.";
            }
        }

        /// <summary>
        /// Walks every from slot i and writes row i, so a row must already exist for each slot, as
        /// DisplayFromContent with −2 provides. Output links to toModel mark ExistingFromTo, and
        /// input links from it mark ExistingToFrom, which overwrites the former when one slot has
        /// both. The return counts matching links, not rows, so a slot with two matches adds 2.
        /// </summary>
        private int DisplayExistingConnections(LogisticsModel fromModel, LogisticsModel toModel)
        {
            int diplayed = 0;

            for (int i = 0; i < fromModel.Slots.Count; i++)
            {
                ConnectionResultElement element = _resultElements[i];

                bool set = false;

                foreach (OutputConnectionEntity outputConnection in fromModel.Slots[i].OutputConnections)
                {
                    ConnectionEntity connection = outputConnection.CEntity;

                    if (connection.EntityID == toModel.ID)
                    {
                        element.SetConnectionStatus(ConnectionResultElement.Status.ExistingFromTo);
                        element.ReplicateFromFrom();
                        element.ShowTo(true);

                        element.SetFromStateDirectionIcon(false, fromModel.Slots[i].InputConnections.Count > 0, fromModel.Slots[i].OutputConnections.Count > 0);
                        // Every to slot with inputs re-applies the badge, so the last such slot
                        // decides its look. If none have inputs, the to badge is left as it was.
                        foreach (LogisticsSlot toModelSlot in toModel.Slots)
                            if (toModelSlot.InputConnections.Count > 0)
                                element.SetToStateDirectionIcon(false, toModelSlot.InputConnections.Count > 0, toModelSlot.OutputConnections.Count > 0);

                        set = true;
                        diplayed++;
                    }
                }

                List<ConnectionEntity> inputConnections = fromModel.Slots[i].InputConnections;

                foreach (ConnectionEntity inputConnection in inputConnections)
                {
                    if (inputConnection.EntityID == toModel.ID)
                    {
                        element.SetConnectionStatus(ConnectionResultElement.Status.ExistingToFrom);
                        element.ReplicateFromFrom();
                        element.ShowTo(true);
                        // The link comes in from toModel, so the to side is badged as outgoing.
                        element.SetToStateDirectionIcon(false, false, true);

                        set = true;
                        diplayed++;
                    }
                }

                if (set == false)
                {
                    element.SetConnectionStatus(ConnectionResultElement.Status.None);
                    element.ShowTo(false);
                }
            }

            return diplayed;
        }

        public void DisplayToContent(
            BatchedConnectionResultModel results,
            LogisticsModel fromModel,
            int fromSlot,
            LogisticsModel toModel,
            int toSlot,
            Sprite toEntitySprite,
            string toEntityName)
        {
            // Real errors replace the list with a warning hint; the rows themselves are left
            // untouched for the next call.
            if (results.Error != engineflats.BatchedConnectionError.None &&
                results.Error != engineflats.BatchedConnectionError.NothingHappens)
            {
                string error = GetErrorText(results.Error);

                _hint.SetText(error, _theme.Warning);
                _hint.SetIcon(_gameDB.Assets.Sprites.Find("icons_common/warning_yellow"));
                _hint.ShowHintArea(true);

                _elementsContentRect.gameObject.SetActive(false);

                return;
            }

            // A half-opaque right background marks the to side as filled; the From and Clear paths
            // use 0.2.
            _elementsContentBG_R.color = _theme.GetFadedColor(_theme.White, 0.5f);

            _toEntityImage.Sprite = toEntitySprite;
            _toEntityLabel.text = toEntityName;

            _toEntityLabel.gameObject.SetActive(true);
            _toLabel.gameObject.SetActive(true);

            _toWarning.gameObject.SetActive(false);

            // Single-slot case: only row 0 is used, matching the lone row DisplayFromContent adds
            // for a slot of 0 or more. Badge: more from than to slots gives a new to badge, equal
            // counts give a plain one, and fewer leaves it unchanged. Example: FromSlots of length
            // 1 and ToSlots of length 0 give a NewFromTo arrow with a pulsing New to badge.
            if (fromSlot >= 0)
            {
                ConnectionResultElement element = _resultElements[0];
                element.ShowTo(true);
                element.ReplicateFromFrom();

                if (results.FromSlots.Length > 0)
                    element.SetConnectionStatus(ConnectionResultElement.Status.NewFromTo);
                else
                    element.SetConnectionStatus(ConnectionResultElement.Status.ExistingFromTo);

                if (results.FromSlots.Length > results.ToSlots.Length)
                    element.SetToStateDirectionIcon(true);
                else if (results.FromSlots.Length == results.ToSlots.Length)
                    element.SetToStateDirectionIcon(false);

                _elementsContentRect.gameObject.SetActive(element != null);

                return;
            }

            int existing = 0;

            // Existing links are painted first so the new-link passes below overwrite any row they
            // share.
            if (fromSlot == -2)
            {
                existing = DisplayExistingConnections(fromModel, toModel);
            }

            // Pairs FromSlots[i] with ToSlots[i] for the shorter length. Example: FromSlots [3,5]
            // and ToSlots [0] give min 1, so the row for reservation 3 is painted here and 5 is
            // left for the padding loop.
            int min = Math.Min(results.FromSlots.Length, results.ToSlots.Length);
            for (int i = 0; i < min; i++)
            {
                int slot = results.FromSlots[i];
                int representation = fromModel.ReservationToRepresentation[slot];

                ConnectionResultElement element = _resultElements[representation];
                element.ReplicateFromFrom();
                element.ShowTo(true);
                element.SetConnectionStatus(ConnectionResultElement.Status.NewFromTo);
                element.SetFromStateDirectionIcon(true, false, true);
                element.SetToStateDirectionIcon(true, true, false);
            }

            // Unpaired from slots get the same new-link styling as paired ones.
            if (results.FromSlots.Length > results.ToSlots.Length)
            {
                // Pad the FROM slots with NEW elements
                for (int i = (results.ToSlots.Length); i < results.FromSlots.Length; i++)
                {
                    int slot = results.FromSlots[i];
                    int representation = fromModel.ReservationToRepresentation[slot];

                    ConnectionResultElement element = _resultElements[representation];
                    element.SetConnectionStatus(ConnectionResultElement.Status.NewFromTo);
                    element.ShowTo(true);
                    element.ReplicateFromFrom();
                    element.SetFromStateDirectionIcon(true, false, true);
                    element.SetToStateDirectionIcon(true, true, false);
                }
            }
            else if (results.ToSlots.Length > results.FromSlots.Length)
            {
                // Add new NEW elements
                for (int i = (results.FromSlots.Length); i < results.ToSlots.Length; i++)
                {
                    // Unpaired to slots have no from row, so new rows are appended. They show the
                    // to slot's item sprite, copied back onto the from side so both ends match.
                    int slot = results.ToSlots[i];
                    int representation = toModel.ReservationToRepresentation[slot];

                    ConnectionResultElement element = _resultElements.Add(false);
                    element.ShowTo(true);
                    element.SetToSprite(_controller.GetSprite(toModel.Slots[representation].Reservation.ItemType));
                    element.SetConnectionStatus(ConnectionResultElement.Status.NewFromTo);
                    element.ShowFrom(true);
                    element.ReplicateFromTo();
                    element.SetToStateDirectionIcon(true, true, false);
                    element.SetFromStateDirectionIcon(true, false, true);
                }
            }

            // Shown when there are existing links or result slots on either side.
            _elementsContentRect.gameObject.SetActive(existing > 0 || results.ToSlots.Length > 0 || results.FromSlots.Length > 0);
        }

        /// <summary>
        /// Appends rows without clearing. A slot of 0 or more adds one row for its mapped slot and
        /// returns early, leaving visibility and background alone. −2 adds one row per slot in
        /// representation order. Any other value adds nothing.
        /// </summary>
        public void DisplayFromContent(LogisticsModel fromModel, int slot, Sprite fromEntitySprite, string fromEntityName)
        {
            // Each row shows the slot's item, no arrow, no to side, and a from badge based on
            // whether the slot has any inputs or outputs.
            Action<int> populateSlots = (representationSlot) =>
            {
                ConnectionResultElement element = _resultElements.Add(false);
                element.ShowFrom(true);
                element.SetFromSprite(_controller.GetSprite(fromModel.Slots[representationSlot].Reservation.ItemType));
                element.SetConnectionStatus(ConnectionResultElement.Status.None);
                element.SetFromStateDirectionIcon(false, fromModel.Slots[representationSlot].InputConnections.Count > 0, fromModel.Slots[representationSlot].OutputConnections.Count > 0);
                element.ShowTo(false);
            };

            _hint.ShowHintArea(false);

            _fromEntityImage.Sprite = fromEntitySprite;
            _fromEntityLabel.text = fromEntityName;

            _fromWarning.gameObject.SetActive(false);
            _fromLabel.gameObject.SetActive(true);
            _fromEntityLabel.gameObject.SetActive(true);

            if (slot >= 0)
            {
                int representation = fromModel.ReservationToRepresentation[slot];

                populateSlots(representation);
            }

            if (slot != -2)
            {
                return;
            }

            for (int i = 0; i < fromModel.Slots.Count; i++)
            {
                populateSlots(i);
            }

            _elementsContentRect.gameObject.SetActive(fromModel.Slots.Count > 0);

            _elementsContentBG_R.color = _theme.GetFadedColor(_theme.White, 0.2f);
        }

        /// <summary>
        /// −1 drops every row. Otherwise rows past the from model's slot count are removed, which
        /// discards rows DisplayToContent appended for surplus to slots. The remaining rows are
        /// then reset to from-only.
        /// </summary>
        public void ClearToContent(LogisticsModel fromModel, int fromSlot)
        {
            _hint.ShowHintArea(false);

            _toEntityImage.Sprite = _questionmarkSprite;

            _toWarning.gameObject.SetActive(true);
            _toEntityLabel.gameObject.SetActive(false);
            _toLabel.gameObject.SetActive(false);

            if (fromSlot == -1)
            {
                _resultElements.Clear();
            }
            else
            {
                for (int i = (_resultElements.Count - 1); i >= (fromModel.Slots.Count); i--)
                {
                    _resultElements.RemoveAt(i);
                }
            }

            for (int i = 0; i < _resultElements.Count; i++)
            {
                ConnectionResultElement element = _resultElements[i];
                element.SetConnectionStatus(ConnectionResultElement.Status.None);
                element.ShowTo(false);
                element.HideToStateDirectionIcon();
                // Example: with fromSlot 4 mapped to representation 1, every row reads slot 1;
                // with −2, row i reads slot i.
                int slotIndex = fromSlot >= 0 ? fromModel.ReservationToRepresentation[fromSlot] : i;
                element.SetFromStateDirectionIcon(false, (fromModel.Slots[slotIndex].InputConnections.Count > 0), (fromModel.Slots[slotIndex].OutputConnections.Count > 0));
            }

            _elementsContentRect.gameObject.SetActive(_resultElements.Count > 0);

            _elementsContentBG_R.color = _theme.GetFadedColor(_theme.White, 0.2f);
        }

        /// <summary>
        /// Full reset: hover hint, question-mark images with warnings on both sides, no rows and no
        /// labels.
        /// </summary>
        public void ClearAllContent()
        {
            _hint.SetText(Localizer.Instance["LOG_Hint_Hover"], _theme.White);
            _hint.SetIcon(_gameDB.Assets.Sprites.Find("icons_common/bulb"));
            _hint.ShowHintArea(true);

            _elementsContentRect.gameObject.SetActive(false);

            _toEntityImage.Sprite = _questionmarkSprite;
            _toWarning.gameObject.SetActive(true);

            _fromEntityImage.Sprite = _questionmarkSprite;
            _fromWarning.gameObject.SetActive(true);

            _resultElements.Clear();

            _fromEntityLabel.gameObject.SetActive(false);
            _toEntityLabel.gameObject.SetActive(false);
            _fromLabel.gameObject.SetActive(false);
            _toLabel.gameObject.SetActive(false);
        }

        /// <summary>
        /// Keeps order and length. Example: [3,5] becomes [ReservationToRepresentation[3],
        /// ReservationToRepresentation[5]].
        /// </summary>
        public int[] RepresentationSlots(int[] reservationSlots, LogisticsModel model)
        {
            int[] representation = new int[reservationSlots.Length];

            for (int i = 0; i < reservationSlots.Length; i++)
            {
                representation[i] = model.ReservationToRepresentation[reservationSlots[i]];
            }

            return representation;
        }

        /// <summary>
        /// Unwraps the helper's out parameter into a return value.
        /// </summary>
        public Sprite GetSprite(SessionManager session, ItemType itemType)
        {
            ItemRepresentationHelper.GetSprite(out Sprite sprite, session, itemType);
            return sprite;
        }

        /// <summary>
        /// Only the left Ctrl key swaps the icon. In a frame with both press and release, the
        /// release check runs second, so the unpressed icon wins.
        /// </summary>
        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.LeftControl))
            {
                _hint.SetShortcutIcon(0, _gameDB.Assets.Sprites.Find("icons_keys_pressed/ctrl"));
            }
            if (Input.GetKeyUp(KeyCode.LeftControl))
            {
                _hint.SetShortcutIcon(0, _gameDB.Assets.Sprites.Find("icons_keys/ctrl"));
            }
        }
    }
}
