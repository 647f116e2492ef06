/*
 * A storage building that also produces, with a production rate for each level.
 */
using System.Xml.Serialization;

[XmlType("ResourcesProducerDescription")]
public class XML_ResourcesProducerDescription : XML_ResourcesStorageDescription
{
    //производство в час
    [XmlArray("ProductionArray"), XmlArrayItem("Production")]
    public float[] ProductionArray { get; set; }
}
