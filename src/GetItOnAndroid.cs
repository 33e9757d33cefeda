using UnityEngine;

public class GetItOnAndroid : MonoBehaviour {

	// Use this for initialization
	void Start()
	{
		// Hides itself as soon as it starts.
		gameObject.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
