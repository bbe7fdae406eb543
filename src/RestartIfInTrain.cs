/*
 * On start, reloads the level if the visitor is inside the train; otherwise it resets the train
 * and advances one scene.
 */
using UnityEngine;

public class RestartIfInTrain : MonoBehaviour {
	public TrainVisitor visitor;
	public NavTrain train;

	// Use this for initialization
	void Start () {
		if (visitor.Inside) {
			Application.LoadLevel(UserInterface.Instance.LevelNumber);
		}else {
			train.Reload();
			MiniSceneDirector.Instance.NextScene();
		}
	}
}
