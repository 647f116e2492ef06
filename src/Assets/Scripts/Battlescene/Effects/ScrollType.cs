/// <summary>
/// Names the six kinds of magic scroll.
/// </summary>
public enum ScrollType
{
    WindDefence,
    Haste,
    Inspiration,
    StoneSkin,
    Might,
    Lightning
}
