/*
 * A popup that confirms a reward of rubies or coins. setType must be called before setCount and
 * btn_yes, because type picks both the message and the currency credited. setCount writes the
 * message and moves the popup back along z by the reward count. btn_yes adds the stored count to
 * the balance, saves, refreshes the item table's top bar and destroys the popup.
 */
using UnityEngine;

public class popup_cpi : MonoBehaviour
{
    private int cpi_count;

    /// <summary>
    /// Only "ruby" and "coin" are handled. Any other value leaves the text as it was and credits
    /// nothing.
    /// </summary>
    private string type = string.Empty;

    // Use this for initialization
    void Start () 
    {
    }

    // Update is called once per frame
    void Update ()
    {
    }

    public void setType(string str)
    {
        type = str;
    }

    private void setCount(int count)
    {
        Debug.Log(this.gameObject.name);
        cpi_count = count;

        tk2dTextMesh text = this.gameObject.transform.FindChild("popup_cpi_text").GetComponent<tk2dTextMesh>();
        if (type == "ruby")
            text.text = count + " 무료 루비 보상 지급이 완료되었습니다. 이용해 주셔서 감사합니다.";
        else if (type == "coin")
            text.text = count + " 무료 코인 보상 지급이 완료되었습니다. 이용해 주셔서 감사합니다.";

        Debug.Log(text.text);

        text.Commit();

        // Lowers z by count. For example, a count of 100 moves the popup from z 0 to z -100.
        this.transform.localPosition = new Vector3(this.transform.localPosition.x, this.transform.localPosition.y, this.transform.localPosition.z - count);
    }

    private void btn_yes()
    {
        // The balance is read, increased by cpi_count and written back before Save_Data persists
        // it.
        if (type == "ruby")
            SaveLoad.instance.Save_Ruby(SaveLoad.instance.Load_Ruby() + cpi_count);
        else if (type == "coin")
            SaveLoad.instance.Save_Gold(SaveLoad.instance.Load_Gold() + cpi_count);

        SaveLoad.instance.Save_Data();
        GameObject.FindGameObjectWithTag("ITEM_TABLE").SendMessage("Init_SetTop");
        BaseGame.sound.Play_OneShot(CM_SOUND.SOUND_ITEMBUY);

        Destroy(this.gameObject);
    }
}
