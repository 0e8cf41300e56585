/*
 * Enums naming the events, play directions and enable or disable conditions for animations and
 * tweens.
 */
using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// A few convenience enums used by the animation system.
	/// </summary>

	public enum Trigger
	{
		OnClick,
		OnHover,
		OnPress,
		OnHoverTrue,
		OnHoverFalse,
		OnPressTrue,
		OnPressFalse,
		OnActivate,
		OnActivateTrue,
		OnActivateFalse,
		OnDoubleClick,
		OnSelect,
		OnSelectTrue,
		OnSelectFalse,
	}

	/// <summary>
	/// Values are signed: Reverse is -1 and Forward is 1, matching DisableAfterReverse and
	/// DisableAfterForward below.
	/// </summary>
	public enum Direction
	{
		Reverse = -1,
		Toggle  = 0,
		Forward = 1,
	}

	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
	}

	public enum DisableCondition
	{
		DisableAfterReverse = -1,
		DoNotDisable = 0,
		DisableAfterForward = 1,
	}
}
