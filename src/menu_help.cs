/*
 * Drives the help overlay. Each Show_ method slides this panel and one of three help panels in,
 * recording which one in m_helptype, and Hide_Help slides out only that panel. Page help steps
 * through three pages via m_help_index, which the arrow handlers clamp to 0–2. Update_PagePoint
 * redraws the page image, indicator dots and arrows after each change.
 */
using UnityEngine;

public class menu_help : MonoBehaviour 
{
	HELP_TYPE		m_helptype;
	int				m_help_index;

	// Use this for initialization
	void Start () 
	{
	
	}

	public void Init()
	{
	}

	// 아이템 설명보기.
	private void Show_ItemHelp(string _index)
	{
		// Lets Hide_Help close the matching panel. HELP_TYPE.NULL closes all three.
		m_helptype = HELP_TYPE.ITEM;

		Util.Move_Panel (gameObject.name, true);
		Util.Move_Panel ("00_item_help_panel", true);

		// The index arrives as text, and int.Parse throws on anything non-numeric.
		Init_SetItemHelp (int.Parse(_index));
	}

	// 도움말 박스 보기.
	public void Show_PageHelp()
	{
		m_helptype = HELP_TYPE.PAGE;
		// Page help always reopens on its first page.
		m_help_index = 0;

		Util.Move_Panel (gameObject.name, true);
		Util.Move_Panel ("01_start_help_panel", true);

		Update_PagePoint ();
	}

	private void Show_HowtoHelp()
	{
		m_helptype = HELP_TYPE.HOWTO;

		Util.Move_Panel (gameObject.name, true);
		Util.Move_Panel ("02_howto_help_panel", true);
	}

	// 도움말창 숨김.
	private void Hide_Help()
	{
		Util.Move_Panel (gameObject.name, false);

		switch(m_helptype)
		{
		case HELP_TYPE.NULL:
			Util.Move_Panel ("00_item_help_panel", false);
			Util.Move_Panel ("01_start_help_panel", false);
			Util.Move_Panel ("02_howto_help_panel", false);
			break;
		case HELP_TYPE.ITEM:
			Util.Move_Panel ("00_item_help_panel", false);
			break;
		case HELP_TYPE.PAGE:
			Util.Move_Panel ("01_start_help_panel", false);
			break;
		case HELP_TYPE.HOWTO:
			Util.Move_Panel ("02_howto_help_panel", false);

			// Closing the how-to help also moves the game to the stage-info state.
			BaseGame.gamecontrol.Change_GameState(GAME_STATE.VIEW_STAGEINFO);

			break;
		}
	}

	// 아이템 설명보기 정보 설정.
	private void Init_SetItemHelp(int _index)
	{
		tk2dSprite mIcon_Sprite = GameObject.Find("01_help_img").GetComponent<tk2dSprite>();
		mIcon_Sprite.spriteId = mIcon_Sprite.GetSpriteIdByName("loading_"+_index);
	}

	// 도움말 상단에 이동 페이지.
	private void Update_PagePoint()
	{
		tk2dSprite mPageIcon		= GameObject.Find ("00_help_page").GetComponent<tk2dSprite>();
		
		// Page sprites are 1-based, so index 0 shows help_page_1.
		mPageIcon.spriteId			= mPageIcon.GetSpriteIdByName("help_page_"+(m_help_index+1));
		
		int i;
		for(i=0; i<3; i++)
		{
			// Dots are named 10_help_point to 12_help_point. The current page's dot gets
			// page_control_2 and the others page_control_1.
			tk2dSprite mSelect_Sprite   = GameObject.Find(""+(10+i)+"_help_point").GetComponent<tk2dSprite>();
			if(m_help_index == i)
			{
				mSelect_Sprite.spriteId     = mSelect_Sprite.GetSpriteIdByName(Get_IconName(1));
			}
			else
			{
				mSelect_Sprite.spriteId     = mSelect_Sprite.GetSpriteIdByName(Get_IconName(0));
			}
		}

		tk2dSprite mLArraw			= GameObject.Find ("01_help_arrawleft").GetComponent<tk2dSprite>();
		tk2dSprite mRArraw			= GameObject.Find ("02_help_arrawright").GetComponent<tk2dSprite>();

		// The left arrow is hidden on the first page and the right arrow on the last. Page 1 shows
		// both.
		if(m_help_index == 0)
		{
			mLArraw.renderer.enabled    = false;
			mRArraw.renderer.enabled    = true;
		}
		else if(m_help_index == 1)
		{
			mLArraw.renderer.enabled    = true;
			mRArraw.renderer.enabled    = true;
		}
		else
		{
			mLArraw.renderer.enabled    = true;
			mRArraw.renderer.enabled    = false;
		}
	}

	private string Get_IconName(int _index)
	{
		string tempIconName			= "";
		if(_index == 0)
			tempIconName			= "page_control_1";
		else 
			tempIconName			= "page_control_2";
		
		return tempIconName;
	}

	private void Set_LeftArraw()
	{
		m_help_index--;
		// Clamping keeps repeated presses at the first page instead of going negative.
		m_help_index				= Mathf.Max (m_help_index, 0);
		
		Update_PagePoint ();
	}

	private void Set_RightArrow()
	{
		m_help_index++;
		// Stops at 2, the last of the three pages.
		m_help_index				= Mathf.Min (m_help_index, 2);
		
		Update_PagePoint ();
	}

	private void Set_Skip()
	{
		Hide_Help ();
	}
}
