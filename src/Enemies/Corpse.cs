/*
 * On start, the corpse plays one AudioSource picked at random from those attached.
 */
using UnityEngine;

namespace CultClicker.Enemies
{
    public class Corpse : MonoBehaviour
    {

        void Start()
        {
            AudioSource[] sounds = GetComponents<AudioSource>();
            sounds[Random.Range(0, sounds.Length)].Play();
        }
    }
}
