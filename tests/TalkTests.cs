/*
 * Plays the opening talk events through the Game harness: reaching the elder on foot, advancing
 * lines by tap or A key, answering his question, Rina joining as a follower, and the final boss
 * that clears the game. TalkToElder walks and faces the elder. Tap advances a line from a fixed
 * screen point, and TalkText reads the talk window. The tests check event flags, party data and
 * the harness log rather than screens alone. Flag 101, set by the elder's talk, is also what later
 * tests turn on directly to unlock Rina and the ending.
 */
using UnityEngine;
using UserLibrary;
using Xunit;

public class TalkTests
{
    /// <summary>From the start cell (5,5) to the elder's front (8,5), facing him, and confirm.</summary>
    private static void TalkToElder(Game g)
    {
        // 52 frames of moving right take the player three cells, from x 5 to 8; the 30 frames
        // after let the step finish before the cell is checked.
        g.Move(1, 0, 52);
        Player.Run(30);
        Assert.Equal(new Vector2(8, 5), g.PlayerCell);
        // Up is held for only two frames, so the player turns to face the elder; the A press then
        // starts the talk.
        Input.Hold(HardKeyManager.GetKeyCode(eHardKeyKind.L_AxisU), 2);
        Player.Run(2);
        Input.Hold(HardKeyManager.GetKeyCode(eHardKeyKind.A), 1);
        Player.Run(60);
    }

    private static void Tap(int frames = 60)
    {
        // A touch near the screen corner advances the talk, so it needs no button.
        Input.Touch(new Vector2(10, 10), 1);
        Player.Run(frames);
    }

    /// <summary>
    /// Reads the talk window's text, which is empty once the talk has ended, as the first test
    /// asserts.
    /// </summary>
    private static string TalkText { get { return UIManager.Instance.GetUIChild<UnityEngine.UI.Text>(UserUI.eUIKind.Canvas_Talk, "Window/Text").text; } }

    [Fact]
    public void WithTheKeysAloneTheChoiceShowsAndTheTalkEndsOnItsLastPress()
    {
        using (var g = new Game())
        {
            g.StartGame();
            // The same route as TalkToElder, done with raw key holds instead of Move.
            Input.Hold(HardKeyManager.GetKeyCode(eHardKeyKind.L_AxisR), 52);
            Player.Run(82);
            Input.Hold(HardKeyManager.GetKeyCode(eHardKeyKind.L_AxisU), 2);
            Player.Run(2);
            // Four A presses with 60 frames each run through the opening lines up to the question.
            for (int i = 0; i < 4; i++) { g.Key(eHardKeyKind.A, 60); }
            // The press that closes the question line does not also take the first answer.
            Assert.True(GEvent.Instance.SelCtrl.IsCheckProc());
            Assert.Equal("おります", g.Text(UserUI.eUIKind.Canvas_Select, "SelCtrl/ButtonList0"));
            // Left moves the choice cursor; the line that follows is the one for answer 1.
            g.Key(eHardKeyKind.L_AxisL, 5);
            g.Key(eHardKeyKind.A, 60);
            Assert.Equal("ならば広場のリナを訪ねるがよい。", TalkText);
            // Its last press ends the talk, and the talk does not start again.
            g.Key(eHardKeyKind.A, 100);
            Assert.Equal("", TalkText);
        }
    }

    [Theory]
    [InlineData(0, 110, "それは心強い。広場で待っておるぞ。")]
    [InlineData(1, 111, "ならば広場のリナを訪ねるがよい。")]
    public void TheElderTalksAndTheAnswerChoosesTheNextLine(int answer, int flag, string line)
    {
        using (var g = new Game())
        {
            g.StartGame();
            TalkToElder(g);
            Assert.Equal("よく来たな、旅の者よ。", TalkText);
            // Three taps, the last shorter, bring the talk to the choice.
            Tap(); Tap(); Tap(30);
            Assert.True(GEvent.Instance.SelCtrl.IsCheckProc());
            g.Press(select: answer, frames: 60);
            Assert.Equal(line, TalkText);
            Assert.True(GEvent.Instance.CheckFlag(flag));
            // 221 - flag is the other answer's flag: 110 gives 111 and 111 gives 110, so only the
            // chosen answer's flag is on.
            Assert.False(GEvent.Instance.CheckFlag(221 - flag));
            Tap(30);
            // Flag 101 marks the talk as done; the later tests set it directly to skip this talk.
            Assert.True(GEvent.Instance.CheckFlag(101));
            // Column 0 of chSStr at the current small chapter holds that chapter's goal text, now
            // changed by the talk.
            Assert.Equal("仲間を迎える", OriginalGameData.Instance.chSStr[OriginalGameData.Instance.UserChapterSmall, 0]);
        }
    }

    [Fact]
    public void RinaWaitsForTheElderThenJoinsAndFollows()
    {
        using (var g = new Game())
        {
            g.StartGame();
            // Before the elder's talk the square's eventer holds back.
            g.Move(0, -1, 54); g.Move(1, 0, 90); Player.Run(60);
            Assert.Equal(new Vector2(10, 8), g.PlayerCell);
            Assert.False(GEvent.Instance.IsPlayingEventer("ev_map_e", "JOIN_RINA"));
            Assert.Equal(1, OriginalGameData.Instance.GetPartyLength());

            // Flag 101 is set directly instead of playing the elder's talk.
            GEvent.Instance.ms_EV_EF_ON(101);
            // Stepping off the cell and back onto it lets the square's eventer check its flag
            // again.
            g.Move(-1, 0, 20); Player.Run(20); g.Move(1, 0, 20);
            Assert.True(Player.RunUntil(() => GEvent.Instance.IsPlayingEventer("ev_map_e", "JOIN_RINA"), 60));
            Assert.True(Player.RunUntil(() => TalkText.Length > 0, 300));
            Player.Run(60);
            Tap();
            // dataParty has four slots with -1 for empty; members 0 and 1 fill the first two.
            Assert.Equal(new[] { 0, 1, -1, -1 }, OriginalGameData.Instance.dataParty);
            Assert.Single(CharacterManager.Instance.CtrlSub);

            // The follower walks where the player walked.
            g.Move(-1, 0, 40); Player.Run(40);
            var sub = CharacterManager.Instance.CtrlSub[0];
            // After one step left, the follower stands one cell right of the player, on the cell
            // the player just left.
            Assert.Equal(g.PlayerCell + new Vector2(1, 0), sub.GetCell());
        }
    }

    [Fact]
    public void TheLastStepClearsTheGameAndReturnsToTheTitle()
    {
        using (var g = new Game())
        {
            g.StartGame();
            // Flags 101 and 102 are both set so the ending event can run without the earlier ones.
            GEvent.Instance.ms_EV_EF_ON(101);
            GEvent.Instance.ms_EV_EF_ON(102);
            FieldScene field = SceneManager.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field);
            field.SetMapChange(0, 10, 9, 1);
            // The wait ends only when loading is over and the map ID is 0, the map SetMapChange
            // asked for.
            Assert.True(Player.RunUntil(() => !LoadingManager.Instance.IsNowLoading && OriginalGameData.Instance.UserMapID == 0, 600));
            Player.Run(60);
            g.Move(0, -1, 20);
            Assert.True(Player.RunUntil(() => TalkText.Length > 0, 300));
            Player.Run(60);
            // The lord of the meadow: a boss battle, then the script goes on.
            OriginalGameData.Instance.dataChara[0][0] = 10;
            // The party enters the boss battle at full HP.
            OriginalGameData.Instance.SetPartyHp(OriginalGameData.Instance.GetPartyMaxHP());
            Tap();
            Assert.True(Player.RunUntil(() => GameObject.Find("BattleScene/CommandUI") != null, 900));
            // Attack is pressed each round. Each wait ends when the command UI returns or a
            // ConsumeUI dialog appears, so the loop stops once the battle is over.
            while (GameObject.Find("BattleScene/CommandUI") != null)
            {
                g.Press(UserUI.eButtonUniquType.Battle_Attack);
                Player.RunUntil(() => GameObject.Find("BattleScene/CommandUI") != null || GEvent.Instance.ConsumeUI.IsProc, 900);
            }
            Player.Run(200);
            g.Press(select: 1);
            Assert.True(Player.RunUntil(() => TalkText == "草原の主はもういない。村に平和が戻ったわ。", 900));
            Player.Run(60);
            Tap();
            Assert.True(GEvent.Instance.CheckFlag(100));
            // Both flag 100 and SysGameClear are set by the ending script.
            Assert.True(OriginalGameData.Instance.SysGameClear);
            // The chapter's clear reaches analytics once, under its number.
            Assert.Single(Firebase.Analytics.FirebaseAnalytics.LoggedEvents, e => e == "chapter1_clear");
            // Yes on the first question logs an OpenURL to the store; No on the next returns to
            // the title.
            g.Press(yesNo: 1, frames: 1);
            Assert.Contains("OpenURL: market://details?id=com.example.fieldgame", g.Log);
            g.Press(yesNo: 0, frames: 1);
            Assert.True(Player.RunUntil(() => SceneManager.Instance.GetScene<TitleScene>(UserScene.eSceneKind.Title) != null, 600));
        }
    }
}
