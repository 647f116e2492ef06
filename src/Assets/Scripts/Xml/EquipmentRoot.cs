/*
 * Root of the equipment XML, which mixes Equipment and MagicScroll elements in one list.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

[XmlRoot("EquipmentDescriptions")]
public class XML_EquipmentRoot
{
    //массив описаний снаряжения и свитков
    [XmlArray("Equipments")]
    [XmlArrayItem("Equipment", typeof(XML_Equipment))]
    [XmlArrayItem("MagicScroll", typeof(XML_MagicScroll))]
    public List<XML_Equipment> Equipments = new List<XML_Equipment>();

    /// <summary>
    /// Gives the first entry whose TypeId equals typeId under ordinal, case-sensitive comparison,
    /// or null.
    /// </summary>
    public XML_Equipment GetDescription(string typeId)
    {
        return Equipments.FirstOrDefault(e => e.TypeId == typeId);
    }
}
