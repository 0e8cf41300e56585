using UnityEngine;

public class popup_randomItem : MonoBehaviour 
{
	/// <summary>
	/// Indexed by _helpernum - 1, in step with _itemname and sprite "helper_" + _helpernum.
	/// </summary>
	private string[] _itemexp = {"Destroys bricks with dynamite once every 25 seconds.", "Throws fireballs once every 25 seconds.",
                                "Destroys bricks vertically with laser once every 25 seconds.", "Destroys bricks horizontally by transforming into a phoenix once every 25 seconds."};
	private string[] _itemname = {"Bomb Chick", "Fireball Mole", "Laser Bunny", "Attacking Firebird"};

	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
	}

	/// <summary>
	/// _helpernum must be 1..4. Any other value goes outside both arrays.
	/// </summary>
	private void init(int _helpernum)
	{
		tk2dSprite item = GameObject.Find("petImg_1").GetComponent<tk2dSprite>();
		item.spriteId = item.GetSpriteIdByName("helper_" + _helpernum);

		tk2dTextMesh pet_exp = GameObject.Find("pet_text").GetComponent<tk2dTextMesh>();
		pet_exp.text = _itemexp[_helpernum-1];
		pet_exp.Commit();

		tk2dTextMesh pet_name = GameObject.Find("pet_name").GetComponent<tk2dTextMesh>();
		pet_name.text = _itemname[_helpernum - 1];
		pet_name.Commit();

	}

	private void btn_yes()
	{
        Destroy(this.gameObject);
	}
}
