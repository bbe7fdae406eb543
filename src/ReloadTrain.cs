/*
 * On start, resets the train and advances the scene director twice.
 */
using UnityEngine;

public class ReloadTrain : MonoBehaviour {

	public NavTrain train;
	// Use this for initialization
	void Start () {
		train.Reload();
		MiniSceneDirector.Instance.NextScene();
		MiniSceneDirector.Instance.NextScene();
	}
}
