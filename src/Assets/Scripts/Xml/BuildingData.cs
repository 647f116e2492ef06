/*
 * Holds the saved state of one building and moves it between the XML record and its live
 * BuildingScript. Update reads the object into the record, and Estate writes the record back and
 * initializes the object.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;

[XmlType("BuildingData")]
public class XML_BuildingData
{
    /// <summary>
    /// Runtime link only, so after loading it must be set before Estate is called.
    /// </summary>
    BuildingScript _inst;
    //не сохраняем и не загружаем
    [XmlIgnore]
    public BuildingScript Inst
    {
        get
        {
            return _inst;
        }
        set
        {
            _inst = value;
        }
    }

    [XmlElement("TypeId")]
    public string TypeId { get; set; }

    [XmlElement("Level")]
    public int Level { get; set; }

    [XmlElement("BuildingTime")]
    public float BuildingTime { get; set; }

    [XmlElement("BuildingState")]
    public BuildingScript.BuildingState State { get; set; }

    /// <summary>
    /// XmlSerializer needs a parameterless constructor.
    /// </summary>
    public XML_BuildingData()
    {

    }

    public XML_BuildingData(string name, int level, float buildingTime)
    {
        TypeId = name;
        Level = level;
        BuildingTime = buildingTime;
        // New records start in the Build state.
        State = BuildingScript.BuildingState.Build;
    }

    /// <summary>
    /// Обновляет данные.
    /// </summary>
    public virtual void Update()
    {
        // With no linked object the record keeps its last values.
        if (!_inst)
        {
            return;
        }
        Level = Inst.Level;
        BuildingTime = Inst.BuildTime;
        State = Inst.State;
    }
    /// <summary>
    /// Устанавливает объекту данные из заполненного класса.
    /// </summary>
    public virtual void Estate()
    {
        // Inst must be set. All values are assigned before Initialize and CalculateOfflineBuild so
        // those see the loaded state.
        Inst.State = State;
        Inst.BuildTime = BuildingTime;
        Inst.Level = Level;
        Inst.Type = BuildingTypesConverter.GetType(TypeId);
        Inst.Initialize();
        Inst.CalculateOfflineBuild();
    }
}
