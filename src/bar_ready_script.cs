/*
 * Plays the per-character intro before a round starts. Init_Bar caches the animated sprite, the
 * shadow renderers and a jump path once. It then enters INIT, which parks the paddle and pet to
 * the left, plays the ready animation and, for some characters, starts a tween. Tween callbacks to
 * Complete_MoveRadyAni move characters 0 and 1 on through ready_state, while characters 2 to 4
 * finish when the animation clip ends. COMPLETE stops and hides the intro sprite and activates the
 * first ball, while Update reads ready_state to drag the shadow along.
 */
using UnityEngine;

public class bar_ready_script : MonoBehaviour
{
	private READY_STATE	ready_state;
	private	Renderer	ready_shadow_big;
	private	Renderer	ready_shadow_small;
	private	Transform	ready_shadow;

	public	GameObject	path_jump_parent;
	
	private	Vector3[]	jump_path;
	private	tk2dAnimatedSprite	bar_readyanim;
	
	void Awake () 
	{
	
	}

	void Start () 
	{
	
	}

	void Update ()
	{
		Update_MoveShadow();
	}

	public	void	Init_Bar()
	{
		if (bar_readyanim == null)
		{
			bar_readyanim = GetComponent<tk2dAnimatedSprite>();
			bar_readyanim.animationCompleteDelegate = readyAni_CompleteDelegate;
			bar_readyanim.animationEventDelegate = readyAni_EventDelegate;

			// Get_PassData1 reads child world positions, so the parent must be placed before it
			// runs.
			path_jump_parent.transform.localPosition = new Vector3(6.12f,-60.0f,0.0f);
			jump_path = Get_PassData1(path_jump_parent);
			
			ready_shadow = GameObject.Find ("01_ready_shdow").GetComponent<Transform>();
			ready_shadow_big = GameObject.Find ("ready_shadow_big").GetComponent<Renderer>();
			ready_shadow_small = GameObject.Find ("ready_shadow_small").GetComponent<Renderer>();		
		
		}
		
		Set_ReadyState(READY_STATE.INIT);
	}
	
	/// <summary>
	/// GetComponentsInChildren includes _obj itself, which the name test skips, hence one slot
	/// fewer; each point takes this object's z, and the order follows the returned transforms.
	/// </summary>
	Vector3[]	Get_PassData1(GameObject	_obj)
	{
		int	index = 0;
		Transform[]	tr = _obj.GetComponentsInChildren<Transform>();
		int	cnt = tr.Length;
		
		Vector3	pos;
		Vector3[]	vec = new Vector3[cnt-1];
		
		foreach(Transform	child in tr)
		{
			if (child.name != _obj.name)
			{
				pos = child.position;
				pos.z = transform.position.z;
				
				vec[index] = pos;
				index++;
			}
		}
		
		
		return	vec;
	}
	
	string	Get_ReadyAniName(BAR_STATE State)
	{
		// All three states map to 1, so select_chr 2 gives chr3_ready_1.
		string[]	str = {"1" , "1", "1"};
		
		return	"chr"+(BaseGame.select_chr+1) +"_ready_" + str[(int)State];
	}
	
	void	Set_ReadyState(	READY_STATE	_state	)
	{
		ready_state = _state;

		switch(BaseGame.select_chr) 
		{
		case 0:
			switch(ready_state)
			{
			case	READY_STATE.INIT:
				Move_LocalPosX(BaseGame.barscript.transform, -450.0f);
				Move_LocalPosX(BaseGame.petMove.transform, -390.0f);				
				Set_ShadowEnable(false , false);
				Set_CommonAction(ready_state);
				// INIT recurses into MOVE1 at once, so the tween starts within the same call.
				Set_ReadyState(READY_STATE.MOVE1);
				break;
				
			case	READY_STATE.MOVE1:
				// Without oncompletetarget, iTween calls the callback on the object being rotated,
				// which is this one.
				iTween.RotateTo(this.gameObject,iTween.Hash(
					"z",-94,
					"time",3f,
					"delay",0,
					"easetype",iTween.EaseType.easeInQuad,
					"oncomplete","Complete_MoveRadyAni"));
				break;
				
			case	READY_STATE.MOVE2:
				// The paddle is tweened here, so oncompletetarget sends the callback back to this
				// script.
				iTween.MoveTo(BaseGame.barscript.gameObject,iTween.Hash(
					"x",0,
					"time",0.7f,
					"delay",0,
					"islocal",true,
					"easetype",iTween.EaseType.spring,
					"oncomplete","Complete_MoveRadyAni",
					"oncompletetarget",this.gameObject));
				break;
				
			case	READY_STATE.COMPLETE:
				Set_CommonAction(ready_state);
				break;
			}
			break;
		
		case 1:
			switch (ready_state)
			{
			case	READY_STATE.INIT:
				Move_LocalPosX(BaseGame.barscript.transform, -450.0f);
				Move_LocalPosX(BaseGame.petMove.transform, -390.0f);
				Move_LocalPosXY(transform, 450.0f, -352.0f);
				Set_ShadowEnable(true, false);
				Set_CommonAction(ready_state);
				Set_ReadyState(READY_STATE.MOVE1);
				break;
				
			
			case	READY_STATE.MOVE1:
				iTween.MoveTo(this.gameObject,iTween.Hash(
					"x",0,
					"time",3f,
					"delay",0,
					"islocal",true,
					"easetype",iTween.EaseType.linear,
					"oncomplete","Complete_MoveRadyAni",
					"oncompletetarget",this.gameObject));
				break;
				
			case	READY_STATE.COMPLETE:
				Set_CommonAction(ready_state);
				break;
			}
			break;
			
		case 2:
		case 3:
			// addY stays 0 in both branches.
			float	addY = 0;
			
			switch (ready_state)
			{
			case	READY_STATE.INIT:
				Move_LocalPosX(BaseGame.barscript.transform, -450.0f);
				Move_LocalPosX(BaseGame.petMove.transform, -390.0f);
				if( BaseGame.select_chr == (int)CHR_KIND.CHICKEN)
				{
					Move_LocalPosXY(transform, -26.2f, -336.0f);
					Set_ShadowPos(0, -417.67f+addY, ready_shadow.position.z);
				}
				else
				{
					Move_LocalPosXY(transform, -5.0f, -296.0f);
					Set_ShadowPos(0, -417.67f+addY, ready_shadow.position.z);
				}
					
				
				Set_ShadowEnable(true, false);
				Set_CommonAction(ready_state);
				// Characters 2 and 3 have no move state; readyAni_CompleteDelegate completes them
				// when the clip ends.
				break;
				
			case	READY_STATE.COMPLETE:
				Set_CommonAction(ready_state);
				break;
			}
			break;
			
			
			
		case 4:
			switch (ready_state)
			{
			case	READY_STATE.INIT:
				Move_LocalPosX(BaseGame.barscript.transform, -450.0f);	
				Move_LocalPosX(BaseGame.petMove.transform, -390.0f);	
				Move_LocalPosXY(transform, jump_path[0].x, jump_path[0].y);
				Set_CommonAction(ready_state);
				Set_ShadowEnable(false , true);
				Set_ReadyState(READY_STATE.MOVE1);
				break;
				
			case	READY_STATE.MOVE1:
				// Complete_MoveRadyAni has no case for character 4, so this tween's callback does
				// nothing and COMPLETE comes from the clip ending.
				iTween.MoveTo(this.gameObject,iTween.Hash(
					"path",jump_path,
					"time",2.5f,
					"delay",0,
					"islocal",true,
					"easetype",iTween.EaseType.linear,
					"oncomplete","Complete_MoveRadyAni",
					"oncompletetarget",this.gameObject));
				break;
				
			case	READY_STATE.COMPLETE:
				Set_CommonAction(ready_state);
				break;
			}
			break;
		}
	}
	
	void	Set_CommonAction(	READY_STATE	_state	)
	{	
		switch(_state)
		{
		case	READY_STATE.INIT:
			// The pig's intro starts rotated by 85 degrees.
			if( BaseGame.select_chr == (int)CHR_KIND.PIG)
			{
				transform.localRotation = Quaternion.Euler(0,0,85);
			}
			else
			{
				transform.localRotation = Quaternion.Euler(0,0,0);				
			}
	
			bar_readyanim.Play(Get_ReadyAniName(BAR_STATE.IDLE));
			// The first ball is initialised hidden here and shown at COMPLETE; shown balls start
			// linked to the paddle, and each call runs Init_Speed, which may spend an injection
			// item.
			if( BaseGame.boardcontrol.ballList.Count > 0 )
				BaseGame.boardcontrol.ballList[0].Init_Ball(0, false);
			
			gameObject.renderer.enabled = true;
			break;
			
		case	READY_STATE.COMPLETE:
			// Character 0's MOVE2 tween brings the paddle to x = 0, so only the others snap it back
			// and park the intro sprite off at 450.
			if( BaseGame.select_chr != 0)
			{
				Move_LocalPosX(BaseGame.barscript.transform, 0);
				Move_LocalPosX(transform, 450);
				Move_LocalPosX(ready_shadow, 450);
			}
			
			bar_readyanim.Stop();
			if( BaseGame.boardcontrol.ballList.Count > 0 )
				BaseGame.boardcontrol.ballList[0].Init_Ball(0, true);

			gameObject.renderer.enabled = false;
			break;
		}
	}
	
	
	void Move_LocalPosX(Transform _transform, float _posx)
	{
		Vector3	pos = _transform.localPosition;
		pos.x = _posx;
		_transform.localPosition = pos;
	}
	
	void Move_LocalPosXY(Transform _transform, float _posx, float _posy)
	{
		Vector3	pos = _transform.localPosition;
		pos.x = _posx;
		pos.y = _posy;
		_transform.localPosition = pos;
	}
	
	void Complete_MoveRadyAni()
	{
		switch(BaseGame.select_chr)
		{
		case 0:
			// Both checks are sequential, not else-if: once MOVE1 has switched to MOVE2 the second
			// check holds too, so the intro completes as the MOVE2 slide starts, and the slide runs
			// on by itself.
			if (ready_state == READY_STATE.MOVE1)
				Set_ReadyState(READY_STATE.MOVE2);
			if (ready_state == READY_STATE.MOVE2)
				Set_ReadyState(READY_STATE.COMPLETE);
			break;
			
		case 1:
			// Character 1 has a single tween, so MOVE1 completes directly.
			if (ready_state == READY_STATE.MOVE1)
				Set_ReadyState(READY_STATE.COMPLETE);
			break;
			
		}
		
	}

	void readyAni_CompleteDelegate(tk2dAnimatedSprite sprite, int clipId)
	{
		switch(BaseGame.select_chr)
		{
		case 2:
		case 3:
			Set_ReadyState(READY_STATE.COMPLETE);
			break;
			
		case 4:
			Set_ReadyState(READY_STATE.COMPLETE);
			break;
		}
		
	}
	
	void readyAni_EventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum)
	{
		// A frame event named shadow turns the big shadow on and the small one off.
		switch(frame.eventInfo)
		{
		case "shadow":
			Set_ShadowEnable(true ,false);
			break;
		}
	}

	void Update_MoveShadow()
	{
		switch(BaseGame.select_chr)
		{
		case 1:
		case 4:
			// Only characters 1 and 4 move sideways during MOVE1, so only their shadow follows the
			// sprite's x.
			if (ready_state == READY_STATE.MOVE1)
			{
				Set_ShadowPos(transform.position.x,ready_shadow.position.y,ready_shadow.position.z);
			}
			break;
		}
	}
	
	void	Set_ShadowPos(float _x, float _y, float _z)
	{
		ready_shadow.position	=	new	Vector3(_x, _y, _z);
	}

	void	Set_ShadowEnable(bool _isbig, bool _issmall)
	{
		ready_shadow_big.enabled = _isbig;
		ready_shadow_small.enabled = _issmall;
	}
}
