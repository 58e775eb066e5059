/*
 * Base class for castable effects. Subclasses supply follower cost, name and type; FaithCost
 * defaults to 10 and Activate does nothing.
 */
using UnityEngine;

namespace CultClicker.Rituals
{
    public abstract class Ritual : MonoBehaviour
    {
        public abstract int FollowerCost { get; }

        public abstract string Name { get; }

        public abstract RitualType Type { get; }

        public int FaithCost = 10;

        public virtual void Activate()
        {
        }
    }
}
