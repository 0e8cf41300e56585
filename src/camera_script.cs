/*
 * Delays a menu panel change behind a camera fade: Set_NextStep stores the step and fades in,
 * Update waits nextDelayTime seconds, then fades out and has Process_NextStep move the panels for
 * that step and return to the idle MENU_STEP.NULL.
 */
using UnityEngine;

public class camera_script : MonoBehaviour
{
	private MENU_STEP nextstep;

	private float startTime;

	private float nextDelayTime = 0.7f;

	private void Start()
	{
	}

	private void Init_Value()
	{
		nextstep = MENU_STEP.NULL;
	}

	/// <summary>
	/// Ignored while a step is pending, so only the first request in each delay counts.
	/// </summary>
	public void Set_NextStep(MENU_STEP _step)
	{
		if (nextstep == MENU_STEP.NULL)
		{
			nextstep = _step;
			startTime = Time.time;
			fadein();
		}
	}

	private void Update()
	{
		// MENU_STEP.NULL is the idle state that Init_Value sets.
		if (nextstep != MENU_STEP.NULL)
		{
			float elapsed = Time.time - startTime;
			// With the 0.7 s delay, a step set at time 5.0 runs on the first frame after 5.7.
			if (elapsed > nextDelayTime)
			{
				fadeout();
				Process_NextStep();
			}
		}
	}

	private void Process_NextStep()
	{
		switch (nextstep)
		{
		case MENU_STEP.TITLE_MODE:
			Util.Move_Panel("002_Mode_Panel", true);
			break;
		case MENU_STEP.TITLE_HELP:
			Util.Move_Panel("100_Help_Panel", true);
			break;
		case MENU_STEP.MODE_TITLE:
			Util.Move_Panel("002_Mode_Panel", false);
			break;
		case MENU_STEP.MODE_STAGE:
			Util.Move_Panel("003_Stage_Panel", true);
			break;
		case MENU_STEP.HELP_TITLE:
			Util.Move_Panel("100_Help_Panel", false);
			break;
		case MENU_STEP.STAGE_GAME:
			Util.Move_Panel("200_Game_Panel", true);
			BaseGame.gamecontrol.Change_GameState(GAME_STATE.SET_STAGE);
			break;
		case MENU_STEP.STAGE_MODE:
			Util.Move_Panel("003_Stage_Panel", false);
			break;
		// Returning to the title passes false for all three panels that earlier steps moved with
		// true.
		case MENU_STEP.GAME_TITLE:
			Util.Move_Panel("200_Game_Panel", false);
			Util.Move_Panel("003_Stage_Panel", false);
			Util.Move_Panel("002_Mode_Panel", false);
			break;
		}
		// Resetting to NULL stops Update from running the step again and lets Set_NextStep accept
		// a new one.
		Init_Value();
	}

	private void fadein()
	{
		iTween.CameraFadeAdd();
		iTween.CameraFadeTo(0.6f, 0.9f);
	}

	private void fadeout()
	{
		iTween.CameraFadeAdd();
		iTween.CameraFadeTo(-0.6f, 0.9f);
	}
}
