/*
 * Offers to finish a building's construction at once for crystals. Init stores the building, shows
 * its localized name for the current level and the price from CalculateCrystals of its BuildTime,
 * and disables the button when the player has too few crystals. Accelerate charges the price and
 * ends the build.
 */
using UnityEngine;
using UnityEngine.UI;

public class AccelerationPanelScript : MonoBehaviour
{
    public Text BuildingNameText;
    public Text CrystalsCountText;
    public Button AccelerateButton;

    private BuildingScript _building;

    public void Init(BuildingScript building)
    {
        _building = building;

        int price = GlobalDataScript.CalculateCrystals(_building.BuildTime);
        BuildingNameText.text = LocalizationManager.GetText(_building.XmlDescription.NamesArray[_building.Level]);
        CrystalsCountText.text = price.ToString();

        if (price > GlobalDataScript.Instance.Crystals)
        {
            CrystalsCountText.color = Color.red;
            AccelerateButton.interactable = false;
        }
        else
        {
            CrystalsCountText.color = Color.white;
            AccelerateButton.interactable = true;
        }

        gameObject.SetActive(true);
    }

    private void OnDisable()
    {
        // Clearing the reference when the panel hides makes Accelerate do nothing until Init runs
        // again.
        _building = null;
    }

    public void Accelerate()
    {
        if (!_building)
        {
            return;
        }

        // The price is recomputed from the current BuildTime rather than taken from the displayed
        // text. At 0, nothing is charged and the panel just closes.
        if (_building.BuildTime > 0)
        {
            int crystals = GlobalDataScript.CalculateCrystals(_building.BuildTime);
            GlobalDataScript.Instance.SubstractResources(0, 0, 0, crystals);
            MetricaEventsManager.ReportCrystalsEvent(false, crystals);
            _building.EndBuild();
        }

        UIManagerScript.Instance.ClosePanel(gameObject);
    }
}
