/*
 * Play directions, signed so that forward is 1, reverse is -1 and toggle is 0.
 */
using UnityEngine;

namespace AnimationOrTween
{
	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}
}
