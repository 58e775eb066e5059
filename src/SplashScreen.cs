/*
 * Fades the sprite from black to white over fadeTime, holds it for holdTime, fades back over
 * fadeTime, then loads the "ritual" scene. With the defaults, the load comes after 6 seconds.
 */
using UnityEngine;

namespace CultClicker
{
    public class SplashScreen : MonoBehaviour
    {

        private float currentTime;
        public float fadeTime = 1;
        public float holdTime = 4;

        private void Start()
        {
            currentTime = 0;
        }

        private void Update()
        {
            currentTime += Time.deltaTime;

            SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();

            if (currentTime < fadeTime)
            {
                float percent = currentTime / fadeTime;
                spriteRenderer.color = new Color(percent, percent, percent);
            }
            else if (currentTime < fadeTime + holdTime)
            {
                spriteRenderer.color = Color.white;
            }
            else if (currentTime < fadeTime + holdTime + fadeTime)
            {
                // Brightness falls linearly; with the defaults, at 5.5 seconds it is (6 - 5.5) / 1
                // = 0.5 grey.
                float percent = (fadeTime + holdTime + fadeTime - currentTime) / fadeTime;
                spriteRenderer.color = new Color(percent, percent, percent);
            }
            else
            {
                // Called on every frame from the end of the fade until the scene switches.
                Application.LoadLevel("ritual");
            }
        }
    }
}
