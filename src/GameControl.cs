using UnityEngine;

// <summary>
// GAME CONTROL
// 스테이지/시간/점수/HP/일시정지/게임종료
// </summary>

public class GameControl : MonoBehaviour {

	private bool iscombo;							//콤보 확인
	private int comboCount;							//콤보 비교 카운팅
	private int comboTime = 0;						//콤보 가능 시간
	private int comboMax;							//콤보 가능 시간 중시
	private int[] comboViewCount;					//콤보 카운팅 수치 10개 배열
	private int comboViewIndex;						//콤보 인덱스 0으로 초기화
	private int comboViewMaxIndex;					//콤보 인덱스 기본 10개 0~9 인덱스
	private Color comboColor;						//콤보 칼라
	private tk2dTextMesh[] combo_textmesh = null;	//콤보 배열 텍스트 메쉬 10개

	private tk2dTextMesh gold_textmesh;				//게임 줄력골드 텍스트메쉬
	private tk2dTextMesh score_textmesh;			//게임 출력스코어 텍스트 메쉬

	/// <summary>
	/// Routes the pause and 1UP popup buttons to this object so their messages arrive here.
	/// </summary>
	public void Init() {
		playTime = 0;
		GameObject.Find("03_pause_exit").GetComponent<tk2dButton>().targetObject = this.gameObject;
		GameObject.Find("01_pause_resume").GetComponent<tk2dButton>().targetObject = this.gameObject;
		GameObject.Find("16_popup_yes").GetComponent<tk2dButton>().targetObject = this.gameObject;
		GameObject.Find("16_popup_no").GetComponent<tk2dButton>().targetObject = this.gameObject;
	}

	/// <summary>
	/// Accepts the revival item. Restarts the timer at a fraction of the full playtime. For
	/// example, a playtime of 100 and a revival factor of 0.3 give elapsedTime 30, so 70 remains.
	/// </summary>
	void Set_1UP_Yes() {
		useRevival = true;
		elapsedTime = BaseGame.playtime;
		elapsedTime = elapsedTime * DataManager.instance.Get_RevivalTime();
		Debug.Log("ITEM_REVIVAL time = " + (BaseGame.playtime-elapsedTime));


		// STAR 펫은 부활시간이 다름
		if (BaseGame.select_pet == (int)SHOP_PET.PET_STAR) {
			// The pet 14 bonus is subtracted from the elapsed time, which lengthens the remaining
			// time by that many seconds.
			float add_value = DataManager.instance.Get_PetStat(14, SaveLoad.instance.pet_level[14]);
			elapsedTime -= add_value;
			Debug.Log("ITEM_REVIVAL time star = " + elapsedTime);
		}

		// Uses up one stock of shop item 4 and saves right away, so the item is spent even if the
		// session ends next.
		SaveLoad.instance.shopitem_buy[(int)SHOP_ITEM.ITEM_REVIVAL]--;
		SaveLoad.instance.Save_Data();

		Change_GameState(GAME_STATE.CONTINUE);
		Util.Move_Panel(GameObject.Find("16_1up_popup_panel").name, false);
	}

	void onUseRevivalConnect() {
	}

	/// <summary>
	/// Result callback for revival. Any value other than 1 falls through to the game over path.
	/// Unlike Set_1UP_Yes, this path does not touch the shop item count.
	/// </summary>
	void onUseRevival(int ret) {
		if (ret == 1) {
			useRevival = true;
			elapsedTime = BaseGame.playtime;
			elapsedTime = elapsedTime * DataManager.instance.Get_RevivalTime();
			Debug.Log("ITEM_REVIVAL time = " + (BaseGame.playtime-elapsedTime));

			// STAR 펫은 부활시간이 다름
			if (BaseGame.select_pet == (int)SHOP_PET.PET_STAR) {
				float add_value = DataManager.instance.Get_PetStat(14, SaveLoad.instance.pet_level[14]);
				elapsedTime -= add_value;
				Debug.Log("ITEM_REVIVAL time star = " + elapsedTime);
			}

			Change_GameState(GAME_STATE.CONTINUE);
			Util.Move_Panel(GameObject.Find("16_1up_popup_panel").name, false);
		}
		else {
			Set_1UP_No();
		}
	}
	void Set_1UP_No() {
		Change_GameState(GAME_STATE.GAMEEND);
		Util.Move_Panel(GameObject.Find("16_1up_popup_panel").name, false);
	}

	/// <summary>
	/// Registers this instance globally before anything else. The NULL state keeps Update_Time and
	/// the combo ticks idle until a stage is set.
	/// </summary>
	public void Local_Start() {
		//스크립트 연결
		BaseGame.gamecontrol = GetComponent<GameControl>();
		Change_GameState(GAME_STATE.NULL);

		// Starting fade_Change from alpha 0 sets the first fade direction to brighten.
		alpha = 0F;	//알파값 초기화
		fade_Change();

		//워닝 스프라이트 연결 및 숨김
		warning_bg_sprite = GameObject.Find("00_warning_back").GetComponent<tk2dSprite>();
		warning_eff_sprite = GameObject.Find("warning_effect").GetComponent<tk2dSprite>();
		warning_txt_sprite = GameObject.Find("02_warning_effect1").GetComponent<tk2dSprite>();
		warning_bg_sprite.gameObject.SetActive(false);
		warning_eff_sprite.gameObject.SetActive(false);
		warning_txt_sprite.gameObject.SetActive(false);

		//워닝 위치 설정
		warningCheckPos = -504f;
		warning_bg_sprite.gameObject.transform.localScale = new Vector3(1f, 1.175f, 1f);
		warning_bg_sprite.gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
		GameObject.Find("01_gune_animation").transform.localPosition = new Vector3(-480f, -560f, -105f);
	}

	// <summary>
	// HP가 20% 이하일 때 HP 게이지를 붉게 깜빡인다.
	// </summary>
	private void Update_Warning() {
		// Looks up the HP bar objects by name every frame. Above 20 percent the bar is reset to
		// white and no blink is computed.
		float blink_time = Time.time;
		int blink_step;
		Color blink_color;
		UISlider life_slider = GameObject.Find("05_hp_progress").GetComponent<UISlider>();
		if (life_slider.sliderValue > 0.2f) {
			blink_color = Color.white;
			GameObject.Find("05_chr_life_level").GetComponent<tk2dSprite>().color = blink_color;
			GameObject.Find("hp_background").GetComponent<tk2dSprite>().color = blink_color;
			GameObject.Find("hp_foreground").GetComponent<tk2dSprite>().color = blink_color;
			return;
		}

		//0.5초 단위로 흰색 <-> 빨간색 전환
		blink_time *= 2f;
		blink_step = (int)blink_time;
		blink_time -= blink_step;
		if (blink_step % 2 == 0) {
			blink_color = Color.white;
			blink_color.g -= blink_time;
			blink_color.b -= blink_time;
		}
		else {
			blink_color = Color.black;
			blink_color.r = 1f;
			blink_color.g += blink_time;
			blink_color.b += blink_time;
		}
		GameObject.Find("05_chr_life_level").GetComponent<tk2dSprite>().color = blink_color;
		GameObject.Find("hp_background").GetComponent<tk2dSprite>().color = blink_color;
		GameObject.Find("hp_foreground").GetComponent<tk2dSprite>().color = blink_color;
	}

	void Update() {
		// While time is frozen but the game is not paused, frames are counted. Frames 1, 30, 60
		// and 90 show 3, 2, 1 and go. Counting frames instead of Time.deltaTime is needed because
		// deltaTime is zero at timeScale 0.
		if (Time.timeScale == 0 && !BaseGame.isPause) {
			continueCountTimer ++;
			if (continueCountTimer == 1) {	// 3
				BaseGame.barscript.count(3);
			}
			else if (continueCountTimer == 30) {	// 2
				BaseGame.barscript.count(2);
			}
			else if (continueCountTimer == 60) {	// 1
				BaseGame.barscript.count(1);
			}
			else if (continueCountTimer == 90) {	//GO
				BaseGame.barscript.count(0);
				continueCountTimer = 0;
				ContinueGame();
			}
		}

		// 게임 플레이타임
		if (BaseGame.game_state == GAME_STATE.GAME) {
			playTime += Time.deltaTime;
		}


		//폰트 에니메이션 업데이트
		Update_FontAni();

		//게임 플레이 시간 제어 - 게임에서만
		if (BaseGame.game_state == GAME_STATE.GAME && BaseGame.isplay_time) {
			Update_Time();
			Update_Warning();
		}

		// 라이프 Retain 워닝 - 게임에서만
		if (isWarningAni) {
			// An exact float comparison, so the text shows only while the sign rests on the check
			// position.
			if (obj_warning.transform.localPosition.y == warningCheckPos) {
				warning_txt_sprite.gameObject.SetActive(true);
				warning_txt_sprite.gameObject.transform.localPosition = new Vector3(obj_warning.transform.localPosition.x, obj_warning.transform.localPosition.y+50, 0);
			}
			else {
				warning_txt_sprite.gameObject.SetActive(false);
			}
			wait_time += Time.deltaTime;
			alpha += fadeDir * fadeSpeed * Time.smoothDeltaTime;
			// After more than one second in one direction, the warning sound plays and fade_Change
			// reverses the fade. wait_time restarts from 0.
			if (wait_time > (float)1.0) {
				BaseGame.sound.Play_MultySound(CM_SOUND.SOUND_WARNING);
				fade_Change();
			}
			alpha = Mathf.Clamp01(alpha);
			warning_bg_sprite.color = new Color(1F,1F,1F,alpha);
			warning_eff_sprite.color = new Color(1F,1F,1F,alpha);
		}
	}

	//정확하게 프레임 계산을 위해
	void FixedUpdate() {
		//프로세스
		Update_ProcessCount();
		//콤보 보드
		Update_Combo();
		//hp 보드 업데이트
		if (bisChangeHP) {
			Update_HP();
		}
	}

	/// <summary>
	/// Random.Range with ints excludes the upper bound, so the map level is in 1 to 20.
	/// </summary>
	public void Set_Init(bool _isretry) {
		//현상태 초기화
		BaseGame.loadmaplevel = Random.Range(1, 21);	// 1~20
		BaseGame.playwavelevel = 1;

		// 게임 라이프 초기화
		game_life = 1;
		// 캣펫이라면 부활카운트 증가시킴
		if (BaseGame.select_chr == 4) {
			int add_count = SaveLoad.instance.chr_level[BaseGame.select_chr];
			game_life += add_count;
		}

		// 게임 내부 변수들 초기화
		BaseGame.playblockbreak = 0;
		
		//콤보 초기화
		set_combo(false, Vector3.zero);
		
		//게임 wave 초기화
		Init_GameWave();
		
		//게임 score 초기화
		Init_GameScore();

		//게임 HP 초기화
		Init_GameHP();

		//게임 gold 초기화
		Init_GameGold();

		//아이템 개수 업데이트
		Update_GuneItemCount();

		// 자석 사용
		if ( SaveLoad.instance.shopitem_buy[(int)SHOP_ITEM.ITEM_MAGNETIC] > 0 && !BaseGame.gamecontrol.useMagnet) {
			useMagnet = true;
			SaveLoad.instance.shopitem_buy[(int)SHOP_ITEM.ITEM_MAGNETIC]--;
			SaveLoad.instance.Save_Data();
		}
	}

	// <summary>
	// 상태 변경 함수
	// 상태에 따라서 초기값 설정.
	// </summary>
	public void Change_GameState(GAME_STATE _game_state) {
		// The previous state is stored before switching. Nested Change_GameState calls inside the
		// cases overwrite both values, so regame_state ends up holding the state just before the
		// innermost switch.
		BaseGame.regame_state = BaseGame.game_state;
		BaseGame.game_state = _game_state;

		switch(_game_state) {
		case GAME_STATE.RETRY:
			break;

		case GAME_STATE.NULL:
			break;

		//게임을 진행할 변수와 빈 막대, 공을 초기화 한다.(보드판)
		case GAME_STATE.SET_STAGE:
			Set_Init(false);
			Util_Game.Update_LoadLevel(true, BaseGame.playwavelevel);
			BaseGame.barscript.Init_Bar();
			BaseGame.boardcontrol.Init_BoardValue();
			BaseGame.effectsprite.Set_Effect(false, Vector3.zero, EFFECT_BLOCK.NORMAL);

			//캐릭터 헬퍼 체크
			if (BaseGame.helper_number == 1) {
				BaseGame.helper_number = 0;
				BaseGame.petscript.Set_PetCreate(PET_KIND.CHICK);
			}
			else if (BaseGame.helper_number == 2) {
				BaseGame.helper_number = 0;
				BaseGame.petscript.Set_PetCreate(PET_KIND.MOLE);
			}
			else if (BaseGame.helper_number == 3) {
				BaseGame.helper_number = 0;
				BaseGame.petscript.Set_PetCreate(PET_KIND.RABBIT);
			}
			else if (BaseGame.helper_number == 4) {
				BaseGame.helper_number = 0;
				BaseGame.petscript.Set_PetCreate(PET_KIND.BIRD);
			}
			else {
				BaseGame.petscript.Set_PetCreate(PET_KIND.NULL);
			}
			Hide_ComboTextmesh();
			View_PauseButton(false);
			GameObject.Find("BaseTouch").SendMessage("Init_Touch");
			
			// On the first play, the help page is shown instead of the stage intro. firsthelp
			// becomes 2, so later stages go straight to VIEW_STAGEINFO.
			if (SaveLoad.instance.firsthelp == 1) {
				GameObject help_page = GameObject.FindGameObjectWithTag("HELP_PANEL");
				if (help_page != null) {
					help_page.SendMessage("Show_HowtoHelp");
				}
				SaveLoad.instance.firsthelp = 2;
				SaveLoad.instance.Save_Data();
			}
			else {
				Change_GameState(GAME_STATE.VIEW_STAGEINFO);
			}

			break;

		//준비화면 에니메이션 설정
		case GAME_STATE.VIEW_STAGEINFO:
			//준비화면 바 초기화 위치
			GameObject.Find("00_mover_ready").SendMessage("Init_Bar");
			//ready text 혹은 ready 텍스트 에니메이션 진행
			Invoke("Start_Fontani", 2);
			break;

		//게임 준비로 넘어간다.(블록은 준비중에 옴)
		case GAME_STATE.READY:
			//메인 바 초기화
			BaseGame.barscript.Init_Bar();
			//블록 만든다.
			BaseGame.boardcontrol.Init_BoardValue();
			//게임으로 변경
			Change_GameState(GAME_STATE.GAME);
			//게임 음악 재생
			if ( !BaseGame.sound.Play_MusicIsPlaying(CM_SOUND.MUSIC_GAME) ) {
				BaseGame.sound.Play_Music(CM_SOUND.MUSIC_GAME, true);
			}
			break;

		//공을 놓칠 경우를 가정해서 호출
		case GAME_STATE.CONTINUE:
			// Warnings are cleared before the bar and board reset, so a continued game does not
			// start with the alarm still on.
			Set_WarningAni(false);
			isWarningAni = false;
			BaseGame.barscript.Revive_Bar ();
			BaseGame.boardcontrol.Reset_BoardValue ();
			Change_GameState (GAME_STATE.GAME);
			if ( !BaseGame.sound.Play_MusicIsPlaying(CM_SOUND.MUSIC_GAME) ) {
				BaseGame.sound.Play_Music(CM_SOUND.MUSIC_GAME, true);
			}
			break;

		//아이템으로 부활 사용 호출
		case GAME_STATE.USE_REVIVAL_ITEM:
			break;

		//게임상태
		case GAME_STATE.GAME:
			View_PauseButton(true);
			break;

		//게임방어선이 0 될경우 호출
		case GAME_STATE.GAMEEND:
			Set_WarningAni(false);
			isWarningAni = false;
			BaseGame.sound.Play_Music(CM_SOUND.MUSIC_GAMEOVER, false);	//BGM 중지

			//버튼 무효화
			View_PauseButton(false);
			//WARNING 사슬 에니메이션
			BaseGame.barscript.Set_Dieani(true);
			//장애물 사용 무효화
			BaseGame.useShild = false;
			break;

		//게임 결과창 --> 결과창 스크립트에서 제어한다.
		case GAME_STATE.GAMERESULT:
			//WARING ANIMATION STOP
			Set_WarningAni(false);
			isWarningAni = false;
			//펫 애니메이션 사운드
			BaseGame.combopanelscript.Hide_Animal(false);
			BaseGame.sound.Play_MultySound(CM_SOUND.SOUND_RESULT);
			//펫 게임과 같이 사라지게 한다.
			BaseGame.petscript.Set_Active(false);
			//게임 결과창 호출
			GameObject.FindGameObjectWithTag("GAME_RESULT_PANEL").SendMessage("Show_Result");	//리절트 판넬 출력
			GameObject.FindGameObjectWithTag("ITEM_TABLE").SendMessage("Show_Top");	// 아이템상점
			// The gune count is reset at the result screen, so it does not carry into the next
			// round.
			if (BaseGame.gune_count != 0) {
                BaseGame.gune_count = 0;
			}
			break;
		}
	}

	// <summary>
	// 버튼 slate 상태 변경
	// </summary>
	void View_PauseButton(bool _isView) {
		GameObject obj_pause = GameObject.Find("04_pause_button");
		if (_isView) {
			obj_pause.renderer.enabled = true;
		}
		else {
			obj_pause.renderer.enabled = false;
		}
	}

	// <summary>
	// 게임 시작시 보여줄 준비화면
	// </summary>
	void View_StageInfo() {
		Change_GameState(GAME_STATE.READY);
	}

	// <summary>
	// 게임 진행후 보여줄 스테이지 클리어 화면
	// </summary>
	public void View_StageClear() {
		//변경 상태는 스테이지 변경을 한다.
		Change_GameState(GAME_STATE.SET_STAGE);
	}

	// <summary>
	// 게임 초기화 후, 다시 읽는 로직
	// 보드판 - 일시 정지 화면
	// 준비화면으로 이동 (게임상태 전환)
	// </summary>
	public void ReTryGame () {
		// When paused, the pause panel is closed and the balls are removed. Otherwise the retry
		// comes from the result panel, and that panel is slid out.
		if (BaseGame.isPause) {
			Set_Continue();
			BaseGame.boardcontrol.Set_BallAllRemove();
		}
		else {
			Util.Move_Panel(GameObject.FindGameObjectWithTag("GAME_RESULT_PANEL").name, false);
		}
		BaseGame.sound.Stop_Music();
		BaseGame.petscript.Set_Active(false);
		//세팅 게임 시작.
		Change_GameState(GAME_STATE.SET_STAGE);
		BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_SELECT);
	}

	/// <summary>
	/// 메인 화면으로 돌아간다.
	/// 일시 정지 해제, 공 제거
	/// 팝업창 제거
	/// </summary>
	public void Set_MainMenu () {
		// Pause is cleared before the time scale goes back to 1, so the Update countdown does not
		// start. The round then ends on the result screen.
		BaseGame.isPause = false;
		Util.Move_Panel(GameObject.FindGameObjectWithTag("GAME_PAUSE_PANEL").name, false);
		if (BaseGame.timeScale > 0) {
			Time.timeScale = BaseGame.timeScale;
		}
		Time.timeScale = 1;

		BaseGame.sound.Stop_Music();	// 게임 음악 중지
		BaseGame.sound.Stop_Loop();
		BaseGame.sound.Play_SoundOn();

		Change_GameState(GAME_STATE.GAMERESULT);
		BaseGame.boardcontrol.Set_BallAllRemove();
	}

	// <summary>
	// 계속하기 - 다시 시작 화면으로 전환
	// 일시 정지 해제
	// 팝업창 제거
	// </summary>
	public void Set_Continue () {
		BaseGame.isPause = false;
		Util.Move_Panel(GameObject.FindGameObjectWithTag("GAME_PAUSE_PANEL").name, false);
	}

	void ContinueGame() {
		// Called when the 3-2-1 countdown finishes. The time scale always ends at 1.
		if (BaseGame.timeScale > 0) {
			Time.timeScale = BaseGame.timeScale;
		}
		Time.timeScale = 1;
		Debug.Log("SaveLoad.instance.option_sound = " + SaveLoad.instance.option_sound);
		if (SaveLoad.instance.option_sound == 1) {
			BaseGame.sound.Play_SoundOn();
		}
		if (SaveLoad.instance.option_effect == 1) {
			BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_SELECT);
		}
	}

	public void Set_Pause() {
		// Pausing is allowed only during GAME. Setting timeScale to 0 also stops Update_Time's
		// deltaTime progress.
		if (BaseGame.game_state == GAME_STATE.GAME) {
			BaseGame.isPause = true;
			Util.Move_Panel(GameObject.FindGameObjectWithTag("GAME_PAUSE_PANEL").name, true);
			BaseGame.timeScale = Time.timeScale;
			BaseGame.timeScale = 1;
			Time.timeScale = 0;

			if (SaveLoad.instance.option_sound == 1) {
				BaseGame.sound.Play_SoundOff();
			}
			if (SaveLoad.instance.option_effect == 1) {
				BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_SELECT);
			}
		}
	}

	private int game_count = 0;
	private int game_next_count = 0;
	private bool isStrartCount = false;

	//상태 변화 대기 카운트를 세팅한다.
	void Set_ProcessCount(GAME_STATE _state, int _count) {
		game_count = 0;
		BaseGame.game_next_state = _state;
		game_next_count = _count;
		isStrartCount = true;
	}
	
	void Game_counting() {
		// Wraps past 100000 so the counter cannot overflow. Any wait longer than that would never
		// fire.
		game_count++;
		if (game_count > 100000) {
			game_count = 0;
		}
	}

	//프로세스가 동작했을 경우 호출 한다. 
	//게임의 상태를 체크해서 바뀐 경우에 새로운 상태로 전환한다.
	void Update_ProcessCount() {
		if (isStrartCount) {
			Game_counting();

			if (game_count > game_next_count) {
				isStrartCount = false;
				Change_GameState(BaseGame.game_next_state);
			}
		}
	}

	//라이프 확인 후 해당 상태를 호출한다.
	public void Check_MyLife () {
		//공을 놓진 경우에 추가하는 HP와 지연시간을 추가함
		float skill2_bonus = 0;
		// Skill 2 at level 1 gives no bonus. Level n uses table entry n-1 and shortens the penalty
		// for a lost ball.
		if (SaveLoad.instance.chr_skill2_level > 1) {
			skill2_bonus = DataManager.instance.get_SubSkill2_value(SaveLoad.instance.chr_skill2_level-1);
		}
		float revival_time = DataManager.instance.Get_BallOutHp() - skill2_bonus;

		//부활 시키는 시간을 더한다
		if (BaseGame.playtime - elapsedTime - revival_time > 0) {
			elapsedTime = elapsedTime + revival_time;
			Change_GameState(GAME_STATE.CONTINUE);
		}
		//잔여라이프가 있는 경우
		else if (game_life > 1) {
			game_life--;

			//TRY 캐릭터 게임오버가 아닌 부활시키기
			if (BaseGame.select_chr == 4) {
				Debug.Log("CAT revival");

				//부활시 생존시간을 초기화 시켜준다.
				int add_hp = DataManager.instance.get_CatAddLife(SaveLoad.instance.chr_skill4_level[4]);
				elapsedTime = BaseGame.playtime;
				elapsedTime = elapsedTime * DataManager.instance.Get_RevivalTime();
				// This overwrites the two lines above, so the revived timer is always 20 seconds
				// less than the full playtime, minus the skill 4 bonus.
				elapsedTime = BaseGame.playtime - 20;

				// 스킬20초 추가
				elapsedTime -= add_hp;

				//바 라이프 1개 지운다.
				BaseGame.barscript.SetRevival(game_life-1);

				//게임 컨티뉴
				Change_GameState(GAME_STATE.CONTINUE);
			}
			else {

			}
		}
		// 아이템(FREE LIFE)으로 부활
		else if (SaveLoad.instance.shopitem_buy[(int)SHOP_ITEM.ITEM_REVIVAL] > 0 && !useRevival) {
			Util.Move_Panel(GameObject.Find("16_1up_popup_panel").name, true);
			UISlider hp_slider = GameObject.Find("05_hp_progress").GetComponent<UISlider>();
			hp_slider.sliderValue = 0f;
			Change_GameState(GAME_STATE.USE_REVIVAL_ITEM);
		}
		//잔여라이프가 없다.
		else {
			UISlider hp_slider = GameObject.Find("05_hp_progress").GetComponent<UISlider>();
			hp_slider.sliderValue = 0f;
			Change_GameState(GAME_STATE.GAMEEND);
		}
	}

	
	//--------------------------------------
	//게임 시작시 폰트 에니메이션
	//--------------------------------------

	//Ready --> Go 진행
	private bool isfontani;						//시작확인
	private int fontani_step;					//START 스텝 1부터 시작함
	private float fontani_color;
	private GameObject obj_fontready;			//시작 Ready
	private GameObject obj_fontgo;				//시작 Go

	private tk2dAnimatedSprite ani_fontready;
	Color fontAniColor = new Color();
	public Color ToColor = new Color(255, 255, 255, 0);
	public float Duration = 0.25f;		//현재 블록 모두 이동

	//애니메이션 시작
	void Start_Fontani () {
		if (obj_fontready == null) {
			//READY 제어
			obj_fontready = GameObject.FindGameObjectWithTag("GAME_START_ANI_READY");
			ani_fontready = obj_fontready.GetComponent<tk2dAnimatedSprite>();
		}

		isfontani = true;
		fontani_step = 0;
		fontani_color = 1f;
		// The fade of the previous start left the sprite at alpha 0.
		ani_fontready.color = new Color(1, 1, 1, fontani_color);

		ani_fontready.animationCompleteDelegate = FontAni_CompleteDelegate;
		//시작위치 초기화
		obj_fontready.MoveTo((Vector3)new Vector2(0, 800), 0, 0, EaseType.linear);
		
		//에니메이션 준비 시작!!!
		Next_FontAni(fontani_step);
	}

	void Next_FontAni (int _index) {
		// Step 0 slides Ready in. Steps 1 and 2 play clips, and each clip's completion delegate
		// advances the step. Step 3 has no case here because Update_FontAni fades it out. Step 4
		// starts the game.
		switch (fontani_step) {
		case 0:
			iTween.MoveTo(obj_fontready, iTween.Hash("position", new Vector3(0, 100, -60), "time", 0.5f, "oncomplete", "Complete_FontAni", "oncompletetarget", gameObject));
			BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_READY);
			break;

		case 1:
			ani_fontready.Play("readygo");
			ani_fontready.animationCompleteDelegate = FontAni_CompleteDelegate;
			break;

		case 2:
			ani_fontready.Play("readygo2");
			ani_fontready.animationCompleteDelegate = FontAni_CompleteDelegate;
			BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_START);
			break;
		case 4:
			isfontani = false;
			Change_GameState(GAME_STATE.READY);
			break;
		}
	}

	void Update_FontAni() {
		if (isfontani && fontani_step == 3) {
			// Alpha drops 0.04 per frame, so the fade lasts about 25 frames before advancing to
			// step 4.
			fontani_color -= 0.04f;
			if (fontani_color < 0) {
				fontani_color = 0f;
				Complete_FontAni();
			}
			fontAniColor.r = 1;
			fontAniColor.g = 1;
			fontAniColor.b = 1;
			fontAniColor.a = fontani_color;
			ani_fontready.color = fontAniColor;
		}
	}

	void Complete_FontAni() {
		fontani_step++;
		Next_FontAni(fontani_step);
	}

	void FontAni_CompleteDelegate(tk2dAnimatedSprite sprite, int clipId) {
		Complete_FontAni();
	}



	#region 게임 통합 기능

	//ITEM
	public void Update_GuneItemCount() {
		Util.Move_Panel("12_game_item_btn", false);
	}

	void Init_GameWave() {
		Update_GameWave();
	}

	//진행 상황에 맞게 업데이트 해준다.
	// <summary>
	// 진행 상황 wave
	// </summary>
	public void Update_GameWave() {
		if (BaseGame.useShild) {
			GameObject.Find("wall_shild").SendMessage("resetShild");
		}

		int wave = BaseGame.playwavelevel;
		tk2dTextMesh wave_textmesh = GameObject.Find("00_wave_value").GetComponent<tk2dTextMesh>();
		wave_textmesh.text = wave + string.Empty;

		tk2dSprite obj_wave = GameObject.Find("00_wave_img").GetComponent<tk2dSprite>();

		wave_textmesh.Commit();

		// Screen sizes up to 13 use a lower badge position and a different slide target. Bonus
		// stages skip the slide-in and the slide-out chained from Complete_Wave.
		if (BaseGame.screenSize <= 13) {
			GameObject obj_stage_img = GameObject.Find("00_wave_img");
			obj_stage_img.transform.localPosition = new Vector3(obj_stage_img.transform.localPosition.x, -400f, obj_stage_img.transform.localPosition.z);
			if (!BaseGame.boardcontrol.bisBonusStage) {
				iTween.MoveTo (obj_wave.gameObject, iTween.Hash ("x", -310, "time", 0.75f, "delay", 1, "easetype", iTween.EaseType.spring, "loopType", "none", 
				                                                   "oncomplete", "Complete_Wave", "oncompletetarget", gameObject));
			}
		}
		else {
			if (!BaseGame.boardcontrol.bisBonusStage) {
				iTween.MoveTo (obj_wave.gameObject, iTween.Hash ("x", -275, "time", 0.75f, "delay", 1, "easetype", iTween.EaseType.spring, "loopType", "none", 
				                 "oncomplete", "Complete_Wave", "oncompletetarget", gameObject));
			}
		}

		
		int id;
		// The badge sprite changes every 10 waves. Anything above 40, or below 1, uses wavel_5.
		if (wave >= 1 && wave <= 10) {
			id = obj_wave.GetSpriteIdByName("wavel_1");
		}
		else if (wave >= 11 && wave <= 20) {
			id = obj_wave.GetSpriteIdByName("wavel_2");
		}
		else if (wave >= 21 && wave <= 30) {
			id = obj_wave.GetSpriteIdByName("wavel_3");
		}
		else if (wave >= 31 && wave <= 40) {
			id = obj_wave.GetSpriteIdByName("wavel_4");
		}
		else {
			id = obj_wave.GetSpriteIdByName("wavel_5");
		}
		obj_wave.spriteId = id;
	}

	void Complete_Wave() {
		GameObject obj_wave = GameObject.Find("00_wave_img");

		iTween.MoveTo (obj_wave.gameObject, iTween.Hash ("x", -390, "time", 0.75f, "delay", 1, "easetype", iTween.EaseType.spring, "loopType", "none"));
	}

	// <summary>
	// 블록 점수 체크
	// 해당 블록 색상을 구분해서 점수를 계산한다.
	// </summary>
	public void Check_BlockScore (BLOCK_KIND _kind, Vector3 _position) {
		// Blocks score 40 by default and 60 for ONEBLOCK and TWOBLOCK. During a bonus event, the
		// combo is not advanced.
		int plus_score = 40;
		switch (_kind) {
		case BLOCK_KIND.TWOBLOCK:
		case BLOCK_KIND.ONEBLOCK:
			plus_score = 60;
			break;
		}


		//점수 추가 로직
		BaseGame.playblockbreak++;
		if (!BaseGame.boardcontrol.bisBonusEvent) {
			set_combo(true, _position);
		}
		Set_PlusGameScore(plus_score);
	}
	#endregion

	#region 스코어 보드

	void Init_GameScore() {
		BaseGame.playscore = 0;
		Update_Score(BaseGame.playscore);
	}
	public void Set_PlusGameScore(int _plus) {
		BaseGame.playscore += _plus;
		Update_Score(BaseGame.playscore);
	}
	
	void Update_Score(int _socre) {
		if (score_textmesh == null) {
			score_textmesh = GameObject.Find("03_score_value").GetComponent<tk2dTextMesh>();
		}
		score_textmesh.text = _socre + string.Empty;
		score_textmesh.Commit();
	}
	#endregion

	private int game_life;						//잔여 라이프
	private int game_maxlift;					//잔여 라이프 최대값 5	(기본 1에 + 4)
	private int game_outlineIndex;				//테두리 번호값
	private int game_backgoundIndex;			//배경 번호값
	
	#region HP 보드
	private UISlider hp_slider;	//게임 hp의 key값이 0이되면 get ready 활성화
	private BAR_TYPE BAR_TYPE;	//바의 타입 (MAIN, READY)
	private int max_limit;
	public float elapsedTime; //maxTime;
	public bool useRevival;		//부활 아이템 사용 여부
	public bool useMagnet;		//자석 아이템 사용 여부
	public float playTime;		//게임 플레이 시간
	private int continueCountTimer;	//일시정지 후 재개 카운트
	#endregion

	// <summary>
	// 어두워 졌다 밝아지는 func
	// ready화면에서 접근해서 진행중에 끊김
	// </summary>
	#region fade change
	private float fadeSpeed = 0.97f;
	private int fadeDir = -1;
	private float alpha;
	private float wait_time;
	private bool fade_flag;
	private float warningPos = -424f;
	private float warningCheckPos = -424f;
	private tk2dSprite warning_bg_sprite;
	private tk2dSprite warning_eff_sprite;
	private tk2dSprite warning_txt_sprite;
	#endregion

	#region HP

	// <summary>
	// HP 초기화 설정
	// </summary>
	private void Init_GameHP() {
		//HP값과 최대 로드 시간 초기화
		int character = SaveLoad.instance.selectchr;

		// playtime and max_limit start equal and receive the same bonuses: skill 1, shop item 0
		// (+20, consumed) and pet 9. playtime is the slider's denominator, and max_limit -
		// elapsedTime is the time left.
		BaseGame.playtime = SaveLoad.instance.chr_hp[character];
		max_limit = SaveLoad.instance.chr_hp[character];

		//캐릭터 업그레이드 스킬 체크
		if (SaveLoad.instance.chr_skill1_level > 1) {
			BaseGame.playtime += DataManager.instance.get_SubSkill1_value(SaveLoad.instance.chr_skill1_level-1);
			max_limit += DataManager.instance.get_SubSkill1_value(SaveLoad.instance.chr_skill1_level-1);
		}

		//더한다. 1번 아이템 체크
		if (SaveLoad.instance.shopitem_buy[(int)SHOP_ITEM.ITEM_HEART] > 0) {
			BaseGame.playtime += 20;
			max_limit += 20;

			SaveLoad.instance.shopitem_buy[(int)SHOP_ITEM.ITEM_HEART] --;
			SaveLoad.instance.Save_Data();
		}

		//해당 펫 기능을 체크
		//부지런한 거북이
		if (BaseGame.select_pet == (int)SHOP_PET.PET_POTATO && SaveLoad.instance.pet_level[(int)SHOP_PET.PET_POTATO] > 0) {
			float add_value = DataManager.instance.Get_PetStat((int)SHOP_PET.PET_POTATO, SaveLoad.instance.pet_level[(int)SHOP_PET.PET_POTATO]);
			BaseGame.playtime += (int)add_value;
			max_limit += (int)add_value;
		}

		int maxtime = 0;
		maxtime = DataManager.instance.Get_maxHp( character );

		//게이지 포지션 제어한다.
		hp_slider = GameObject.Find("05_hp_progress").GetComponent<UISlider>();
		//초로 나누어서 결과 값을 구한다.
		float val = (float)max_limit / maxtime;
		hp_slider.transform.localScale = new Vector3(val, 1f, 1f);
		
		elapsedTime =  0;	//지나간 시간
		BaseGame.isplay_time = false;	//시간제어 초기화

		//시계 이펙트 On/Off
		Set_HPEffect(true);
		
		//게임 로직 시간 제어 (텍스트 업데이트)
		Update_Time();
	}

	// <summary>
	// 클리어 블록 점수에 따른 게임 시간 추가
	// </summary>
	public void Set_GameTime() {
		//게임시간을 추가 한다.
		//클리어 get HP 가져온다.
		int clear_hp = DataManager.instance.get_AddClearHp();

		//해당 펫 기능을 체크
		//토리로 펫 기능 시간 연장
		if (BaseGame.select_pet == (int)SHOP_PET.PET_MASK && SaveLoad.instance.pet_level[(int)SHOP_PET.PET_MASK] > 0) {
			clear_hp += (int)DataManager.instance.Get_PetStat(10, SaveLoad.instance.pet_level[10]);
		}

		//블록이 없는 경우에만 추가해준다.
		if (!BaseGame.boardcontrol.bisBonusEvent) {
			Set_PlusHP(clear_hp);
		}

		//자석 아이템 해제
		if (BaseGame.gune_count > 0) {
            BaseGame.gune_count = 0;
		}
        BaseGame.gamecontrol.Update_GuneItemCount();
		
		Update_Time();
	}

	// <summary>
	// 갱신작업
	// </summary>
	private void Update_Time() {
		//마이너스 값 체크 초기화
		if (elapsedTime < 0) {
			elapsedTime = 0;
		}


		//게임 지연 시간이 소진될 경우 - hp 0
		if (BaseGame.boardcontrol.bisBonusEvent || BaseGame.game_state == GAME_STATE.GAMERESULT) {
			isWarningAni = false;
			Set_WarningAni(false);
			return;
		}
		else {
			// When time runs out, every ball still in play (ball_1 to ball_5) is missed. The
			// revival paths below run in the same frame.
			if (max_limit - elapsedTime <= 0) {
				GameObject[] balls = new GameObject[5];
				for (int i=0; i<5; i++) {
					balls[i] = GameObject.Find("ball_"+(i+1));
					if (balls[i] != null && balls[i].GetComponent<ball_script>().Get_Active()) {
						Set_HPEffect(false);
						balls[i].GetComponent<ball_script>().MissedBall();	// 모든 공 사라지게
					}
				}
				
				// CAT TRY 캐릭터 일 경우 사용
				if (BaseGame.select_chr == 4 && game_life > 1) {
					game_life--;
					//TRY 캐릭터 게임오버가 아닌 부활시키기
					
					Debug.Log("CAT revival");
					
					//부활시 생존시간을 초기화 시켜준다.
					int add_hp = DataManager.instance.get_CatAddLife(SaveLoad.instance.chr_skill4_level[4]);
					elapsedTime = BaseGame.playtime;
					elapsedTime = elapsedTime * DataManager.instance.Get_RevivalTime();
					elapsedTime = BaseGame.playtime - 20;
					
					// 스킬20초 추가
					elapsedTime -= add_hp;
					
					//바 라이프 1개 지운다.
					BaseGame.barscript.SetRevival(game_life-1);
					
					//게임 컨티뉴
					Change_GameState(GAME_STATE.CONTINUE);
				}
				else if (SaveLoad.instance.shopitem_buy[(int)SHOP_ITEM.ITEM_REVIVAL] > 0 && !useRevival) {
					Util.Move_Panel(GameObject.Find("16_1up_popup_panel").name, true);
					UISlider hp_slider = GameObject.Find("05_hp_progress").GetComponent<UISlider>();
					hp_slider.sliderValue = 0f;
					Change_GameState(GAME_STATE.USE_REVIVAL_ITEM);
					isWarningAni = false;
					Set_WarningAni(false);
					return;
				}
			}
		}

		// Ten seconds or less remaining starts the warning, and only in GAME. The isWarningAni
		// flag keeps it from restarting every frame.
		if (max_limit - elapsedTime > 10) { //0으로 표현함. 10초 미만일때 경고창
			isWarningAni = false;
			Set_WarningAni(false);
		}
		else if (max_limit - elapsedTime <= 10 && !isWarningAni && BaseGame.game_state == GAME_STATE.GAME ) {
			Set_WarningAni(true);
			isWarningAni = true;
		}

		//1초 동안 1씩 증가하는 시간
		//1초동안이면 1 초마다 업데이트 해준다.
		if (!bisChangeHP) {
			hp_slider.sliderValue = 1f - (elapsedTime/BaseGame.playtime);
			elapsedTime += Time.deltaTime*1.3f;
		}
	}



	private bool isWarningAni = false;

	private GameObject obj_warning;
	private tk2dAnimatedSprite ani_warning;

	//워닝 사인 표시
	private void Set_WarningAni (bool isView) {
		// The sign is found by name on every call. Hiding stops its clip, removes the bounce tween
		// and parks it 200 below the warning position.
		obj_warning = GameObject.Find("01_warning_effect0");
		ani_warning = obj_warning.GetComponent<tk2dAnimatedSprite>();

		if (isView) {
			ani_warning.Play ("game_warning_1");
			obj_warning.MoveTo(new Vector3(-138, warningPos-30, -135), 0.2f, 0.8f, EaseType.easeInOutBounce, LoopType.pingPong);
			warning_bg_sprite.gameObject.SetActive(true);
			warning_eff_sprite.gameObject.SetActive(true);
			warning_txt_sprite.gameObject.SetActive(true);
		}
		else {
			ani_warning.Stop();
			Destroy(obj_warning.GetComponent<iTween>());
			obj_warning.transform.localPosition = new Vector3(-138, warningPos-200, -135);
			warning_bg_sprite.gameObject.SetActive(false);
			warning_eff_sprite.gameObject.SetActive(false);
			warning_txt_sprite.gameObject.SetActive(false);
			obj_warning = null;
		}
	}	

	// <summary>
	// 어둡게 밝간 진행
	// </summary>
	private void fade_Change() {
		if (!fade_flag) {
			fadeDir = 1;
			wait_time = 0;
			fade_flag = true;
		}
		else {
			fadeDir = -1;
			wait_time = 0;
			fade_flag = false;
		}
	}
	
	/// <summary>
	/// 시계 화살표 workin
	/// </summary>
	private void Set_HPEffect(bool _isView) {
		GameObject obj_life_effect  = GameObject.Find("05_game_life_effect");
		if (_isView) {
			iTween.RotateTo (obj_life_effect, iTween.Hash ("z", 180, "time", 2, "easeType", "linear", "looptype", "pingPong"));
			obj_life_effect.ScaleTo(new Vector3(0.7f, 0.7f, 1f), 0.6f, 0, EaseType.linear, LoopType.pingPong);
		}
		else {
			// Stops every iTween on the clock effect. The loop repeats the same stop twice.
			for (int i=0; i<2; i++) {
				iTween.Stop (obj_life_effect);
			}
		}
	}

	#region HP hp value func
	private bool bisChangeHP;		//hp 변화 시작
	private float nPrev_HP;			//이전 시간값
	public void Set_PlusHP (int _plus) {
		// No time is granted once the game has ended. nPrev_HP keeps the old elapsed value so
		// Update_HP can animate down to the new one.
		if (BaseGame.game_state == GAME_STATE.GAMEEND)
			return;
		//이전 값을 저장해서 현재 값과 비교 추가해 준다.
		bisChangeHP = true;
		nPrev_HP = elapsedTime;
		elapsedTime -= _plus;
	}
	
	//Hp값 변경 및 보드 업데이트
	public void Update_HP() {
		// Each FixedUpdate moves the drawn value 0.5 toward the new elapsed time. For example, a
		// +5 gain takes about 10 ticks, after which normal timing resumes.
		if (nPrev_HP < elapsedTime) {
			bisChangeHP = false;
			return;
		}
		hp_slider.sliderValue = 1f - (nPrev_HP/BaseGame.playtime);
		nPrev_HP -= 0.5f;
	}
	#endregion

	#endregion

	#region GOLD / COIN
	private void Init_GameGold() {
		BaseGame.playgold = 0;
		// The argument is ignored. Update_Gold always displays BaseGame.playgold.
		Update_Gold(BaseGame.playscore);
	}
	public void Set_PlusGameGold(int _plus) {
		BaseGame.playgold += _plus;
		Update_Gold(BaseGame.playgold);
	}
	
	void Update_Gold(int _socre) {
		if (gold_textmesh == null) {
			gold_textmesh = GameObject.Find("01_gold_value").GetComponent<tk2dTextMesh>();
		}
		gold_textmesh.text = BaseGame.playgold + string.Empty;
		gold_textmesh.Commit();
	}
	#endregion

	#region combo

	//콤보 제어
	public int set_combo(bool _isset, Vector3 _pos) {
		//한번 초기화도 해준다.
		if (combo_textmesh == null) {
			// Ten text slots are named 10_combo_text to 19_combo_text. A combo expires after 60
			// physics ticks without a new break.
			comboViewIndex = 0;
			comboViewMaxIndex = 10;
			comboViewCount = new int[comboViewMaxIndex];
			combo_textmesh = new tk2dTextMesh[comboViewMaxIndex];
			comboColor = new Color(1,1,1,0);
			comboMax = 60;
			for (int i=0; i<comboViewMaxIndex; i++) {
				combo_textmesh[i] = GameObject.Find((10+i)+"_combo_text").GetComponent<tk2dTextMesh>();
				View_Combo(false, i, Vector3.zero);
			}
		}

		iscombo = _isset;
		comboTime = 0;
		if (_isset) {
			comboCount++;
			//공 1개만 떨어진것은 무시한다.
			if (comboCount > 1) {
				BaseGame.playcomboCount++;

				Check_ComboPanel(comboCount);

				View_Combo(true, comboViewIndex, _pos);
				comboViewIndex++;
				// The slot index wraps after 8, so shown combos reuse slots 0 to 8. Slot 9 is only
				// ever hidden.
				if (comboViewIndex > comboViewMaxIndex-2) {
					comboViewIndex = 0;
				}
			}
		}
		else {
			comboCount = 0;
			BaseGame.combopanelscript.Hide_Animal(true);
		}
		return comboCount;
	}

	public void Hide_ComboTextmesh() {
		if (combo_textmesh != null) {
			for (int i=0; i<comboViewMaxIndex; i++) {
				View_Combo(false, i, Vector3.zero);
			}
		}
	}

	//텍스트 메시 제어
	private void View_Combo(bool _isview, int _index, Vector3 _pos) {
		if (_isview) {
			// The bonus is 20 per combo step, so combo 3 shows +60. playcomboBonus records the
			// amount before the pet 0 bonus. The score receives the amount including it.
			int value = comboCount*20;		//실제 계산된 값 출력
			// Each popup lives 50 ticks and starts fading once fewer than 25 remain.
			comboViewCount[_index] = 50;
			comboColor.a = 1;
			combo_textmesh[_index].color = comboColor;
			combo_textmesh[_index].text = "+ "+value;
			combo_textmesh[_index].Commit();
			combo_textmesh[_index].gameObject.transform.position = new Vector3(_pos.x, _pos.y, _pos.z-20);

			BaseGame.playcomboBonus += value;

			// 콤보 머니의 펫 기능 체크
			if (BaseGame.select_pet == (int)SHOP_PET.PET_BOTTLE && SaveLoad.instance.pet_level[(int)SHOP_PET.PET_BOTTLE] > 0) {
				int add_score = (int)DataManager.instance.Get_PetStat((int)SHOP_PET.PET_BOTTLE, SaveLoad.instance.pet_level[(int)SHOP_PET.PET_BOTTLE]);
				value += add_score;
			}
			// 추가한 로직에 의해 콤보스코어까지 더한다.
			Set_PlusGameScore(value);	//점수만 증가
		}
		else {
			comboViewCount[_index] = 0;
			comboColor.a = 0;
			combo_textmesh[_index].color = comboColor;
			combo_textmesh[_index].Commit();
		}
	}
	
	// <summary>
	// 일정 시간 지날때마다 업데이트 해준다.
	// </summary>
	private void Update_Combo() {
		// The combo timer and popups freeze outside GAME and while paused.
		if (BaseGame.game_state != GAME_STATE.GAME || BaseGame.isPause)
			return;

		//콤보 시간 업데이트
		if (iscombo) {
			comboTime++;
			if (comboTime > comboMax) {
				set_combo(false, Vector3.zero); //콤보 실패
			}
		}
		//퀘드별 업데이트
		for (int i=0; i<comboViewMaxIndex; i++) {
			if (comboViewCount[i] > 0) {
				comboViewCount[i]--;
				if ( comboViewCount[i] <= 0 ) {
					View_Combo (false, i, Vector3.zero);	//사라짐
				}
				else if (comboViewCount[i] < 25) {
					// The fade is linear from 0.48 at 24 ticks down to 0.02 at 1.
					comboColor.a = comboViewCount[i]*2 / 100f;	//서서히 사라짐
					combo_textmesh[i].color = comboColor;
					combo_textmesh[i].Commit();
				}
			}
		}
	}

	//콤보 조합 체크 후 애니메이션 표시
	private void Check_ComboPanel (int _combocount) {
		// Only the exact counts 10, 20 and 30 trigger the combo panel, each once per chain.
		if (_combocount == 10) {
			BaseGame.combopanelscript.Set_ComboPanelAction(0, true);	//이펙트 동작 혹은 펫 나옴
		}
		else if (_combocount == 20) {
			BaseGame.combopanelscript.Set_ComboPanelAction(1, true);	//이펙트 동작 혹은 펫 나옴
		}
		else if (_combocount == 30) {
			BaseGame.combopanelscript.Set_ComboPanelAction(2, true);	//이펙트 동작 혹은 펫 나옴
		}
	}

	#endregion

}
