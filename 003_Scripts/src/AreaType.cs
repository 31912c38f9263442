/// <summary>
/// Classifies an area as Limit, Prohibit or OutputSignal, with fixed integer values 0, 1 and 2.
/// </summary>
public enum AreaType
{
    Limit = 0,
    Prohibit = 1,
    OutputSignal = 2
}
