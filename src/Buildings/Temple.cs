/*
 * Temple, displayed as "Shrine", costs only followers, priced 20% higher per owned copy, and adds
 * one hate per copy.
 */
using CultClicker.Buildings;

namespace CultClicker.Buildings
{
    class Temple : Building
    {
        public override string Name { get { return "Shrine"; } }
        /// <summary>
        /// Count 2: 10*1.2^2 = 14.4, and the int cast truncates it to 14.
        /// </summary>
        public override int FollowerCost { get { return (int)(10 * System.Math.Pow(1.2, Count)); } }
        public override int HateValue { get { return Count; } }
        public override int FaithCost { get { return 0; } }
        public override BuildingType Type { get { return BuildingType.Temple; } }
    }
}
