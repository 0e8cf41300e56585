/*
 * Shows the next world-rank entry that the current score has not yet passed. Start resets the
 * score, picks the last entry with a positive score, and fills the flag, nickname and score
 * widgets. Each Update walks from the current rank toward index 0, stops at the first entry
 * scoring above playscore, and refreshes the display when that entry changes. When no entry scores
 * above playscore, the widgets are hidden.
 */
using UnityEngine;

public class nextTarget_script : MonoBehaviour {
    public UILabel targetText;
    public UILabel username;
    public UILabel userscore;
    public UITexture textureImg;
    public UISprite bkTextureImg;

    /// <summary>
    /// Index into BaseGame.mWorldRankInfo of the entry on display; Start overwrites the initial 50.
    /// </summary>
    int mCurRank = 50;
    Material mFlagMat;

    private void Disable()
    {
        targetText.renderer.enabled = false;
        username.renderer.enabled = false;
        userscore.renderer.enabled = false;
        textureImg.enabled = false;
        bkTextureImg.enabled = false;
	}
    
    private void Enable()
    {
        targetText.renderer.enabled = true;
        username.renderer.enabled = true;
        userscore.renderer.enabled = true;
        textureImg.enabled = true;
        bkTextureImg.enabled = true;
    }

	// Use this for initialization
	void Start () {

        BaseGame.playscore = 0;

        int index = mCurRank = BaseGame.mWorldRankInfo.Length - 1;

        // Finds the last entry with a positive score. If none is found, mCurRank stays at the last
        // entry and index ends at -1.
        for( ; index >= 0; index--) {
            if( 0 < BaseGame.mWorldRankInfo[index].miScore )
            {
                mCurRank = index;
                break;
            }
	    }
        
        Debug.Log("Start - mCurRank = " + mCurRank);

        // index is -1 here only when no entry has a positive score.
        if( index >= 0 )
        {
            Enable();

            setCountry(BaseGame.mWorldRankInfo[mCurRank].miCountryCode.ToString());
            setNick(new string(BaseGame.mWorldRankInfo[mCurRank].mStrNickName));//문자열 nul 문제 해결
            setScore(BaseGame.mWorldRankInfo[mCurRank].miScore.ToString());
        }
        else
        {
            Disable();
        }
	}

    public void setCountry(string code)
    {
        Debug.Log( "setCountryCode = " + code + "" );

	    // A code of "0" is swapped for a fixed code before conversion.
	    if( code.Equals("0")  )
		    code = "1795191296";

        Debug.Log( "setCountry = " + get10IntTo2String(int.Parse(code)) + "" );

	    string flag = get10IntTo2String(int.Parse(code));

        UITexture flagImg = textureImg.GetComponent<UITexture>();

		// The material made by the previous call is released before a new one takes its place.
		if( mFlagMat != null )
			Destroy(mFlagMat);
		Material mat= mFlagMat = new Material(Shader.Find("Unlit/Transparent Colored"));

		flagImg.material = mat;

		// Flag textures load from Resources/flag by converted name plus -hd, with
		// default_country-hd as fallback.
		Texture2D tex = Resources.Load("flag/" + flag + "-hd") as Texture2D;

	    if( tex == null )
		    tex = Resources.Load("flag/default_country-hd") as Texture2D;

        flagImg.material.mainTexture = tex;
    }

    public void setNick(string name)
    {
        username.text = name;
    }

    public void setScore(string score)
    {
        // Formats with group separators, so 1234567 becomes 1,234,567 in a comma-grouping culture;
        // the #,# pattern turns 0 into an empty string.
        userscore.text = int.Parse(score).ToString("#,#")+"";
    }

	// Update is called once per frame
	void Update () 
    {
        int newRank = mCurRank;
        int index = mCurRank;

	    // Starts at the current index and moves toward 0, so the rank index never grows; at index
	    // 10, with playscore above entries 10 and 9 but below 8, newRank becomes 8.
	    for(index = mCurRank; index >= 0; index--)
	    {
		    if( BaseGame.playscore < BaseGame.mWorldRankInfo[index].miScore )
		    {
                newRank = index;
                break;
            }
	    }

        if( newRank != mCurRank )
        {
            mCurRank = newRank;

	        if( index >= 0 )
	        {
                Enable();

                setCountry(BaseGame.mWorldRankInfo[mCurRank].miCountryCode.ToString());
                setNick(new string(BaseGame.mWorldRankInfo[mCurRank].mStrNickName));//문자열 nul 문제 해결
                setScore(BaseGame.mWorldRankInfo[mCurRank].miScore.ToString());
            }
            else
            {
                Disable();
            }
        }
        else if( index < 0 )
        {
            Disable();
        }
    }

	private string get10IntTo2String(int code)
	{
		// Binary digits padded to at least eight; an odd count gets one more leading zero.
		string bits = System.Convert.ToString(code, 2).PadLeft(8, '0');
		
		// 홀수잘못 표현된 경우 패딩 
		if (bits.Length % 2 == 1) {
			bits = "0"+bits;
		}
		
		// Only whole 8-digit groups become bytes; a value with 31 binary digits is padded to 32
		// and yields four bytes.
		int byteSize = bits.Length / 8;
		byte[] bytes = new byte[byteSize];
		
		for (int i = 0; i < byteSize; i++) {
			string i8bit = bits.Substring(i*8, 8);
			bytes[i] = (byte)System.Convert.ToInt32(i8bit, 2);
		}
		
		// Bytes decode as UTF-16 little-endian, two bytes per character.
		return System.Text.Encoding.Unicode.GetString(bytes);
	}
}
