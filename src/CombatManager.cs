using UnityEngine;

using CultClicker.Enemies;

namespace CultClicker
{
    public class CombatManager : MonoBehaviour
    {
        public static CombatManager Instance;

        /* Enemy spawn zones */
        public BoxCollider spawnZone; //The zone in which enemies can spawn 
        public GameObject[] spawnList; //All the enemies that can spawn
        public BoxCollider endZone; //The area enemies can get to before attacking the shrines.

        /* Combat Variables */
        public float waveLength; // How long waves are in seconds
        private float waveTime; // Time counter which resets every wave's end.
        private float lastTickTime;
        private float hateValue; //The amount of hate points we have.
        private float hatePerSecond = 0.0f;
        private float hatePerSecondPerSecond = 0.0f;
        public float hateFactor = 0.3f; // The baseline hate rate of change (accelleration)

        /// <summary>
        /// The cast drops any fractional hate.
        /// </summary>
        public int getHate()
        {
            return (int)hateValue;
        }

        void Start()
        {
            //This ensures only one instance of the manager persists and avaliable statically
            if (Instance == null)
            {
                Instance = this;
                // Wave timing is measured from this Start, not from scene load.
                lastTickTime = Time.time;
            }
            else
                Destroy(this);
   
        }

        /**
         *  This generates hate points and then uses those to spawn enemies.
         *  Meant to be called once per second.
         */
        public void CombatRound()
        {
            // Each call closes 10% of the gap to 10: 0, 1, 1.9, 2.71. Since the rate of change
            // levels off near 10, hateValue grows roughly quadratically over time.
            hatePerSecondPerSecond += (1 - hatePerSecondPerSecond/10);  //Accellerate constantly, and limit it.
            hatePerSecond += hatePerSecondPerSecond;                    //Accellerate our rate slower
            hateValue += hatePerSecond;                                 //Accum

            // Uses real elapsed time, so calls at irregular intervals still keep waves on
            // schedule.
            waveTime += (Time.time - lastTickTime);
            lastTickTime = Time.time;

            /*
             * This spawns a wave of enemies every waveLength seconds.
             * It then spawns enemies while we (theoreticaly) can spawn atleast one more enemy.
             */
            if (waveTime > waveLength)
            {
                // Leftover time carries into the next wave, but a call starts at most one wave
                // even if several wave lengths have passed.
                waveTime -= waveLength; //remove the additional time, prevents a hyper runaway problem.

                // Ends only once a full pass can afford nothing. Every HateCost must be positive
                // or this never ends. An empty spawnList spawns nothing.
                while (trySpawnEnemy())
                {
                    //This intentionally does nothing
                }
            }

            //Iterate over all enemies and give them an ability to affect the world.
            GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");

            foreach (GameObject e in enemies)
            {
                // Anything tagged Enemy must carry an Enemy component.
                e.GetComponent<Enemy>().GameTick();
            }
        }

        /**
         *  This spawns each enemy type we can afford in the enemy spawn area, then deducts its value from the hateValue
         */ 
        public bool trySpawnEnemy()
        {
            bool hasSpawnedEnemy = false;


            // Each pass spawns every affordable type at most once, in list order, so earlier
            // entries claim hate first.
            foreach (GameObject e in spawnList)
            {
                Enemy eScript = e.GetComponent<Enemy>();

                if (eScript.HateCost <= hateValue) //If we can afford this enemy
                {
                    GameObject newEnemy = NGUITools.AddChild(this.gameObject, e);
                    // A uniform random x and y inside the spawn box, with z fixed at 0.
                    newEnemy.GetComponent<Transform>().position = new Vector3(
                        spawnZone.bounds.min.x + (Random.value * spawnZone.bounds.size.x),
                        spawnZone.bounds.min.y + (Random.value * spawnZone.bounds.size.y),
                        0); //random pos in area
                    hateValue -= eScript.HateCost;           //subtract the score
                    hasSpawnedEnemy = true;
                }
            }

            return hasSpawnedEnemy;
        }

    }
}
