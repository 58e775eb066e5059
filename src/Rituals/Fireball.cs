/*
 * Drops a fireball onto an enemy. Activate chooses the lowest untargeted enemy, or a random one if
 * all are claimed. It places the sprite half a screen plus one sprite height above that point.
 * With a victim, Update homes in each frame; with no enemies, LeanTween drops it to the origin.
 * Boom leaves a crater decal, deals full Damage to the victim and half to other enemies within
 * Range, then destroys the fireball. The static m_CurrentTargets list is shared by all fireballs,
 * so simultaneous casts spread over different enemies.
 */
using System.Collections;
using CultClicker.Enemies;
using UnityEngine;

namespace CultClicker.Rituals
{
    internal class Fireball : Ritual
    {
        public float Speed = 16f;
        public int Damage = 8;
        public int Range = 64;
        public GameObject CraterDecal;

        /// <summary>
        /// Shared by all Fireball instances; holds the enemies claimed by fireballs still in
        /// flight.
        /// </summary>
        private static ArrayList m_CurrentTargets = new ArrayList();

        private Enemy m_Victim;
        /// <summary>
        /// Time of the next sprite flip. Flipping every 0.1 to 0.3 seconds makes the flame flicker.
        /// </summary>
        private float m_NextFlip = 0.0f;

        private UISprite m_Sprite;

        public override int FollowerCost
        {
            get { return 0; }
        }

        public override string Name
        {
            get { return "Fireball"; }
        }

        public override RitualType Type
        {
            get { return RitualType.Fireball; }
        }

        /// <summary>
        /// Set only when a victim was chosen. Update steers only in that case; otherwise the
        /// LeanTween move carries the fireball.
        /// </summary>
        private bool m_Homing;

        private void Start()
        {
            m_Sprite = GetComponent<UISprite>();
        }

        private void Update()
        {
            if (Time.time >= m_NextFlip)
            {
                m_NextFlip = Time.time + Random.Range(0.1f, 0.3f);
                if (m_Sprite.flip == UIBasicSprite.Flip.Nothing)
                {
                    m_Sprite.flip = UIBasicSprite.Flip.Horizontally;
                }
                else
                {
                    m_Sprite.flip = UIBasicSprite.Flip.Nothing;
                }
            }

            if (m_Homing)
            {
                // The victim was destroyed in flight, so the fireball removes itself without
                // exploding.
                if (m_Victim == null)
                {
                    m_CurrentTargets.Remove(m_Victim);
                    Destroy(gameObject);
                    return;
                }

                Vector3 trajectory = m_Victim.transform.localPosition - transform.localPosition;

                // Explodes within 8 units. Otherwise it steps Speed * deltaTime toward the
                // victim's current position, so it follows a moving target.
                if (trajectory.magnitude < 8)
                {
                    Boom();
                }
                else
                {
                    trajectory.Normalize();
                    trajectory *= Speed * Time.deltaTime;
                    trajectory += transform.localPosition;
                    transform.localPosition = trajectory;
                }
            }
        }

        public override void Activate()
        {
            m_Victim = null;
            var enemies = FindObjectsOfType<Enemy>();
            foreach (var enemy in enemies)
            {
                // Keeps the enemy with the smallest local y among those no other fireball has
                // claimed.
                if (m_Victim != null && m_Victim.transform.localPosition.y <= enemy.transform.localPosition.y)
                {
                    continue;
                }

                if (m_CurrentTargets.Contains(enemy))
                {
                    continue;
                }

                m_Victim = enemy;
            }

            // Every enemy is already claimed, so a random one is picked and several fireballs may
            // share it.
            if (!m_Victim && enemies.Length > 0)
            {
                m_Victim = enemies[Random.Range(0, enemies.Length)];
            }

            var target = Vector3.zero;
            if (m_Victim)
            {
                target = m_Victim.transform.localPosition;
                m_CurrentTargets.Add(m_Victim);
                m_Homing = true;
            }

            var start = target;

            // Screen.height/2 is integer division. With a 720 screen and a 64-high sprite, the
            // start is 424 units above the target.
            var heightModifier = new Vector3(0, (Screen.height/2) + GetComponent<UISprite>().height);

            start.y += heightModifier.y;

            transform.localPosition = start;

            if (m_Victim == null)
            {
                var dist = (start - target).magnitude;
                // Fall time is distance over Speed; 424 units at 16 per second gives 26.5 seconds.
                var seconds = dist/Speed;

                LeanTween.moveLocal(gameObject, target, seconds).setOnComplete(Boom);
            }
        }

        public void Boom()
        {
            var decal = NGUITools.AddChild(gameObject.transform.parent.gameObject, CraterDecal);
            var loc = transform.localPosition;
            // Places the crater a quarter sprite height below the fireball's centre.
            loc.y -= GetComponent<UISprite>().height/4;
            decal.transform.localPosition = loc;
            if (m_Victim != null)
            {
                m_Victim.Health -= Damage;
                // Releases the claim so later fireballs can target this enemy.
                m_CurrentTargets.Remove(m_Victim);
            }

            var enemies = FindObjectsOfType<Enemy>();
            foreach (var enemy in enemies)
            {
                if (enemy == m_Victim)
                {
                    continue;
                }
                if ((loc - enemy.transform.localPosition).magnitude < Range)
                {
                    // Integer halving: Damage 8 deals 4 splash damage.
                    enemy.Health -= Damage/2;
                }
            }

            Destroy(gameObject);
        }
    }
}
