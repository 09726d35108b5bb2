/*
 * Checks field objects and menus that change items, gold and flags: chests, a ground item, a paid
 * gate, the merchant's shop and the item list. Each test starts a game, sets gold or items through
 * Dt, and places the player with Teleport. It then acts with keys, button presses or moves.
 * TreasureShopTests covers the field objects and autosave lines in save_1.txt. ShopTests covers
 * buying, selling and choosing an item for the field button. Moves appear to take about 18 frames
 * a cell, as the ground item test shows by one move going from x 12 to 13.
 */
using System.IO;
using UnityEngine;
using UserLibrary;
using Xunit;

public class TreasureShopTests
{
    private static OriginalGameData Dt { get { return OriginalGameData.Instance; } }

    [Fact]
    public void AChestGivesItsRewardOnce()
    {
        using (var g = new Game())
        {
            g.StartGame();
            g.Teleport(1, 1, 9, 1);
            g.Key(eHardKeyKind.A);
            // The chest's reward: item 0 goes to 2 and gold to 50, and its treasure flag 0 is on.
            Assert.Equal(2, Dt.GetItem(0));
            Assert.Equal(50, Dt.UserGold);
            Assert.True(Dt.GetTreasure(0));
            // A second A press, with 120 frames to act, changes neither count, so the chest gives
            // once.
            g.Key(eHardKeyKind.A, 120);
            Assert.Equal(2, Dt.GetItem(0));
            Assert.Equal(50, Dt.UserGold);
        }
    }

    [Fact]
    public void AFlagLockedChestStaysShutUntilItsFlag()
    {
        using (var g = new Game())
        {
            g.StartGame();
            g.Teleport(1, 3, 9, 1);
            g.Key(eHardKeyKind.A);
            Assert.Contains("system message: この宝箱は開かないようだ", g.Log);
            // The locked chest logs its message and gives nothing until flag 102.
            Assert.Equal(0, Dt.HeroPoint);
            GEvent.Instance.ms_EV_EF_ON(102);
            g.Key(eHardKeyKind.A);
            // After flag 102 the same chest gives 3 stars.
            Assert.Equal(3, Dt.HeroPoint);
        }
    }

    [Fact]
    public void AGoldChestAsksAndTakesTheGoldOnlyOnYes()
    {
        using (var g = new Game())
        {
            g.StartGame();
            g.Teleport(1, 2, 9, 1);
            // Too little gold: Yes is off, and choosing it does nothing.
            Dt.UserGold = 10;
            g.Key(eHardKeyKind.A, 200);
            Assert.True(GEvent.Instance.ConsumeUI.IsProc);
            // Select 0 is Yes; with too little gold the dialog stays open and the gold is
            // unchanged.
            g.Press(select: 0);
            Assert.True(GEvent.Instance.ConsumeUI.IsProc);
            Assert.Equal(10, Dt.UserGold);
            // Select 1 is No, which closes the dialog with no item given.
            g.Press(select: 1);
            Assert.False(GEvent.Instance.ConsumeUI.IsProc);
            Assert.Equal(0, Dt.GetItem(1));
            // Enough gold: No keeps it, Yes pays.
            Dt.UserGold = 40;
            g.Key(eHardKeyKind.A, 200);
            // No with enough gold leaves the 40 untouched; the second opening then pays with Yes.
            g.Press(select: 1);
            Assert.Equal(40, Dt.UserGold);
            g.Key(eHardKeyKind.A, 200);
            g.Press(select: 0);
            Assert.Equal(10, Dt.UserGold);
            Assert.Equal(1, Dt.GetItem(1));
            // The chest's autosave follows the payment.
            Assert.Contains("UserGold=10", File.ReadAllLines(Path.Combine(g.Save, "save_1.txt")));
        }
    }

    [Fact]
    public void AnItemOnTheGroundIsPickedUpOnce()
    {
        using (var g = new Game())
        {
            g.StartGame();
            g.Teleport(1, 12, 10, 2);
            // One 18-frame move right takes the player from x 12 to 13, the item's cell.
            g.Move(1, 0, 18);
            Player.Run(30);
            Assert.Equal(1, Dt.GetItem(0));
            Assert.True(Dt.GetFieldItem(0));
            // The pickup's autosave keeps the cell walked to, not the one the map was entered on.
            Assert.Contains("UseMap=13,10", File.ReadAllLines(Path.Combine(g.Save, "save_1.txt")));
            // Stepping off and back onto the cell gives nothing more, because the field item flag
            // 0 is on.
            g.Move(-1, 0, 18); Player.Run(20); g.Move(1, 0, 18); Player.Run(30);
            Assert.Equal(1, Dt.GetItem(0));
        }
    }

    [Fact]
    public void AGateOpensAfterItsCostIsPaid()
    {
        using (var g = new Game())
        {
            g.StartGame();
            // 25 gold pays the gate's cost of 20, leaving 5.
            Dt.UserGold = 25;
            g.Teleport(1, 6, 9, 1);
            // Before paying, the move is blocked and the player stays at (6,9).
            g.Move(0, -1, 18); Player.Run(20);
            Assert.Equal(new Vector2(6, 9), g.PlayerCell);
            g.Key(eHardKeyKind.A, 200);
            g.Press(select: 0);
            Assert.Equal(5, Dt.UserGold);
            Assert.True(GEvent.Instance.CheckFlag(120));
            // After flag 120 the same move passes: a move of -1 in y lands on y 10, so the cell's
            // y grows as the input's falls.
            g.Move(0, -1, 18); Player.Run(20);
            Assert.Equal(new Vector2(6, 10), g.PlayerCell);
        }
    }
}

public class ShopTests
{
    private static OriginalGameData Dt { get { return OriginalGameData.Instance; } }

    /// <summary>In front of the merchant, through his talk, to buying (0) or selling (1).</summary>
    private static void OpenShop(Game g, int answer)
    {
        // Places the player in front of the merchant. A starts his talk, a tap advances it, and
        // the answer picks buying or selling.
        g.Teleport(1, 11, 5, 0);
        g.Key(eHardKeyKind.A, 60);
        Input.Touch(new Vector2(10, 10), 1);
        Player.Run(60);
        g.Press(select: answer, frames: 60);
    }

    [Fact]
    public void BuyingTakesGoldForTheQuantityChosen()
    {
        using (var g = new Game())
        {
            g.StartGame();
            Dt.UserGold = 100;
            OpenShop(g, 0);
            // The gold set just before shows in the shop frame as "100 G".
            Assert.Equal("100 G", g.Text(UserUI.eUIKind.Canvas_Shop, "Frame/Gold"));
            // Two taps on row 0 bring the first item to the quantity check, starting at 1.
            g.Press(select: 0);
            g.Press(select: 0);
            g.Press(UserUI.eButtonUniquType.Shop_Up);
            Assert.Equal("2", g.Text(UserUI.eUIKind.Canvas_Shop, "Check/Count/Number"));
            g.Press(yesNo: 1);
            Assert.Equal(2, Dt.GetItem(0));
            // Two bought for 20 gold in total, so each costs 10: 100 becomes 80.
            Assert.Equal(80, Dt.UserGold);
            // The sword: only one can be held, and it costs 100.
            g.Press(select: 1);
            g.Press(select: 1);
            // The sword's price of 100 is more than the 80 left, so the purchase is refused with a
            // message.
            Assert.Contains("system message: 所持金が足りません", g.Log);
        }
    }

    [Fact]
    public void SellingGivesGoldForWhatIsHeld()
    {
        using (var g = new Game())
        {
            g.StartGame();
            Dt.SetItem(0, 3);
            OpenShop(g, 1);
            g.Press(select: 0);
            g.Press(select: 0);
            // The quantity wraps between 1 and what is held.
            g.Press(UserUI.eButtonUniquType.Shop_Down);
            Assert.Equal("3", g.Text(UserUI.eUIKind.Canvas_Shop, "Check/Count/Number"));
            g.Press(yesNo: 1);
            Assert.Equal(0, Dt.GetItem(0));
            // Three sold leave none, and the gold is 15 after the sale.
            Assert.Equal(15, Dt.UserGold);
        }
    }

    [Fact]
    public void TheItemChosenInTheListGoesOnTheItemButton()
    {
        using (var g = new Game())
        {
            g.StartGame();
            Dt.SetItem(0, 1);
            g.Press(UserUI.eButtonUniquType.Filed_Item);
            Assert.True(UIManager.Instance.IsUIActive(UserUI.eUIKind.Canvas_List_Item));
            // The first row starts highlighted, so one tap on it chooses it.
            Assert.Equal(-1, Dt.UserSelectItem);
            g.Press(select: 0);
            Assert.Equal(0, Dt.UserSelectItem);
            Assert.False(UIManager.Instance.IsUIActive(UserUI.eUIKind.Canvas_List_Item));
            // The field's item button now shows the first sprite of item 0.
            Assert.Equal(OriginalTexture.Instance.ItemSprite[0][0], UIManager.Instance.GetUIChild<UnityEngine.UI.Image>(UserUI.eUIKind.Canvas_Field, "ItemButton/Item").sprite);
        }
    }
}
