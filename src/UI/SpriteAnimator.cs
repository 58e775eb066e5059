/*
 * An Animator state behaviour that steps a UISprite through SpriteFrames by name. Entering the
 * state shows frame 0. Each update after SecondsPerFrame has passed advances one frame, wrapping
 * to 0 when Loop is set and holding the last frame otherwise. It times on Time.time, so frames
 * stop while timeScale is 0.
 */
using UnityEngine;

namespace CultClicker.UI
{
    public class SpriteAnimator : StateMachineBehaviour
    {
        public string[] SpriteFrames;
        public float SecondsPerFrame = 0.1f;
        public bool Loop = true;

        private int m_CurrentFrame;

        private UISprite m_Sprite;

        private float m_NextUpdate;

        public override void OnStateEnter(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
        {
            m_Sprite = animator.gameObject.GetComponent<UISprite>();
            // SpriteFrames must hold at least one name.
            m_Sprite.spriteName = SpriteFrames[0];
            m_CurrentFrame = 0;
            // The first advance comes one interval after entering the state.
            m_NextUpdate = Time.time + SecondsPerFrame;
        }

        public override void OnStateUpdate(Animator animator, AnimatorStateInfo animatorStateInfo, int layerIndex)
        {
            if (Time.time >= m_NextUpdate)
            {
                m_NextUpdate = Time.time + SecondsPerFrame;
                m_CurrentFrame++;
                if (m_CurrentFrame >= SpriteFrames.Length)
                {
                    if (Loop)
                    {
                        m_CurrentFrame = 0;
                    }
                    else
                    {
                        // Steps back from Length to Length - 1, holding the last frame. With 4
                        // frames the sequence is 0, 1, 2, 3, 3, 3.
                        m_CurrentFrame--;
                    }
                }
                m_Sprite.spriteName = SpriteFrames[m_CurrentFrame];
            }
        }
    }
}
