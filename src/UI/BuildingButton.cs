/*
 * Binds a UI button to the Building of its Type. Start finds that building in
 * GameManager.Buildings and shows its name. Update refreshes the follower cost and enables the
 * button only while Followers cover it. OnClick asks GameManager to buy, refreshes the count label
 * and plays the click sound; hovering shows the tooltip.
 */
using CultClicker.Buildings;
using UnityEngine;

namespace CultClicker.UI
{
    [RequireComponent(typeof(UIButton))]
    public class BuildingButton : MonoBehaviour
    {
        public BuildingType Type;

        public UILabel NameLabel;

        public UILabel CostLabel;

        public UILabel CountLabel;

        public string TooltipText;

        public UILabel TooltipLabel;

        private Building m_BuildingRef;

        private UIButton m_Button;

        public void OnClick()
        {
            // Only the follower cost is checked here. PurchaseBuilding also needs faith, so a
            // click can buy nothing while the label still refreshes.
            if (GameManager.Instance.Followers >= m_BuildingRef.FollowerCost)
            {
                GameManager.Instance.PurchaseBuilding(Type);
                CountLabel.text = string.Format("x{0}", m_BuildingRef.Count);
                // The count label is hidden from Start until the first purchase.
                if (m_BuildingRef.Count > 0)
                {
                    CountLabel.enabled = true;
                }
                var sound = GetComponent<AudioSource>();
                // The sound is not restarted while it is still playing.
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
            // Needs GameManager's building map already filled. With no matching type,
            // m_BuildingRef stays null and the next line throws.
            foreach (Building building in GameManager.Instance.Buildings)
            {
                if (building.Type == Type)
                {
                    m_BuildingRef = building;
                    break;
                }
            }

            NameLabel.text = m_BuildingRef.Name;
            CountLabel.enabled = false;

            m_Button = GetComponent<UIButton>();
        }

        private void Update()
        {
            // Shows only the follower cost, not the faith cost.
            CostLabel.text = string.Format("{0} Followers", m_BuildingRef.FollowerCost);

            if (GameManager.Instance.Followers < m_BuildingRef.FollowerCost)
            {
                m_Button.isEnabled = false;
            }
            else
            {
                m_Button.isEnabled = true;
            }
        }
    }
}
