/*
 * Loads the logo scene and steps it frame by frame, recording for each logo the highest alpha it
 * reaches and the frame at which it is hidden, and the frame at which the init scene is asked for.
 * The checks then bound those frames against the scene's timings and require that both logos
 * reached full alpha and ended clear.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LogoTests
{
    [Fact]
    public void LogoFadesBothLogosInTurnThenAsksForInitScene()
    {
        using (var g = new Game().Load("Scenes/LogoScene"))
        {
            var logo = Object.FindObjectOfType<LogoScene>();
            var first = logo.transform.Find("PriritecLogo").GetComponent<Image>();
            var second = logo.transform.Find("HitpointLogo").GetComponent<Image>();
            // Clear until the scene shows them, so only the alphas it sets count.
            first.color = second.color = Color.clear;
            float firstPeak = 0, secondPeak = 0;
            int firstHidden = -1, secondHidden = -1, asked = -1;
            for (int f = 1; f <= 300 && asked < 0; f++)
            {
                Player.Step();
                // Only the first logo's alpha counts until it is hidden, then only the second's.
                if (firstHidden < 0) firstPeak = Mathf.Max(firstPeak, first.color.a);
                else secondPeak = Mathf.Max(secondPeak, second.color.a);
                if (firstHidden < 0 && !first.gameObject.activeSelf) firstHidden = f;
                // The second logo counts as hidden only after the first was hidden.
                if (secondHidden < 0 && firstHidden > 0 && !second.gameObject.activeSelf) secondHidden = f;
                if (g.LogIndex("LoadSceneAsync: Scenes/InitScene") >= 0) asked = f;
            }
            // 0.5 s wait and 1 s logo; 0.25 s gap and 1 s logo; 0.15 s background and 0.3 s loading fade.
            Assert.InRange(firstHidden, 89, 93);
            Assert.InRange(secondHidden, 164, 170);
            Assert.InRange(asked, secondHidden + 20, secondHidden + 30);
            Assert.True(firstPeak > 0.95f && secondPeak > 0.95f, $"peaks {firstPeak} {secondPeak}");
            Assert.True(first.color.a < 0.05f && second.color.a < 0.05f, $"ends {first.color.a} {second.color.a}");
        }
    }
}
