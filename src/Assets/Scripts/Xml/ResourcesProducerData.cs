/*
 * Extends the building record with a produced resource amount and a boost duration, kept in step
 * with a ResourcesProducerScript.
 */
using System.Xml.Serialization;

[XmlType("ResourcesProducerData")]
public class XML_ResourcesProducerData : XML_BuildingData
{
    /// <summary>
    /// Saved as the ResourceCount element, while BoostTime has no attribute and keeps its property
    /// name as its element.
    /// </summary>
    [XmlElement("ResourceCount")]
    public float Resource { get; set; }
    //длительность действия коэффициента ускорения в секундах
    public float BoostTime { get; set; }

    public XML_ResourcesProducerData()
    {
        
    }

    /// <summary>
    /// The integer resource count is stored as a float.
    /// </summary>
    public XML_ResourcesProducerData(string name, int level, float buildingTime, int resource, float boostTimeSec) : base(name, level, buildingTime)
    {
        Resource = resource;
        BoostTime = boostTimeSec;
    }

    public override void Update()
    {
        base.Update();
        if (!Inst)
        {
            return;
        }
        Resource = (Inst as ResourcesProducerScript).ResourceCount;
        BoostTime = (Inst as ResourcesProducerScript).BoostTime;
    }

    /// <summary>
    /// Inst must be a ResourcesProducerScript; both values are set before base initialization.
    /// </summary>
    public override void Estate()
    {
        (Inst as ResourcesProducerScript).ResourceCount = Resource;
        (Inst as ResourcesProducerScript).BoostTime = BoostTime;
        //обязательно в конце!
        base.Estate();
    }
}
