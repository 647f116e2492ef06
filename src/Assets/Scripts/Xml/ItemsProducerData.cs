/*
 * Extends the building record with the producer's order array, exchanged with an
 * ItemsProducerScript.
 */
using System.Xml.Serialization;

[XmlType("ItemsProducerData")]
public class XML_ItemsProducerData : XML_BuildingData
{
    [XmlArray("OrdersArray"), XmlArrayItem("Order")]
    public Order[] Orders { get; set; }

    public XML_ItemsProducerData()
    {

    }

    public XML_ItemsProducerData(string name, int level, float buildingTime, Order[] orders) : base(name, level, buildingTime)
    {
        Orders = orders;
    }

    public override void Update()
    {
        base.Update();
        // Without a linked object the saved orders stay as they were.
        if (!Inst)
        {
            return;
        }
        Orders = (Inst as ItemsProducerScript).Orders;
    }
    /// <summary>
    /// Inst must be an ItemsProducerScript, and the orders are set before base initialization runs.
    /// </summary>
    public override void Estate()
    {
        (Inst as ItemsProducerScript).Orders = Orders;
        //обязательно в конце!
        base.Estate();
    }
}
