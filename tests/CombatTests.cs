/*
 * Loads the ritual level through the Game helper and checks the combat rules with exact numbers.
 * It covers hate building up and buying enemy waves, enemies walking down and eating followers at
 * the shrine, and corpses. It also covers tower arrows, barracks zealots, the fireball and storm
 * rituals, floating numbers, sprite animations, the viewport camera and the managers'
 * single-instance rule. Each fact starts from a fresh load, sets fields directly, advances time
 * with Game.Wait or Game.Frames, then reads the scene back. Waits such as 1.05 s land just past a
 * one-second loop tick, so that tick has already run.
 */
using System.Linq;
using CultClicker.Buildings;
using CultClicker.Enemies;
using CultClicker.Rituals;
using CultClicker.UI;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

namespace CultClicker.Tests
{
    public class CombatTests
    {
        /// <summary>
        /// Counts active sprites by GameObject name, which is the only way the ritual pieces
        /// Fireball, Crater, Cloud and Bolt are told apart here.
        /// </summary>
        private static int Count(string name)
        {
            return Object.FindObjectsOfType<UISprite>().Count(s => s.gameObject.name == name);
        }

        [Fact]
        public void HateGrowsEachTickAndAWaveSpendsItOnEnemiesItAffordsThatWalkDown()
        {
            Game.Load("ritual");
            var combat = CombatManager.Instance;
            combat.waveLength = 2.5f;
            // Sets the price the wave pays for the first spawn-list enemy to 4, which the
            // two-enemy purchase below depends on.
            combat.spawnList[0].GetComponent<Enemy>().HateCost = 4;
            // After one tick hate is 1 and after two it is 3, and no enemy appears before the 2.5
            // s wave.
            Game.Wait(1.05f);
            Assert.Equal(1, combat.getHate());
            Game.Wait(1f);
            Assert.Equal(3, combat.getHate());
            Assert.Empty(Object.FindObjectsOfType<Enemy>());

            // 9.51 hate buys two enemies at 4 and leaves 1.51.
            Game.Wait(1f);
            var enemies = Object.FindObjectsOfType<Enemy>();
            Assert.Equal(2, enemies.Length);
            // This is compared with 1 while 1.51 hate remains, so getHate reports only the whole
            // part.
            Assert.Equal(1, combat.getHate());
            var start = enemies.Select(e => e.transform.position).ToArray();
            // New enemies are placed in a band along the top: x within ±448 and y between 300 and
            // 360.
            Assert.All(start, p => Assert.InRange(p.x, -448f, 448f));
            Assert.All(start, p => Assert.InRange(p.y, 300f, 360f));
            Game.Wait(1f);
            for (int i = 0; i < enemies.Length; i++)
            {
                // Each enemy is compared with its own start, so the check holds whatever order
                // FindObjectsOfType returns; one second of walking moves each enemy 50 to 53 units
                // down.
                Assert.InRange(start[i].y - enemies[i].transform.position.y, 50f, 53f);
            }
        }

        [Fact]
        public void AnEnemyAtTheShrineStopsAndEatsFollowersEachTick()
        {
            Game.Load("ritual");
            Game.Manager.Followers = 20;
            // Spawn takes x, y and starting health, as the 5/6 health-bar value below shows.
            var enemy = Game.Spawn(0f, -250f, 6);
            // 0.8 s lets an enemy starting at y -250 reach the shrine and switch to its attack
            // sprite before the first tick; at full health its health bar stays hidden.
            Game.Wait(0.8f);
            var stop = enemy.transform.localPosition.y;
            Assert.StartsWith("heretic_attack", enemy.GetComponent<UISprite>().spriteName);
            Assert.False(enemy.HealthBar.gameObject.activeSelf);

            // Crossing the one-second tick, the enemy does not move, one follower is eaten and the
            // enemy loses 1 health, shown as a red "-1" floating number and a bar at 5/6.
            Game.Wait(0.3f);
            Assert.Equal(stop, enemy.transform.localPosition.y);
            Assert.Equal(19, Game.Manager.Followers);
            Assert.Equal(5, enemy.Health);
            Assert.True(enemy.HealthBar.gameObject.activeSelf);
            Assert.Equal(5f / 6f, enemy.HealthBar.value);
            var number = Assert.Single(Object.FindObjectsOfType<FloatingNumber>()).GetComponent<UILabel>();
            Assert.Equal("-1", number.text);
            Assert.Equal(Color.red, number.color);
        }

        [Fact]
        public void ADeadEnemyLeavesACorpseThatSoundsFadesAndGoesAndGivesFaith()
        {
            Game.Load("ritual");
            var enemy = Game.Spawn(100f, 0f, 6);
            Game.Frames(1);
            // Setting Health to 0 is enough: on the next frame the enemy removes itself, grants 1
            // faith and drops a corpse 24 units below where it stood.
            enemy.Health = 0;
            var y = enemy.transform.localPosition.y;
            Game.Frames(1);
            Assert.True(enemy == null);
            Assert.Equal(1.0, Game.Manager.Faith);
            var corpse = Assert.Single(Object.FindObjectsOfType<Corpse>());
            Assert.Equal(y - 24f, corpse.transform.localPosition.y);
            // The sound is checked one frame later and summed over all the corpse's AudioSources,
            // so any one of them may be the one that plays.
            Game.Frames(1);
            Assert.Equal(1, corpse.GetComponents<AudioSource>().Sum(s => s.playCount));

            // The corpse is about half faded at 2 s and destroyed by 4.1 s.
            Game.Wait(2f);
            Assert.InRange(corpse.GetComponent<UISprite>().alpha, 0.45f, 0.55f);
            Game.Wait(2.1f);
            Assert.True(corpse == null);
        }

        [Fact]
        public void TowersShareTheirArrowsAmongEnemiesInRangeLowestFirst()
        {
            Game.Load("ritual");
            // With 5 towers and three enemies, the first tick fires 5 arrows from below y -340 and
            // plays one shared arrow sound for the volley.
            Game.Building(BuildingType.Tower).Count = 5;
            var low = Game.Spawn(-100f, -150f, 100);
            var high = Game.Spawn(100f, -100f, 100);
            var outside = Game.Spawn(0f, 200f, 100);
            Game.Wait(1.05f);
            var arrows = Object.FindObjectsOfType<Arrow>();
            Assert.Equal(5, arrows.Length);
            Assert.All(arrows, a => Assert.True(a.transform.localPosition.y < -340f));
            Assert.Equal(1, Game.Manager.ArrowSound.playCount);

            // Once the arrows land, the lower enemy at y -150 has lost 9 and the one at y -100 has
            // lost 6. That fits 3 damage per arrow, with the arrows split 3 and 2, lowest enemy
            // first; the enemy at y 200 is out of range.
            Game.Wait(0.8f);
            Assert.Empty(Object.FindObjectsOfType<Arrow>());
            Assert.Equal(91, low.Health);
            Assert.Equal(94, high.Health);
            Assert.Equal(100, outside.Health);
        }

        [Fact]
        public void BarracksTrainZealotsEverySecondTickThatChaseTradeBlowsAndRefundFaith()
        {
            Game.Load("ritual");
            Game.Building(BuildingType.Barracks).Count = 3;
            Game.Manager.Followers = 14;
            // The first tick trains nothing, because barracks train only on every second tick.
            Game.Wait(1.05f);
            Assert.Empty(Object.FindObjectsOfType<Zealot>());

            // 5.6 faith and 14 followers pay for two zealots; the third stops at 10 followers.
            Game.Wait(1f);
            var zealots = Object.FindObjectsOfType<Zealot>();
            Assert.Equal(2, zealots.Length);
            // Two zealots took 4 followers and 4 faith between them, which is 2 of each apiece.
            Assert.Equal(10, Game.Manager.Followers);
            Assert.Equal(1.6, Game.Manager.Faith, 6);

            // After two seconds of fighting, the enemy has lost 8 and each zealot is down to 3
            // health with its bar shown.
            var enemy = Game.Spawn(0f, 150f, 100);
            Game.Wait(2f);
            Assert.Equal(92, enemy.Health);
            Assert.All(zealots, z => Assert.Equal(3, z.Health));
            Assert.All(zealots, z => Assert.True(z.HealthBar.gameObject.activeSelf));

            var faith = Game.Manager.Faith;
            // A zealot at 0 health is gone by the next frame and refunds 1 faith.
            zealots[0].Health = 0;
            Game.Frames(1);
            Assert.True(zealots[0] == null);
            Assert.Equal(faith + 1, Game.Manager.Faith, 6);
        }

        [Fact]
        public void FireballsFallOnTheLowestUnclaimedEnemiesAndSplashTheirNeighbours()
        {
            Game.Load("ritual");
            var low = Game.Spawn(0f, -50f, 100);
            var near = Game.Spawn(20f, -20f, 100);
            var far = Game.Spawn(300f, 100f, 100);
            // 20 faith pays for two 10-faith fireballs, and each one is a separate object named
            // Fireball.
            Game.Manager.Faith = 20;
            Game.Click("Fireball");
            Game.Click("Fireball");
            Assert.Equal(2, Count("Fireball"));

            // Each victim takes 8 and the other, within range, 4; one fireball on both would leave 84 and 92.
            Game.Wait(1.5f);
            Assert.Equal(0, Count("Fireball"));
            Assert.Equal(2, Count("Crater"));
            Assert.Equal(88, low.Health);
            Assert.Equal(88, near.Health);
            // The enemy at (300, 100) is outside the splash of both fireballs, and by 1.5 s each
            // fireball has been replaced by a crater.
            Assert.Equal(100, far.Health);
        }

        [Fact]
        public void AFireballWithNoEnemyFallsToTheCentreAndLeavesItsCrater()
        {
            Game.Load("ritual");
            // With no enemy to target, the fireball lands at the centre and leaves its crater at
            // (0, -12).
            Game.Manager.Faith = 10;
            Game.Click("Fireball");
            Game.Wait(1.5f);
            Assert.Equal(0, Count("Fireball"));
            var crater = Object.FindObjectsOfType<UISprite>().Single(s => s.gameObject.name == "Crater");
            Assert.Equal(new Vector3(0f, -12f), crater.transform.localPosition);
        }

        [Fact]
        public void AStormFadesInStrikesEveryEnemyAndZealotThenFadesAndGoes()
        {
            Game.Load("ritual");
            var enemy = Game.Spawn(400f, 300f, 100);
            // The enemy's follower damage and the zealot's damage are zeroed, and the zealot gets
            // 100 health, so storm bolts are the only thing that changes their health.
            enemy.FollowerDamage = 0;
            // Off the whole second, so the strikes at 0, 0.9, 1.8 and 2.7 s stay inside the 3 s.
            Game.Manager.GameLoopTime = 0.9f;
            Game.Manager.Faith = 35;
            Game.Click("Storm");
            Assert.True(Game.Manager.ActivateRitual(RitualType.Zealot));
            var zealot = Assert.Single(Object.FindObjectsOfType<Zealot>());
            zealot.Health = 100;
            zealot.Damage = 0;
            Assert.Equal(2, Count("Cloud"));

            // A second Storm click while one storm is running is refused: faith stays at 100, only
            // one Storm exists and the button is disabled.
            Game.Manager.Faith = 100;
            Game.Click("Storm");
            Assert.Single(Object.FindObjectsOfType<Storm>());
            Assert.Equal(100.0, Game.Manager.Faith);
            Assert.False(Game.Get<UIButton>("Storm").isEnabled);
            Game.Wait(1f);
            // One second in, a cloud is half faded in and sits near the left side, at x between
            // -400 and -370.
            var cloud = Object.FindObjectsOfType<UISprite>().First(s => s.gameObject.name == "Cloud");
            Assert.InRange(cloud.alpha, 0.45f, 0.55f);
            Assert.InRange(cloud.transform.localPosition.x, -400f, -370f);

            Game.Wait(2f);
            Assert.True(Count("Bolt") > 0);
            Game.Wait(3f);
            // After 6 s both the enemy and the zealot have lost 12, which is four strikes at 3
            // each.
            Assert.Equal(88, enemy.Health);
            Assert.Equal(88, zealot.Health);
            // Ten seconds after the cast, all clouds and bolts are gone and the Storm button works
            // again.
            Game.Wait(4f);
            Assert.Empty(Object.FindObjectsOfType<Storm>());
            Assert.Equal(0, Count("Cloud") + Count("Bolt"));
            Assert.True(Game.Get<UIButton>("Storm").isEnabled);
        }

        [Fact]
        public void AFloatingNumberRisesForASecondColouredBySignThenGoes()
        {
            Game.Load("ritual");
            // The floating-number prefab is borrowed from the first spawn-list enemy, and each
            // number is started by sending it Activate.
            var prefab = CombatManager.Instance.spawnList[0].GetComponent<Enemy>().floatingNumberPrefab;
            foreach (var value in new[] { -2, 0 })
            {
                var number = NGUITools.AddChild(Game.Manager.KillingField, prefab).GetComponent<FloatingNumber>();
                number.displayedValue = value;
                number.gameObject.SendMessage("Activate");
                var label = number.GetComponent<UILabel>();
                Assert.Equal(value.ToString(), label.text);
                // Negative values are shown in red, and all others, including 0, in green.
                Assert.Equal(value < 0 ? Color.red : Color.green, label.color);
                Game.Wait(0.5f);
                // The number rises about 10 units in half a second and is destroyed just after one
                // second.
                Assert.InRange(number.transform.localPosition.y, 9.5f, 10.5f);
                Game.Wait(0.55f);
                Assert.True(number == null);
            }
        }

        [Fact]
        public void SpriteAnimationsStepTheirFramesLoopedOrHeldOnTheLast()
        {
            Game.Load("ritual");
            var enemy = Game.Spawn(0f, 200f, 6);
            var sprite = enemy.GetComponent<UISprite>();
            var frames = new[] { "heretic_walk_1", "heretic_walk_2", "heretic_walk_3", "heretic_walk_1" };
            // Three frames let the walk animation start. Each 0.1 s then moves to the next frame,
            // and the fourth step wraps back to heretic_walk_1.
            Game.Frames(3);
            foreach (var frame in frames)
            {
                Assert.Equal(frame, sprite.spriteName);
                Game.Wait(0.1f);
            }
            // AttackCastle switches to the attack animation, starting on its first frame, by the
            // next frame.
            enemy.AttackCastle();
            Game.Frames(1);
            Assert.Equal("heretic_attack_1", sprite.spriteName);

            var storm = Game.Manager.Rituals.OfType<Storm>().Single();
            // A bolt cloned from the storm's first template plays its frames once and holds on
            // bolt_3 after 0.4 s instead of looping.
            var bolt = NGUITools.AddChild(Game.Manager.KillingField, storm.LightningBolts[0]).GetComponent<UISprite>();
            Game.Wait(0.4f);
            Assert.Equal("bolt_3", bolt.spriteName);
        }

        [Fact]
        public void TheViewportCameraFitsItsCornerMarkersAndGoesOffWithoutTheTopLeftOne()
        {
            Game.Load("ritual");
            var camera = Game.Get<Camera>("ViewportCamera");
            // With the markers where the level places them, the camera covers the middle half of
            // the screen on each axis at orthographic size 0.5.
            Assert.Equal(new Rect(0.25f, 0.25f, 0.5f, 0.5f), camera.rect);
            Assert.Equal(0.5f, camera.orthographicSize);

            var topLeft = GameObject.Find("TopLeft");
            // Moving only the top-left marker to (-512, 384) stretches the rect to start at x 0
            // and reach the top, while its bottom and right edges stay where they were.
            topLeft.transform.localPosition = new Vector3(-512f, 384f);
            Game.Frames(1);
            Assert.Equal(new Rect(0f, 0.25f, 0.75f, 0.75f), camera.rect);
            Assert.True(camera.enabled);
            // Deactivating the top-left marker disables the camera on the next frame.
            topLeft.SetActive(false);
            Game.Frames(1);
            Assert.False(camera.enabled);
        }

        [Fact]
        public void ASecondManagerRemovesItselfAndAReloadHandsOverToTheNewLevelsManagers()
        {
            Game.Load("ritual");
            var game = GameManager.Instance;
            var combat = CombatManager.Instance;
            var ui = UiManager.Instance;
            // Second copies of all three managers each remove themselves within a frame, and the
            // original instances stay registered.
            var extra = new GameObject("Extra");
            extra.AddComponent<GameManager>();
            extra.AddComponent<CombatManager>();
            extra.AddComponent<UiManager>();
            Game.Frames(1);
            Assert.Null(extra.GetComponent<GameManager>());
            Assert.Null(extra.GetComponent<CombatManager>());
            Assert.Null(extra.GetComponent<UiManager>());
            Assert.Same(game, GameManager.Instance);
            Assert.Same(combat, CombatManager.Instance);
            Assert.Same(ui, UiManager.Instance);

            // After the reload, two frames let the new level's managers take over; a click then
            // reaches the new GameManager, whose followers start from 0.
            Application.LoadLevel("ritual");
            Game.Frames(2);
            Assert.True(GameManager.Instance && GameManager.Instance != game);
            Assert.True(CombatManager.Instance && CombatManager.Instance != combat);
            Assert.True(UiManager.Instance && UiManager.Instance != ui);
            Game.Click("Settlement");
            Assert.Equal(1, GameManager.Instance.Followers);
        }
    }
}
