/*
 * Ends the run once Followers fall below FollowerFailureCount (-10 by default, so at -11). It
 * pauses the game, shows the failure HUD with the time elapsed since Start, and reloads "ritual"
 * after 6 seconds. m_GameOver keeps this from firing twice.
 */
using UnityEngine;

namespace CultClicker.UI
{
    public class ScoreTracker : MonoBehaviour
    {
        public int FollowerFailureCount = -10;
        private bool m_GameOver;
        public GameObject FailureHUD;
        public UILabel FailureLabel;
        private float m_Start;

        private void Start()
        {
            m_Start = Time.time;
        }
        private void Update()
        {
            if (!m_GameOver)
            {
                if (GameManager.Instance.Followers < FollowerFailureCount)
                {
                    GameManager.Instance.Pause();
                    m_GameOver = true;

                    // Splits elapsed time into whole minutes and remaining seconds; 125.5 seconds
                    // reads "2 min and 5.50 seconds".
                    FailureLabel.text = string.Format("Your cult has succumbed to the zeal of the heretics.\nYou lasted a total of {0} min and {1:0.00} seconds", Mathf.FloorToInt((Time.time - m_Start) / 60), (Time.time - m_Start) % 60);
                    FailureHUD.SetActive(true);
                    // Estimated (real) time lets the delay run while timeScale is 0 after Pause.
                    LeanTween.delayedCall(gameObject, 6f, Reload).setUseEstimatedTime(true);
                }
            }
        }

        public void Reload()
        {
            // Restores timeScale to 1 before reloading, because timeScale carries over between
            // scenes.
            GameManager.Instance.Unpause();
            Application.LoadLevel("ritual");
        }

    }
}
