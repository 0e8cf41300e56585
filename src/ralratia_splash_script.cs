/*
 * Waits 1.5 seconds, then asynchronously loads the scene whose build index equals
 * GAME_STATE.TITLE.
 */
using UnityEngine;
using System.Collections;

public class ralratia_splash_script : MonoBehaviour {
	
	// Use this for initialization
	IEnumerator Start () 
	{
		yield return new WaitForSeconds(1.5f);
		
		yield return Application.LoadLevelAsync((int)GAME_STATE.TITLE);
	}	
}
