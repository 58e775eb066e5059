/*
 * Runs the game's economy on a fixed timer. Update calls MainGameLoop once every GameLoopTime
 * seconds while not paused. Each tick adds faith from followers, turns faith into followers
 * through temples, fires tower arrows, spawns zealots from barracks on every second tick, runs
 * zealot upkeep, and then asks CombatManager for a combat round. Buildings are created lazily in
 * _buildingMap, one per BuildingType, and the UI buttons read them through Buildings. Purchases
 * and rituals spend Faith and Followers, and they are refused while paused.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CultClicker.Buildings;
using CultClicker.Enemies;
using CultClicker.Rituals;
using CultClicker.UI;
using UnityEngine;
using Random = UnityEngine.Random;

namespace CultClicker
{
    public class GameManager : MonoBehaviour
    {
        /// <summary>
        /// Singleton handle that the other components use to reach the game state; Start assigns it
        /// to the first instance.
        /// </summary>
        public static GameManager Instance;

        public double Faith { get; set; }
        /// <summary>
        /// Holds one Building per BuildingType. GetBuilding fills it, and Start calls GetBuilding
        /// for every enum value.
        /// </summary>
        private readonly Dictionary<BuildingType, Building> _buildingMap = new Dictionary<BuildingType, Building>();
        public IList<Building> Buildings
        {
            // ToList builds a new list on every read, so callers get a snapshot of the values
            // rather than the dictionary itself.
            get { return _buildingMap.Values.ToList(); }
        }

        public Ritual[] Rituals;

        public int Followers;

        /// <summary>
        /// Scales temple conversion. For example, 3 temples at 1.5 give (int)4.5 = 4 followers per
        /// tick when Faith is at least 3.
        /// </summary>
        public float TempleMultiplier = 1.0f;

        public float GameLoopTime = 1f;

        /// <summary>
        /// Time.time at which the next game tick is due.
        /// </summary>
        private float _mNextLoopUpdate;

        public bool Paused;

        public GameObject KillingField;
        public GameObject ArrowPrefab;

        private BoxCollider _mTowerCollider;

        /// <summary>
        /// Counts game ticks so that barracks act only on every second one.
        /// </summary>
        private int barracksTick;

        /// <summary>
        /// Template that is cloned for each zealot a barracks spawns.
        /// </summary>
        public Ritual BarracksRitual;

        public AudioSource ArrowSound;

        private void Start()
        {
            // The first instance claims the singleton; any later one destroys this component.
            if (Instance == null)
            {
                Instance = this;
            }
            else
            {
                Destroy(this);
            }

            // Creates every building type up front, so after this Start runs the Buildings list
            // holds all types.
            foreach (var building in Enum.GetValues(typeof (BuildingType)).Cast<BuildingType>())
            {
                GetBuilding(building);
            }

            // Needs a scene object named "TowerCollider" with a BoxCollider; its bounds are the
            // towers' firing range.
            _mTowerCollider = GameObject.Find("TowerCollider").GetComponent<BoxCollider>();

            // The first tick is due one interval after startup.
            _mNextLoopUpdate = Time.time + GameLoopTime;
        }

        private void Update()
        {
            if (!Paused && Time.time >= _mNextLoopUpdate)
            {
                // The next tick is timed from the current frame, not from the previous due time,
                // so a late frame moves the schedule instead of queuing extra ticks.
                _mNextLoopUpdate = Time.time + GameLoopTime;
                MainGameLoop();
            }
        }

        public void Pause()
        {
            Paused = true;
            Time.timeScale = 0f;
        }

        public void Unpause()
        {
            Paused = false;
            Time.timeScale = 1f;
        }

        /// <summary>
        /// Followers pay out faith before temples convert, so faith earned this tick already counts
        /// toward the temple cap. Barracks then spend from what remains.
        /// </summary>
        protected void MainGameLoop()
        {
            UpdateFollowers();
            UpdateTemples();
            UpdateTowers();
            UpdateBarracks();
            UpdateZealots();

            CombatManager.Instance.CombatRound();
        }

        private void UpdateZealots()
        {
            var zealots = FindObjectsOfType<Zealot>();

            foreach (Zealot zealot in zealots)
            {
                zealot.Upkeep();
            }
        }

        private void UpdateBarracks()
        {
            // The first call only counts; the second resets the counter and spawns. Barracks
            // therefore act every other tick.
            barracksTick++;
            if (barracksTick <= 1)
            {
                return;
            }

            barracksTick = 0;
            // Each barracks spawns one zealot, costing 2 followers and 2 faith, and the loop stops
            // at the first one that cannot be afforded. Example: 3 barracks, 15 followers and 5
            // faith give 13/3, then 11/1, then stop. Two zealots spawn.
            int zealotsToSpawn = GetBuilding(BuildingType.Barracks).Count;

            for (int i = 0; i < zealotsToSpawn; i++)
            {
                if (Followers > 10 && Faith >= 2.0)
                {
                    Followers -= 2;
                    Faith -= 2.0;
                    SpawnZealot();
                }
                else
                {
                    break;
                }
            }
        }

        private void SpawnZealot()
        {
            // Clones the BarracksRitual object under KillingField; the "Activate" message then
            // runs the clone's Activate method.
            var zealot = NGUITools.AddChild(KillingField, BarracksRitual.gameObject);

            zealot.SendMessage("Activate");
        }

        private void UpdateTowers()
        {
            // The comparer sorts by descending local y and Reverse flips the result, so enemies
            // with the lowest y are offered arrows first.
            var enemies = FindObjectsOfType<Enemy>().ToList();

            enemies.Sort(new PositionComparer());
            enemies.Reverse();

            // Each tower supplies one arrow per tick.
            var arrows = GetBuilding(BuildingType.Tower).Count;

            bool inRangeEnemies = true;

            bool playSound = false;
            // Repeats passes over the enemy list until the arrows run out or a pass finds no enemy
            // in range, so spare arrows wrap around. Example: 5 towers and 2 enemies in range give
            // arrows to A, B, A, B, A.
            while (arrows > 0 && enemies.Count > 0 && inRangeEnemies)
            {
                inRangeEnemies = false;
                foreach (var enemy in enemies)
                {
                    // Tests world position against the collider's world-space bounds.
                    if (_mTowerCollider.bounds.Contains(enemy.transform.position))
                    {
                        inRangeEnemies = true;
                        playSound = true;

                        var arrow = NGUITools.AddChild(KillingField, ArrowPrefab);

                        arrow.GetComponent<Arrow>().SetTarget(enemy);
                        // Uses up one arrow and stops the pass once none are left.
                        if (--arrows <= 0)
                        {
                            break;
                        }
                    }
                }
            }

            if (playSound)
            {
                ArrowSound.Play();
            }
        }

        private void UpdateFollowers()
        {
            // Each follower yields 0.2 faith per tick; 12 followers give 2.4.
            Faith += Followers*0.2d;
        }

        private void UpdateTemples()
        {
            // Conversion is capped by the smaller of temple count and current Faith, and no faith
            // is spent. Example: 5 temples, Faith 3.7 and multiplier 1 give (int)3.7 = 3
            // followers.
            var templeCount = GetBuilding(BuildingType.Temple).Count;

            if (templeCount <= Faith)
            {
                Followers += (int) (templeCount*TempleMultiplier);
            }
            else
            {
                Followers += (int) (Faith*TempleMultiplier);
            }
        }

        /// <summary>
        /// Uses the first entry in Rituals that has a matching type and an affordable FaithCost. It
        /// charges the cost, clones the ritual under KillingField and sends it "Activate". Returns
        /// false when paused or when no matching ritual is affordable.
        /// </summary>
        public bool ActivateRitual(RitualType type)
        {
            if (Paused)
            {
                return false;
            }

            foreach (Ritual ritual in Rituals)
            {
                if (ritual.Type == type && ritual.FaithCost <= Faith)
                {
                    Faith -= ritual.FaithCost;
                    var clone = NGUITools.AddChild(KillingField, ritual.gameObject);

                    clone.SendMessage("Activate");

                    return true;
                }
            }

            return false;
        }

        public void ClickSettlement()
        {
            if (Paused)
            {
                return;
            }

            Followers++;
        }

        public bool PurchaseBuilding(BuildingType type)
        {
            if (Paused)
            {
                return false;
            }

            var building = GetBuilding(type);

            // Both costs must be covered; otherwise nothing changes and the method returns false.
            if (building.FaithCost <= Faith && building.FollowerCost <= Followers)
            {
                Faith -= building.FaithCost;
                Followers -= building.FollowerCost;
                building.Count++;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the cached building or creates it. The lookup after the switch depends on the
        /// new building's Type equalling the requested type. Enum values without a case throw.
        /// </summary>
        private Building GetBuilding(BuildingType type)
        {
            Building building = null;
            _buildingMap.TryGetValue(type, out building);

            if (building != null)
            {
                return building;
            }

            switch (type)
            {
                case BuildingType.Temple:
                    CreateBuilding(new Temple());
                    break;
                case BuildingType.Tower:
                    CreateBuilding(new Tower());
                    break;
                case BuildingType.Barracks:
                    CreateBuilding(new Barracks());
                    break;
                default:
                    throw new ArgumentOutOfRangeException(type.ToString(), type, null);
            }

            return _buildingMap[type];
        }

        private void CreateBuilding(Building value)
        {
            // Dictionary.Add throws if a building of that type is already stored.
            _buildingMap.Add(value.Type, value);
        }

        private class PositionComparer : IComparer<Enemy>
        {
            /// <summary>
            /// A higher local y sorts first: -1 when a is above b, 1 when below, 0 when level.
            /// </summary>
            public int Compare(Enemy a, Enemy b)
            {
                if (b.gameObject.transform.localPosition.y < a.gameObject.transform.localPosition.y)
                {
                    return -1;
                }
                if (b.transform.localPosition.y > a.transform.localPosition.y)
                {
                    return 1;
                }
                return 0;
            }
        }
    }
}
