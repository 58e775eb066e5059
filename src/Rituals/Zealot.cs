/*
 * A follower unit spawned by barracks. GameManager calls Upkeep once per tick: it trades damage
 * with the current target when their box colliders overlap, then retargets to the nearest living
 * enemy. Update moves toward the target, keeps the health bar in step, and on death grants one
 * Faith and destroys the unit.
 */
using CultClicker.Enemies;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace CultClicker.Rituals
{
    public class Zealot : Ritual
    {
        public float Speed = 2.0f;
        public int Health = 4;
        public int Damage = 4;
        public int HateValue = 15;

        /// <summary>
        /// Health at Start, used as the denominator of the health bar fraction.
        /// </summary>
        private int m_MaxHealth;

        public UIProgressBar HealthBar;
        public override int FollowerCost
        {
            get { return 1; }
        }

        public override string Name
        {
            get { return "Zealot"; }
        }

        public override RitualType Type
        {
            get { return RitualType.Zealot; }
        }

        Enemy _targetObject;

        private void Start()
        {
            m_MaxHealth = Health;
            HealthBar.gameObject.SetActive(false);
        }

        public override void Activate()
        {
            // Sets the world position to the origin.
            transform.position = new Vector3(0, 0, 0);
        }

        public void Upkeep()
        {
            if (_targetObject != null)
            {
                // Both colliders must overlap and the target must still have health. The zealot
                // deals Damage and takes the target's FollowerDamage in return.
                if (gameObject.GetComponent<BoxCollider>().bounds.Intersects(_targetObject.gameObject.GetComponent<BoxCollider>().bounds) && _targetObject.Health > 0)
                {
                    _targetObject.Health -= Damage;
                    Health -= _targetObject.FollowerDamage;
                }
                
            }
            // Retargets on every tick, so the zealot can switch to a closer enemy.
            UpdateNearestEnemy();
        }

        private void UpdateNearestEnemy()
        {
            List<Enemy> enemies = FindObjectsOfType<Enemy>().ToList<Enemy>();
            Enemy currentClosest = null;
            float closestDist = float.MaxValue;
            foreach (Enemy target in enemies)
            {
                // Skips enemies that are out of health but not yet removed.
                if (target.Health <= 0)
                    continue;
                Vector3 dist = target.gameObject.transform.localPosition - gameObject.transform.localPosition;
                float dist_mag = dist.magnitude;
                if (dist_mag < closestDist)
                {
                    closestDist = dist_mag;
                    currentClosest = target;
                }
            }
            _targetObject = currentClosest;
        }

        private void Update()
        {
            if (Health <= 0)
            {
                GameManager.Instance.Faith+=1;
                Destroy(gameObject);
            }
            else
            {
                if (_targetObject != null)
                {
                    Vector3 targetPosition = _targetObject.transform.localPosition;
                    Vector3 currentPosition = this.transform.localPosition;

                    gameObject.transform.localPosition = currentPosition;
                    Vector3 directionVec = Vector3.Normalize(targetPosition - currentPosition);
                    // Moves a fixed Speed units toward the target each frame, with no deltaTime
                    // scaling.
                    gameObject.transform.localPosition += Speed * (directionVec);
                }
                // Health 2 of 4 shows 0.5. The bar is hidden at full health and shown once
                // damaged.
                HealthBar.value = (float)Health / m_MaxHealth;
                if (Health == m_MaxHealth)
                    HealthBar.gameObject.SetActive(false);
                else if (!HealthBar.gameObject.activeSelf)
                    HealthBar.gameObject.SetActive(true);
            }
                
            
        }
    }
}
