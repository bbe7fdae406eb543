using UnityEngine;

/// <summary>
/// A screen that lays itself out once, when it starts.
/// </summary>
public abstract class ParentInterface : MonoBehaviour {
	public abstract void Init();

	void Start() {
		Init();
	}
}
