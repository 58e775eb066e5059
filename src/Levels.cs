/*
 * Builds the splash and ritual levels in code for the host to register as level builders, through
 * small helpers that make one named object per component (Add), position children (Child), size
 * sprites and boxes (Sprite, Box) and make animation states (Frames). The ritual level puts every
 * prefab under an inactive holder, wires the managers to those prefabs, then lays out the killing
 * field's zones, the buttons with one shared tooltip label, and the camera and viewport. The
 * player loop starts behaviours in the order their objects and components were created, so the
 * order of creation here is the order in which Start runs.
 */
using CultClicker.Buildings;
using CultClicker.Enemies;
using CultClicker.Rituals;
using CultClicker.UI;
using UnityEngine;

namespace CultClicker
{
    /// <summary>
    /// Builds the two levels from the game's own components, in place of their scene and prefab
    /// files. Art is a sprite name with no picture; sounds are AudioSources with no clip.
    /// </summary>
    public static class Levels
    {
        public static void Splash()
        {
            // A root object whose SpriteRenderer the host's screen print reports by name and red
            // channel, with SplashScreen on the same object.
            Add<SpriteRenderer>("Splash", null).gameObject.AddComponent<SplashScreen>();
        }

        /// <summary>
        /// The managers come first, so GameManager.Start runs before the buttons' Start.
        /// </summary>
        public static void Ritual()
        {
            // Prefabs sit under an inactive holder, so only their clones run.
            var prefabs = new GameObject("Prefabs");
            // activeInHierarchy walks up the parents, so every object under this holder is
            // inactive: the player loop skips its components, and Find and FindObjectsOfType miss
            // it. A clone copies each object's own activeSelf, which is true here, so the clone
            // runs once it sits under an active parent.
            prefabs.SetActive(false);

            var number = Add<UILabel>("FloatingNumber", prefabs).gameObject;
            number.AddComponent<FloatingNumber>();

            var corpse = Sprite("Corpse", prefabs, 64, 32);
            corpse.AddComponent<AudioSource>();
            corpse.AddComponent<AudioSource>();
            corpse.AddComponent<Corpse>();
            corpse.AddComponent<DecalDecay>();

            var heretic = Sprite("Heretic", prefabs, 48, 72);
            // CloneTree copies the tag, so FindGameObjectsWithTag("Enemy") finds every live clone
            // but never this inactive prefab.
            heretic.tag = "Enemy";
            // The box matches the 48 by 72 sprite and is centred on the object's position.
            Box(heretic, 48, 72);
            var animator = heretic.AddComponent<Animator>();
            // Walk is added first, so it is the state entered on the Animator's first step.
            animator.AddState("Walk", Frames(true, "heretic_walk_1", "heretic_walk_2", "heretic_walk_3"));
            animator.AddState("Attack", Frames(true, "heretic_attack_1", "heretic_attack_2"));
            var enemy = heretic.AddComponent<Enemy>();
            enemy.EnemeyName = "Heretic";
            enemy.Health = 6;
            // These two point outside the heretic's tree, so each clone keeps pointing at the
            // shared prefab. HealthBar below is a child, so a clone gets its own bar.
            enemy.floatingNumberPrefab = number;
            enemy.corpseDecal = corpse;
            enemy.HealthBar = Add<UIProgressBar>("HealthBar", heretic);

            var arrow = Sprite("Arrow", prefabs, 8, 32);
            arrow.AddComponent<Arrow>().Speed = 400f;

            var fireball = Sprite("Fireball", prefabs, 48, 48).AddComponent<Fireball>();
            fireball.Speed = 400f;
            // The crater hangs under the holder and not under the fireball, so every fireball
            // clone shares this one crater prefab.
            fireball.CraterDecal = Sprite("Crater", prefabs, 64, 32);
            fireball.CraterDecal.AddComponent<DecalDecay>();

            var bolt = Sprite("Bolt", prefabs, 32, 256);
            // Frames(false) makes the strike play once instead of looping.
            bolt.AddComponent<Animator>().AddState("Strike", Frames(false, "bolt_1", "bolt_2", "bolt_3"));
            bolt.AddComponent<DecalDecay>().DecayRate = 1f;
            var storm = Add<Storm>("Storm", prefabs);
            storm.gameObject.AddComponent<AudioSource>();
            storm.FaithCost = 30;
            storm.StormCloud = Sprite("Cloud", prefabs, 512, 192);
            storm.LightningBolts = new[] { bolt };

            var zealot = Sprite("Zealot", prefabs, 40, 64).AddComponent<Zealot>();
            Box(zealot.gameObject, 40, 64);
            zealot.HealthBar = Add<UIProgressBar>("HealthBar", zealot.gameObject);
            zealot.FaithCost = 5;

            var managers = new GameObject("Managers");
            var game = managers.AddComponent<GameManager>();
            // The one Zealot component is both a ritual and the barracks' ritual.
            game.Rituals = new Ritual[] { fireball, storm, zealot };
            game.ArrowPrefab = arrow;
            game.BarracksRitual = zealot;
            game.ArrowSound = Add<AudioSource>("ArrowSound", managers);
            managers.AddComponent<UiManager>();
            var score = managers.AddComponent<ScoreTracker>();
            score.FailureHUD = new GameObject("FailureHUD");
            score.FailureLabel = Add<UILabel>("FailureLabel", score.FailureHUD);
            // The HUD is made inactive only after its label exists. Until something activates it,
            // the label is hidden from the host's print, which only sees active hierarchies.
            score.FailureHUD.SetActive(false);
            var input = managers.AddComponent<InputMonitor>();
            input.PauseScreen = Add<UILabel>("PauseScreen", null).gameObject;
            // The text is set before the label is hidden, so "Paused" appears in the print as soon
            // as the screen is activated.
            input.PauseScreen.GetComponent<UILabel>().text = "Paused";
            input.PauseScreen.SetActive(false);
            input.Music = Add<AudioSource>("Music", managers);
            // With an infinite length, m_End never passes the unscaled clock, so isPlaying stays
            // true from this Play on until a Pause.
            input.Music.length = float.PositiveInfinity;
            input.Music.Play();
            input.PauseAudio = Add<AudioSource>("PauseAudio", managers);
            var stats = managers.AddComponent<StatTrackerUI>();
            stats.FollowerLabel = Add<UILabel>("FollowerLabel", managers);
            stats.FaithLabel = Add<UILabel>("FaithLabel", managers);
            stats.HateLabel = Add<UILabel>("HateLabel", managers);

            // A sprite the size of the fixed 1024 by 768 screen, at the origin.
            var field = Sprite("KillingField", null, Screen.width, Screen.height);
            game.KillingField = field;
            var combat = field.AddComponent<CombatManager>();
            combat.waveLength = 15f;
            combat.spawnList = new[] { heretic };
            // At y 336 with height 48 the spawn box spans world y 312 to 360, just under the
            // screen's top edge at 384.
            combat.spawnZone = Box(Child("SpawnZone", field, 0f, 336f), 896, 48);
            // Spanning y -384 to -320, this strip is the trigger. A heretic box overlapping it
            // sends OnTriggerEnter to both objects, since the player loop needs one trigger in the
            // pair.
            combat.endZone = Box(Child("Shrine", field, 0f, -352f), Screen.width, 64);
            combat.endZone.isTrigger = true;
            combat.endZone.gameObject.AddComponent<Castle>();
            // Centred at -192 with height 384, this box covers y -384 to 0, the lower half of the
            // field.
            Box(Child("TowerCollider", field, 0f, -192f), Screen.width, 384);

            var tooltip = Add<UILabel>("Tooltip", null);
            // The settlement's button and its tooltip text sit on one object.
            var settlement = Add<ClickerButton>("Settlement", null).gameObject.AddComponent<TooltipText>();
            settlement.Label = tooltip;
            settlement.Text = "Click the settlement to gather a follower.";
            AddBuildingButton("Temple", BuildingType.Temple, tooltip, "A shrine brings followers each tick, as far as faith allows.");
            AddBuildingButton("Tower", BuildingType.Tower, tooltip, "A tower shoots one arrow each tick at heretics near the shrine.");
            AddBuildingButton("Barracks", BuildingType.Barracks, tooltip, "Barracks train a zealot every second tick for 2 followers and 2 faith.");
            AddRitualButton("Fireball", RitualType.Fireball, tooltip, "A fireball falls on the lowest heretic and burns those around it.");
            AddRitualButton("Storm", RitualType.Storm, tooltip, "A storm strikes every heretic, and every zealot, for a few seconds.");
            AddRitualButton("Zealot", RitualType.Zealot, tooltip, "A zealot hunts the nearest heretic.");

            var camera = Add<Camera>("MainCamera", null);
            camera.gameObject.tag = "MainCamera";
            // 768 / 2 gives 384, so the view is 768 units high over 768 pixels, one pixel per
            // unit.
            camera.orthographicSize = Screen.height / 2;
            var viewport = Add<UIViewport>("ViewportCamera", null);
            // The two corners mark a 512 by 384 box centred on the origin.
            viewport.topLeft = Child("TopLeft", null, -256f, 192f).transform;
            viewport.bottomRight = Child("BottomRight", null, 256f, -192f).transform;
        }

        /// <summary>
        /// One root object named as given, with child labels named after it: "Temple" gives
        /// TempleName, TempleCost and TempleCount. The host's "click Temple" finds the root by that
        /// name.
        /// </summary>
        private static void AddBuildingButton(string name, BuildingType type, UILabel tooltip, string text)
        {
            var button = Add<BuildingButton>(name, null);
            button.gameObject.AddComponent<AudioSource>();
            button.Type = type;
            button.NameLabel = Add<UILabel>(name + "Name", button.gameObject);
            button.CostLabel = Add<UILabel>(name + "Cost", button.gameObject);
            button.CountLabel = Add<UILabel>(name + "Count", button.gameObject);
            button.TooltipLabel = tooltip;
            button.TooltipText = text;
        }

        /// <summary>
        /// Like AddBuildingButton but with no count label.
        /// </summary>
        private static void AddRitualButton(string name, RitualType type, UILabel tooltip, string text)
        {
            var button = Add<RitualButton>(name, null);
            button.gameObject.AddComponent<AudioSource>();
            button.Type = type;
            button.NameLabel = Add<UILabel>(name + "Name", button.gameObject);
            button.CostLabel = Add<UILabel>(name + "Cost", button.gameObject);
            button.TooltipLabel = tooltip;
            button.TooltipText = text;
        }

        private static GameObject Child(string name, GameObject parent, float x, float y)
        {
            var child = new GameObject(name);
            // The implicit bool treats both null and a destroyed parent as no parent.
            child.transform.parent = parent ? parent.transform : null;
            child.transform.localPosition = new Vector3(x, y);
            return child;
        }

        /// <summary>
        /// Every component gets its own new object, so two Adds with the same parent make two
        /// sibling objects.
        /// </summary>
        private static T Add<T>(string name, GameObject parent) where T : Component
        {
            return Child(name, parent, 0f, 0f).AddComponent<T>();
        }

        private static GameObject Sprite(string name, GameObject parent, int width, int height)
        {
            var sprite = Add<UISprite>(name, parent);
            sprite.width = width;
            sprite.height = height;
            // The object name, lowercased, picks the art: "KillingField" gives "killingfield".
            sprite.spriteName = name.ToLowerInvariant();
            return sprite.gameObject;
        }

        private static BoxCollider Box(GameObject gameObject, float width, float height)
        {
            var box = gameObject.AddComponent<BoxCollider>();
            // A depth of 1 makes boxes at z 0 span -0.5 to 0.5, so they always overlap in z.
            box.size = new Vector3(width, height, 1f);
            return box;
        }

        private static SpriteAnimator Frames(bool loop, params string[] frames)
        {
            // The returned SpriteAnimator is the state's only behaviour. Animator.Cloned copies
            // it, so clones do not share it.
            return new SpriteAnimator { SpriteFrames = frames, Loop = loop };
        }
    }
}
