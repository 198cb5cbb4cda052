/*
 * Kinds of draggable object, set on each Draggable's ID when the scene is built.
 */
namespace BrariNix.Gameplay
{
    public enum ObjectID
    {
        CHARACTER,
        CROP,
        Bag,
        FOOD,
        HAT,
        COFFEE_MUG,
        SUNGLASS,
        TICKET,
        ANIMAL,
        BIRD,
        BASKET
    }
}
