/*
 * Lists the three ritual kinds: fireball, storm and zealot.
 */
using UnityEngine;

namespace CultClicker.Rituals
{
	public enum RitualType
	{
		Fireball,
        Storm,
        Zealot
	}
}
