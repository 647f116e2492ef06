/*
 * Root of the units XML, with a lookup by unit type.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

[XmlRoot("UnitsDescriptions")]
public class XML_UnitsRoot
{
    //массив описаний юнитов
    [XmlArray("Units"), XmlArrayItem("Unit")]
    public List<XML_UnitDescription> Units = new List<XML_UnitDescription>();

    /// <summary>
    /// Gives the first description with that TypeId, or null when none matches.
    /// </summary>
    public XML_UnitDescription GetDescription(UnitTypes type)
    {
        return Units.FirstOrDefault(u => u.TypeId == type);
    }
}
