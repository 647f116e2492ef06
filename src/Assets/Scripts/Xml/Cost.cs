/*
 * A resource cost read from XML that converts implicitly to BuildCost.
 */
using System.Xml.Serialization;

[XmlType("Cost")]
public class XML_Cost
{
    public int Gold { get; set; }
    public int Wood { get; set; }
    public int Population { get; set; }
    public float Time { get; set; }
    public int Crystals { get; set; }

    /// <summary>
    /// Passes the fields in constructor order; a null cost throws NullReferenceException here.
    /// </summary>
    public static implicit operator BuildCost(XML_Cost cost)
    {
        return new BuildCost(cost.Gold, cost.Wood, cost.Population, cost.Time, cost.Crystals);
    }
}
