namespace GalroLio.Assets
{
    /// struct to represent how many stacks of material to add
    public struct MaterialStackAmount
    {
        /// <summary>
        /// The material whose stacks are counted.
        /// </summary>
        public CraftingMaterial Material;
        /// <summary>
        /// A byte, so at most 255 stacks per entry.
        /// </summary>
        public byte NumStacks;
    }
}
