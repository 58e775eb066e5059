/*
 * Forwards each click to the game manager's settlement action and plays the attached sound.
 */
using UnityEngine;

namespace CultClicker.UI
{
    [RequireComponent(typeof(AudioSource))]
    public class ClickerButton : MonoBehaviour
    {
        private AudioSource audio;

        void Start()
        {
            audio = GetComponent<AudioSource>();
        }
        
        public void OnClick()
        {
            GameManager.Instance.ClickSettlement();
            // Rapid clicks don't restart a sound that is already playing.
            if (!audio.isPlaying)
            {
                audio.Play();
            }
        }
    }
}
