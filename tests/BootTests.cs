using System.IO;
using System.Linq;
using UnityEngine;
using UserLibrary;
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
            Assert.Equal(24, LoadingManager.Instance.NowProcCount);
            Assert.Contains("bgm: bgm_title (volume 1)", g.Log);
            Assert.True(Phone.NewsActivity.Visible);
        }
    }

    [Fact]
    public void EulaHoldsUntilAgreedAndStaysAgreed()
    {
        string save;
        using (var g = new Game())
        {
            save = g.Save;
            var title = g.BootToTitle();
            Assert.True(title.IsEulaWait);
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

    /// <summary>Writes one event file: each event is its name and its body.</summary>
    private static void WriteBin(string bin, string name, byte[] body)
    {
        var n = System.Text.Encoding.UTF8.GetBytes(name);
        var file = new MemoryStream();
        var w = new BinaryWriter(file);
        w.Write((ushort)n.Length); w.Write(n); w.Write(body.Length); w.Write(body);
        File.WriteAllBytes(Path.Combine(Player.ResourcesRoot, "Event", bin + ".bytes"), file.ToArray());
    }

    [Fact]
    public void EventPlayerBranchesOnFlagsAndWaits()
    {
        using (var g = new Game())
        {
            var body = new MemoryStream();
            var w = new BinaryWriter(body);
            void Code(int c) { w.Write((ushort)c); }
            Code(EventHeader.EV_FLAG_ON); w.Write((short)5);
            Code(EventHeader.EV_JUMP_FLAG_OFF); w.Write((short)6); w.Write(16);   // flag 6 is off: jump over flag 7
            Code(EventHeader.EV_FLAG_ON); w.Write((short)7);
            Code(EventHeader.EV_JUMP_FLAG_ON); w.Write((short)5); w.Write(28);    // flag 5 is on: jump over flag 8
            Code(EventHeader.EV_FLAG_ON); w.Write((short)8);
            Code(EventHeader.EV_WAIT); w.Write((short)2);
            Code(EventHeader.EV_FLAG_ON); w.Write((short)9);
            WriteBin("ev_test_branch", "BRANCH", body.ToArray());

            var evt = GEvent.Instance;
            Assert.True(evt.SetEventer("ev_test_branch", "BRANCH", UserScene.eSceneKind.Field));
            evt.PlayAll(0, UserScene.eSceneKind.Field);
            Assert.True(evt.CheckFlag(5));
            Assert.False(evt.CheckFlag(7));
            Assert.False(evt.CheckFlag(8));
            Assert.False(evt.CheckFlag(9));
            evt.PlayAll(0, UserScene.eSceneKind.Field);
            evt.PlayAll(0, UserScene.eSceneKind.Field);
            Assert.False(evt.CheckFlag(9));
            evt.PlayAll(0, UserScene.eSceneKind.Field);
            Assert.True(evt.CheckFlag(9));
            Assert.False(evt.IsPlayingEventer("ev_test_branch", "BRANCH"));
        }
    }
}
