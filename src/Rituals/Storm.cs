/*
 * Casts a storm over the parent area in phases chained by tween callbacks. Activate spawns two
 * clouds at the parent's left and right edges, slides each inward by half its width over 2 seconds
 * and fades both in. StartStorm then turns striking on for Duration seconds and plays the audio.
 * StopStorm fades the clouds out over 4 seconds, and CleanUp destroys the clouds and the storm.
 * While striking, Update spawns random bolts and hits every enemy and every zealot once per
 * GameLoopTime.
 */
using CultClicker.Enemies;
using UnityEngine;

namespace CultClicker.Rituals
{
    public class Storm : Ritual
    {
        public int Damage = 3;
        /// <summary>
        /// Seconds that striking lasts, passed to the delayed StopStorm call.
        /// </summary>
        public int Duration = 3;

        public GameObject StormCloud;

        public GameObject[] LightningBolts;

        public GameObject[] LightningStrikeDecal;

        private GameObject m_LeftCloud;

        private GameObject m_RightCloud;

        private bool m_Striking;

        /// <summary>
        /// Time at which the next bolt appears; bolts come every 0.25 to 1 second.
        /// </summary>
        private float m_NextBolt;

        private float m_NextDamage;

        public override int FollowerCost
        {
            get { return 0; }
        }

        public override string Name
        {
            get { return "Storm"; }
        }

        public override RitualType Type
        {
            get { return RitualType.Storm; }
        }

        private void Update()
        {
            if (m_Striking)
            {
                if (Time.time >= m_NextBolt)
                {
                    m_NextBolt = Time.time + Random.Range(0.25f, 1f);
                    var bolt = NGUITools.AddChild(transform.parent.gameObject, LightningBolts[Random.Range(0, LightningBolts.Length)]);
                    var pos = transform.localPosition;
                    var width = transform.parent.GetComponent<UISprite>().width;

                    // Puts the bolt's top edge level with the parent's top edge.
                    pos.y = transform.parent.GetComponent<UISprite>().height/2 - bolt.GetComponent<UISprite>().height;
                    // Random.Range with ints excludes the maximum, so the offset runs from
                    // -width/2 to width/2 - 1; a width of 800 gives -400 to 399.
                    pos.x += Random.Range(0, width) - width/2;
                    bolt.transform.localPosition = pos;
                }
                if (Time.time >= m_NextDamage)
                {
                    // Damage follows the GameLoopTime interval but runs on its own timer.
                    // m_NextDamage starts at zero, so the first hit lands on the first striking
                    // frame.
                    m_NextDamage = Time.time + GameManager.Instance.GameLoopTime;

                    var enemies = FindObjectsOfType<Enemy>();
                    foreach (var enemy in enemies)
                    {
                        enemy.Health -= Damage;
                    }

                    // Zealots take the same damage as enemies.
                    var zealots = FindObjectsOfType<Zealot>();
                    foreach (var zealot in zealots)
                    {
                        zealot.Health -= Damage;
                    }
                }
            }
        }

        public override void Activate()
        {
            m_LeftCloud = NGUITools.AddChild(transform.parent.gameObject, StormCloud);
            var sprite = m_LeftCloud.GetComponent<UISprite>();

            sprite.alpha = 0f;

            var loc = Vector3.zero;

            // The left cloud starts at the parent's left edge, with its top aligned to the
            // parent's top.
            loc.x -= transform.parent.GetComponent<UISprite>().width/2;
            loc.y = transform.parent.GetComponent<UISprite>().height/2 - sprite.height/2;
            m_LeftCloud.transform.localPosition = loc;
            // Its target lies half a cloud width further inward.
            loc.x += sprite.width/2;

            LeanTween.moveLocal(m_LeftCloud, loc, 2);

            m_RightCloud = NGUITools.AddChild(transform.parent.gameObject, StormCloud);
            sprite = m_RightCloud.GetComponent<UISprite>();
            sprite.alpha = 0f;
            sprite.flip = UIBasicSprite.Flip.Horizontally;

            // The right cloud reuses loc.y, starts at the right edge and moves inward by half its
            // width. It is flipped to mirror the left cloud.
            loc.x = transform.parent.GetComponent<UISprite>().width/2;
            m_RightCloud.transform.localPosition = loc;
            loc.x -= sprite.width/2;

            LeanTween.moveLocal(m_RightCloud, loc, 2);

            // One tween drives both clouds' alpha through TweenAlpha. When the fade-in completes,
            // it starts the striking phase.
            LeanTween.value(gameObject, TweenAlpha, 0f, 1f, 2).
                setOnComplete(StartStorm);
        }

        public void StartStorm()
        {
            m_Striking = true;
            LeanTween.delayedCall(gameObject, Duration, StopStorm);
            GetComponent<AudioSource>().Play();
        }

        public void StopStorm()
        {
            m_Striking = false;
            LeanTween.value(gameObject, TweenAlpha, 1f, 0f, 4).
                setOnComplete(CleanUp);
        }

        public void CleanUp()
        {
            Destroy(m_LeftCloud);
            Destroy(m_RightCloud);
            Destroy(gameObject);
        }

        /// <summary>
        /// Writes to both clouds, so it relies on Activate having created them.
        /// </summary>
        public void TweenAlpha(float value)
        {
            m_LeftCloud.GetComponent<UIWidget>().alpha = value;
            m_RightCloud.GetComponent<UIWidget>().alpha = value;
        }
    }
}
