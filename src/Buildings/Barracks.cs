/*
 * Barracks costs only followers, priced 30% higher per owned copy, and adds two hate per copy.
 */
using CultClicker.Buildings;

namespace CultClicker.Buildings
{
    class Barracks : Building
    {
        public override int FaithCost { get { return 0; } }
        /// <summary>
        /// Count 3: 20*1.3^3 = 43.94, and the int cast truncates it to 43.
        /// </summary>
        public override int FollowerCost { get { return (int)(20 * System.Math.Pow(1.3, Count)); } }
        public override int HateValue { get { return 2*Count; } }
        public override string Name { get { return "Barracks"; } }
        public override BuildingType Type { get { return BuildingType.Barracks; } }
    }
}
