/*
 * Lists the three building kinds: temple, tower and barracks.
 */
using UnityEngine;

namespace CultClicker.Buildings
{
    public enum BuildingType
    {
        Temple, 
        Tower,
        Barracks
    }
}
