/*
 * Two sound kinds, named like the pluck and insertion clips that slots carry.
 */
namespace BrariNix.Gameplay
{
    public enum SoundType
    {
        PLUCK,
        INSERTION
    }
}
