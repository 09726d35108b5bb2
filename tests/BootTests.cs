/*
 * Boots a run from the logo scene to the title and checks what booting leaves: data tables filled,
 * the loading count, the title music and news, and music queued behind the title's fade-in. The
 * EULA test shows the prompt holding on a no and clearing on a yes, then opens a second Game on
 * the same save folder, where the agreement is already stored.
 */
using UnityEngine;
using Xunit;

public class BootTests
{
    [Fact]
    public void BootFillsTheTablesAndReachesTheTitle()
    {
        using (var g = new Game())
        {
            g.BootToTitle();
            var dt = OriginalGameData.Instance;
            Assert.Equal("やくそう", dt.itemStr[0, 0]);
            Assert.Equal("town", dt.mapStr[1, 0]);
            Assert.Equal(-1, dt.charSkillData[0, 4]);
            Assert.True(dt.isItem[0, 3]);
            // The loading manager has counted 24 steps by the time the title is reached.
            Assert.Equal(24, LoadingManager.Instance.NowProcCount);
            Assert.Contains("bgm: bgm_title (volume 1)", g.Log);
            Assert.True(Phone.NewsActivity.Visible);
            // Music asked for while the title's still fades in follows its fade-out.
            Assert.True(AudioManager.Instance.IsFadeInNow);
            AudioManager.Instance.PlayBgm("bgm_town", 0.5f, 0.5f);
            Player.Run(240);
            Assert.True(g.LogIndex("bgm: bgm_town") >= 0);
        }
    }

    [Fact]
    public void EulaHoldsUntilAgreedAndStaysAgreed()
    {
        string save;
        using (var g = new Game())
        {
            // Kept before booting so the second run below opens the same folder and its stored
            // agreement.
            save = g.Save;
            var title = g.BootToTitle();
            Assert.True(title.IsEulaWait);
            // No (0) leaves the prompt up and nothing agreed.
            g.Press(yesNo: 0);
            Assert.True(title.IsEulaWait);
            Assert.False(EulaLib.Instance.IsAgree());
            g.Press(yesNo: 1, frames: 1);
            Assert.False(title.IsEulaWait);
        }
        using (var g = new Game(save))
        {
            Assert.False(g.BootToTitle().IsEulaWait);
        }
    }
}
