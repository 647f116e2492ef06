/// <summary>
/// Grows stat by BuffValue as a fraction: 200 with 0.1 becomes 220.
/// </summary>
public class IncreaseStatByPercentBuff : IncreaseStatBuff
{
    public override void ApplyEffect(ref float stat)
    {
        stat += (stat * BuffValue);
    }
}
