/*
 * One forge item or scroll read from XML: id, name, description and cost; XML_MagicScroll extends
 * it.
 */
using System.Xml.Serialization;

[XmlType("Equipment")]
public class XML_Equipment
{
    //имя из ForgeItems или ScrollType
    public string TypeId { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public XML_Cost Cost { get; set; }
}
