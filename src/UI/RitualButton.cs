/*
 * Binds a UI button to the first Ritual of its Type in GameManager.Rituals. Update shows the faith
 * cost and enables the button only when Faith covers it. For Storm, the button is also disabled
 * while any Storm object exists. OnClick repeats those checks, calls ActivateRitual and plays the
 * click sound.
 */
using CultClicker.Rituals;
using UnityEngine;

namespace CultClicker.UI
{
    [RequireComponent(typeof(UIButton))]
    public class RitualButton : MonoBehaviour
    {
        public RitualType Type;

        public UILabel NameLabel;

        public UILabel CostLabel;

        public string TooltipText;

        public UILabel TooltipLabel;

        private Ritual m_RitualRef;

        private UIButton m_Button;

        public void OnClick()
        {
            // The sound plays whenever ActivateRitual is called, even if it returns false, for
            // example while paused.
            if (GameManager.Instance.Faith >= m_RitualRef.FaithCost)
            {
                if (Type == RitualType.Storm)
                {
                    // A Storm object lasts through its fade-out until CleanUp, so a new storm can
                    // only be cast after the previous one is destroyed.
                    if (FindObjectsOfType<Storm>().Length > 0)
                        return;
                }
                GameManager.Instance.ActivateRitual(Type);
                var sound = GetComponent<AudioSource>();
                if (sound != null && !sound.isPlaying)
                {
                    sound.Play();
                }
            }
        }

        public void OnHover(bool isOver)
        {
            if (TooltipLabel == null)
            {
                return;
            }

            if (isOver)
            {
                TooltipLabel.text = TooltipText;
            }
            else
            {
                TooltipLabel.text = string.Empty;
            }
        }

        private void Start()
        {
            // Takes the first matching ritual. If none matches, m_RitualRef stays null and the
            // next line throws.
            foreach (var ritual in GameManager.Instance.Rituals)
            {
                if (ritual.Type == Type)
                {
                    m_RitualRef = ritual;
                    break;
                }
            }

            NameLabel.text = m_RitualRef.Name;

            m_Button = GetComponent<UIButton>();
        }

        private void Update()
        {
            CostLabel.text = string.Format("{0} Faith", m_RitualRef.FaithCost);

            if (GameManager.Instance.Faith < m_RitualRef.FaithCost)
            {
                m_Button.isEnabled = false;
            }
            else if (Type == RitualType.Storm) 
            {
                // Searches the scene every frame to keep the Storm button disabled while one is
                // active.
                if (FindObjectsOfType<Storm>().Length > 0)
                    m_Button.isEnabled = false;
                else
                    m_Button.isEnabled = true;
            }
            else
            {
                m_Button.isEnabled = true;
            }
        }
    }
}
