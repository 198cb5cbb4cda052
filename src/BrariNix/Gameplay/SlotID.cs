/*
 * Kinds of slot; the scene builder gives each slot one through its slotID field.
 */
namespace BrariNix.Gameplay
{
    public enum SlotID
    {
        TRAIN_CHARACTERS,
        TRAIN_SMALL_OBJECTS,
        Character,
        Seat,
        Bin,
        Surface,
        COFFEE_MACHINE,
        Door,
        Basket,
        Eyes,
        Woodlog,
        HOUSE_ROOF
    }
}
