/*
 * Shows displayedValue as a label, red when negative and green otherwise, including zero. It
 * drifts up floatHeight units over one second, then destroys itself. Set displayedValue before
 * calling Activate.
 */
using UnityEngine;

namespace CultClicker.UI
{
    internal class FloatingNumber : MonoBehaviour
    {
        public int displayedValue = 0;

        public float floatHeight = 20;

        public void Activate()
        {
            var label = GetComponent<UILabel>();

            label.text = displayedValue.ToString();

            if (displayedValue < 0)
            {
                label.color = Color.red;
            }
            else
            {
                label.color = Color.green;
            }

            // The destination is relative to the position at the time of activation.
            var destination = transform.localPosition + new Vector3(0, floatHeight, 0);
            var seconds = 1f;
            LeanTween.moveLocal(gameObject, destination, seconds).setOnComplete(Finish);
        }

        public void Finish()
        {
            Destroy(gameObject);
        }

    }
}
