using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// What to do if the target game object is currently disabled.
	/// </summary>

	public enum EnableCondition
	{
		/// <summary>
		/// DoNothing means nothing plays while the target is disabled.
		/// </summary>
		DoNothing,
		EnableThenPlay,
		IgnoreDisabledState,
	}

	/// <summary>
	/// What to do with the target game object when the tween finishes.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// Signs match Direction, so a finished direction can be compared with these values.
		/// </summary>
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
}
