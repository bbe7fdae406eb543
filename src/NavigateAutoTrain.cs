/*
 * Each time this object is enabled, it launches the assigned AutoTrain with true.
 */
using UnityEngine;

public class NavigateAutoTrain : MonoBehaviour {
	public AutoTrain train;
	void OnEnable(){
		train.Launch(true);
	}
}
