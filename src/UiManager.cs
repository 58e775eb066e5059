/*
 * Keeps one static instance, set in Start, so it is null before then; later copies destroy this
 * component, and Update does nothing.
 */
using UnityEngine;
using CultClicker.Buildings;

namespace CultClicker
{
    public class UiManager : MonoBehaviour
    {
        public static UiManager Instance;

        //Make this object a singleton to avoid duplicates
        private void Start()
        {
            if (Instance == null)
                Instance = this;
            else
                Destroy(this);
        }

        private void Update()
        {
        }
    }
}
