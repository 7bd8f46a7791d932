/*
 * Creates, tracks and recycles the connection lines drawn between logistics widgets. Lines are
 * grouped in a dictionary under a LineSource key made of entity ID, slot and kind. This lets an
 * entity's own lines, a viewed slot's lines and an edited slot's lines live side by side, and be
 * removed separately, even when they show the same connections. Each Create call first deletes
 * what its key held and then spawns pooled lines through AddSlotLines. TryUpdateModel replays
 * those calls for a changed model. Flashed lines are kept apart and destroyed instead of recycled.
 * Initialize must run before any line is made.
 */
using System;
using System.Collections.Generic;
using GalroLio.Utilities;
using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// Draws the connection lines between logistics widgets: the lines of a hovered entity, of a
    /// hovered slot (View) and of the selected slot (Edit, with delete and priority controls), and the
    /// short flash of a new connection. Each source keeps its own lines until it is deleted.
    /// </summary>
    public class ConnectionLineManager
    {
        /// <summary>
        /// View and Edit lines are stored under different source kinds, so the same slot can show
        /// both at once.
        /// </summary>
        public enum SlotLineType
        {
            View,
            Edit
        }

        // GUI element variants of LogisticsConnectionLine
        private const int PLAIN_LINE_VARIANT = 0;
        /// <summary>
        /// Only Edit slot lines use this variant; entity lines, View lines and flashes use the
        /// plain one.
        /// </summary>
        private const int EDIT_LINE_VARIANT = 1;

        private enum SourceKind
        {
            Entity,
            ViewSlot,
            EditSlot
        }

        /// <summary>
        /// This is the key of _lines. Entity sources use slot -1, so they never equal a slot source
        /// of the same entity.
        /// </summary>
        private struct LineSource : IEquatable<LineSource>
        {
            public uint EntityID;
            public int Slot;
            public SourceKind Kind;

            public LineSource(uint entityID, int slot, SourceKind kind)
            {
                EntityID = entityID;
                Slot = slot;
                Kind = kind;
            }

            /// <summary>
            /// Dictionary's default comparer uses this IEquatable implementation for lookups,
            /// comparing all three fields.
            /// </summary>
            public bool Equals(LineSource other)
            {
                return EntityID == other.EntityID && Slot == other.Slot && Kind == other.Kind;
            }

            public override int GetHashCode()
            {
                // For large IDs the cast to int wraps. This changes only the hash spread, not
                // equality.
                return ((int)EntityID * 397) ^ (Slot * 31) ^ (int)Kind;
            }
        }

        private RectTransform _lineLayer;
        private LogisticsWidgetsManager _widgets;
        private SessionManager _session;

        /// <summary>
        /// One list per source. A source's lines are always recycled together, when that source is
        /// deleted or created again.
        /// </summary>
        private Dictionary<LineSource, List<LogisticsConnectionLine>> _lines = new Dictionary<LineSource, List<LogisticsConnectionLine>>();
        /// <summary>
        /// Flashing lines never enter _lines, so DeleteLines and TryUpdateModel leave them alone;
        /// only DeleteAllLines and the flash callback remove them.
        /// </summary>
        private List<LogisticsConnectionLine> _flashingLines = new List<LogisticsConnectionLine>();

        /// <summary>
        /// Only pooled lines spawned through SpawnLine are subscribed, so flashed lines raise
        /// neither event.
        /// </summary>
        public event Action<ConnectionEntity, ConnectionEntity> ConnectionDeleteClicked;
        public event Action<ConnectionEntity, ConnectionEntity, int> ModifyPriority;

        public void Initialize(RectTransform lineLayer, LogisticsWidgetsManager widgets, SessionManager session)
        {
            _lineLayer = lineLayer;
            _widgets = widgets;
            _session = session;
        }

        public void CreateLinesFromEntity(LogisticsModel model)
        {
            LineSource source = new LineSource(model.ID, -1, SourceKind.Entity);
            // Deleting first recycles the previous lines and keeps the Dictionary.Add below from
            // throwing on a key that is already present.
            DeleteLines(source);

            List<LogisticsConnectionLine> lines = new List<LogisticsConnectionLine>();
            // All slots of the entity add their lines to one list under the single entity key.
            for (int i = 0; i < model.Slots.Count; i++)
            {
                AddSlotLines(lines, model, model.Slots[i], PLAIN_LINE_VARIANT);
            }
            _lines.Add(source, lines);
        }

        public void DeleteLinesFromEntity(LogisticsModel model)
        {
            DeleteLines(new LineSource(model.ID, -1, SourceKind.Entity));
        }

        /// <summary>
        /// slot is the reservation slot index, as LogisticsWidgetSlot.SlotIndex.
        /// </summary>
        public void CreateLinesFromSlot(LogisticsModel model, int slot, SlotLineType type)
        {
            LineSource source = new LineSource(model.ID, slot, ToKind(type));
            DeleteLines(source);

            int representation;
            // The model maps reservation slot indices to positions in Slots. A slot with no
            // mapping gets no lines, and since its old lines were already deleted, this call then
            // just clears it.
            if (!model.ReservationToRepresentation.TryGetValue(slot, out representation))
            {
                return;
            }

            List<LogisticsConnectionLine> lines = new List<LogisticsConnectionLine>();
            // For example, reservation slot 4 mapped to representation 1 draws the lines of
            // model.Slots[1].
            AddSlotLines(lines, model, model.Slots[representation], type == SlotLineType.Edit ? EDIT_LINE_VARIANT : PLAIN_LINE_VARIANT);
            _lines.Add(source, lines);
        }

        public void DeleteLinesFromSlot(LogisticsModel model, int slot, SlotLineType type)
        {
            DeleteLines(new LineSource(model.ID, slot, ToKind(type)));
        }

        /// <summary>
        /// Redraws the lines shown for the entity of the updated model from its new connections; a
        /// slot that is gone loses its lines.
        /// </summary>
        public void TryUpdateModel(LogisticsModel oldModel, LogisticsModel newModel)
        {
            // The keys are copied first because the Create calls below remove and add dictionary
            // entries, which would make enumerating _lines.Keys throw.
            List<LineSource> sources = new List<LineSource>();
            foreach (LineSource source in _lines.Keys)
            {
                if (source.EntityID == oldModel.ID)
                {
                    sources.Add(source);
                }
            }

            for (int i = 0; i < sources.Count; i++)
            {
                LineSource source = sources[i];
                // Each matching source is created again from newModel with the same kind and slot.
                // The Create call deletes the old lines itself.
                switch (source.Kind)
                {
                    case SourceKind.Entity:
                        CreateLinesFromEntity(newModel);
                        break;
                    case SourceKind.ViewSlot:
                        CreateLinesFromSlot(newModel, source.Slot, SlotLineType.View);
                        break;
                    case SourceKind.EditSlot:
                        CreateLinesFromSlot(newModel, source.Slot, SlotLineType.Edit);
                        break;
                }
            }
        }

        /// <summary>
        /// Shows a line between the two slots that fades out and is then destroyed. Flashed lines are
        /// not pooled: the flash leaves them transparent.
        /// </summary>
        public void FlashConnectionLine(ConnectionEntity from, ConnectionEntity to, LogisticsWidget fromWidget, LogisticsWidget toWidget)
        {
            // The line is instantiated directly, not taken from the pool, and drawn one-way with a
            // split value of 0.
            LogisticsConnectionLine line = UnityEngine.Object.Instantiate(_session.GUIElements.Misc.Get<LogisticsConnectionLine>(PLAIN_LINE_VARIANT), _lineLayer);
            line.transform.localScale = Vector3.one;
            line.MakeUnidirectional();
            line.Initialize(fromWidget, toWidget, from, to, 0);

            _flashingLines.Add(line);
            // The callback runs when the flash has finished.
            line.Flash(() =>
            {
                // The line may already be gone with DeleteAllLines.
                if (_flashingLines.Remove(line))
                {
                    UnityEngine.Object.Destroy(line.gameObject);
                }
            });
        }

        public void DeleteAllLines()
        {
            // Pooled lines return to the pool without their subscriptions. Flashing lines are
            // destroyed; their pending flash callbacks then find them gone from the list and do
            // nothing.
            foreach (List<LogisticsConnectionLine> lines in _lines.Values)
            {
                RecycleLines(lines);
            }
            _lines.Clear();

            for (int i = 0; i < _flashingLines.Count; i++)
            {
                UnityEngine.Object.Destroy(_flashingLines[i].gameObject);
            }
            _flashingLines.Clear();
        }

        /// <summary>
        /// This only moves existing lines, both pooled and flashing, to follow their widgets; it
        /// creates and removes nothing.
        /// </summary>
        public void UpdateTransforms()
        {
            foreach (List<LogisticsConnectionLine> lines in _lines.Values)
            {
                for (int i = 0; i < lines.Count; i++)
                {
                    lines[i].UpdateTransform();
                }
            }

            for (int i = 0; i < _flashingLines.Count; i++)
            {
                _flashingLines[i].UpdateTransform();
            }
        }

        private static SourceKind ToKind(SlotLineType type)
        {
            return type == SlotLineType.Edit ? SourceKind.EditSlot : SourceKind.ViewSlot;
        }

        /// <summary>
        /// One line per connection of the slot, drawn from the sending slot to the receiving one. A
        /// partner that both sends to and receives from this slot gets one line with arrows both ways.
        /// </summary>
        private void AddSlotLines(List<LogisticsConnectionLine> lines, LogisticsModel model, LogisticsSlot slot, int variant)
        {
            // The slot is identified by its reservation slot, the same index the partners'
            // connections refer to.
            ConnectionEntity self = new ConnectionEntity(model.ID, slot.Reservation.Slot);
            LogisticsWidget selfWidget = _widgets.FindWidget(model.ID);

            // Every output gets a line going out from this slot. An output whose partner is also
            // an input becomes one two-way line, and the input loop skips that partner. For
            // example, outputs to A and B and inputs from B and C give three lines: A out, B both
            // ways, C in.
            for (int i = 0; i < slot.OutputConnections.Count; i++)
            {
                OutputConnectionEntity output = slot.OutputConnections[i];
                LogisticsWidget otherWidget = _widgets.FindWidget(output.CEntity.EntityID);
                // An output carries its own split value.
                LogisticsConnectionLine line = SpawnLine(variant, selfWidget, otherWidget, self, output.CEntity, output.SplitValue);

                if (ContainsInput(slot, output.CEntity))
                {
                    line.MakeBidirectional();
                }
                lines.Add(line);
            }

            for (int i = 0; i < slot.InputConnections.Count; i++)
            {
                ConnectionEntity input = slot.InputConnections[i];
                if (ContainsOutput(slot, input))
                {
                    continue;
                }

                LogisticsWidget otherWidget = _widgets.FindWidget(input.EntityID);
                // An input's split value is kept on the other entity's sending slot, so it is
                // looked up there.
                lines.Add(SpawnLine(variant, otherWidget, selfWidget, input, self, SplitValueOf(input, self)));
            }
        }

        private static bool ContainsInput(LogisticsSlot slot, ConnectionEntity entity)
        {
            for (int i = 0; i < slot.InputConnections.Count; i++)
            {
                if (slot.InputConnections[i] == entity)
                {
                    return true;
                }
            }
            return false;
        }

        private static bool ContainsOutput(LogisticsSlot slot, ConnectionEntity entity)
        {
            for (int i = 0; i < slot.OutputConnections.Count; i++)
            {
                if (slot.OutputConnections[i].CEntity == entity)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The split value (priority) of a connection is kept by the sending slot.
        /// </summary>
        private uint SplitValueOf(ConnectionEntity from, ConnectionEntity to)
        {
            // Returns 0 when the sending entity has no model, when its slot has no mapping, or
            // when that slot has no output to the receiving slot.
            LogisticsModel fromModel = _widgets.GetLogisticsModel(from.EntityID);
            int representation;
            if (fromModel == null || !fromModel.ReservationToRepresentation.TryGetValue(from.SlotIndex, out representation))
            {
                return 0;
            }

            List<OutputConnectionEntity> outputs = fromModel.Slots[representation].OutputConnections;
            for (int i = 0; i < outputs.Count; i++)
            {
                if (outputs[i].CEntity == to)
                {
                    return outputs[i].SplitValue;
                }
            }
            return 0;
        }

        private LogisticsConnectionLine SpawnLine(int variant, LogisticsWidget fromWidget, LogisticsWidget toWidget, ConnectionEntity from, ConnectionEntity to, uint splitValue)
        {
            // The line is taken from the pool under the line layer. Its direction is reset to
            // one-way because AddSlotLines makes some lines two-way, and instances are reused.
            LogisticsConnectionLine line = _session.GUIElements.Misc.Get<LogisticsConnectionLine>(variant).Spawn(_lineLayer);
            line.transform.localScale = Vector3.one;
            line.MakeUnidirectional();
            line.Initialize(fromWidget, toWidget, from, to, splitValue);

            // RecycleLine removes these subscriptions again, so a reused instance does not report
            // twice.
            line.ConnectionDeleteClicked += OnConnectionDeleteClicked;
            line.ModifyPriority += OnModifyPriority;
            return line;
        }

        private void DeleteLines(LineSource source)
        {
            List<LogisticsConnectionLine> lines;
            // Does nothing for a source that has no lines.
            if (_lines.TryGetValue(source, out lines))
            {
                RecycleLines(lines);
                _lines.Remove(source);
            }
        }

        private void RecycleLines(List<LogisticsConnectionLine> lines)
        {
            for (int i = 0; i < lines.Count; i++)
            {
                RecycleLine(lines[i]);
            }
        }

        private void RecycleLine(LogisticsConnectionLine line)
        {
            // The line is unsubscribed before it goes back to the pool.
            line.ConnectionDeleteClicked -= OnConnectionDeleteClicked;
            line.ModifyPriority -= OnModifyPriority;
            line.Recycle();
        }

        private void OnConnectionDeleteClicked(ConnectionEntity from, ConnectionEntity to)
        {
            ConnectionDeleteClicked?.Invoke(from, to);
        }

        private void OnModifyPriority(ConnectionEntity from, ConnectionEntity to, int delta)
        {
            ModifyPriority?.Invoke(from, to, delta);
        }
    }
}
