/*
 * The locations read from XML, kept in file order.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

[XmlRoot("LocationsDescriptions")]
public class XML_LocationsRoot
{
    //массив описаний локаций по порядку
    [XmlArray("Locations"), XmlArrayItem("Location")]
    public List<XML_LocationDescription> Locations = new List<XML_LocationDescription>();

    /// <summary>
    /// Indexes by position; an index outside 0..Count-1 throws ArgumentOutOfRangeException.
    /// </summary>
    public XML_LocationDescription GetDescription(int index)
    {
        return Locations[index];
    }
}
