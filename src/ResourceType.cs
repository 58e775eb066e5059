/*
 * Lists the two resource kinds, followers and faith.
 */
using UnityEngine;

namespace CultClicker
{
    public enum ResourceType
    {
        Followers,
        Faith
    }
}
