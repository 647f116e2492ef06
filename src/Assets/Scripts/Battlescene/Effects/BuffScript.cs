/// <summary>
/// Holds a scroll effect's target stat, raw value text and debuff flag on top of ScrollScript;
/// subclasses change a stat through ApplyEffect.
/// </summary>
public class BuffScript : ScrollScript
{
    public BuffScript(){}
    public BuffScript(ScrollType typeId, UnitsSourceTypes source) : base(typeId, source){}
    public StatType BuffStat { get; set; }
    public string BuffValueRaw { get; set; }
    public bool IsDebuff { get; set; }

    /// <summary>
    /// Sets every field in one call, for instances made through the parameterless constructor, as
    /// EffectsManager does after Activator.CreateInstance.
    /// </summary>
    public void Init(ScrollType typeId, UnitsSourceTypes source, StatType buffStat, string buffValue, bool debuff)
    {
        TypeId = typeId;
        Source = source;
        BuffStat = buffStat;
        BuffValueRaw = buffValue;
        IsDebuff = debuff;
    }

    public virtual void ApplyEffect(ref float stat){}
}
