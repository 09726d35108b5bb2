using System.IO;
using UnityEngine;
using UnityEngine.UI;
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
            // The shop's end, once its timer has run, saves the purchases.
            Assert.True(File.Exists(Path.Combine(g.Save, "save_1.txt")));
            // No closes the shop's dialog; the restore finds nothing bought.
            g.Press(yesNo: 0);
            g.Press(UserUI.eButtonUniquType.Billing_Check, frames: 200);
            Assert.Contains("billing: restore: owned nothing", g.Log);
            Assert.False(Dt.IsPremium());

            Assert.False(UIManager.Instance.GetUIChild<Image>(UserUI.eUIKind.Canvas_Field, "TimerIcon").gameObject.activeSelf);
            // The test marks the item the game asked to buy.
            Phone.BillingUtility.MarkBought(Phone.BillingUtility.Current.Requested[0]);
            g.Press(UserUI.eButtonUniquType.Billing_Check, frames: 200);
            Assert.True(Dt.IsPremium());
            // The field shows the premium ★ timer and hides the Ads button; the timer gives ★.
            Assert.True(UIManager.Instance.GetUIChild<Image>(UserUI.eUIKind.Canvas_Field, "TimerIcon").gameObject.activeSelf);
            Assert.False(UIManager.Instance.GetUIChild<Button>(UserUI.eUIKind.Canvas_Field, "AdsButton").gameObject.activeSelf);
            int star = Dt.HeroPoint;
            Player.Run(3660);
            Assert.Equal(star + 1, Dt.HeroPoint);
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
            Assert.Equal((star + 1).ToString(), g.Text(UserUI.eUIKind.Canvas_Field, "StarCount/Text"));
            // The window's No closes it, and the field walks again.
            g.Press(select: 1, frames: 60);
            Assert.False(GEvent.Instance.ConsumeUI.IsProc);
            Vector2 cell = g.PlayerCell;
            g.Move(1, 0, 60);
            Assert.NotEqual(cell, g.PlayerCell);
        }
    }

    [Fact]
    public void ACaptureIsSavedToTheGalleryOrDeleted()
    {
        using (var g = new Game())
        {
            g.StartGame();
            var icon = UIManager.Instance.GetUIChild<Transform>(UserUI.eUIKind.Canvas_Capture, "CameraArea").gameObject;
            var centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
            string shot = Path.Combine(g.Save, "shishi.png");
            // A slide short of the end takes nothing.
            Input.Press(icon, centre, centre + new Vector2(30, 0), 20);
            Player.Run(60);
            Assert.False(File.Exists(shot));
            Input.Press(icon, centre, centre + new Vector2(80, 0), 20);
            Player.Run(140);
            Assert.True(File.Exists(shot));
            g.Press(UserUI.eButtonUniquType.SNS);
            Assert.True(SocialConnector.SocialConnector.Shares[0].ImageFound);
            // OK copies it to the gallery and drops the game's own copy.
            g.Press(UserUI.eButtonUniquType.Capture_OK, frames: 60);
            Assert.False(File.Exists(shot));
            Assert.True(File.Exists(Assert.Single(Phone.MediaScannerConnection.Gallery).Path));

            Input.Press(icon, centre, centre + new Vector2(80, 0), 20);
            Player.Run(140);
            Assert.True(File.Exists(shot));
            // Back asks, and Yes deletes it.
            g.Press(UserUI.eButtonUniquType.Back);
            g.Press(yesNo: 1);
            Assert.False(File.Exists(shot));
            Assert.Single(Phone.MediaScannerConnection.Gallery);
        }
    }

    [Fact]
    public void TheNotificationSettingSubscribesAndUnsubscribes()
    {
        using (var g = new Game())
        {
            g.StartGame();
            Assert.True(Firebase.Messaging.FirebaseMessaging.IsSubscribed("Android"));
            MenuTests.OpenMenu(g);
            g.Press(UserUI.eButtonUniquType.Menu_Config);
            g.Press(UserUI.eButtonUniquType.Menu_DeppSetting);
            // Row 4: button 1 is off, button 0 on.
            g.Press(select: 1, group: 4);
            Assert.False(Firebase.Messaging.FirebaseMessaging.IsSubscribed("Android"));
            g.Press(select: 0, group: 4);
            Assert.True(Firebase.Messaging.FirebaseMessaging.IsSubscribed("Android"));
        }
    }
}
