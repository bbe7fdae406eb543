/*
 * Draws a one-pixel black texture over Interface.FullScreen during the level's first three
 * seconds, lerping that pixel toward clear on each GUI pass.
 */
using UnityEngine;

public class FadeIn : MonoBehaviour {
	private Texture2D black;

	void Start () {
		black = new Texture2D(1, 1);
		black.SetPixels(new[] { Color.black });
		black.Apply();
	}
	void OnGUI () {
		if (Time.timeSinceLevelLoad < 3f) {
			GUI.DrawTexture(Interface.FullScreen, black);
			black.SetPixel (0, 0, Color.Lerp (black.GetPixel (0, 0), Color.clear, Time.timeSinceLevelLoad / 2));
			black.Apply();
		}
	}
}
