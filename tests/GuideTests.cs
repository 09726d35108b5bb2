/*
 * Tests the path search and the guide built on it. The first test runs AStar.Create on a small
 * grid with a one-cell gap in a wall, reading a path listed from target to start, then closes the
 * gap and expects failure. The field test presses the guide button, walks along the arrows step by
 * step and expects one arrow to go at each step, then asks again from map 0, where no route is
 * found. The big-map test counts chest icons before and after the party opens one chest.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class GuideTests
{
    [Fact]
    public void AStarFindsTheShortestPathTargetFirstAndFailsOnAWalledOffTarget()
    {
        // 5 x 4, a wall down x = 2 with a gap at y = 3
        bool[] walk = new bool[20];
        // Cell i is at x = i % 5, y = i / 5; only x = 2 is blocked, except on row 3: i = 7 is (2,
        // 1), blocked, and i = 17 is (2, 3), the gap.
        for (int i = 0; i < walk.Length; i++) { walk[i] = i % 5 != 2 || i / 5 == 3; }
        var path = new List<AStar.sPoint>();
        // From (0, 0) to (4, 0) on a 5 by 4 grid; the path list is filled from target to start.
        Assert.True(new AStar().Create(walk, 0, 0, 4, 0, 5, 4, path));
        // Down 3 to (0, 3), across 4 through the gap to (4, 3), up 3 to (4, 0): 10 steps, 11 cells
        // with both ends.
        Assert.Equal(11, path.Count);
        Assert.Equal((4, 0), (path[0].x, path[0].y));
        Assert.Equal((0, 0), (path[10].x, path[10].y));
        for (int i = 1; i < path.Count; i++)
        {
            // Each pair of neighbours differs by exactly one cell on one axis: no diagonal moves.
            Assert.Equal(1, System.Math.Abs(path[i].x - path[i - 1].x) + System.Math.Abs(path[i].y - path[i - 1].y));
        }
        // Closes the gap at (2, 3), walling off the target.
        walk[3 * 5 + 2] = false;
        Assert.False(new AStar().Create(walk, 0, 0, 4, 0, 5, 4, path));
    }

    [Fact]
    public void TheGuideShortensAsThePlayerWalksItAndEndsAtTheTarget()
    {
        using (var g = new Game())
        {
            g.StartGame();
            var field = SceneManager.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field);
            g.Press(UserUI.eButtonUniquType.Field_Guide);
            Assert.Contains("route: 5 steps to (8, 3)", g.Log);
            Assert.Contains("firebase event: chapter1_seeGuideSuccess", g.Log);
            // One arrow per cell still to walk; they are removed as the player walks on.
            int arrows = field.GuideParent.childCount;
            Assert.Equal(4, arrows);
            // Each points on toward the target (listed target first): right, up at the corner (7, 4), right, right.
            Assert.Equal(new[] { -90f, 0f, -90f, -90f }, field.GuideParent.Cast<Transform>().Select(t => t.localEulerAngles.z));
            for (int step = 0; step < 4; step++)
            {
                // The arrow next to the player shows the way.
                Vector2 next = field.GuideParent.Cast<Transform>()
                    .Select(t => new Vector2(Mathf.FloorToInt(t.localPosition.x / 0.24f), Mathf.FloorToInt(-t.localPosition.y / 0.24f)))
                    .First(c => (c - g.PlayerCell).sqrMagnitude == 1);
                Vector2 d = next - g.PlayerCell;
                // Pad y points up while cell y grows downward, so the cell step's y is negated.
                g.Move(d.x, -d.y, 18);
                Player.Run(10);
                Assert.Equal(next, g.PlayerCell);
                // Each step takes away one arrow.
                Assert.Equal(arrows - step - 1, field.GuideParent.childCount);
            }
            Assert.Equal(0, field.GuideParent.childCount);

            // From another map the target can't be reached.
            g.Teleport(0, 2, 7, 1);
            g.Press(UserUI.eButtonUniquType.Field_Guide);
            // StartsWith, since the message carries more text after it.
            Assert.Contains(g.Log, l => l.StartsWith("system message: 目的地がここから見えない"));
            Assert.Equal(0, field.GuideParent.childCount);
        }
    }

    [Fact]
    public void TheBigMapShowsOnlyTheChestsNotYetOpened()
    {
        using (var g = new Game())
        {
            g.StartGame();
            Sprite chest = OriginalTexture.Instance.MapIconSprite[(int)eIconKind.Treasure];
            // Counts the Image components on the big map whose sprite is the treasure icon.
            System.Func<int> chests = () => UIManager.Instance.GetUIChild<Transform>(UserUI.eUIKind.Canvas_BigMap, "Frame/Mask/MiniMap")
                .GetComponentsInChildren<UnityEngine.UI.Image>().Count(i => i.sprite == chest);
            g.Press(UserUI.eButtonUniquType.Filed_Minimap_Chapter);
            Assert.True(UIManager.Instance.IsUIActive(UserUI.eUIKind.Canvas_BigMap));
            // Three chests before any is opened.
            Assert.Equal(3, chests());
            g.Press(UserUI.eButtonUniquType.Back);
            Assert.False(UIManager.Instance.IsUIActive(UserUI.eUIKind.Canvas_BigMap));
            var minimap = SceneManager.Instance.GetScene<FieldScene>(UserScene.eSceneKind.Field).MinimapCtrl;
            int icons = minimap.IconCount;

            // Map 1, cell (1, 9), facing down; the A press there is what opens a chest.
            g.Teleport(1, 1, 9, 1);
            g.Key(eHardKeyKind.A);
            // The opened chest leaves the minimap one icon fewer.
            Assert.Equal(icons - 1, minimap.IconCount);
            g.Press(UserUI.eButtonUniquType.Filed_Minimap_Chapter);
            // The big map now shows two chests.
            Assert.Equal(2, chests());
        }
    }
}
