using UnityEngine;

public class RestartLevel : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Reloads the level as soon as this object starts.
		Application.LoadLevel(UserInterface.Instance.LevelNumber);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
