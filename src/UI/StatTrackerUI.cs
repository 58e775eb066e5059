/*
 * Each frame, writes follower, faith and hate values from the game and combat managers into three
 * labels, showing negative followers as 0.
 */
using UnityEngine;

namespace CultClicker.UI
{
    public class StatTrackerUI : MonoBehaviour
    {
        public UILabel FollowerLabel;
        public UILabel FaithLabel;
        public UILabel HateLabel;

        //Every frame, update the UI
        private void Update()
        {
            FollowerLabel.text = "Followers: " + ((GameManager.Instance.Followers< 0)?0:GameManager.Instance.Followers);
            // Truncation turns 3.7 faith into 3.
            FaithLabel.text = "Faith: " + (int)GameManager.Instance.Faith;
            HateLabel.text = "Hate: " + CombatManager.Instance.getHate();
        }
    }
}
