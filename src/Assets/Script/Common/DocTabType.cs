/// <summary>
/// Four document tab kinds, numbered zero to three in listed order.
/// </summary>
public enum DocTabType
{
    Research,
    Diagram,
    SELROTEC,
    DataBase
}
