/// <summary>
/// Adds the description's value, parsed as a float, to the stat passed in by reference.
/// </summary>
public class IncreaseStatBuff : BuffScript
{
    protected float BuffValue
    {
        get
        {
            float value;
            // If parsing fails, TryParse leaves value at 0 and the buff adds nothing; the text "5"
            // adds 5.
            float.TryParse(BuffValueRaw, out value);
            return value;
        }
    }

    public override void ApplyEffect(ref float stat)
    {
        base.ApplyEffect(ref stat);
        stat += BuffValue;
    }
}
