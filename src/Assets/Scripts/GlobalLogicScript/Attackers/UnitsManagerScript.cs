using System.Collections.Generic;
using UnityEngine;
using System.IO;

public class UnitsManagerScript : MonoBehaviour {

    public static UnitsManagerScript Instance;
    public Sprite[] UnitImages;
    public Sprite[] UnitSmallImages;
    public TextAsset XmlUnitsDescription;
    public GameObject[] UnitPrefabs;
    public Transform UnitsRoot;
    //список юнитов в качестве массива для поиска в нем
    List<UnitScript> _unitsList = new List<UnitScript>();
    List<UnitScript> _battleUnitsList = new List<UnitScript>();
    private string _dataPath;

    public List<UnitScript> GetAllUnits()
    {
        var list = new List<UnitScript>();
        list.AddRange(_unitsList);
        return list;
    }
    public List<UnitScript> GetBattleUnits()
    {
        var list = new List<UnitScript>();
        list.AddRange(_battleUnitsList);
        return list;
    }
    public void SetBattleUnits(UnitScript[] units)
    {
        foreach (var u in _unitsList)
        {
            u.IsInSquad = false;
        }
        foreach (var u in units)
        {
            u.IsInSquad = true;
        }
        _battleUnitsList.Clear();
        _battleUnitsList.AddRange(units);
    }
    /// <summary>
    /// Возвращает юнитов в родительский объект после боя.
    /// </summary>
    public void ReturnUnits()
    {
        foreach (var u in _battleUnitsList)
        {
            u.GetComponent<BattleAgentScript>().Reset();
            u.transform.SetParent(UnitsRoot, false);
            if (u.IsDead)
            {
                u.IsInSquad = false;
            }
        }
        _battleUnitsList.RemoveAll(u => u.IsDead);
        UnitsData.UpdateAll();
        SaveXml();
    }
    /// <summary>
    /// Лечит всех юнитов после боя.
    /// </summary>
    public void RestoreUnits()
    {
        foreach (var u in _unitsList)
        {
            if (u.IsDead)
            {
                u.Ressurection();
            }
            else
            {
                u.RestoreHealth();
            }
        }
    }
    //статические данные юнитов
    public XML_UnitsRoot UnitsDescriptions { get; private set; }
    //данные юнитов
    public XML_UnitsDataRoot UnitsData { get; private set; }

    /// <summary>
    /// Загружает данные юнитов из файла сохранения, если он есть, иначе - генерирует новые. Создает юнитов.
    /// </summary>
    void InitGameData()
    {
        //загружаем данные юнитов из статичного файла
        if (XmlUnitsDescription == null)
        {
            Debug.LogError("No xml for units descriptions!");
        }
        else
        {
            var stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(XmlUnitsDescription.text));
            var reader = new StreamReader(stream);
            UnitsDescriptions = XML_Generator.DeXmlUnits(reader);
        }
        //загружаем данные юнитов из файла
        _dataPath = Application.persistentDataPath + "/Units data.xml";
        if (System.IO.File.Exists(_dataPath))
        {
            UnitsData = XML_Serializer.DeXmlUnits(_dataPath);
        }
        else
        {
            SetDefault();
        }
        Generate();
    }
    /// <summary>
    /// Заполняет список юнитов данными по умолчанию.
    /// </summary>
    void SetDefault()
    {
        UnitsData = new XML_UnitsDataRoot();
    }
    /// <summary>
    /// Создаем юнитов и проинициализируем их данными.
    /// </summary>
    void Generate()
    {
        foreach (var item in UnitsData.Units)
        {
            int k = (int)item.TypeId;
            GameObject gObj = Instantiate(UnitPrefabs[k]) as GameObject;
            var unit = gObj.GetComponent<UnitScript>();
            gObj.transform.SetParent(UnitsRoot, false);
            _unitsList.Add(unit);
            item.Inst = unit;
            item.Estate();
            if (unit.IsInSquad)
            {
                _battleUnitsList.Add(unit);
            }
        }
    }
    /// <summary>
    /// Cериализует данные юнитов в файл сохранения.
    /// </summary>
    public void SaveXml()
    {
        XML_Serializer.SaveXml(UnitsData, _dataPath);
    }

    void Awake()
    {
        if (!Instance)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            InitGameData();
        }
        else if (Instance != this)
        {
            Destroy(gameObject);
        }
    }
    /// <summary>
    /// Создает юнита указанного типа.
    /// </summary>
    public void OnUnitBuild(UnitTypes type)
    {
        GameObject gObj = Instantiate(UnitPrefabs[(int)type]) as GameObject;
        gObj.transform.SetParent(UnitsRoot, false);
        var unit = gObj.GetComponent<UnitScript>();
        XML_UnitDescription d = UnitsDescriptions.GetDescription(type);
        var data = new XML_UnitData(type, 1, 0, d.MaxHp);
        data.Inst = unit;
        data.Estate();
        UnitsData.AddItem(data);
        _unitsList.Add(unit);
        TutorialManagerScript.Instance.CheckConditions();
    }
    /// <summary>
    /// Заменяет юнита указанного типа данными его предыдущего. Используется при тренировке до последнего уровня.
    /// </summary>
    public void ReplaceUnit(UnitScript oldUnit, UnitTypes newUnitType)
    {
        //обновим данные
        oldUnit.UpdateState();
        //сначала создаем нового
        GameObject gObj = Instantiate(UnitPrefabs[(int)newUnitType]) as GameObject;
        gObj.transform.SetParent(UnitsRoot, false);
        var newUnit = gObj.GetComponent<UnitScript>();
        //устанавливаем значения нового в соответствии с предыдущими
        var newData = UnitsData.GetUnitData(oldUnit);
        newData.Inst = newUnit;
        newData.Estate();
        //заменяем в списках нового на старого
        _unitsList.Remove(oldUnit);
        _unitsList.Add(newUnit);
        if (oldUnit.IsInSquad)
        {
            _battleUnitsList.Remove(oldUnit);
            _battleUnitsList.Add(newUnit);
        }
        //удаляем старый GameObject
        Destroy(oldUnit.gameObject);
    }
}
