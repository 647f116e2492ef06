/*
 * Builds the temple screen from UnitsManagerScript's units each time it is enabled. Living damaged
 * units fill the heal container and dead units fill the resurrection container, and both are
 * padded with empty slots. It also prices speeding up all pending resurrections in crystals. The
 * heal, resurrect and accelerate actions act on units and then rebuild both containers through
 * SetUnits.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GreatTemplePanel : MonoBehaviour
{
	public static GreatTemplePanel Instance;

	public Transform HealContainer;
	public Transform ResContainer;
	public GameObject TempleUnitPrefab;
	public Text CrystalsText;
	public Button AccelerateButton;

	/// <summary>
	/// Only real unit entries are tracked here, not empty slots, so HealAll and ResAll skip the
	/// padding.
	/// </summary>
	private List<TempleUnitScript> _healUnits = new List<TempleUnitScript>();
	private List<TempleUnitScript> _resUnits = new List<TempleUnitScript>();

	private void Awake()
	{
		Instance = this;
	}

	private void OnEnable()
	{
		SetUnits();
	}

	private void ClearPanel(Transform panel)
	{
		var count = panel.childCount;
		// DestroyImmediate removes the child at once, so index 0 is always the next one. The count
		// is captured first because childCount shrinks during the loop.
		for (var i = 0; i < count; i++)
			DestroyImmediate(panel.GetChild(0).gameObject);

		if (panel == HealContainer)
			_healUnits.Clear();
		else if (panel == ResContainer)
			_resUnits.Clear();
	}

	private void SetUnits()
	{
		ClearPanel(HealContainer);
		ClearPanel(ResContainer);

		var healableUnits = UnitsManagerScript.Instance.GetAllUnits().FindAll(u => !u.IsDead);
		if (healableUnits.Any())
		{
			var damagedUnits = healableUnits.FindAll(u => u.Hp < u.MaxHp);
			foreach (var unit in damagedUnits)
			{
				var obj = Instantiate(TempleUnitPrefab);
				obj.transform.SetParent(HealContainer, false);

				var script = obj.GetComponent<TempleUnitScript>();
				script.Init(unit);
				_healUnits.Add(script);
			}

			AddEmptySlots(damagedUnits.Count, HealContainer);
		}
		else
		{
			AddEmptySlots(0, HealContainer);
		}


		var deadUnits = UnitsManagerScript.Instance.GetAllUnits().FindAll(u => u.IsDead);
		foreach (var unit in deadUnits)
		{
			var obj = Instantiate(TempleUnitPrefab);
			obj.transform.SetParent(ResContainer, false);

			var script = obj.GetComponent<TempleUnitScript>();
			script.Init(unit);
			_resUnits.Add(script);
		}

		AddEmptySlots(deadUnits.Count, ResContainer);


		// The crystal cost comes from the summed resurrection time of every unit still waiting,
		// passed through CalculateCrystals.
		var ressingUnits = UnitsManagerScript.Instance.GetAllUnits().FindAll(u => u.RessurectionTime > 0);
		if (!ressingUnits.Any())
		{
			CrystalsText.text = "0";
		}
		else
		{
			var totalTime = ressingUnits.Sum(u => u.RessurectionTime);
			var cost = GlobalDataScript.CalculateCrystals(totalTime);

			CrystalsText.text = cost.ToString();
			CrystalsText.color = GlobalDataScript.Instance.Crystals >= cost ? Color.white : Color.red;
			AccelerateButton.interactable = GlobalDataScript.Instance.Crystals >= cost;
		}

	}

	/// <summary>
	/// Pads a container to at least 12 slots, and past that to a multiple of 3. For example, 5
	/// units get 7 empty slots, 14 units get 1, and 12 get none.
	/// </summary>
	public void AddEmptySlots(int unitsCount, Transform unitsPanel)
	{
		if (unitsCount < 12)
		{
			var count = 12 - unitsCount;
			for (var i = 0; i < count; i++)
			{
				var obj = Instantiate(TempleUnitPrefab);
				obj.transform.SetParent(unitsPanel, false);

				var script = obj.GetComponent<TempleUnitScript>();
				script.Init(null);
			}
		}
		else
		{
			var mod = unitsCount % 3;
			if (mod > 0)
			{
				var count = 3 - mod;
				for (var i = 0; i < count; i++)
				{
					var obj = Instantiate(TempleUnitPrefab);
					obj.transform.SetParent(unitsPanel, false);

					var script = obj.GetComponent<TempleUnitScript>();
					script.Init(null);
				}
			}
		}
	}
	

	public void AccelerateRes()
	{
		var ressingUnits = UnitsManagerScript.Instance.GetAllUnits().FindAll(u => u.RessurectionTime > 0);
		if (!ressingUnits.Any())
			return;

		var totalTime = ressingUnits.Sum(u => u.RessurectionTime);
		var cost = GlobalDataScript.CalculateCrystals(totalTime);

		// The same cost that SetUnits displays is recomputed from the current times and passed to
		// SubstractResources.
		GlobalDataScript.Instance.SubstractResources(0f, 0f, 0, cost);
		MetricaEventsManager.ReportCrystalsEvent(false, cost);

		foreach (var unit in ressingUnits)
			unit.Ressurection();

		UpdateUnits();
	}

	public void UpdateUnits()
	{
		SetUnits();
	}

	public void HealAll()
	{
		// Rebuilding afterwards re-reads each unit's state, and ClearPanel inside SetUnits empties
		// this list before refilling it.
		foreach (var unit in _healUnits)
			unit.PerformAction();

		UpdateUnits();
	}

	public void ResAll()
	{
		foreach (var unit in _resUnits)
		{
			unit.PerformAction();
		}

		UpdateUnits();
	}
}
