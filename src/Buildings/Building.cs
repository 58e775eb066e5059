/*
 * Base for buildings: subclasses report costs, hate, display name and type, with follower cost and
 * hate scaling by the settable Count.
 */
namespace CultClicker.Buildings
{
    public abstract class Building
    {
        protected int MCount = 0;

        public abstract int FaithCost { get; }
        public abstract int FollowerCost { get; }
        public abstract int HateValue { get; }
        public abstract string Name { get; }
        public abstract BuildingType Type { get; }

        public int Count { get { return MCount; } set { MCount = value; } }

        protected Building()
        {}
    }
}
