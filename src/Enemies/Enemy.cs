using UnityEngine;
using CultClicker.UI;

namespace CultClicker.Enemies
{
    public class Enemy : MonoBehaviour
    {
        /* Combat Variables */
        public int FaithDamage;
        public string EnemeyName;
        public int FollowerDamage   = 1;    //The amount of followers this takes off per game tick
        public int HateCost         = 100;  //The hate required to generate this enemy.
        public int Health           = 1;    //The amount of health the enemy has left.

        /* Prefabs */
        public GameObject floatingNumberPrefab;
        public GameObject corpseDecal;

        /* Behavioural variables */
        public float speed = 2;
        private float baseTravelTime = 30;

        /* Health Bar */
        public UIProgressBar HealthBar;

        private bool hasReachedCastle = false;
        private int m_MaxHealth;

        // Use this for initialization
        void Start()
        {
            // The starting Health is the maximum that the health bar ratio and its visibility
            // compare against.
            m_MaxHealth = Health;
        }

        // Update is called once per frame
        void Update()
        {
            // Death is checked here rather than in GameTick, so the killing blow is handled on the
            // next frame.
            if (Health <= 0)
            {
                // Add in a decal
                GameObject corpse = NGUITools.AddChild(gameObject.transform.parent.gameObject, corpseDecal);
                Vector3 pos = transform.localPosition;
                // Drops the corpse a third of the sprite height: a 90-high sprite lands 30 lower.
                pos.y -= GetComponent<UISprite>().height / 3;
                corpse.transform.localPosition = pos;

                // Add in faith
                GameManager.Instance.Faith++;

                Destroy(gameObject);
                // Returns so the destroyed object's health bar is not touched.
                return;
            }
            // Travel towards shrine
            else if (hasReachedCastle == false)
            {

                // Move towards target castle.
                Transform t = GetComponent<Transform>();
                Vector3 pos = t.localPosition;
                float speedMod = Screen.height;
                // The speed scales with screen height. At height 900, baseTravelTime 30 and speed
                // 2, it moves 60 units per second downward, independent of frame rate.
                t.localPosition = new Vector3(pos.x, pos.y + (speedMod / baseTravelTime) * (-speed) * Time.deltaTime, pos.z);
            }

            // Update it's health bar;
            HealthBar.value = (float)Health / m_MaxHealth;

            // Toggle health bar visibility
            if (Health == m_MaxHealth)
                HealthBar.gameObject.SetActive(false);
            else if (!HealthBar.gameObject.activeSelf)
                HealthBar.gameObject.SetActive(true);
        }
         
        /** 
         *  Game tick for enemy
         *  Method used to enact actions for processor cycles
         */ 
        public void GameTick()
        {
            // Called per second
            if (hasReachedCastle)
            {
                // Create a floating number showing the damage taken.
                GameObject floatingNumber =
                    NGUITools.AddChild(transform.parent.gameObject, floatingNumberPrefab);

                floatingNumber.transform.localPosition =
                    transform.localPosition - new Vector3(0, GetComponent<UISprite>().height / 2f, 0);

                // Show damage done
                floatingNumber.GetComponent<FloatingNumber>().displayedValue = -FollowerDamage;

                // Activate the floating number
                floatingNumber.SendMessage("Activate");

                // Each tick at a shrine also costs one health, so an enemy with Health 5 removes 5
                // * FollowerDamage followers before dying.
                GameManager.Instance.Followers -= FollowerDamage;
                Health--;
            }
        }

        /**
         *  Ensures we don't pretend we are attacking the shrine
         *  when we actually are not.
         */
        public void AttackCastle()
        {
            this.GetComponent<Animator>().SetTrigger("Attack");
            // Never reset, so once set the enemy stops moving and attacks every tick until dead.
            hasReachedCastle = true;
        }
    }
}
