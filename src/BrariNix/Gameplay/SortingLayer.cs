namespace BrariNix.Gameplay
{
    /// <summary>
    /// The game's sorting layer names
    /// </summary>
    public enum SortingLayer
    {
        GameObjects
    }
}
