/*
 * Static helpers shared by the game screens: platform checks, panel moves and tweens, stage-number
 * formatting, level-name lookup and the life refill timer. The refill path reads and writes
 * SaveLoad.instance: Update_Paddle uses Check_MaxStetLv and the life count to decide whether time
 * counts, adds lives through Set_Paddle and returns a countdown from Convert_TimeText.
 */
using UnityEngine;
using System;
using System.Runtime.InteropServices;

public class Util : MonoBehaviour {

    /// <summary>
    /// 아이폰인지 체크 합니다.
    /// </summary>
    /// <value>if iPhone returns true, otherwise returns false.</value>
    public static bool isiPhone {
        get {
            return Application.platform == RuntimePlatform.IPhonePlayer;
        }
    }

    public static bool isAndroid {
        get {
            return Application.platform == RuntimePlatform.Android;
        }
    }
    
    /// <summary>
    /// Every branch returns Application.persistentDataPath, so the result is the same on all
    /// platforms.
    /// </summary>
    public static string writeablePath {
        get {
            string path = null;
            if (isiPhone) {
                path = Application.persistentDataPath;
            } else if( isAndroid ){
                path = Application.persistentDataPath;
            } else {
                path = Application.persistentDataPath;
            }

            return path;
        }
    }

    /// <summary>
    /// Slides the named panel to world x 0 to show it or to x 1000 to hide it over _time seconds,
    /// keeping y and z. GameObject.Find returns null when no active object has that name, so the
    /// panel must exist and be active.
    /// </summary>
    public static void Move_Panel( string _name, bool _isView, float _time )
    {
        GameObject panel = GameObject.Find(_name);
        Vector3 vectorPanel = panel.transform.position;
        
        if( _isView ){
            vectorPanel.x = 0;
        }else{
            vectorPanel.x = 1000;
        }
        iTween.MoveTo( panel, iTween.Hash( "position", vectorPanel, "time", _time, "easeType", iTween.EaseType.linear ) );
    }

    /// <summary>
    /// Uses the same show and hide positions as the tweened version, but sets them at once and in
    /// local coordinates.
    /// </summary>
    public static void Move_Panel( string _name, bool _isView )
    {
        GameObject panel = GameObject.Find(_name);
        Vector3 vectorPanel = panel.transform.localPosition;
        
        if( _isView ){
            vectorPanel.x = 0;
        }else{
            vectorPanel.x = 1000;
        }
        panel.transform.localPosition = vectorPanel;
    }

    public static void Move_Panel( string _name, Vector3 _pos )
    {
        GameObject panel = GameObject.Find(_name);
        
        Move_Panel(panel, _pos);
    }
    
    public static void Move_Panel( GameObject _obj, Vector3 _pos )
    {
        _obj.transform.localPosition = _pos;
    }

    /// <summary>
    /// Moves the object along a path from x = _xpos.x to x = _xpos.y at its current y and z, over
    /// 0.6 seconds after _delay. The completion message is sent only when a target object is given.
    /// </summary>
    public static void Move_Sideitween(GameObject _obj, Vector2 _xpos, float _delay, string _strcomplete, GameObject _objcomplete)
    {
        GameObject go_ = _obj;
        Vector3 v_ = go_.transform.position;
        Vector3[] p_ = new Vector3[2];
        p_[0] = new Vector3(_xpos.x, v_.y, v_.z);
        p_[1] = new Vector3(_xpos.y, v_.y, v_.z);

        if( _objcomplete == null ){
            iTween.MoveTo(go_, iTween.Hash("path", p_, "time", 0.6f, "delay", _delay, 
                "easetype", iTween.EaseType.linear));
        }else{
            iTween.MoveTo(go_, iTween.Hash("path", p_, "time", 0.6f, "delay", _delay, 
                "easetype", iTween.EaseType.linear, "oncomplete", _strcomplete, "oncompletetarget", _objcomplete));
        }
    }

    /// <summary>
    /// Finds the object by name and does the same slide, with exponential ease in and out.
    /// </summary>
    public static void Move_Sideitween(string _objname, Vector2 _xpos, float _delay, string _strcomplete, GameObject _objcomplete)
    {
        GameObject go_ = GameObject.Find(_objname);
        Vector3 v_ = go_.transform.position;
        Vector3[] p_ = new Vector3[2];
        p_[0] = new Vector3(_xpos.x, v_.y, v_.z);
        p_[1] = new Vector3(_xpos.y, v_.y, v_.z);
        
        if( _objcomplete == null ){
            iTween.MoveTo(go_, iTween.Hash("path", p_, "time", 0.6f, "delay", _delay, 
                "easetype", iTween.EaseType.easeInOutExpo));
        }else{
            iTween.MoveTo(go_, iTween.Hash("path", p_, "time", 0.6f, "delay", _delay, 
                "easetype", iTween.EaseType.easeInOutExpo, "oncomplete", _strcomplete, "oncompletetarget", _objcomplete)); 
        }
    }

    /// <summary>
    /// Maps a running level to its place within a block of 100: 1 gives 1, 100 gives 100, 101 gives
    /// 1.
    /// </summary>
    public static int Convert_PlayLevel(int _level)
    {
        int level = _level - 1;
        return level % 100 + 1;
    }

    /// <summary>
    /// Formats the level as block number, a dash and a three-digit place, so 57 gives 1-057 and 101
    /// gives 2-001.
    /// </summary>
    public static string Convert_PlayLevelString(int _level)
    {
        int level = _level - 1;
        int _playlevel = level % 100 + 1;
        
        return (level/100+1) + "-" + ( String.Format("{0:000}", _playlevel) );
    }

    /// <summary>
    /// Clamps the stage to 10, so wave 12 with level 3 gives level_10_3. The bonus name is returned
    /// only while prev_loadlevel is -1, and returning it stores loadmaplevel there.
    /// </summary>
    public static string Get_levelName( int _level )
    {
        int stage = BaseGame.playwavelevel;
        if( stage > 10 )
            stage = 10;

        string result = "level_"+stage+"_"+_level;

        if( BaseGame.boardcontrol.bisBonusStage && BaseGame.boardcontrol.prev_loadlevel == -1){
            result = "level_bonus_"+_level;
            BaseGame.boardcontrol.prev_loadlevel = BaseGame.loadmaplevel;
        }

        return result;
    }

    /// <summary>
    /// Vibrates only when the saved vibration option is 1.
    /// </summary>
    public static void Play_Vibrate()
    {
        if( SaveLoad.instance.option_vibration == 1 ){
            Handheld.Vibrate();
        }
    }

    /// <summary>
    /// The tier comes from the saved level and the base from the argument. The multiplier is 4 up
    /// to level 10 and rises by 1 for every ten levels, reaching 10 above level 60. Saved level 25
    /// with _lv 25 gives 29 times 29 times 6, which is 5046.
    /// </summary>
    public static int Check_MaxStetLv( int _lv )
    {
        int levelBonus_max = 0;
        int lvBase = 0;
  
		if( SaveLoad.instance.level <= 10 ){
            lvBase = _lv + 4;
            levelBonus_max = lvBase * lvBase * 4;
        }else if( SaveLoad.instance.level <= 20 )
        {
            lvBase = _lv + 4;
            levelBonus_max = lvBase * lvBase * 5;
        }else if( SaveLoad.instance.level <= 30 )
        {
            lvBase = _lv + 4;
            levelBonus_max = lvBase * lvBase * 6;
        }else if( SaveLoad.instance.level <= 40 )
        {
            lvBase = _lv + 4;
            levelBonus_max = lvBase * lvBase * 7;
        }else if( SaveLoad.instance.level <= 50 )
        {
            lvBase = _lv + 4;
            levelBonus_max = lvBase * lvBase * 8;
        }else if( SaveLoad.instance.level <= 60 )
        {
            lvBase = _lv + 4;
            levelBonus_max = lvBase * lvBase * 9;
        }else if( SaveLoad.instance.level > 60 ){
            lvBase = _lv + 4;
            levelBonus_max = lvBase * lvBase * 10;
        }
        
        return levelBonus_max;
    }

    /// <summary>
    /// Groups indexes in tens and caps the result at 5: 1 to 10 give 1, and 41 or more give 5.
    /// </summary>
    public static int Get_LevelIndex( int _index ){
        int index = (_index-1) / 10 + 1;
        index = Mathf.Min(index, 5);
        return index;
    }

    public static float Get_LevelBonus( int _level ){
        return (_level-1) * 1;
    }

	/// <summary>
	/// Seconds needed to refill one life.
	/// </summary>
	public static int Update_PaddleTime()
	{
		return 900;
	}

    public static string Update_Paddle()
    {
        float wait = Update_PaddleTime();
        int count_ ;
        float sub_ = (float)( DateTime.Now - SaveLoad.instance.timepaddelTime ).TotalSeconds; // 흘러간 시간
        float rest_ ;  // 남은 시간
        int p_max_ = Check_MaxStetLv( SaveLoad.instance.level );
        // When lives are full or level_value has reached the cap, no time builds up. The anchor
        // keeps only the part-interval and sub_ is set to zero, so the countdown shows the full
        // wait.
        if( ( SaveLoad.instance.Get_Paddle() >= BaseGame.paddle_Max ) || ( SaveLoad.instance.level_value >= p_max_ ) ){
            rest_ = sub_%wait;
            SaveLoad.instance.timepaddelTime= DateTime.Now.AddSeconds(-rest_);
            sub_ = 0;
        }
        
        // Each full interval adds a life, clamped to paddle_Max, and the anchor keeps the leftover
        // time. With 2000 seconds elapsed and a 900-second wait, 2 lives are added, 200 seconds
        // remain and the text returned is 11:40.
        if( sub_>wait ){
            count_ = (int)(sub_/wait);
            rest_ = sub_%wait;
            
            int temp_p = SaveLoad.instance.Get_Paddle() + count_;                
            if( temp_p > BaseGame.paddle_Max ){
                temp_p = BaseGame.paddle_Max;
            }

            SaveLoad.instance.timepaddelTime = DateTime.Now.AddSeconds(-rest_);
            sub_ = rest_;
            SaveLoad.instance.Set_Paddle(temp_p, false); // 구입한것은 보충가능.
			// Tells the object tagged GAME_MAIN, if one is found, to refresh its life display.
			GameObject.FindWithTag("GAME_MAIN")?.SendMessage("Set_Paddle");
		}
		
        return Convert_TimeText(wait-sub_);
    }
    
	public static string Convert_TimeText( float _time )
	{
		// Cuts the time to whole seconds and splits it into minutes and seconds, so 700 gives
		// 11:40.
		uint sec = (uint)_time % 60;
		uint min = (uint)_time/60;

		return string.Format("{0:0}:{1:00}",min,sec);
	}
}
