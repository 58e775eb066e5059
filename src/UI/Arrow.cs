/*
 * A tower projectile. SetTarget starts it at the bottom centre of the screen and tweens it at
 * Speed units per second to where the enemy was when fired. HitTarget deals Damage if the enemy
 * still exists, then destroys the arrow.
 */
using System.Collections;
using CultClicker.Enemies;
using UnityEngine;

namespace CultClicker.UI
{
    internal class Arrow : MonoBehaviour
    {
        public float Speed = 16f;
        public int Damage = 3;

        private static ArrayList m_CurrentTargets = new ArrayList();

        private Enemy m_Victim;

        private UISprite m_Sprite;

        private void Start()
        {
            m_Sprite = GetComponent<UISprite>();
        }

        public void SetTarget(Enemy target)
        {
            var dest = Vector3.zero;

            m_Victim = target;

            if (m_Victim)
            {
                dest = m_Victim.transform.localPosition;
            }

            // A 720 screen gives a start of (0, -360). An enemy at (0, 40) is 400 units away, so
            // the flight takes 25 seconds at Speed 16.
            var start = new Vector3(0, -Screen.height/2);

            transform.localPosition = start;

            var dist = (start - dest).magnitude;
            var seconds = dist/Speed;

            LeanTween.moveLocal(gameObject, dest, seconds).setOnComplete(HitTarget);
        }

        public void HitTarget()
        {
            // A destroyed enemy compares equal to null, so a late hit only removes the arrow.
            if (m_Victim != null)
            {
                m_Victim.Health -= Damage;
            }

            Destroy(gameObject);
        }
    }
}
