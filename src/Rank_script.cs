/*
 * Fills one ranking row from string values that Rank_panel sends by method name through
 * SendMessage. A row named "myRanking" fills itself at Start from SaveLoad. Numeric setters use
 * int.Parse, so non-numeric input throws.
 */
using System;
using System.Text;
using UnityEngine;

public class Rank_script : MonoBehaviour {
	public UISprite userrank;
	public UISprite thumb_img;
	public UISprite userchar;
	public UISprite userpet;
	public UILabel userlevel;
	public UILabel username;
	public UILabel userscore;
	public UILabel userRanking;
	public UITexture textureImg;
	public UISprite isSend;
	public UIButton sendBtn;
	
	private string kakaoID;
	
	private int buttonType = 0;
	private int bFlag = 0;

	// Use this for initialization
	void Start () {
		// The player's own row shows no rank badge or number.
		if(gameObject.name == "myRanking")
		{
			Debug.Log("Country : " + SaveLoad.instance.countryCode);
			setCountry(SaveLoad.instance.countryCode + "");
			setNick(SaveLoad.instance.nickname);
			setChar(SaveLoad.instance.myRankChar + "");
			setPet(SaveLoad.instance.myRankPet + "");
			setScore(SaveLoad.instance.myRankScore + "");
			userrank.enabled = false;
			userRanking.text = string.Empty;
			setLevel(SaveLoad.instance.myRankLevel + "");
		}
	}
	
	void setMyRank()
	{
		setChar(SaveLoad.instance.myRankChar + "");
		setPet(SaveLoad.instance.myRankPet + "");
		setLevel(SaveLoad.instance.myRankLevel + "");
	}
	
	// Update is called once per frame
	void Update () {

	}
	
	public void setCountry(string code)
	{
		// Turns the numeric code into the key of a flag texture, using the default flag when none
		// is found.
		string strKeyCode = get10IntTo2String(int.Parse(code));
		
		
		UITexture uiTexture = textureImg.GetComponent<UITexture>();
		// A new material is made on every call, so each row owns its flag texture.
		Material material = new Material(Shader.Find("Unlit/Transparent Colored"));
		uiTexture.material = material;
		
		Texture2D texture = Resources.Load("flag/" + strKeyCode + "-hd") as Texture2D;
		if(texture == null)
		{
			texture = Resources.Load("flag/default_country-hd") as Texture2D;
		}
		
		uiTexture.material.mainTexture = texture;
	}
	
	public void setNick(string name)
	{
		username.text = name;
	}
	
	public void setChar(string charNum)
	{
		// Indices are zero-based, so "0" selects "hero_1".
		userchar.spriteName = "hero_" + (int.Parse(charNum) + 1);
	}
	
	public void setPet(string petNum)
	{
		userpet.spriteName = "pet_" + (int.Parse(petNum) + 1);
	}
	
	public void setRank(int rank)
	{
		// Ranks 0 to 2 use badge sprites 1 to 3; later ranks show a one-based number, so rank 3
		// shows "4".
		if(rank < 3)
		{
			userrank.spriteName = "ranking_text_" + (rank + 1);
			userRanking.enabled = false;
		}
		else
		{
			userrank.enabled = false;
			userRanking.enabled = true;
			userRanking.text = (rank + 1) + string.Empty;
		}
		
		// Odd ranks get a 70% grey background to stripe the list; the player's own row is never
		// tinted.
		if(rank % 2 == 1 && gameObject.name != "myRanking")
			transform.FindChild("background").GetComponent<UISprite>().color = new Color(0.7f, 0.7f, 0.7f, 1f);
	}
	
	public void setScore(string score)
	{
		// "0" is special-cased because "#,#" formats zero as an empty string; "1234567" shows as
		// "1,234,567" under a comma-separated culture.
		if(score == "0")			userscore.text = "No score";
		else						userscore.text = int.Parse(score).ToString("#,#") + string.Empty;
	}
	
	public void setLevel(string level)
	{
		userlevel.text = level;
		// Level 0 hides both the level label and the star icon.
		if(level == "0")
		{
			userlevel.gameObject.SetActive(false);
			gameObject.transform.Find("star").gameObject.SetActive(false);
		}
	}
	
	private string get10IntTo2String(int num)
	{
		// The binary text is cut into whole 8-bit groups with length/8, each parsed to a byte in
		// order. The bytes are then decoded as UTF-16 little-endian text.
		string strBinary = Convert.ToString(num, 2).PadLeft(8, '0');		// 정수를 2진수로 문자열로 변환
		if(strBinary.Length % 2 == 1){
			strBinary = "0" + strBinary;
		}
		int count = (strBinary.Length / 8);
		byte[] bytes = new byte[count];
		for(int i = 0; i < count; i++)
		{
			string strByte = strBinary.Substring(i * 8, 8);
			bytes[i] = (byte)Convert.ToInt32(strByte, 2);
		}
		return Encoding.Unicode.GetString(bytes);		// byte 배열을 문자로 변환
	}
}
