/*
 * Links one slot's data to its owning inventory and index. The data object is created once and
 * refilled in place by FromFlat, so anyone holding Data sees later updates. ToString writes the
 * inventory ID, the index and the pretty-printed data.
 */
namespace GalroLio 
{    
    public class InventorySlot
    {
        public readonly Inventory Inventory;
        public readonly int Index;
        
        public InventorySlotData Data { get { return _data; } }

        private InventorySlotData _data;

        public InventorySlot(Inventory parent, int index)
        {
            Inventory = parent;
            Index = index;
            _data = new InventorySlotData();
        }

        public void FromFlat(engineflats.InventorySlot slot)
        {
            _data.FromFlat(slot);
        }

        #region Object Override

        public override string ToString()
        {
            FieldWriter fw = new FieldWriter(128);
            fw.BeginObject("ItemSlot");

            fw.Write("InventoryID", Inventory.ID);
            fw.Write("SlotIndex", Index);

            FieldWriter.Pretty(fw, "Data", Data);

            fw.EndObject();

            return fw.ToString();
        }
        #endregion
    }
}
