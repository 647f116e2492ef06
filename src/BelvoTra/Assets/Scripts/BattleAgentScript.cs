/*
 * Wraps a battle unit's UnitScript as a turn-taking combat agent. Stat properties recompute from
 * the unit's base values and active effects on every read. The battle manager calls OnStartBattle
 * once, OnPreRound each round, then StartTurn when this agent acts; Attack or Defence sets flags,
 * and OnAnimEnds or OnBlockOut later finishes the action and hands control back through NextTurn.
 * Incoming hits go through TakeDamage or TakeSpellDamage, which check immunity and the one-shot
 * DefenceList before changing HP. Reset restores the per-battle state so the agent can be reused.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public class BattleAgentScript : MonoBehaviour, IPointerClickHandler {
    /// <summary>
    /// True from Defence until this agent's next StartTurn; while set, physical damage is halved
    /// and the hurt animation is skipped.
    /// </summary>
    protected bool IsDefState;
    /// <summary>
    /// Allows one Wait per round; OnPreRound and Reset set it, and StartTurn clears it when the
    /// agent returns from waiting.
    /// </summary>
    protected bool CanWait;
    private UnitScript _unit;

    public int RowIndex
    {
		get { return (int) Unit.BattlePosition.x; }
    }

    public int OrdinalNumber
    {
        get { return (int) Unit.BattlePosition.y; }
    }

    /// <summary>
    /// Set in OnPreRound with the int overload of Random.Range, so it is 0 to 99 inclusive.
    /// </summary>
    public int RolledNumber { get; private set; }

    /// <summary>
    /// Effects are applied in EffectsList order, and the sum is then truncated by the int cast, so
    /// 7.9 becomes 7.
    /// </summary>
    public int Initiative
    {
        get
        {
            float init = Unit.XmlDescription.Initiative;

            foreach (var b in Unit.EffectsList)
                if (b.BuffStat == StatType.Initiative)
                    b.ApplyEffect(ref init);
            
            return (int) init;
        }
    }

    /// <summary>
    /// Recomputed on each read, so adding or removing an effect changes the next damage roll at
    /// once.
    /// </summary>
    public float MinDamage
    {
        get
        {
            float minDmg = Unit.MinDmg;

            foreach (var b in Unit.EffectsList)
                if (b.BuffStat == StatType.MinDmg)
                    b.ApplyEffect(ref minDmg);

            return minDmg;
        }
    }

    public float MaxDamage
    {
        get
        {
            float maxDmg = Unit.MaxDmg;

            foreach (var b in Unit.EffectsList)
                if (b.BuffStat == StatType.MinDmg)
                    b.ApplyEffect(ref maxDmg);

            return maxDmg;
        }
    }

    /// <summary>
    /// Enemy armor is lowered by a global amount before effects apply; base 5 with a global 2 gives
    /// 3.
    /// </summary>
    public float ArmorClass
    {
        get
        {
            float ac = Unit.ArmorClass;

            if (!IsPlayer)
                ac -= GlobalDataScript.Instance.ArmorClass;

            foreach (var b in Unit.EffectsList)
                if (b.BuffStat == StatType.ArmorClass)
                    b.ApplyEffect(ref ac);

            return ac;
        }
    }

    public UnitsAttackTypes AttackRange
    {
		get { return Unit.XmlDescription.AttackRange; }
    }

    public int AttackTargetsCount
    {
        get { return Unit.XmlDescription.TargetsCount; }
    }
    public int RewardExp
    {
        get { return Unit.XmlDescription.RewardExp; }
    }

    public int Tir
    {
        get { return Unit.XmlDescription.Tir; }
    }

    public float Hp
    {
		get { return Unit.Hp; }
    }

    public int MaxHp
    {
		get { return Unit.MaxHp; }
    }

    public bool IsPlayer { get; set; }

    public bool IsDead
    {
		get { return Unit.IsDead; }
    }

    public bool NotActive { get; private set; }

    public bool IsWaiting { get; private set; }

    /// <summary>
    /// The lazy lookup covers reads before Awake has run; Unity's bool conversion also treats a
    /// destroyed component as missing.
    /// </summary>
    protected UnitScript Unit
    {
        get
        {
            if (!_unit)
                _unit = GetComponent<UnitScript>();

            return _unit;
        }
        set { _unit = value; }
    }

    public BattlePanelScript Indicator;

    protected UnitAnimatorScript UAnim;
    public GameObject ActiveMarker;
    public GameObject AttackMarker;

    private void Awake() {
        Unit = GetComponent<UnitScript>();
        UAnim = GetComponent<UnitAnimatorScript>();
    }

    public void OnStartBattle() {
        // Each entry's true value is a single charge that absorbs the first hit from that source.
        // Dictionary.Add throws on a duplicate key, so Reset must clear the list before the next
        // call.
        if (Unit.XmlDescription.Defence != UnitsSourceTypes.None)
            DefenceList.Add(Unit.XmlDescription.Defence, true);

        foreach(var b in Unit.EffectsList)
            if (b is AddDefenceBuff)
                (b as AddDefenceBuff).ApplyEffect(ref DefenceList);
    }

    public void OnPreRound() {
        if (IsDead)
            return;
        // Living agents get a new roll and may act and wait again; dead agents keep their previous
        // flags.
        RolledNumber = Random.Range(0, 100);
        NotActive = false;
        CanWait = true;
    }

    /// <summary>
    /// Maps a damage source to whether its one-time block is still available; TakeDamage and
    /// TakeSpellDamage set the value to false when they use it.
    /// </summary>
    public Dictionary<UnitsSourceTypes, bool> DefenceList = new Dictionary<UnitsSourceTypes, bool>();

    public void TakeDamage(float damage, float accuracy, UnitsSourceTypes source)
    {
        // Random.value lies in 0 to 1 inclusive, so accuracy 0.8 misses about 20% of the time and
        // accuracy 1 never misses.
        if (Random.value > accuracy)
        {
            Indicator.ShowDamage(true, 0);
	        if (!IsDefState)
				UAnim.Flee();
			return;
        }

        if (source == Unit.XmlDescription.Immune) {
            if (!IsDefState)
                UAnim.Flee();
            return;
        }

        // The loop returns right after writing the flag, so it never continues iterating after the
        // write.
        foreach (var d in DefenceList) {
            if (source == d.Key && d.Value) {
                DefenceList[d.Key] = false;
                if (!IsDefState)
                    UAnim.Flee();
                return;
            }
        }

        // The order is armor, then halving, then a floor of 1. For example, 7 damage with armor 3
        // while defending gives (7-3)/2 = 2, and 3 damage against armor 5 still deals 1.
        damage -= ArmorClass;
        if (IsDefState)
            damage /= 2;
        if (damage < 1)
            damage = 1;
        
        Unit.TakeDamage(damage);
        // Dividing by 2f avoids integer truncation: with MaxHp 15 the threshold is 7.5. The
        // tutorial is notified on every such hit, not just the first.
        if(Hp < MaxHp/2f && IsPlayer)
            BattleTutorialScript.Instance.OnUnitDamaged();

        Indicator.ShowDamage(false, damage);
        Indicator.SetHp(Hp, Unit.MaxHp);
        // Only a living, non-defending unit plays the hurt animation. A defending unit instead
        // plays a block sound chosen by its own attack range and source.
        if (!IsDefState && !Unit.IsDead) {
            UAnim.TakeDamage();
            if (Unit.TypeId == UnitTypes.Wolf)
                SoundManager.Instance.PlaySound(SoundManager.SoundName.WolfDamage);
            else if (Unit.TypeId == UnitTypes.Goblin ||
                     Unit.TypeId == UnitTypes.GoblinArcher || Unit.TypeId == UnitTypes.GoblinElder)
                SoundManager.Instance.PlaySound(SoundManager.SoundName.GoblinDamage);
            else
                SoundManager.Instance.PlaySound(SoundManager.SoundName.UnitDamage);
        } else if(Unit.IsDead) {
			Die();
        }
        else if (IsDefState) {
            if (AttackRange == UnitsAttackTypes.Melee)
                SoundManager.Instance.PlaySound(SoundManager.SoundName.BlockMetal);
            else if(Unit.XmlDescription.Source == UnitsSourceTypes.Weapon)
                SoundManager.Instance.PlaySound(SoundManager.SoundName.BlockWood);
            else
                SoundManager.Instance.PlaySound(SoundManager.SoundName.MagicBlock);
        }
    }

    /// <summary>
    /// Spell damage skips the accuracy roll, armor, the defending halving and the minimum of 1;
    /// only immunity and DefenceList can stop it.
    /// </summary>
    public void TakeSpellDamage(float damage, UnitsSourceTypes source)
    { 
        if (source == Unit.XmlDescription.Immune)
        {
            Debug.Log("Unit is immune to " + source + ".");
            if (!IsDefState)
                UAnim.Flee();
            return;
        }

        foreach (var d in DefenceList) {
            if (source == d.Key && d.Value) {
                DefenceList[d.Key] = false;
                Debug.Log("Unit is defended from " + source + ".");
                if (!IsDefState)
                    UAnim.Flee();
                return;
            }
        }

        Unit.TakeDamage(damage);
        Indicator.SetHp(Hp, Unit.MaxHp);
        Indicator.ShowDamage(false, damage);
        if (!IsDefState && !Unit.IsDead) {
            UAnim.TakeDamage();
            if (Unit.TypeId == UnitTypes.Wolf)
                SoundManager.Instance.PlaySound(SoundManager.SoundName.WolfDamage);
            else if (Unit.TypeId == UnitTypes.Goblin ||
                     Unit.TypeId == UnitTypes.GoblinArcher || Unit.TypeId == UnitTypes.GoblinElder)
                SoundManager.Instance.PlaySound(SoundManager.SoundName.GoblinDamage);
            else
                SoundManager.Instance.PlaySound(SoundManager.SoundName.UnitDamage);
        } else if (Unit.IsDead) {
            Die();
        } else if (IsDefState) {
            if (Unit.TypeId == UnitTypes.Wolf)
                SoundManager.Instance.PlaySound(SoundManager.SoundName.WolfDamage);
            else if (Unit.TypeId == UnitTypes.Goblin ||
                     Unit.TypeId == UnitTypes.GoblinArcher || Unit.TypeId == UnitTypes.GoblinElder)
                SoundManager.Instance.PlaySound(SoundManager.SoundName.GoblinDamage);
            else
                SoundManager.Instance.PlaySound(SoundManager.SoundName.UnitDamage);
        }
    }

    public void Heal(float heal)
    {
        Unit.Heal(heal);
        Indicator.SetHp(Hp, Unit.MaxHp);
    }

    /// <summary>
    /// Called by the battle manager when this agent's turn comes, including the second turn after a
    /// Wait.
    /// </summary>
    public void StartTurn() {
        if (IsPlayer)
        {
            BattleTutorialScript.Instance.OnPlayerTurn();
        }
        ActiveMarker.SetActive(true);
        Indicator.SetActive(true);
        // The agent is returning from a Wait, so a second Wait this round is blocked.
        if(IsWaiting) {
            CanWait = false;
            IsWaiting = false;
        }
        // Defending ends at the start of the agent's own turn. For an AI agent the turn is held
        // until OnBlockOut, after the block is lowered.
        if (IsDefState) {
            UAnim.Block(false);
            IsDefState = false;
            if (!IsPlayer) {
                WaitingForBlock = true;
                return;
            }
        }

        if (!IsPlayer)
            BattleAIControllerScript.Instance.OnStartTurn(this);
        else
        {
            var targets = BattleManagerScript.Instance.GetTargets(this);

            // A non-null empty result while a living enemy remains means the player unit cannot
            // reach anyone, and the tutorial reacts to that.
            if (targets != null)
            {
                if (!targets.Any())
                {
                    if (BattleManagerScript.Instance.AgentsList.Any(a => !a.IsPlayer && !a.IsDead))
                        BattleTutorialScript.Instance.OnUnitCantAttack();
                }

                foreach (var target in targets)
                    target.SetAttackMarker(true);
            } 
        }
    }

    /// <summary>
    /// Damage is not dealt here. The target is stored and hit in OnAnimEnds when the attack
    /// animation finishes.
    /// </summary>
    public virtual void Attack( BattleAgentScript target) {
        WaitingForAttack = true;
        CurrentTargets.Add(target);
        UAnim.Attack();
        NotActive = true;

        if (AttackRange == UnitsAttackTypes.Melee)
            SoundManager.Instance.PlaySound(SoundManager.SoundName.Swing);
        else if(Unit.XmlDescription.Source == UnitsSourceTypes.Weapon)
            SoundManager.Instance.PlaySound(SoundManager.SoundName.BowShot);
        else if (Unit.XmlDescription.Source == UnitsSourceTypes.Life)
            SoundManager.Instance.PlaySound(SoundManager.SoundName.HealCast);
        else SoundManager.Instance.PlaySound(SoundManager.SoundName.SpellCast);
    }

    /// <summary>
    /// All targets are stored, and each one gets its own damage roll in OnAnimEnds.
    /// </summary>
    public virtual void Attack(BattleAgentScript[] targets) {
        WaitingForAttack = true;
        UAnim.Attack();
        NotActive = true;
        foreach (var target in targets)
            CurrentTargets.Add(target);

        if (AttackRange == UnitsAttackTypes.Melee)
            SoundManager.Instance.PlaySound(SoundManager.SoundName.Swing);
        else if (Unit.XmlDescription.Source == UnitsSourceTypes.Weapon)
            SoundManager.Instance.PlaySound(SoundManager.SoundName.BowShot);
        else if (Unit.XmlDescription.Source == UnitsSourceTypes.Life)
            SoundManager.Instance.PlaySound(SoundManager.SoundName.HealCast);
        else SoundManager.Instance.PlaySound(SoundManager.SoundName.SpellCast);
    }

    /// <summary>
    /// This does not call EndTurn; the state lasts until this agent's next StartTurn.
    /// </summary>
    public void Defence() {
        IsDefState = true;
        UAnim.Block(true);
        NotActive = true;
        SoundManager.Instance.PlaySound(SoundManager.SoundName.Defence);
    }

    /// <summary>
    /// Passes the turn without setting NotActive, so the agent stays in the round and gets another
    /// turn.
    /// </summary>
    public void Wait() {
        if (!CanWait) {
            Debug.Log("Cant wait more then one time at round.");
            return;
        }
        ActiveMarker.SetActive(false);
        IsWaiting = true;
        BattleManagerScript.Instance.NextTurn();
    }

    /// <summary>
    /// Virtual so subclasses can add work before control passes to the next agent.
    /// </summary>
    protected virtual void EndTurn() {
        ActiveMarker.SetActive(false);
        Indicator.SetActive(false);
        BattleManagerScript.Instance.NextTurn();
    }

    private void Die() {
        UAnim.Die();
        NotActive = true;
        Indicator.SetDead();
        if (Unit.TypeId == UnitTypes.Wolf)
            SoundManager.Instance.PlaySound(SoundManager.SoundName.WolfDeath);
        else if (Unit.TypeId == UnitTypes.Goblin ||
                 Unit.TypeId == UnitTypes.GoblinArcher || Unit.TypeId == UnitTypes.GoblinElder)
            SoundManager.Instance.PlaySound(SoundManager.SoundName.GoblinDeath);
        else
            SoundManager.Instance.PlaySound(SoundManager.SoundName.UnitDeath);
    }

    /// <summary>
    /// Restores the pre-battle state: it removes effects and clears defences, flags and pending
    /// targets. RolledNumber is left as it is.
    /// </summary>
    public void Reset() {
        Unit.RemoveEffects();
        DefenceList.Clear();
        
        IsDefState = false;
        IsWaiting = false;
        NotActive = false;
        
        CanWait = true;
        WaitingForAttack = false;
        WaitingForBlock = false;

        CurrentTargets.Clear();
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        BattlePlayerControllerScript.Instance.OnAgentClicked(this);
    }

    public void SetAttackMarker(bool enable)
    {
        AttackMarker.SetActive(enable);
        Indicator.SetAvailableToAttack(enable);
    }

    /// <summary>
    /// Set by StartTurn for an AI agent that was defending; OnBlockOut then starts the held AI
    /// turn.
    /// </summary>
    protected bool WaitingForBlock;

    protected bool WaitingForAttack;
    protected List<BattleAgentScript> CurrentTargets = new List<BattleAgentScript>();

    /// <summary>
    /// If the battle has ended, it returns early, skips EndTurn and keeps any pending targets. Each
    /// target gets an independent float roll between MinDamage and MaxDamage. An exception from any
    /// target is logged and stops the remaining hits, but the flag and target list are still
    /// cleared and the turn ends.
    /// </summary>
    public virtual void OnAnimEnds() {
        if (BattleManagerScript.Instance.End)
            return;
        if (WaitingForAttack)
        {
            try
            {
                foreach (var target in CurrentTargets)
                {
                    float damage = Random.Range(MinDamage, MaxDamage);
                    target.TakeDamage(damage, Unit.XmlDescription.Accuracy,
                        Unit.XmlDescription.Source);
                }
            }
            catch(System.Exception e) { Debug.Log(e.Message); }
            WaitingForAttack = false;
            CurrentTargets.Clear();
        }
        EndTurn();
    }

    /// <summary>
    /// Does nothing unless StartTurn deferred an AI turn because a block was active.
    /// </summary>
    public void OnBlockOut() {
        if (WaitingForBlock) {
            WaitingForBlock = false;
            BattleAIControllerScript.Instance.OnStartTurn(this);
        }
    }

    public void AddExp(float exp)
    {
        Unit.AddExp(exp);
    }
}
