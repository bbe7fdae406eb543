using UnityEngine;

/// <summary>
/// The level's own screen: the text at the upper left, and the win message once the mode is Win.
/// </summary>
public class UserInterface : MonoBehaviour {
	private static UserInterface instance;
	public string LeftUpText = string.Empty;
	public InterfaceMode Mode;

	public static UserInterface Instance {
		get {
			return instance;
		}
	}

	/// <summary>
	/// The level being played, the one that a restart loads again.
	/// </summary>
	public int LevelNumber {
		get {
			return Application.loadedLevel;
		}
	}

	void Awake() {
		instance = this;
	}

	void OnGUI() {
		Rect leftUpRect = new Rect(0, 0, Interface.FullScreen.width / 2, Interface.defaultButtonSizeY);
		Interface.ShadowLabel(leftUpRect, LeftUpText, TextAnchor.UpperLeft);
		if (Mode == InterfaceMode.Win) {
			Interface.ShadowLabel(Interface.FullScreen, Localizator.GetString("Win"));
		}
	}
}
