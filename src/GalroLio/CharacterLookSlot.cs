/*
 * Lists the eight character appearance slots, numbered 0 through 7 from head to shoes.
 */
namespace GalroLio
{
    public enum CharacterLookSlot
    {
        Head = 0,
        HeadWear = 1,
        Glasses = 2,
        Face = 3,
        Gloves = 4,
        Upper = 5,
        Lower = 6,
        Shoes = 7,
    }
}
