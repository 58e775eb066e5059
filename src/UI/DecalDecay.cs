/*
 * Fades a sprite's alpha from 1 to 0 over DecayRate seconds, starting at Start, then destroys the
 * object.
 */
using UnityEngine;

namespace CultClicker.UI
{
    [RequireComponent(typeof(UISprite))]
    public class DecalDecay : MonoBehaviour
    {
        private UISprite m_Sprite;

        /// <summary>
        /// Length of the fade in seconds.
        /// </summary>
        public float DecayRate = 4f;

        private void Start()
        {
            m_Sprite = GetComponent<UISprite>();
            LeanTween.value(gameObject, TweenAlpha, 1f, 0f, DecayRate).
                setOnComplete(CleanUp);
        }

        public void CleanUp()
        {
            Destroy(gameObject);
        }

        public void TweenAlpha(float value)
        {
            m_Sprite.alpha = value;
        }

    }
}
