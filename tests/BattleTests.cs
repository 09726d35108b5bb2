/*
 * Plays battles end to end through the Game harness: each test starts a new game, forces or walks
 * into an encounter, presses battle commands through the UI, then checks the log lines, game data
 * and UI objects the battle leaves. StartBattle teleports the party to map 0, fixes the enemy list
 * and boss flag in the game data and asks the field scene for an encounter, returning only once
 * the command UI is up. IsCommandWait, the finding of BattleScene/CommandUI, marks each point
 * where the party's command is awaited, so tests press a command and then wait on it again. All
 * tests read and write the OriginalGameData singleton (level, HP, items, ★), setting the values
 * they need after StartGame. The damage formula is checked on its own, with no scene.
 */
using System.Linq;
using UnityEngine;
using UserLibrary;
using Xunit;

public class BattleTests
{
    private static OriginalGameData Dt { get { return OriginalGameData.Instance; } }

    /// <summary>
    /// Finding the command UI object is taken as the sign that the battle waits for a command;
    /// every command press below is followed by a wait on this.
    /// </summary>
    private static bool IsCommandWait { get { return GameObject.Find("BattleScene/CommandUI") != null; } }

    /// <summary>
    /// Reads the auto button's label; if the command UI is not found, Find gives null and the
    /// chained call throws, so this is read only while commands are awaited.
    /// </summary>
    private static string AutoLabel { get { return GameObject.Find("BattleScene/CommandUI/Group2/AutoButton/Text").GetComponent<UnityEngine.UI.Text>().text; } }

    /// <summary>From the field into a battle against the enemies, until the party's command is asked.</summary>
    private static BattleScene StartBattle(Game g, int[] enemies, bool boss)
    {
        // Map 0, cell (2, 7), facing down (1), as Game.Teleport numbers directions.
        g.Teleport(0, 2, 7, 1);
        // The enemies and boss flag are set before the encounter is asked for, so the battle that
        // starts takes them.
        Dt.SetBattleEnemy(enemies, boss);
        SceneManager.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field).SetEncount(true);
        // Waits for both the battle scene and its command UI, so callers never press into the
        // battle's opening lines.
        Assert.True(Player.RunUntil(() => SceneManager.Instance.GetScene<BattleScene>(UserScene.eSceneKind.Battle) != null && IsCommandWait, 900));
        return SceneManager.Instance.GetScene<BattleScene>(UserScene.eSceneKind.Battle);
    }

    [Fact]
    public void DamageIsAttackLessHalfDefenceVariedAndCriticalHalfAgain()
    {
        // Damage varies between draws, so each bound is checked over 50 draws rather than once.
        for (int i = 0; i < 50; i++)
        {
            // Attack 24 less half of defence 4 gives 22; the test accepts 20 to 24 around it, and
            // half again for a critical gives 33 within 30 to 36.
            Assert.InRange(BattleScene.CalcDamage(24, 4, false), 20, 24);
            Assert.InRange(BattleScene.CalcDamage(24, 4, true), 30, 36);
            // Attack 3 against defence 40 would go below zero (3 − 20), yet the result is held at
            // 1.
            Assert.Equal(1, BattleScene.CalcDamage(3, 40, false));
        }
    }

    [Fact]
    public void WalkingInTheAreaStartsABattleWhoseVictoryGivesExpGoldAndALevel()
    {
        using (var g = new Game())
        {
            g.StartGame();
            Dt.dataChara[0][1] = 9;        // one EXP short of level 2
            // Map 0, cell (4, 7), facing right (2); the walk to the right that follows is what has
            // to start the encounter.
            g.Teleport(0, 4, 7, 2);
            g.Move(1, 0, 140);
            Assert.True(Player.RunUntil(() => SceneManager.Instance.GetScene<BattleScene>(UserScene.eSceneKind.Battle) != null && IsCommandWait, 900));
            Assert.Contains("se: se_encount (volume 1)", g.Log);
            Assert.Contains("bgm: bgm_battle (volume 1)", g.Log);
            Assert.Contains("battle: スライムがあらわれた！", g.Log);
            // One attack per command turn; the wait also ends when the ConsumeUI event runs, and
            // the loop stops once the command UI is no longer found.
            while (IsCommandWait)
            {
                g.Press(UserUI.eButtonUniquType.Battle_Attack);
                Assert.True(Player.RunUntil(() => IsCommandWait || GEvent.Instance.ConsumeUI.IsProc, 900));
            }
            // Lets the result lines and the jingle be logged before they are checked.
            Player.Run(200);
            // Expected rewards are the sums over the enemies the battle actually had, read from
            // the enemy table.
            int gold = Dt.BattleEnemy.Sum(e => Dt.enemyData[e, DataListDataHeader.DLDH.EN_GOLD]);
            int exp = Dt.BattleEnemy.Sum(e => Dt.enemyData[e, DataListDataHeader.DLDH.EN_EXP]);
            Assert.Contains("battle: EXP + " + exp + " GOLD + " + gold, g.Log);
            Assert.Contains("battle: アレン のレベルが 2 に上がった！", g.Log);
            Assert.Contains("bgm: jingle_result (volume 1)", g.Log);
            Assert.Equal(2, Dt.GetLevel(0));
            // Equal to the battle's gold alone, so this holds only while a new game starts with no
            // gold.
            Assert.Equal(gold, Dt.UserGold);
            // Choice 1 on the result ends the battle; the wait covers the scene change back to the
            // field.
            g.Press(select: 1);
            Assert.True(Player.RunUntil(() => SceneManager.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field) != null && !SceneChangeManager.Instance.IsNowSceneChange, 600));
            Player.Run(30);
            Assert.Contains("autosave (1)", g.Log);
            Assert.Equal(0, Dt.UserMapID);
            Vector2 cell = g.PlayerCell;
            // The field reopens at the cell stored in UseMapX/UseMapY.
            Assert.Equal(cell, new Vector2(Dt.UseMapX, Dt.UseMapY));
            // The map is back: the player walks on, the way it came.
            g.Move(-1, 0, 18); Player.Run(10);
            // 18 frames of the pad are enough for exactly one cell.
            Assert.Equal(cell + Vector2.left, g.PlayerCell);
        }
    }

    [Fact]
    public void ASkillFromItsLevelAnItemAGuardAndAutoOnAndOffEachAct()
    {
        using (var g = new Game())
        {
            g.StartGame();
            // One of item 0, so using it below leaves a count of 0.
            Dt.SetItem(0, 1);
            // Enemy 2 as a boss, which also keeps the party from escaping for the length of the
            // test.
            StartBattle(g, new[] { 2 }, true);
            // The heal is learnt at level 3: at level 1 choosing it does nothing.
            g.Press(UserUI.eButtonUniquType.Battle_Skill, frames: 5);
            g.Press(select: 1, frames: 5);
            g.Press(select: 1, frames: 60);
            Assert.DoesNotContain("battle: アレン の ヒール！", g.Log);
            g.Press(UserUI.eButtonUniquType.Back, frames: 5);
            // The hero's [0][0] value is raised to 10, past the level 3 at which the heal is
            // learnt, so the same choice now acts.
            Dt.dataChara[0][0] = 10;
            // HP is lowered so the heal has HP to restore.
            Dt.SetPartyHp(50);
            // The second skill is the heal: the first tap moves to its row, the second uses it.
            g.Press(UserUI.eButtonUniquType.Battle_Skill, frames: 5);
            g.Press(select: 1, frames: 5);
            g.Press(select: 1, frames: 5);
            Assert.True(Player.RunUntil(() => IsCommandWait, 900));
            Assert.Contains("battle: アレン の ヒール！", g.Log);
            // StartsWith, since the recovery line carries more text after the amount.
            Assert.Contains(g.Log, l => l.StartsWith("battle: 味方は HP が 40 回復した！"));
            g.Press(UserUI.eButtonUniquType.Battle_Item, frames: 5);
            // Item choice 0, then yes (1) to use it.
            g.Press(select: 0, frames: 5);
            g.Press(yesNo: 1, frames: 5);
            Assert.True(Player.RunUntil(() => IsCommandWait, 900));
            Assert.Contains("battle: アレン は やくそうを使った！", g.Log);
            Assert.Equal(0, Dt.GetItem(0));
            g.Press(UserUI.eButtonUniquType.Battle_Guard);
            Assert.True(Player.RunUntil(() => IsCommandWait, 900));
            Assert.Contains("battle: アレン は身を守っている！", g.Log);
            // Cleared so that the attack count below covers only the turns after auto is pressed.
            g.Log.Clear();
            g.Press(UserUI.eButtonUniquType.Battle_Auto);
            // The label changes at once on the press, before any turn has run.
            Assert.Equal(BattleSceneHeader.BTSH.AUTO_ON_TEXT, AutoLabel);
            // Two attacks with no command pressed prove that auto chooses the commands.
            Assert.True(Player.RunUntil(() => g.Log.Count(l => l.StartsWith("battle: アレン の攻撃！")) >= 2, 600));
            // A second press ends auto: the next turn waits for the commands, under the label オート.
            g.Press(UserUI.eButtonUniquType.Battle_Auto);
            Assert.True(Player.RunUntil(() => AutoLabel == BattleSceneHeader.BTSH.AUTO_OFF_TEXT, 900));
            g.Log.Clear();
            // 300 frames with no hero attack show that turns now wait for a command.
            Player.Run(300);
            Assert.DoesNotContain(g.Log, l => l.StartsWith("battle: アレン の攻撃！"));
        }
    }

    [Fact]
    public void AStateSkillPutsItsIconOnThePartyAndItCountsDown()
    {
        using (var g = new Game())
        {
            g.StartGame();
            // Three of enemy 0, the enemy whose appearance line the talk test waits for.
            var battle = StartBattle(g, new[] { 0, 0, 0 }, false);
            var area = GameObject.Find("BattleScene").transform.Find("HpUI/" + BattleSceneHeader.BTSH.STATE_AREA_PATH);
            int turns = 0;
            // Guards until a poison line appears; turns++ < 20 stops after 20 tries, and
            // Assert.Single below then fails if no icon came.
            while (!g.Log.Any(l => l.EndsWith("毒にかかった！")) && turns++ < 20)
            {
                g.Press(UserUI.eButtonUniquType.Battle_Guard);
                Assert.True(Player.RunUntil(() => IsCommandWait, 900));
            }
            // The icon shows the turns left: one has gone at the turn's end.
            Transform icon = Assert.Single(area.Cast<Transform>());
            Assert.Equal(OriginalTexture.Instance.StIconSprite[(int)OriginalGameData.eStateIcon.Poison], icon.GetComponent<UnityEngine.UI.Image>().sprite);
            // The number sprite at index 2 shows the turns left once the turn ending in poison has
            // counted one down.
            Assert.Equal(battle.StateIconNumSprite[2], icon.Find("StateTurn").GetComponent<UnityEngine.UI.Image>().sprite);
            // Poison takes a tenth of the HP at each turn's end, and the count goes on down.
            g.Log.Clear();
            g.Press(UserUI.eButtonUniquType.Battle_Guard);
            Assert.True(Player.RunUntil(() => IsCommandWait, 900));
            // StartsWith, since the damage line carries more text after it.
            Assert.Contains(g.Log, l => l.StartsWith("battle: 味方は 4 のダメージを受けた！"));
            // A new poison on this turn may set the count again, so the countdown is checked only
            // when none came.
            if (!g.Log.Any(l => l.EndsWith("毒にかかった！")))
            {
                Assert.Equal(battle.StateIconNumSprite[1], icon.Find("StateTurn").GetComponent<UnityEngine.UI.Image>().sprite);
            }
        }
    }

    [Fact]
    public void TheBattleTalkSettingSetsTheWaitBetweenLines()
    {
        using (var g = new Game())
        {
            g.StartGame();
            // 2 chooses the slow battle talk.
            Dt.SysTalkTime = 2;
            g.Teleport(0, 2, 7, 1);
            Dt.SetBattleEnemy(new[] { 0 }, false);
            SceneManager.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field).SetEncount(true);
            // Frames are counted only from this first battle line.
            Assert.True(Player.RunUntil(() => g.Log.Contains("battle: 敵出現！！！"), 900));
            int frames = 0;
            // ++frames < 0 is always false once frames is at least 1, so this only counts the
            // frames until the appearance line.
            Assert.True(Player.RunUntil(() => g.Log.Contains("battle: スライムがあらわれた！") || ++frames < 0, 120));
            // The slow talk waits 0.75 s (45 frames), half again the normal 0.5 s.
            Assert.InRange(frames, 45, 46);
        }
    }

    [Fact]
    public void DefeatRevivesWithStarAndEscapeFailsAgainstABoss()
    {
        using (var g = new Game())
        {
            g.StartGame();
            // HP 1, so the enemy's first hit after the guard defeats the party.
            Dt.SetPartyHp(1);
            StartBattle(g, new[] { 2 }, true);
            // Against a boss the escape fails and the turn goes on to the next command.
            g.Press(UserUI.eButtonUniquType.Battle_Escape);
            Assert.True(Player.RunUntil(() => IsCommandWait, 600));
            Assert.Contains("battle: この戦闘からは逃げられない！", g.Log);
            g.Press(UserUI.eButtonUniquType.Battle_Guard);
            Assert.True(Player.RunUntil(() => g.Log.Contains("battle: " + BattleSceneHeader.BTSH.LOSE_REVIVL_TEXT), 900));
            // ★ is paid and the party stands up whole.
            Dt.HeroPoint = 5;
            g.Press(yesNo: 1, frames: 200);
            g.Press(select: 0);
            Assert.Equal(2, Dt.HeroPoint);
            Assert.Equal(Dt.GetPartyMaxHP(), Dt.GetPartyHP());
            // After revival the battle goes on and waits for a command again.
            Assert.True(IsCommandWait);
        }
    }
}
