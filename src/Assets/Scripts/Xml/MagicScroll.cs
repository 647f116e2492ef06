using System.Xml.Serialization;

[XmlType("MagicScroll")]
public class XML_MagicScroll : XML_Equipment
{
    public UnitsSourceTypes Source { get; set; }
    public StatType BuffStat { get; set; }
    //число, "min-max" для урона или имя UnitsSourceTypes для защиты
    public string BuffValue { get; set; }
    public bool IsDebuff { get; set; }
}
