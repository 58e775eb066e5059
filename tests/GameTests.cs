/*
 * Checks the economy, UI and lifecycle of the game: splash timing, settlement clicks, and loop
 * ticks that turn followers into faith and temples into followers. It also checks building and
 * ritual purchases with their rising costs and labels, tooltips, the HUD, pausing, the exit key
 * and the failure screen. Most facts load a scene through the Game helper, set GameManager fields
 * directly and advance time. The exit-key fact instead runs the built program as a separate
 * process, driven by commands written to its standard input.
 */
using System;
using System.Diagnostics;
using System.IO;
using CultClicker.Buildings;
using CultClicker.Rituals;
using CultClicker.UI;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace CultClicker.Tests
{
    public class GameTests
    {
        [Fact]
        public void SplashFadesInHoldsFadesOutThenLoadsTheRitualLevel()
        {
            // The splash is half bright at 0.5 s and fully white by 2.5 s. At 5.5 s it is half
            // faded with the ritual level not yet loaded, and by 6.1 s it has been replaced by the
            // ritual level's Managers.
            Game.Load("splash");
            var splash = Game.Get<SpriteRenderer>("Splash");
            Game.Wait(0.5f);
            Assert.InRange(splash.color.r, 0.45f, 0.55f);
            Game.Wait(2f);
            Assert.Equal(Color.white, splash.color);
            Game.Wait(3f);
            Assert.InRange(splash.color.r, 0.45f, 0.55f);
            Assert.Null(GameObject.Find("Managers"));
            Game.Wait(0.6f);
            Assert.Null(GameObject.Find("Splash"));
            Assert.NotNull(GameObject.Find("Managers"));
        }

        [Fact]
        public void ClickingTheSettlementAddsAFollowerWithASoundButNothingWhilePaused()
        {
            Game.Load("ritual");
            Game.Click("Settlement");
            Game.Click("Settlement");
            Assert.Equal(2, Game.Manager.Followers);
            Assert.Equal(1, Game.Get<AudioSource>("Settlement").playCount);
            // While the game is paused, a settlement click adds no follower.
            Game.Manager.Pause();
            Game.Click("Settlement");
            Assert.Equal(2, Game.Manager.Followers);
        }

        [Fact]
        public void ALoopTickTurnsFollowersIntoFaithThenTemplesIntoFollowers()
        {
            Game.Load("ritual");
            Game.Building(BuildingType.Temple).Count = 2;
            Game.Manager.Followers = 10;
            // 0.9 s is before the first tick. Just after the tick, 10 followers have given 2.0
            // faith and the two temples have then added 2 followers.
            Game.Wait(0.9f);
            Assert.Equal(0.0, Game.Manager.Faith);
            Game.Wait(0.15f);
            Assert.Equal(2.0, Game.Manager.Faith, 6);
            Assert.Equal(12, Game.Manager.Followers);
        }

        [Fact]
        public void TemplesRecruitNoMoreThanFaithAllowsScaledByTheMultiplier()
        {
            Game.Load("ritual");
            Game.Building(BuildingType.Temple).Count = 5;
            Game.Manager.TempleMultiplier = 1.5f;
            Game.Manager.Followers = 15;
            Game.Wait(1.05f);
            // 3 faith caps the 5 temples at 3 recruits, 4.5 with the multiplier, truncated.
            Assert.Equal(19, Game.Manager.Followers);
        }

        [Fact]
        public void BuyingATempleThroughItsButtonPaysAndUpdatesItsLabels()
        {
            Game.Load("ritual");
            var count = Game.Get<UILabel>("TempleCount");
            // The temple button is labelled Shrine and starts disabled, with its count label
            // hidden until a temple is owned.
            Assert.Equal("Shrine", Game.Get<UILabel>("TempleName").text);
            Assert.Equal("10 Followers", Game.Get<UILabel>("TempleCost").text);
            Assert.False(count.enabled);
            Assert.False(Game.Get<UIButton>("Temple").isEnabled);

            // 21 followers enable the button after a frame. Buying spends 10, shows x1 and raises
            // the cost to 12, which disables the button again because 11 is short of 12.
            Game.Manager.Followers = 21;
            Game.Frames(1);
            Assert.True(Game.Get<UIButton>("Temple").isEnabled);
            Game.Click("Temple");
            Assert.Equal(11, Game.Manager.Followers);
            Assert.True(count.enabled);
            Assert.Equal("x1", count.text);
            Assert.Equal("12 Followers", Game.Get<UILabel>("TempleCost").text);
            Assert.False(Game.Get<UIButton>("Temple").isEnabled);
            Assert.Equal(1, Game.Get<AudioSource>("Temple").playCount);

            // A click on the disabled button changes nothing.
            Game.Click("Temple");
            Assert.Equal(11, Game.Manager.Followers);
            Assert.Equal("x1", count.text);
        }

        [Theory]
        [InlineData(BuildingType.Temple, new[] { 10, 12, 14, 17 })]
        [InlineData(BuildingType.Tower, new[] { 5, 6, 8, 10 })]
        [InlineData(BuildingType.Barracks, new[] { 20, 26, 33, 43 })]
        public void EachBuildingCostsMoreFollowersWithEveryPurchaseAndAShortPurchaseChangesNothing(BuildingType type, int[] costs)
        {
            Game.Load("ritual");
            // At each step, one follower short of the cost is refused with nothing spent. The
            // exact cost then succeeds, spends everything and adds one building, so step i checks
            // the price after i purchases.
            for (int i = 0; i < costs.Length; i++)
            {
                Game.Manager.Followers = costs[i] - 1;
                Assert.False(Game.Manager.PurchaseBuilding(type));
                Assert.Equal(costs[i] - 1, Game.Manager.Followers);
                Assert.Equal(i, Game.Building(type).Count);

                Game.Manager.Followers = costs[i];
                Assert.True(Game.Manager.PurchaseBuilding(type));
                Assert.Equal(0, Game.Manager.Followers);
                Assert.Equal(i + 1, Game.Building(type).Count);
            }
        }

        [Fact]
        public void CastingAFireballPaysFaithAndClonesItIntoTheField()
        {
            Game.Load("ritual");
            Assert.Equal("Fireball", Game.Get<UILabel>("FireballName").text);
            Assert.Equal("10 Faith", Game.Get<UILabel>("FireballCost").text);
            Assert.False(Game.Get<UIButton>("Fireball").isEnabled);
            Game.Click("Fireball");
            Assert.Empty(Object.FindObjectsOfType<Fireball>());

            // 15 faith enables the button; casting spends 10, parents the fireball under
            // KillingField and leaves 5, too little to cast again.
            Game.Manager.Faith = 15;
            Game.Frames(1);
            Assert.True(Game.Get<UIButton>("Fireball").isEnabled);
            Game.Click("Fireball");
            Assert.Equal(5.0, Game.Manager.Faith);
            var fireball = Assert.Single(Object.FindObjectsOfType<Fireball>());
            Assert.Same(Game.Manager.KillingField, fireball.transform.parent.gameObject);
            Assert.False(Game.Get<UIButton>("Fireball").isEnabled);
        }

        [Fact]
        public void HoveringShowsTheTooltipAndLeavingClearsIt()
        {
            Game.Load("ritual");
            var tooltip = Game.Get<UILabel>("Tooltip");
            // The expected text comes from the three kinds of hover source: a plain TooltipText, a
            // building button and a ritual button.
            var texts = new[]
            {
                Game.Get<TooltipText>("Settlement").Text,
                Game.Get<BuildingButton>("Temple").TooltipText,
                Game.Get<RitualButton>("Storm").TooltipText
            };
            var names = new[] { "Settlement", "Temple", "Storm" };
            for (int i = 0; i < names.Length; i++)
            {
                GameObject.Find(names[i]).SendMessage("OnHover", true);
                Assert.Equal(texts[i], tooltip.text);
                GameObject.Find(names[i]).SendMessage("OnHover", false);
                Assert.Equal(string.Empty, tooltip.text);
            }
        }

        [Fact]
        public void TheHudShowsFollowersFaithAndHate()
        {
            Game.Load("ritual");
            // 2.05 s gives two ticks and 3 hate, as in the combat facts. Followers below zero are
            // shown as 0, and faith 3.7 is shown as 3.
            Game.Wait(2.05f);
            Game.Manager.Followers = -5;
            Game.Manager.Faith = 3.7;
            Game.Frames(1);
            Assert.Equal("Followers: 0", Game.Get<UILabel>("FollowerLabel").text);
            Assert.Equal("Faith: 3", Game.Get<UILabel>("FaithLabel").text);
            Assert.Equal("Hate: 3", Game.Get<UILabel>("HateLabel").text);
        }

        [Fact]
        public void ThePauseKeyStopsTheGameAndRefusesClicksPurchasesAndRituals()
        {
            Game.Load("ritual");
            var music = Game.Get<AudioSource>("Music");
            Game.Manager.Followers = 30;
            Game.Manager.Faith = 50.0;
            Game.Press("Pause");
            Assert.True(Game.Manager.Paused);
            Assert.Equal(0f, Time.timeScale);
            Assert.NotNull(GameObject.Find("PauseScreen"));
            Assert.Equal(1, Game.Get<AudioSource>("PauseAudio").playCount);
            Assert.False(music.isPlaying);

            // While paused, clicks, purchases, rituals and two seconds of waiting leave followers,
            // faith and the temple count untouched.
            Game.Click("Settlement");
            Game.Click("Temple");
            Assert.False(Game.Manager.ActivateRitual(RitualType.Fireball));
            Game.Wait(2f);
            Assert.Equal(30, Game.Manager.Followers);
            Assert.Equal(50.0, Game.Manager.Faith);
            Assert.Equal(0, Game.Building(BuildingType.Temple).Count);

            Game.Press("Pause");
            Assert.False(Game.Manager.Paused);
            Assert.Equal(1f, Time.timeScale);
            Assert.Null(GameObject.Find("PauseScreen"));
            Assert.True(music.isPlaying);
        }

        [Fact]
        public void TheExitKeyEndsTheProgram()
        {
            // Runs example.dll from the output folder with dotnet and writes wait, press and wait
            // commands to its input. The program must exit within 30 s with a nonzero code, after
            // printing exactly two lines, the first starting with "Followers: 0".
            var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "example.dll"))
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            using (var game = Process.Start(start))
            {
                game.StandardInput.Write("wait 6.5\npress Exit\nwait 1\n");
                game.StandardInput.Flush();
                Assert.True(game.WaitForExit(30000));
                Assert.NotEqual(0, game.ExitCode);
                var lines = game.StandardOutput.ReadToEnd().Split('\n', StringSplitOptions.RemoveEmptyEntries);
                Assert.Equal(2, lines.Length);
                Assert.StartsWith("Followers: 0", lines[0]);
            }
        }

        [Fact]
        public void LosingTooManyFollowersEndsTheGameAndReloadsTheLevelSixSecondsLater()
        {
            Game.Load("ritual");
            Game.Wait(1.5f);
            var manager = Game.Manager;
            // Followers at -11 trigger failure on the next frame: the game pauses, FailureHUD
            // appears and its label reports the time survived, 1.5 s here.
            manager.Followers = -11;
            Game.Frames(1);
            Assert.True(manager.Paused);
            Assert.NotNull(GameObject.Find("FailureHUD"));
            Assert.Matches(@"You lasted a total of 0 min and 1\.5\d seconds$", Game.Get<UILabel>("FailureLabel").text);

            // The level reloads between 5.9 and 6.1 s after the failure, bringing a new, unpaused
            // manager at normal time scale with 0 followers.
            Game.Wait(5.9f);
            Assert.Same(manager, Game.Manager);
            Game.Wait(0.2f);
            Assert.NotSame(manager, Game.Manager);
            Assert.False(Game.Manager.Paused);
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(0, Game.Manager.Followers);
            Assert.Null(GameObject.Find("FailureHUD"));
        }
    }
}
