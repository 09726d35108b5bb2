/*
 * Drives the in-game menu through the Game harness and checks what each action leaves in
 * OriginalGameData, the audio and quality settings, and the harness log. Each test builds a Game
 * in a using block and starts it. It then adjusts data through Dt and opens the menu, either with
 * the field's menu button or with the Start key. Every route into the menu waits in WaitForMenu
 * before pressing anything. OpenMenu is internal so PhoneTests can reuse it. The last test reuses
 * one save directory across two Game instances to show that settings outlive a restart.
 */
using UnityEngine;
using UserLibrary;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Reads OriginalGameData.Instance on every access instead of caching it, so each call sees
    /// whatever instance is current at that moment.
    /// </summary>
    private static OriginalGameData Dt { get { return OriginalGameData.Instance; } }

    internal static void OpenMenu(Game g)
    {
        g.Press(UserUI.eButtonUniquType.Filed_Menu);
        // The button press alone does not mean the menu is ready, so the wait must follow before
        // any menu button is pressed.
        WaitForMenu();
    }

    private static void WaitForMenu()
    {
        // All three conditions must hold together: the menu scene exists, and neither a scene
        // change nor loading is still running. The limit of 600 makes the assertion fail instead
        // of hanging.
        Assert.True(Player.RunUntil(() => SceneManager.Instance.GetScene<MenuScene>(UserScene.eSceneKind.Menu) != null && !SceneChangeManager.Instance.IsNowSceneChange && !LoadingManager.Instance.IsNowLoading, 600));
        // A further 30 frames pass after the scene settles, before the caller's next input.
        Player.Run(30);
    }

    [Fact]
    public void RecoveryCostsHerbsOrStar()
    {
        using (var g = new Game())
        {
            g.StartGame();
            Dt.SetItem(0, 2);
            // HP 5 leaves room to heal, so the single recovery can show a rise.
            Dt.SetPartyHp(5);
            OpenMenu(g);
            g.Press(UserUI.eButtonUniquType.Menu_Recovary);
            g.Press(UserUI.eButtonUniquType.Menu_Recovary_Signle);
            // Two herbs go in and one is left: the single recovery costs exactly one.
            Assert.Equal(1, Dt.GetItem(0));
            Assert.True(Dt.GetPartyHP() > 5);
            Assert.Contains("se: se_heal (volume 1)", g.Log);
            // One herb is short of the full recovery's cost.
            g.Press(UserUI.eButtonUniquType.Menu_Recovary_All);
            // Both the unchanged herb count and HP still below max show the full recovery did
            // nothing.
            Assert.Equal(1, Dt.GetItem(0));
            Assert.True(Dt.GetPartyHP() < Dt.GetPartyMaxHP());
            Dt.SetPartyHp(5);
            // Three stars are enough to pay, and the later check only needs the count to drop
            // below 3, not a specific cost.
            Dt.HeroPoint = 3;
            // 200 frames let the star confirmation appear before select 0 accepts it.
            g.Press(UserUI.eButtonUniquType.Menu_Recovary_Hero, frames: 200);
            g.Press(select: 0);
            Assert.Equal(Dt.GetPartyMaxHP(), Dt.GetPartyHP());
            Assert.True(Dt.HeroPoint < 3);
            Assert.Contains("firebase event: chapter1_useHealStar", g.Log);
        }
    }

    [Fact]
    public void ADisabledButtonIgnoresTheKeyAndTheTap()
    {
        using (var g = new Game())
        {
            g.StartGame();
            Dt.SetItem(0, 2);
            // The Start key is the controller route into the same menu that OpenMenu opens by
            // button.
            g.Key(eHardKeyKind.Start);
            WaitForMenu();
            // The party is whole: the recovery button is off, for the key and for a tap.
            g.Key(eHardKeyKind.A);
            g.Press(UserUI.eButtonUniquType.Menu_Recovary);
            // The back button of the menu top is still interactable, so neither the A key nor the
            // tap left the top screen.
            Assert.True(UIManager.Instance.GetUIChild<UnityEngine.UI.Button>(UserUI.eUIKind.Canvas_Menu_Top, "BackButton").interactable);
        }
    }

    [Fact]
    public void StatusShowsThePartyAndEquippingChangesAttack()
    {
        using (var g = new Game())
        {
            g.StartGame();
            // Rina joins as the script's EV_ADD_PARTY does it.
            Dt.AddParty(1);
            // The member is added both to the data and to the field scene; the status screen is
            // then checked for both names.
            SceneManager.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field).AddParty(1);
            Dt.SetItem(1, 1);
            OpenMenu(g);
            g.Press(UserUI.eButtonUniquType.Menu_Status);
            Assert.Equal("アレン", g.Text(UserUI.eUIKind.Canvas_Menu_Status, "PlayerSpace/Player1/Name"));
            Assert.Equal("リナ", g.Text(UserUI.eUIKind.Canvas_Menu_Status, "PlayerSpace/Player2/Name"));
            // The attack is read before equipping so the rise can be compared against it.
            int at = Dt.CalcAT(0);
            // Group 0 is the first party card; its attack button opens the equip canvas.
            g.Press(UserUI.eButtonUniquType.Menu_Status_At, group: 0);
            // The sword, the only thing to wear, starts chosen: its change shows, and a tap wears it.
            Assert.Equal("↑5", g.Text(UserUI.eUIKind.Canvas_Menu_Equip, "PlayerSpace/Player1/ATChange"));
            g.Press(select: 0);
            // Equip slot 2 of character 0 now holds item 1, the sword given two steps earlier.
            Assert.Equal(1, Dt.dataChara[0][2]);
            // The +5 matches the shown change: for example, an attack of 10 must become 15.
            Assert.Equal(at + 5, Dt.CalcAT(0));
        }
    }

    [Fact]
    public void TheControllerEquipsFromTheStatusAndChangesADeepSetting()
    {
        using (var g = new Game())
        {
            g.StartGame();
            Dt.SetItem(1, 1);
            g.Key(eHardKeyKind.Start);
            WaitForMenu();
            // The top buttons (recovery, status, config): status; the first card; its weapon; A wears the sword under the cursor.
            g.Key(eHardKeyKind.L_AxisD);
            g.Key(eHardKeyKind.A);
            g.Key(eHardKeyKind.A);
            g.Key(eHardKeyKind.A);
            g.Key(eHardKeyKind.A);
            Assert.Equal(1, Dt.dataChara[0][2]);
            // Back to the card, to the top; config, its row 4 (deep settings); row 2 (pad size), one step right.
            g.Key(eHardKeyKind.B);
            g.Key(eHardKeyKind.B);
            g.Key(eHardKeyKind.L_AxisD);
            g.Key(eHardKeyKind.A);
            for (int i = 0; i < 4; i++) { g.Key(eHardKeyKind.L_AxisD); }
            g.Key(eHardKeyKind.A);
            g.Key(eHardKeyKind.L_AxisD);
            g.Key(eHardKeyKind.L_AxisD);
            g.Key(eHardKeyKind.A);
            g.Key(eHardKeyKind.L_AxisR);
            Assert.Equal(2, Dt.SysPadSize);
        }
    }

    [Fact]
    public void VolumeAndDeepSettingsAreKeptAfterARestartAndBackToTitleGoesThere()
    {
        string save;
        using (var g = new Game())
        {
            // The save directory is read before starting, so the second Game can boot from the
            // same files.
            save = g.Save;
            g.StartGame();
            OpenMenu(g);
            g.Press(UserUI.eButtonUniquType.Menu_Config);
            // The slider is set directly, and the next assertion shows its change reaches
            // AudioManager at once.
            UIManager.Instance.GetUIChild<UnityEngine.UI.Slider>(UserUI.eUIKind.Canvas_Menu_Config, "Window/SliderSpace/BgmVol/Slider").value = 0.5f;
            Assert.Equal(0.5f, AudioManager.Instance.BgmVolume);
            // The deep settings: low frame rate (row 1) and notifications off (row 4).
            g.Press(UserUI.eButtonUniquType.Menu_DeppSetting);
            g.Press(select: 0, group: 1);
            g.Press(select: 1, group: 4);
            g.Press(UserUI.eButtonUniquType.Back);
            // Closing the config keeps the settings.
            g.Press(UserUI.eButtonUniquType.Back);
            // Closing the config writes an autosave, which is what later carries the settings
            // across the restart.
            Assert.Contains("autosave (-1)", g.Log);
            g.Press(UserUI.eButtonUniquType.Menu_Config);
            g.Press(UserUI.eButtonUniquType.Menu_TitleBack);
            // Yes on the title-back question; the wait then needs the title scene within 600.
            g.Press(yesNo: 1);
            Assert.True(Player.RunUntil(() => SceneManager.Instance.GetScene<TitleScene>(UserScene.eSceneKind.Title) != null, 600));
        }
        // A new Game on the saved directory stands for a restart.
        using (var g = new Game(save))
        {
            g.BootToTitle();
            Assert.Equal(0.5f, Dt.SysBgmVol);
            Assert.Contains("bgm: bgm_title (volume 0.5)", g.Log);
            // A vSyncCount of 2 is how the low frame rate chosen in row 1 shows after boot.
            Assert.Equal(2, QualitySettings.vSyncCount);
            // The notification-off choice from row 4 is logged again at boot, so it was restored
            // from the save.
            Assert.Contains("FCM OFF", g.Log);
        }
    }
}
