using UnityEngine;

public class ResetPlayerPrefs : MonoBehaviour {
	public bool bResetPlayerPrefs = false;
	// Use this for initialization
	void Start () {
		// When ticked, every saved PlayerPrefs key is wiped at scene start.
		if(bResetPlayerPrefs == true)
		{
			PlayerPrefs.DeleteAll();
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
