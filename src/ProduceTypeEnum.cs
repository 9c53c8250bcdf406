/// <summary>
/// Catalogue and bundle types. The names equal the bundle names and the ProduceItemData.produceType
/// strings, which are turned back into this enum with Enum.Parse. initState (0) means none yet.
/// </summary>
public enum ProduceTypeEnum
{
    initState,
    window,
    environment,
    product,
    decoration,
    texture,
    model,
    book
}
