using UnityEngine;

public class lormelin_slash_script : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
		// Loads the scene at build index 2 as soon as this object starts.
		Application.LoadLevel(2);
	}
}
