using UnityEngine;

public class TimeoutMiniScene : MonoBehaviour {
	private float timer = 0;
	public float timeout = 10f;

	// Use this for initialization
	void Start () {
		timer = 0;
	}
	
	// Update is called once per frame
	void Update () {
		timer += Time.deltaTime;
		if (timer > timeout) {
			MiniSceneDirector.Instance.NextScene();
		}
	}
	/// <summary>
	/// The timer resets on each activation, because Start runs only once per object.
	/// </summary>
	void OnEnable() {
		timer = 0;
	}
}
