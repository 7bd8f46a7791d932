/*
 * Drives the logistics edit panel from the connection interaction's events with a small state
 * machine: hover a source, drag, hover a target, then view batched connection results. The
 * constructor switches the game to the logistics editing interaction, subscribes to six events and
 * initializes the panel. OnClosed runs on the panel's PanelClosed event; it restores the general
 * interaction and unsubscribes those events. Cached source and target data (model, slot, sprite,
 * name) decide what the panel shows. When a drag ends on a target, the target's data is copied
 * into the source fields. The class also answers the panel's IControl calls and reads model icons
 * and names from the session's state sync.
 */
using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace GalroLio.GUI
{
    public class LogisticsEditPanelControl : LogisticsEditPanel.IControl
    {
        private readonly LogisticsEditPanel _panel;
        private readonly SessionManager _session;
        private readonly GeneralInteractionState _generalInteraction;

        private readonly LogisticsInteractionState _logisticsInteraction;
        private readonly LogisticsConnectionsInteraction _connectInteraction;

        // since logistics detail interaction does not have manual update checks, we need to keep track of the models manually
        private LogisticsModel _fromModel;
        private int _fromSlot;
        private Sprite _fromEntitySprite;
        private string _fromEntityName;

        private LogisticsModel _toModel;
        private int _toSlot;
        private Sprite _toEntitySprite;
        private string _toEntityName;

        /// <summary>
        /// Events that arrive in a state they are not meant for are ignored, so a handler only
        /// changes this value along the transitions written in its switch.
        /// </summary>
        private State _currentState;

        /// <summary>
        /// Holds the last results passed to the panel when entering ViewingResults.
        /// </summary>
        private BatchedConnectionResultModel _resultsModel;

        public LogisticsEditPanelControl(LogisticsEditPanel panel, SessionManager session)
        {
            _session = session;

            _generalInteraction = _session.GameState.MainGame.InteractionState.General;

            _logisticsInteraction = _session.GameState.MainGame.InteractionState.EditLogistics;
            _connectInteraction = _logisticsInteraction.ConnectInteraction;

            // immediately swap to logistics interaction without animation
            _session.GameState.MainGame.InteractionState.Change(_logisticsInteraction);

            // Subscriptions must mirror the unsubscriptions in OnClosed, or the interaction keeps
            // calling into this object after the panel closes.
            _connectInteraction.LogisticsElementEntered += LogisticsElementEntered;
            _connectInteraction.LogisticsElementExited += LogisticsElementExited;
            _connectInteraction.DraggingBegun += DraggingBegun;
            _connectInteraction.DraggingEnded += DraggingEnded;
            _connectInteraction.BatchedConnectionResultsReceived += BatchedConnectionResultsReceived;
            _connectInteraction.LogisticsModelUpdated += LogisticsModelUpdated;

            _panel = panel;
            _panel.PanelClosed += OnClosed;
            _panel.Initialize(this, session.GameDB);

            // The panel starts empty in state None, ready for the first element to be entered.
            _panel.ClearAllContent();
            _currentState = State.None;
        }

        /// <summary>
        /// Normal progression: None, then InFromLogisticsEntity on hover, Dragging once a drag
        /// starts, InToLogisticsEntity while over a target, and ViewingResults after results arrive
        /// for that target.
        /// </summary>
        private enum State
        {
            None,
            InFromLogisticsEntity,
            Dragging,
            InToLogisticsEntity,
            ViewingResults,
        }

        /// <summary>
        /// In None, the entered element becomes the source and is displayed. In
        /// InFromLogisticsEntity it replaces the current source. While dragging it is recorded as
        /// the target without display, because the target is shown only once results arrive. All
        /// other states ignore the event.
        /// </summary>
        private void LogisticsElementEntered(LogisticsModel model, int slot)
        {
            switch (_currentState)
            {
                case State.None:
                {
                    _currentState = State.InFromLogisticsEntity;

                    _fromModel = model;
                    _fromSlot = slot;
                    _fromEntitySprite = GetModelSprite(model);
                    _fromEntityName = GetModelName(model);

                    _panel.DisplayFromContent(model, slot, _fromEntitySprite, _fromEntityName);
                    break;
                }
                case State.InFromLogisticsEntity:
                {
                    _panel.ClearAllContent();

                    _fromModel = model;
                    _fromSlot = slot;
                    _fromEntitySprite = GetModelSprite(model);
                    _fromEntityName = GetModelName(model);

                    _panel.DisplayFromContent(model, slot, _fromEntitySprite, _fromEntityName);
                    break;
                }
                case State.Dragging:
                    _currentState = State.InToLogisticsEntity;

                    _toModel = model;
                    _toSlot = slot;
                    _toEntitySprite = GetModelSprite(model);
                    _toEntityName = GetModelName(model);
                    break;
            }

        }

        /// <summary>
        /// Leaving a target returns to Dragging and drops the target model; from ViewingResults the
        /// panel's target content is also cleared. Leaving the source in InFromLogisticsEntity
        /// returns to None with an empty panel.
        /// </summary>
        private void LogisticsElementExited()
        {

            switch (_currentState)
            {
                case State.InToLogisticsEntity:
                    _currentState = State.Dragging;
                    _toModel = null;
                    break;
                case State.ViewingResults:
                    _currentState = State.Dragging;

                    _panel.ClearToContent(_fromModel, _fromSlot);
                    _toModel = null;
                    break;

                case State.InFromLogisticsEntity:
                    _currentState = State.None;
                    _panel.ClearAllContent();
                    _fromModel = null;
                    break;
                case State.None:
                case State.Dragging:
                default:
                    break;
            }

        }
        /// <summary>
        /// From None the drag's source is recorded and shown here. From InFromLogisticsEntity the
        /// source recorded on hover is kept and the arguments are not used.
        /// </summary>
        private void DraggingBegun(LogisticsModel from, int slot)
        {
            switch (_currentState)
            {
                case State.None:
                {
                    _currentState = State.Dragging;
                    _fromModel = from;
                    _fromSlot = slot;
                    _fromEntitySprite = GetModelSprite(from);
                    _fromEntityName = GetModelName(from);

                    _panel.DisplayFromContent(from, slot, _fromEntitySprite, _fromEntityName);
                    break;
                }
                case State.InFromLogisticsEntity:
                    _currentState = State.Dragging;
                    break;
            }
        }

        /// <summary>
        /// Dropping on a target makes that target the new source, shown alone in
        /// InFromLogisticsEntity. Only the target model is cleared, and its slot, sprite and name
        /// stay in the fields. Dropping with no target returns to None with an empty panel.
        /// </summary>
        private void DraggingEnded()
        {
            switch (_currentState)
            {
                case State.ViewingResults:
                case State.InToLogisticsEntity:
                    {
                        _currentState = State.InFromLogisticsEntity;

                        _panel.ClearAllContent();
                        _panel.DisplayFromContent(_toModel, _toSlot, _toEntitySprite, _toEntityName);

                        _fromModel = _toModel;
                        _fromSlot = _toSlot;
                        _fromEntitySprite = _toEntitySprite;
                        _fromEntityName = _toEntityName;

                        _toModel = null;

                        break;
                    }
                case State.Dragging:
                    _currentState = State.None;
                    _panel.ClearAllContent();
                    break;

                case State.None:
                case State.InFromLogisticsEntity:
                default:
                    // from logic is untouched if we drag into nothingness
                    break;
            }
        }

        /// <summary>
        /// Results are shown only while hovering a target. The first results move the state to
        /// ViewingResults, so later batches for the same hover are ignored until the target is
        /// left.
        /// </summary>
        private void BatchedConnectionResultsReceived(BatchedConnectionResultModel results)
        {
            switch (_currentState)
            {
                case State.InToLogisticsEntity:
                    _currentState = State.ViewingResults;

                    _panel.DisplayToContent(results,
                                            _fromModel, _fromSlot,
                                            _toModel, _toSlot,
                                            _toEntitySprite, _toEntityName);

                    _resultsModel = results;

                    break;

                case State.None:
                case State.InFromLogisticsEntity:
                case State.Dragging:
                case State.ViewingResults:
                default:
                    break;
            }
        }

        /// <summary>
        /// While a source is active, an update to that model redraws its content. An update to
        /// another model is ignored unless no source model is held. If the slot has no entry in
        /// ReservationToRepresentation, the source is dropped and the panel stays empty, while the
        /// state is left unchanged. For example, slot 2 with no key 2 clears everything. A negative
        /// slot skips this check.
        /// </summary>
        private void LogisticsModelUpdated(LogisticsModel model)
        {
            switch (_currentState)
            {
                case State.InFromLogisticsEntity:
                case State.Dragging:
                case State.InToLogisticsEntity:
                    // With no source model held, any model's update passes this check and is then
                    // treated as the source.
                    if (_fromModel != null && model.ID != _fromModel.ID)
                    {
                        break;
                    }

                    _panel.ClearAllContent();

                    // if the slot is empty at this point, a from logistics entity means we deleted all the connections of this slot, so we clear from content
                    if (_fromSlot >= 0 && !model.ReservationToRepresentation.ContainsKey(_fromSlot))
                    {
                        _fromModel = null;
                        break;
                    }

                    _panel.DisplayFromContent(model, _fromSlot, _fromEntitySprite, _fromEntityName);
                    _fromModel = model;
                    break;
                case State.None:
                case State.ViewingResults:
                default:
                    break;
            }
        }

        #region IControl implementation

        LogisticsInteractionType LogisticsEditPanel.IControl.GetMode()
        {
            return _logisticsInteraction.GetMode();
        }

        /// <summary>
        /// Returns null when the model has no icon state buffer. Otherwise the sprite is looked up
        /// by the icon's asset ID.
        /// </summary>
        public Sprite GetModelSprite(LogisticsModel model)
        {
            Sprite sprite = null;
            var buffer = _session.StateSync.GetStateOfObject(model.ID, StateType.Icon);
            if (buffer != null)
            {
                var iconState = engineflats.IconState.GetRootAsIconState(buffer);
                sprite = _session.AssetCollection.Sprites.Find(iconState.IconAssetID);
            }

            return sprite;
        }

        /// <summary>
        /// Returns null when the model has no name state. Otherwise the stored name is passed
        /// through LocalizeAndParse.
        /// </summary>
        public string GetModelName(LogisticsModel model)
        {
            string name = null;
            var buffer = _session.StateSync.GetStateOfObject(model.ID, StateType.Name);
            if (buffer != null)
            {
                var nameState = engineflats.NameState.GetRootAsNameState(buffer);
                name = nameState.Name.LocalizeAndParse();
            }

            return name;
        }

        public Sprite GetSprite(ItemType itemType)
        {
            ItemRepresentationHelper.GetSprite(out var sprite, _session, itemType);
            return sprite;
        }
        void LogisticsEditPanel.IControl.ChangeMode(LogisticsInteractionType mode)
        {
            _logisticsInteraction.ChangeMode(mode);
        }

        #endregion

        /// <summary>
        /// Undoes the constructor's setup: restores the general interaction and removes all six
        /// event handlers.
        /// </summary>
        private void OnClosed()
        {
            _session.GameState.MainGame.InteractionState.Change(_generalInteraction);

            _connectInteraction.LogisticsElementEntered -= LogisticsElementEntered;
            _connectInteraction.LogisticsElementExited -= LogisticsElementExited;
            _connectInteraction.DraggingBegun -= DraggingBegun;
            _connectInteraction.DraggingEnded -= DraggingEnded;
            _connectInteraction.BatchedConnectionResultsReceived -= BatchedConnectionResultsReceived;
            _connectInteraction.LogisticsModelUpdated -= LogisticsModelUpdated;
        }
    }
}
