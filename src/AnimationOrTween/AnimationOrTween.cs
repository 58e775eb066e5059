using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// Direction that the animation should take.
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Reverse, Toggle and Forward are -1, 0 and 1, matching DisableCondition's reverse, none
		/// and forward values.
		/// </summary>
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	/// <summary>
	/// Possible actions that can happen
	/// </summary>

	public enum EnableCondition
	{
		DoNothing,
		EnableThenPlay,
		IgnoreDisabledState,
	}

	/// <summary>
	/// Possible actions that can happen
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// Signs mirror Direction: -1 reverse, 0 none, 1 forward.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
}
