using System.Text;

namespace GalroLio
{
    /// <summary>
    /// Builds a one-line text of named fields for ToString, e.g.
    /// "ItemSlot { InventoryID: 3, SlotIndex: 0, Data: { CanTake: True, ... } }".
    /// </summary>
    public class FieldWriter
    {
        private readonly StringBuilder _text;
        /// <summary>
        /// True right after an object was opened, when the next field needs no separator.
        /// </summary>
        private bool _atObjectStart;

        public FieldWriter(int capacity)
        {
            _text = new StringBuilder(capacity);
        }

        public void BeginObject(string name)
        {
            _text.Append(name).Append(' ');
            OpenObject();
        }

        public void EndObject()
        {
            _text.Append(" }");
            _atObjectStart = false;
        }

        public void Write(string name, int value)
        {
            WriteField(name, value.ToString());
        }

        public void Write(string name, uint value)
        {
            WriteField(name, value.ToString());
        }

        /// <summary>
        /// Writes the slot data as a nested object field; null data is written as "null".
        /// </summary>
        public static void Pretty(FieldWriter writer, string name, InventorySlotData data)
        {
            if (data == null)
            {
                writer.WriteField(name, "null");
                return;
            }

            writer.StartField(name);
            writer.OpenObject();
            writer.WriteSlotFields(data);
            writer.EndObject();
        }

        /// <summary>
        /// The slot data alone, as an object with the given name.
        /// </summary>
        public static string Pretty(string name, InventorySlotData data)
        {
            var writer = new FieldWriter(128);
            writer.BeginObject(name);
            writer.WriteSlotFields(data);
            writer.EndObject();
            return writer.ToString();
        }

        public override string ToString()
        {
            return _text.ToString();
        }

        private void OpenObject()
        {
            _text.Append('{');
            _atObjectStart = true;
        }

        private void WriteSlotFields(InventorySlotData data)
        {
            WriteField("CanTake", data.CanTake.ToString());
            WriteField("CanPut", data.CanPut.ToString());
            WriteField("HasToBeEntity", data.HasToBeEntity.ToString());
            WriteField("HasToBeMaterial", data.HasToBeMaterial.ToString());
            Write("RequiredComponent", data.RequiredComponent);
            Write("RequiredMaterialID", data.RequiredMaterialID);
            Write("MaxAmount", data.MaxAmount);
            Write("ObjectID", data.ObjectID);
            Write("MaterialID", data.MaterialID);
            Write("MaterialAmount", data.MaterialAmount);
        }

        private void StartField(string name)
        {
            _text.Append(_atObjectStart ? " " : ", ").Append(name).Append(": ");
            _atObjectStart = false;
        }

        private void WriteField(string name, string value)
        {
            StartField(name);
            _text.Append(value);
        }
    }
}
