/*
 * One battle location read from XML: its name, its reward and the placements of its enemy units.
 */
using System.Xml.Serialization;

[XmlType("LocationDescription")]
public class XML_LocationDescription
{
    public string Name { get; set; }
    public Resources Reward { get; set; }

    //враги: TypeId и BattlePosition (ряд, номер)
    [XmlArray("AiUnitsArray"), XmlArrayItem("Unit")]
    public XML_UnitData[] AiUnitsArray { get; set; }
}
