/*
 * One slot in the battle UI for a battle agent. It shows the unit's small image, HP text and bar,
 * a marker for active or attackable, a death overlay, and XP and damage popups. Clicking the slot
 * passes its agent, which may be null, to the player controller.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BattlePanelScript : MonoBehaviour
{
    public Image UnitImage;
    public Image MarkerImage;
    public Image HpbarImage;
    public GameObject DeathImage;
    public Text HpText;
    public Vector2 RepresentedPosition;
    public bool IsDefence = false;

    public GameObject ExpGainedPanel;
    public DamageIndicatorScript DamageIndicator;

    private Button _btn;
    private BattleAgentScript _agent;

    /// <summary>
    /// Each call adds another click listener. A null agent makes an empty slot with no image or HP
    /// text.
    /// </summary>
    public void Init(BattleAgentScript agent)
    {
        _agent = agent;

        _btn = GetComponent<Button>();
        _btn.onClick.AddListener(OnClick);
        MarkerImage.enabled = false;

        if (agent == null)
        {
            UnitImage.enabled = false;
            HpText.enabled = false;
        }
        else
        {
            UnitScript u = agent.GetComponent<UnitScript>();
            // The sprite is chosen by the integer value of the unit type.
            UnitImage.sprite = UnitsManagerScript.Instance.UnitSmallImages[(int)u.TypeId];
            // HP is rounded up, so 0.2 HP shows as 1.
            HpText.text = Math.Ceiling(agent.Hp).ToString();
        }
    }

    private void OnClick()
    {
        BattlePlayerControllerScript.Instance.OnAgentClicked(_agent);
    }

    public void ShowExp(int exp)
    {
        if (!ExpGainedPanel)
        {
            return;
        }

        ExpGainedPanel.SetActive(true);
        ExpGainedPanel.GetComponentInChildren<Text>().text = "+" + exp + " XP";
    }

    public void ShowDamage(bool missed, float damage = 0)
    {
        // A miss shows localized text; a hit shows the damage rounded to the nearest whole number
        // with a minus sign.
        string damageText = missed ?
            LocalizationManager.GetText("Miss") :
            "-" + Mathf.RoundToInt(damage);

        DamageIndicator.Show(damageText);
    }

    public void SetHp(float hp, int maxHp)
    {
        HpText.text = Math.Ceiling(hp).ToString();
        float mhp = maxHp - hp;
        // The fill is the lost fraction, so it grows with damage: 30 HP of 100 gives 0.7.
        HpbarImage.fillAmount = mhp / maxHp;
    }

    /// <summary>
    /// Index 0 is the active marker and index 1 the attack marker. Both share one image, so the
    /// last call decides what shows.
    /// </summary>
    public void SetActive(bool active)
    {
        MarkerImage.enabled = active;
        MarkerImage.sprite = BattleManagerScript.Instance.BattleMarkers[0];
    }

    public void SetAvailableToAttack(bool attack)
    {
        MarkerImage.enabled = attack;
        MarkerImage.sprite = BattleManagerScript.Instance.BattleMarkers[1];
    }

    public void SetDead()
    {
        DeathImage.SetActive(true);
        HpbarImage.fillAmount = 0;
        HpText.enabled = false;
    }
}
