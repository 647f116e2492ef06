/*
 * Fills the unit details panel with the unit's sprite, localized name and stat sheet, plus an
 * upgrade section for the first upgrade option when one exists. Init does all the work and then
 * shows the panel. The upgrade button calls the unit's Upgrade with that same first option and
 * then asks the parent units panel to refresh. The listener is attached once in Awake, so Init can
 * run many times without stacking handlers.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class UnitInfoPanelScript : MonoBehaviour
{
    public Image UnitImage;
    public Text UnitName;
    public GameObject UpgradePanel;
    public Text UpgradeUnitName;
    public RequiredItemIndicatorScript[] ReqIndicators;
    public Text GoldText;
    public Button UpgradeButton;
    public Text ParamsText;

    private UnitScript _unit;
    private UnitsPanelScript _unitsPanel;

    void Awake()
    {
        _unitsPanel = GetComponentInParent<UnitsPanelScript>();
        UpgradeButton.onClick.AddListener(OnUpgradeClick);
    }

    public void Init(UnitScript unit)
    {
        _unit = unit;
        XML_UnitDescription desc = _unit.XmlDescription;
        UnitImage.sprite = UnitsManagerScript.Instance.UnitSmallImages[(int)_unit.TypeId];
        UnitName.text = LocalizationManager.GetText(desc.Name);

        if (desc.UpgradesArray.Any())
        {
            UpgradePanel.SetActive(true);
            // Only the first entry of UpgradesArray is shown and upgraded to, so the panel and
            // OnUpgradeClick always agree on the target.
            XML_UnitDescription upgDesc = UnitsManagerScript.Instance.UnitsDescriptions.GetDescription(desc.UpgradesArray[0]);
            UpgradeUnitName.text = LocalizationManager.GetText(upgDesc.Name);
            SetRequiredItems(upgDesc);
            GoldText.text = upgDesc.Cost.Gold.ToString();
            // Gold turns red when the cost can't be paid, but the button state below also depends
            // on level and items.
            GoldText.color = GlobalDataScript.Instance.CanBuild(upgDesc.Cost) ? Color.white : Color.red;

            // All three must hold: level above 1, the required items available, and the gold cost
            // affordable.
            bool isUpg = unit.Level > 1 && GlobalDataScript.Instance.CanHire(upgDesc.RequiredItems) && GlobalDataScript.Instance.CanBuild(upgDesc.Cost);
            UpgradeButton.interactable = isUpg;
        }
        else
        {
            UpgradePanel.SetActive(false);
        }
        SetParams();
        gameObject.SetActive(true);
    }

    private void SetParams()
    {
        XML_UnitDescription desc = _unit.XmlDescription;
        // Placeholders {0}–{14} match the fifteen arguments in order; Exp and Hp are cast to int,
        // so 12.7 HP shows as 12 here.
        string text = string.Format(LocalizationManager.GetText("uInfLevel") + ": {0}\n\n"
            + LocalizationManager.GetText("uInfExp") + ": {1}/{2}\n"
            + LocalizationManager.GetText("uInfHp") + ": {3}/{4}\n"
            + LocalizationManager.GetText("uInfDmg") + ": {5}-{6}\n"
            + LocalizationManager.GetText("uInfArmorClass") + ": {7}\n"
            + LocalizationManager.GetText("uInfAccuracy") + ": {8}\n"
            + LocalizationManager.GetText("uInfInitiative") + ": {9}\n"
            + LocalizationManager.GetText("uInfSource") + ": {10}\n"
            + LocalizationManager.GetText("uInfDefence") + ": {11}\n"
            + LocalizationManager.GetText("uInfImmunity") + ": {12}\n"
            + LocalizationManager.GetText("uInfTargets") + ": {13}\n"
            + LocalizationManager.GetText("uInfRange") + ": {14}",
            _unit.Level, (int)_unit.Exp, desc.LevelingExp, (int)_unit.Hp, _unit.MaxHp, _unit.MinDmg, _unit.MaxDmg, _unit.ArmorClass, desc.Accuracy, desc.Initiative, desc.Source, desc.Defence, desc.Immune, desc.TargetsCount, desc.AttackRange);
        ParamsText.text = text;
    }

    private void OnUpgradeClick()
    {
        _unit.Upgrade(_unit.XmlDescription.UpgradesArray[0]);
        _unitsPanel.UpdatePanel();
    }

    /// <summary>
    /// All indicators are hidden first, so slots left over from a unit with more requirements don't
    /// stay visible.
    /// </summary>
    private void SetRequiredItems(XML_UnitDescription desc)
    {
        foreach (RequiredItemIndicatorScript ind in ReqIndicators)
        {
            ind.gameObject.SetActive(false);
        }
        // Needs at least as many indicators as required items, since each item is paired with the
        // indicator at the same index.
        for (int i = 0; i < desc.RequiredItems.Length; i++)
        {
            ReqIndicators[i].Init(desc.RequiredItems[i]);
        }
    }
}
