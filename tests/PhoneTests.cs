using UnityEngine;
using UserLibrary;
using Xunit;

public class PhoneTests
{
    private static OriginalGameData Dt { get { return OriginalGameData.Instance; } }

    /// <summary>The field's Ads button opens the ★ dialog; its shop button, then Yes, or its restore button.</summary>
    private static void OpenStarDialog(Game g)
    {
        g.Press(UserUI.eButtonUniquType.Field_Ads, frames: 200);
        Assert.True(GEvent.Instance.ConsumeUI.IsProc);
    }

    [Fact]
    public void AnUnpaidPurchaseChangesNothingAndAMarkedOneMakesTheGamePremium()
    {
        using (var g = new Game())
        {
            g.StartGame();
            OpenStarDialog(g);
            g.Press(UserUI.eButtonUniquType.Billing_Shop);
            g.Press(yesNo: 1, frames: 200);
            Assert.Contains(g.Log, l => l.Contains("requested: not paid, failed"));
            Assert.False(Dt.IsPremium());
            // No closes the shop's dialog; the restore finds nothing bought.
            g.Press(yesNo: 0);
            g.Press(UserUI.eButtonUniquType.Billing_Check, frames: 200);
            Assert.Contains("billing: restore: owned nothing", g.Log);
            Assert.False(Dt.IsPremium());

            Phone.BillingUtility.MarkBought("kemcoit01310000");
            g.Press(UserUI.eButtonUniquType.Billing_Check, frames: 200);
            Assert.True(Dt.IsPremium());
        }
    }

    [Fact]
    public void AFinishedAdGivesStar()
    {
        using (var g = new Game())
        {
            g.StartGame();
            OpenStarDialog(g);
            int star = Dt.HeroPoint;
            g.Press(select: 0, frames: 10);
            Assert.Contains("ad: finished", g.Log);
            Assert.Equal(star + 1, Dt.HeroPoint);
        }
    }
}
