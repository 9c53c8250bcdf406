namespace CS.UI
{
    /// <summary>
    /// Side towards which BatchCopy lays its copies.
    /// </summary>
    public enum direction
    {
        front,
        back,
        left,
        right
    }

    /// <summary>
    /// BatchCopy: copy the one selected item, or the multi-selection.
    /// </summary>
    public enum CopyMode
    {
        one,
        batch
    }
}
