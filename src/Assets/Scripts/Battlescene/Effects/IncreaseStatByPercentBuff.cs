public class IncreaseStatByPercentBuff : IncreaseStatBuff
{
    public override void ApplyEffect(ref float stat)
    {
        base.ApplyEffect(ref stat);
        stat += (stat * BuffValue);
    }
}
