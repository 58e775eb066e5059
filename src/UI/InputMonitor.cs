/*
 * Toggles pause from the "Pause" input axis. m_PausePressed makes it edge-triggered, so holding
 * the key toggles only once. Pausing plays the pause sound, stops the music, freezes the game
 * through GameManager.Pause and shows the pause screen; unpausing reverses these steps. The "Exit"
 * axis ends the process outside the editor and web player.
 */
using System.Diagnostics;
using UnityEngine;

namespace CultClicker.UI
{
    public class InputMonitor : MonoBehaviour
    {
        public GameObject PauseScreen;

        public AudioSource Music;

        public AudioSource PauseAudio;

        private bool m_PausePressed;

        private void Update()
        {
            // Input is polled each frame; Update still runs at timeScale 0, so unpausing works.
            if (Input.GetAxisRaw("Pause") > 0)
            {
                if (!m_PausePressed)
                {
                    m_PausePressed = true;
                    if (GameManager.Instance.Paused)
                    {
                        GameManager.Instance.Unpause();
                        PauseScreen.SetActive(false);
                        PauseAudio.Play();
                        Music.UnPause();
                    }
                    else
                    {
                        PauseAudio.Play();
                        Music.Pause();
                        GameManager.Instance.Pause();
                        PauseScreen.SetActive(true);
                    }
                }
            }
            else
            {
                // Releasing the key re-arms the toggle.
                m_PausePressed = false;
            }

            if (Input.GetAxisRaw("Exit") > 0 && !Application.isEditor && !Application.isWebPlayer)
            {
                // Ends the process immediately rather than going through Application.Quit.
                Process.GetCurrentProcess().Kill();
            }
        }
    }
}
