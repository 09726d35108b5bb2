/*
 * Starts new games and checks the field: the start map and cell, walking on the pad until a house
 * or a character blocks the way, the direction-time setting that makes a short key press only
 * turn, and the gate to map 0. The last test keeps the save folder and starts again from it, so
 * the autosave the gate triggered has to bring back the same map and cell.
 */
using UnityEngine;
using Xunit;

public class FieldTests
{
    [Fact]
    public void NewGameReachesTheStartMap()
    {
        using (var g = new Game())
        {
            g.StartGame();
            var dt = OriginalGameData.Instance;
            // A new game opens on map 1 at cell (5, 5).
            Assert.Equal(1, dt.UserMapID);
            Assert.Equal(new Vector2(5, 5), g.PlayerCell);
            Assert.Contains("bgm: bgm_town (volume 1)", g.Log);
            // The title's news went down as the game started.
            Assert.False(Phone.NewsActivity.Visible);
        }
    }

    [Fact]
    public void WalkingMovesThePlayerUntilABlockingCell()
    {
        using (var g = new Game())
        {
            g.StartGame();
            g.Move(0, 1, 60);          // up: (5,4) is free, (5,3) is a house
            Player.Run(30);
            // Moving up lowers the cell's y: (5, 5) goes to (5, 4).
            Assert.Equal(new Vector2(5, 4), g.PlayerCell);
            g.Move(1, 0, 40);          // right along row 4
            Player.Run(30);
            // 40 frames to the right go from (5, 4) to (7, 4).
            Assert.Equal(new Vector2(7, 4), g.PlayerCell);
            g.Move(1, 0, 60);          // the elder stands on (8,4)
            Player.Run(30);
            // The cell stays (7, 4), since (8, 4) is taken.
            Assert.Equal(new Vector2(7, 4), g.PlayerCell);
        }
    }

    [Fact]
    public void UnderTheDirectionTimeAShortPressTurnsAndAHoldWalks()
    {
        using (var g = new Game())
        {
            g.StartGame();
            // Direction-time setting 2, under which a one-frame press turns the player without a
            // step.
            OriginalGameData.Instance.SysDirTime = 2;
            g.Key(eHardKeyKind.L_AxisU);
            Assert.Equal(new Vector2(5, 5), g.PlayerCell);
            // The cell is unchanged while the front cell is now the one above, (5, 4).
            Assert.Equal(new Vector2(5, 4), CharacterManager.Instance.CtrlMain.GetFrontCell());
            // A 30-frame hold on the same key does walk one cell.
            Input.Hold(HardKeyManager.GetKeyCode(eHardKeyKind.L_AxisU), 30);
            Player.Run(60);
            Assert.Equal(new Vector2(5, 4), g.PlayerCell);
        }
    }

    [Fact]
    public void TheGateChangesTheMapAndContinueRestoresIt()
    {
        string save;
        using (var g = new Game())
        {
            // Kept before starting so the second Game below opens the same folder, with the
            // autosave written at the gate.
            save = g.Save;
            g.StartGame();
            g.Move(1, 0, 180);         // east along row 5 to the gate at (15,5)
            // Waits for both the new map ID and the end of its loading before anything is read.
            Assert.True(Player.RunUntil(() => OriginalGameData.Instance.UserMapID == 0 && !LoadingManager.Instance.IsNowLoading, 600));
            Player.Run(60);
            Assert.Contains("autosave (0)", g.Log);
            Assert.Contains("bgm: bgm_field (volume 1)", g.Log);
            Assert.Equal(new Vector2(2, 7), g.PlayerCell);
        }
        using (var g = new Game(save))
        {
            // Starting again from the same folder brings the game back to map 0 at (2, 7), not to
            // the new-game map.
            g.StartGame();
            Assert.Equal(0, OriginalGameData.Instance.UserMapID);
            Assert.Equal(new Vector2(2, 7), g.PlayerCell);
        }
    }
}
