/*
 * Tower has the lowest starting follower cost but adds ten hate per copy, and its price grows 30%
 * per copy.
 */
using CultClicker.Buildings;

namespace CultClicker.Buildings
{
    class Tower : Building
    {
        public override int FaithCost { get { return 0; } }
        /// <summary>
        /// Count 4: 5*1.3^4 = 14.28, and the int cast truncates it to 14.
        /// </summary>
        public override int FollowerCost { get { return (int)(5 * System.Math.Pow(1.3, Count)); } }
        public override int HateValue { get { return 10 * Count; } }
        public override string Name { get { return "Tower"; } }
        public override BuildingType Type { get { return BuildingType.Tower; } }
    }
}
