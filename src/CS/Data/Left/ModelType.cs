namespace CS.Data.Left
{
    /// <summary>
    /// How a product sits in the room; the catalogue gives it in the modelType attribute.
    /// </summary>
    public enum ModelType
    {
        PARTITION,
        CARPET,
        IMPLANT,
        FASTEN,
        WINDOW,
        TOGROUNDWINDOW,
        SUSPEND,
        DOOR
    }
}
