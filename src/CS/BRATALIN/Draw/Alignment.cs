namespace CS.BRATALIN.Draw
{
    /// <summary>
    /// Which guide lines a point lines up with (DisposePoint.GetAlingnment): both, the level one,
    /// the vertical one, or none.
    /// </summary>
    public enum Alignment
    {
        all,
        level,
        vertical,
        no
    }
}
