/*
 * Drives battles end to end through the scripted player (Start, Do, Look, Shows, Logged) and reads
 * the outcome from BattleManagerScript.Instance, the battle's only shared state. Each fact opens a
 * town with a squad through Battle, which leaves the Battlefield scene loaded. From there it
 * either clicks through turns or calls damage methods on agents directly. Agents are picked by
 * side, row and ordinal, which lets rules on turn order, targeting, armour, healing, experience
 * and defeat be checked against fixed units. Facts that depend on rolls fix the seed first.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Play;
using static UnitTypes;

// The battle: a fight from the map to the town, and the rules it rests on, read from the Battlefield's agents.
public class BattleTests
{
    private static BattleManagerScript M => BattleManagerScript.Instance;

    // A town (its hall at the given level) with the squad, its map opened on the location, the battle loaded.
    private static Play Battle(int location, int hall, (string, int)[] prefs, params XML_UnitData[] units)
    {
        var p = Start(Play.Town((BuildingTypes.MainBuilding, hall)), Units(units),
            prefs.Concat(new[] { ("TutorialNumber", -1), ("CurrentLocation", location) }).ToArray());
        p.Do("click MapButton", "click Location" + (location % 5 + 1), "wait 1");
        Assert.Equal("Battlefield", SceneManager.GetActiveScene().name);
        return p;
    }

    /// <summary>
    /// Overload with the hall at level 0 and no extra prefs.
    /// </summary>
    private static Play Battle(int location, params XML_UnitData[] units) => Battle(location, 0, new (string, int)[0], units);

    /// <summary>
    /// Single throws unless exactly one agent sits at that side, row and ordinal, so a wrong
    /// placement fails loudly.
    /// </summary>
    private static BattleAgentScript A(bool player, int row, int ordinal)
    {
        return M.AgentsList.Single(a => a.IsPlayer == player && a.RowIndex == row && a.OrdinalNumber == ordinal);
    }

    private static UnitTypes Type(BattleAgentScript agent) => agent.GetComponent<UnitScript>().TypeId;

    // The targets of the agent at (row, ordinal), as "E10 E12" (E enemy, P player), or "none".
    private static string Targets(bool player, int row, int ordinal)
    {
        var targets = M.GetTargets(A(player, row, ordinal));
        return targets == null ? "none" : string.Join(" ", targets.Select(a => (a.IsPlayer ? "P" : "E") + a.RowIndex + a.OrdinalNumber).OrderBy(s => s));
    }

    [Fact]
    public void AFightFromTheMapIsWonAndItsRewardExperienceAndNextLocationReachTheTown()
    {
        // A fixed seed keeps the initiative rolls and damage of this fight repeatable.
        Random.InitState(19);
        using var p = Battle(0, Unit(Squire, 3, 54, 1, 1, 40));
        Shows(p.Look(), "LocationLabel: Wolf glade", "StartGold: 300", "StartWood: 300", "StartButton [button]",
            "EnemyPanel10/Unit [sprite WolfSmall]", "EnemyPanel12/Hp: 18", "PlayerPanel11/Hp: 54");

        var shown = p.Do("click StartButton", "wait 1", "look");  // the wolves (initiative 60) act before the squire (50)
        Assert.DoesNotContain("StartPanel", shown);
        Assert.True(p.Logged("Sound: Play Swing"));
        Assert.Equal(Squire, Type(M.CurrentAgent));
        Shows(shown, "PlayerPanel11/Marker [sprite ActiveMarker]", "EnemyPanel10/Marker [sprite AttackMarker]",
            "EnemyPlace12/Wolf(Clone)/AttackMarker: target");
        // Odd and even passes alternate between clicking the wolf in its place and clicking its
        // panel, so both ways of attacking are used. The cap of 30 passes stops a battle that
        // never ends.
        for (int i = 0; !M.End; i++)
        {
            Assert.True(i < 30, "the battle goes on");
            var wolf = M.AgentsList.First(a => !a.IsPlayer && !a.IsDead);
            int round = M.RoundNumber;
            string at = "" + wolf.RowIndex + wolf.OrdinalNumber;
            p.Do(i % 2 == 0 ? "click EnemyPlace" + at + "/Wolf(Clone)" : "click EnemyPanel" + at, "wait 2");
            // Since the squire acts last, a real attack must end the round. A round number that
            // has not moved means the click did nothing.
            Assert.True(M.End || M.RoundNumber == round + 1, "the click is no attack");  // the squire acts last in a round
        }
        Shows(p.Look(), "EndLabel: Victory!", "EndGold: 300", "EndWood: 300", "PlayerPanel11/Exp/ExpText: +20 XP",
            "EnemyPanel10/Dead: dead", "EnemyPanel12/Dead: dead");

        shown = p.Do("click HomeButton", "wait 1", "click MapButton", "look");
        Shows(shown, "Scene: MainScene", "TopBar/Gold: 300", "TopBar/Wood: 300", "Location1 [sprite LocationCompleted]",
            "Location2 [sprite LocationAvailable]");
        // The squire starts at level 3 with 40 experience; the +20 reward makes 60, which is shown
        // as level 4 with 10/50.
        Assert.Contains("Level: 4 |  | Experience: 10/50", p.Do("click CloseMap", "click UnitsButton", "click Front2/UnitImage(Clone)", "look"));
    }

    [Fact]
    public void TurnsGoByInitiativeThenRollAndTheWaitingComeLastSlowestFirst()
    {
        // Initiatives are wolves 60, archer 55, squire 50 and militia 40. The archer and squire
        // wait, so the order after the wolves is archer, squire, militia, militia, then the
        // waiting squire.
        using var p = Battle(0, Unit(Archer, 1, 22, 0, 1), Unit(Squire, 1, 45, 1, 0), Unit(Militia, 1, 30, 1, 1), Unit(Militia, 1, 30, 1, 2));
        p.Do("click StartButton");  // two wolves of initiative 60: the higher roll first
        var wolves = M.AgentsList.FindAll(a => !a.IsPlayer);
        Assert.Same(wolves.OrderByDescending(a => a.RolledNumber).First(), M.CurrentAgent);

        p.Do("wait 1");
        // After one wait every wolf has acted and is marked not active for the round.
        Assert.True(wolves.All(a => a.NotActive));
        Assert.Equal(Archer, Type(M.CurrentAgent));  // 55
        p.Do("click WaitButton");
        Assert.Equal(Squire, Type(M.CurrentAgent));  // 50
        p.Do("click WaitButton");
        var militias = M.AgentsList.FindAll(a => Type(a) == Militia);  // 40 each: the higher roll first
        var first = militias.OrderByDescending(a => a.RolledNumber).First();
        Assert.Same(first, M.CurrentAgent);
        p.Do("click DefenceButton", "wait 1");
        Assert.Same(militias.Single(a => a != first), M.CurrentAgent);
        p.Do("click DefenceButton", "wait 1");
        Assert.Equal(Squire, Type(M.CurrentAgent));  // of the waiting, the slower first
        p.Do("click WaitButton");  // once a round
        Assert.Equal(Squire, Type(M.CurrentAgent));
        Assert.True(p.Logged("Cant wait more then one time at round."));
        p.Do("click DefenceButton", "wait 1");
        Assert.Equal(Archer, Type(M.CurrentAgent));
        Assert.Equal(1, M.RoundNumber);
        // With every unit done, the next defence closes round 1 and round 2 opens with the archer
        // again.
        p.Do("click DefenceButton", "wait 2");
        Assert.Equal(2, M.RoundNumber);
        Assert.Equal(Archer, Type(M.CurrentAgent));
        var archer = M.CurrentAgent;  // an attack begun: neither defence nor waiting follows it
        p.Do("click EnemyPanel10", "click DefenceButton", "click WaitButton");
        // Neither the Block animator flag nor the waiting flag may be set after the attack was
        // begun.
        Assert.False(archer.GetComponent<Animator>().GetBool("Block") || archer.IsWaiting);
    }

    [Fact]
    public void TargetsFollowRowsAndOrdinalsRangeReachesAllAndTheHealerItsOwnSide()
    {   // goblins at 10 and 12, a goblin archer at 01
        // Unit arguments end in row and ordinal: a front row of militia, squire and militia, and a
        // back row of militia, healer and archer.
        using var p = Battle(2, Unit(Militia, 1, 30, 1, 0), Unit(Squire, 1, 45, 1, 1), Unit(Militia, 1, 30, 1, 2),
            Unit(Militia, 1, 30, 0, 0), Unit(Healer, 1, 20, 0, 1), Unit(Archer, 1, 22, 0, 2));
        Assert.Equal("none", Targets(true, 0, 0));  // melee behind its own front row
        Assert.Equal("E10 E12", Targets(true, 1, 1));  // the middle reaches the whole row
        Assert.Equal("E10", Targets(true, 1, 0));  // a flank its neighbours
        Assert.Equal("E12", Targets(true, 1, 2));
        // The archer at back row ordinal 2 reaches every living enemy, including the goblin archer
        // at 01.
        Assert.Equal("E01 E10 E12", Targets(true, 0, 2));
        // The healer at 01 targets all six units of its own side and no enemy.
        Assert.Equal("P00 P01 P02 P10 P11 P12", Targets(true, 0, 1));
        Assert.Equal("P10 P11", Targets(false, 1, 0));
        Assert.Equal("P00 P01 P02 P10 P11 P12", Targets(false, 0, 1));

        // Damage of 100 kills each goblin outright, so the target rules can be checked with fallen
        // units.
        A(false, 1, 0).TakeSpellDamage(100, UnitsSourceTypes.Weapon);
        Assert.Equal("E12", Targets(true, 1, 0));  // no neighbour left: the rest of the row
        A(false, 1, 2).TakeSpellDamage(100, UnitsSourceTypes.Weapon);
        Assert.Equal("E01", Targets(true, 1, 0));  // the front row fallen: the back row
        Assert.Equal("none", Targets(true, 0, 0));
        // With the whole player front row dead, the back melee militia can reach the enemy back
        // row.
        foreach (int ordinal in new[] { 0, 1, 2 }) A(true, 1, ordinal).TakeSpellDamage(100, UnitsSourceTypes.Weapon);
        Assert.Equal("E01", Targets(true, 0, 0));
        Assert.Equal("P00 P01 P02", Targets(true, 0, 1));
        // The enemy archer still stands, so the battle is not over.
        Assert.False(M.End);
    }

    [Fact]
    public void AHitLosesTheArmourIsHalvedInDefenceAndAMissOrImmunitySparesTheUnit()
    {   // a wolf (armour 0), a goblin (1), a wolf; the squire (2) and the town hall at level 2 (+2 for the player's units)
        // The squire's armour is 2 plus 2 from the level 2 hall, which is 4. A hit of 10 takes 6,
        // leaving 39.
        using var p = Battle(1, 2, new (string, int)[0], Unit(Squire, 1, 45, 1, 1));
        BattleAgentScript wolf = A(false, 1, 0), goblin = A(false, 1, 1), squire = A(true, 1, 1);
        wolf.TakeDamage(7, 1, UnitsSourceTypes.Weapon);
        goblin.TakeDamage(7, 1, UnitsSourceTypes.Weapon);
        squire.TakeDamage(10, 1, UnitsSourceTypes.Weapon);
        Assert.Equal((11f, 18f, 39f), (wolf.Hp, goblin.Hp, squire.Hp));
        // 2 minus armour 4 is negative, so the loss is raised to 1, which gives 38.
        squire.TakeDamage(2, 1, UnitsSourceTypes.Weapon);  // never less than 1
        Assert.Equal(38, squire.Hp);
        // 7 of the squire's 45 is lost, and 7 / 45 ≈ 0.156 is shown as a fill of 0.16.
        Shows(p.Look(), "EnemyPanel10/Hp: 11", "EnemyPanel10/Damage/DamageText: -7", "PlayerPanel11/Hp: 38",
            "PlayerPanel11/Damage/DamageText: -1", "PlayerPanel11/HpLost [fill 0.16]");
        // An accuracy argument of 0 is a miss, and hit points stay at 38.
        squire.TakeDamage(10, 0, UnitsSourceTypes.Weapon);
        Assert.Equal(38, squire.Hp);
        Shows(p.Look(), "PlayerPanel11/Damage/DamageText: Miss");

        // 18 - 5 = 13: the goblin's armour of 1 is not subtracted.
        goblin.TakeSpellDamage(5, UnitsSourceTypes.Air);  // a spell knows no armour
        Assert.Equal(13, goblin.Hp);
        // Making wolves immune to air spares the second wolf from both the weapon and the spell
        // forms of air damage.
        UnitsManagerScript.Instance.UnitsDescriptions.GetDescription(Wolf).Immune = UnitsSourceTypes.Air;
        A(false, 1, 2).TakeDamage(10, 1, UnitsSourceTypes.Air);
        A(false, 1, 2).TakeSpellDamage(10, UnitsSourceTypes.Air);
        Assert.Equal(18, A(false, 1, 2).Hp);
        squire.Defence();
        squire.TakeDamage(10, 1, UnitsSourceTypes.Weapon);
        Assert.Equal(35, squire.Hp);  // (10 - 4) / 2
    }

    [Fact]
    public void AnElderBlocksTheFirstAirAttackWhetherWeaponOrSpellAndLightningStrikesEveryEnemy()
    {   // goblins, a wolf, a goblin archer between two goblin elders (defence: air, armour 1)
        using var p = Battle(7, 0, new[] { ("Lightning", 2) }, Unit(Squire, 5, 63, 1, 1));
        p.Do("click StartButton", "wait 2");
        Assert.Equal(Squire, Type(M.CurrentAgent));
        BattleAgentScript elder = A(false, 0, 0), other = A(false, 0, 2);
        // The first air hit is blocked and the elder stays at 32. The second takes 10 minus armour
        // 1, which is 9.
        elder.TakeDamage(10, 1, UnitsSourceTypes.Air);
        Assert.Equal(32, elder.Hp);
        elder.TakeDamage(10, 1, UnitsSourceTypes.Air);
        Assert.Equal(23, elder.Hp);

        // The other elder's first air attack is the lightning itself, so it is blocked and it
        // stays at 32.
        p.Do("click InventoryButton", "click Scroll(Clone)", "click UseScroll");
        Assert.Equal(32, other.Hp);
        Assert.True(p.Logged("Unit is defended from Air."));
        // The first elder has already lost 9, so 10 to 20 from lightning puts its loss at 19 to
        // 29. Every other enemy loses 10 to 20.
        Assert.All(M.AgentsList.FindAll(a => !a.IsPlayer && a != other), a => Assert.InRange(a.MaxHp - a.Hp, a == elder ? 19 : 10, a == elder ? 29 : 20));
        p.Do("click Scroll(Clone)", "click UseScroll");
        // The second scroll now hits the other elder for 10 to 20, leaving it between 12 and 22.
        Assert.InRange(other.Hp, 12, 22);
    }

    [Fact]
    public void AHealerHealsItsOwnSideUpToItsHealthAndNotTheEnemy()
    {   // the wolves strike the militia; the squire defends; the healer's turn
        using var p = Battle(0, Unit(Squire, 1, 45, 1, 0), Unit(Militia, 1, 10, 1, 1), Unit(Healer, 1, 20, 0, 1));
        p.Do("click StartButton", "wait 1", "click DefenceButton", "wait 1");
        BattleAgentScript healer = A(true, 0, 1), militia = A(true, 1, 1);
        Assert.Same(healer, M.CurrentAgent);
        float hp = militia.Hp;
        // Clicking an enemy panel does nothing for the healer, so its turn is not used up.
        p.Do("click EnemyPanel10", "wait 1");
        Assert.Same(healer, M.CurrentAgent);
        p.Do("click PlayerPanel11", "wait 1");
        Assert.InRange(militia.Hp - hp, 6, 10);
        Assert.True(p.Logged("Sound: Play HealCast"));

        p.Do("click DefenceButton", "wait 2", "click DefenceButton", "wait 1");  // the militia, then the next round's squire
        Assert.Same(healer, M.CurrentAgent);
        // Healing itself at full health leaves it at 20 but still ends its turn.
        p.Do("click PlayerPanel01", "wait 1");
        Assert.Equal(20, healer.Hp);
        Assert.NotSame(healer, M.CurrentAgent);
    }

    [Fact]
    public void AWinSharesTheEnemiesExperienceAndLevelsCarryOverUpToFive()
    {   // two wolves give 10 each, shared by two militias (a level takes 20)
        // The militia at 15 experience gains 10 and reaches 25. That crosses the 20 needed for
        // level 2 and leaves 5.
        using var p = Battle(0, Unit(Militia, 1, 30, 1, 0, 15), Unit(Militia, 4, 39, 1, 2));
        p.Do("click StartButton", "wait 1");
        foreach (var wolf in M.AgentsList.FindAll(a => !a.IsPlayer)) wolf.TakeSpellDamage(100, UnitsSourceTypes.Weapon);
        Shows(p.Look(), "EndLabel: Victory!", "PlayerPanel10/Exp/ExpText: +10 XP", "PlayerPanel12/Exp/ExpText: +10 XP");
        p.Do("click HomeButton", "wait 1");

        // Sorting by battle position y puts the ordinal 0 militia first.
        var units = UnitsManagerScript.Instance.GetAllUnits().OrderBy(u => u.BattlePosition.y).ToArray();
        Assert.Equal((2, 5f), (units[0].Level, units[0].Exp));
        Assert.Equal((4, 10f), (units[1].Level, units[1].Exp));
        units[0].AddExp(40);  // 45: two levels, 5 over
        Assert.Equal((4, 5f), (units[0].Level, units[0].Exp));
        // Level 5 is the cap, so this gain stops there with 20 left over.
        units[1].AddExp(50);
        Assert.Equal((5, 20f), (units[1].Level, units[1].Exp));
        units[0].TakeDamage(100);
        Assert.True(units[0].IsDead);
        Assert.Equal(0, units[0].Hp);
        // Experience given to a dead unit changes neither its level nor its experience.
        units[0].AddExp(50);
        Assert.Equal((4, 5f), (units[0].Level, units[0].Exp));

        using var q = Battle(0, Unit(Militia, 1, 30, 1, 0), Unit(Militia, 1, 30, 1, 2));  // the dead share nothing
        q.Do("click StartButton", "wait 1");
        // The militia at 10 is killed first, so the survivor takes both wolves' 10.
        A(true, 1, 0).TakeSpellDamage(100, UnitsSourceTypes.Weapon);
        foreach (var wolf in M.AgentsList.FindAll(a => !a.IsPlayer)) wolf.TakeSpellDamage(100, UnitsSourceTypes.Weapon);
        Shows(q.Look(), "EndLabel: Victory!", "PlayerPanel12/Exp/ExpText: +20 XP");
    }

    [Fact]
    public void ALossByDeathOrSurrenderGivesNothingAndHalvesOrDropsTheSquad()
    {
        using (var p = Battle(0, Unit(Militia, 1, 30, 1, 1)))
        {
            p.Do("click StartButton", "wait 1");
            A(true, 1, 1).TakeDamage(100, 1, UnitsSourceTypes.Weapon);
            var shown = p.Look();
            Shows(shown, "EndLabel: Defeat", "PlayerPanel11/Dead: dead");
            Assert.DoesNotContain("EndReward", shown);
            Assert.DoesNotContain("Exp/ExpText", shown);
            // A defeat does not advance the current location.
            Assert.Equal(0, MapManagerScript.Instance.CurrentLocationIndex);
            // The saved units file keeps the dead militia with 0 hit points and out of the squad.
            var saved = XML_Serializer.DeXmlUnits(p.SaveDir + "/Units data.xml").Units.Single();
            Assert.Equal((0f, false), (saved.Hp, saved.IsInSquad));
        }

        using var q = Battle(0, Unit(Squire, 1, 45, 1, 0), Unit(Militia, 1, 30, 1, 1), Unit(Militia, 1, 30, 1, 2));
        q.Do("click StartButton", "wait 1");
        // GetBattleUnits is read before surrendering so each unit's hit points can be compared
        // with its state afterwards.
        var units = UnitsManagerScript.Instance.GetBattleUnits();
        var before = units.Select(u => u.Hp).ToArray();
        Shows(q.Do("click SurrenderButton", "click SurrenderYes", "wait 1", "look"), "EndLabel: Defeat");
        for (int i = 0; i < units.Count; i++)  // each loses half, or dies by a chance of (100 - initiative) / 200
            Assert.True(units[i].IsDead ? units[i].Hp == 0 && !units[i].IsInSquad : units[i].Hp == before[i] / 2 && units[i].IsInSquad);
        Assert.Equal(-1, TutorialManagerScript.Number);  // a finished quest chain stays finished

        // A surrender that kills the last unit ends the battle once: the quest steps back one step, not two.
        using var r = Start(Play.Town((BuildingTypes.MainBuilding, 0)), Units(Unit(Squire, 1, 45, 1, 1)), ("TutorialNumber", 1), ("TutorialStep", 1));
        r.Do("click TutorialOk", "click MapButton", "click Location1", "wait 1", "click StartButton", "wait 1");
        var squire = UnitsManagerScript.Instance.GetBattleUnits().Single();
        // The squire's initiative of 50 gives (100 - 50) / 200 = 0.25.
        Random.InitState(1);  // the first value, 0.249, is under the squire's chance to die, 0.25
        r.Do("click SurrenderButton", "click SurrenderYes", "wait 1");
        Assert.True(squire.IsDead);
        // Quest number 1 with its step set back from 1 to 0 shows that the end of the battle was
        // handled only once.
        Assert.Equal((1, 0), (TutorialManagerScript.Number, TutorialManagerScript.Step));
    }

    [Fact]
    public void AWinAtTheSeventhLocationEndsTheQuestChain()
    {
        using var p = Start(Play.Town((BuildingTypes.MainBuilding, 0)), Units(Unit(Squire, 5, 200, 1, 1)),
            ("TutorialNumber", 12), ("TutorialStep", 1), ("CurrentLocation", 6));
        // CurrentLocation 6 gives 6 % 5 + 1 = 2, so Location2 opens the seventh location.
        p.Do("click TutorialOk", "click MapButton", "click Location2", "wait 1", "click StartButton", "wait 1");
        foreach (var enemy in M.AgentsList.Where(a => !a.IsPlayer).ToArray()) enemy.TakeDamage(1000, 1, UnitsSourceTypes.Weapon);
        p.Do("wait 2", "click HomeButton", "wait 1");
        // The win moves the current location to 7 and sets the quest number to -1, the value a
        // finished chain keeps.
        Assert.Equal((7, -1), (MapManagerScript.Instance.CurrentLocationIndex, TutorialManagerScript.Number));
    }
}
