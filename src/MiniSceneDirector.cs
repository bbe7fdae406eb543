/*
 * Keeps one of the scenes objects active at a time and exposes the most recently awakened director
 * as Instance, which other scripts call to advance.
 */
using UnityEngine;

public class MiniSceneDirector : MonoBehaviour {

    public GameObject[] scenes;
    public int sceneNum;
	private static MiniSceneDirector instance;
	public bool looped = true;

	public static MiniSceneDirector Instance {
		get {
			return instance;
		}
	}

	private void Awake() {
		instance = this;
	}

	private void Start () {
		// An out-of-range sceneNum wraps, so 7 with three scenes starts at scene 1.
		if (scenes.Length > 0) sceneNum %= scenes.Length;
		for (int i = 0; i < scenes.Length; i++) {
			if (i != sceneNum) {
				scenes[i].SetActive(false);
			}
		}
		if (scenes.Length > 0) scenes[sceneNum].SetActive(true);
	}

	public void NextScene() {
		scenes[sceneNum].SetActive(false);
		sceneNum = (sceneNum + 1) % scenes.Length;
		// Without looping, wrapping back to index 0 leaves every scene inactive.
		if (sceneNum != 0 || looped) scenes[sceneNum].SetActive(true);
	}

	private void Update() {

	}
}
