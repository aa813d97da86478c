using Steamworks;
using UnityEngine;

public class SteamController : MonoBehaviour {

	// Use this for initialization
	void Awake () {
		// Persists across scene loads so the Steam check object survives.
		DontDestroyOnLoad(gameObject);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	void OnEnable() {
		// Reads the persona name only after SteamManager has initialized, as Steamworks calls need
		// it.
		if (SteamManager.Initialized) {
      		string name = SteamFriends.GetPersonaName();
			Debug.Log(name);
    	}
	}
}
