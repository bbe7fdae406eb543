/*
 * Loads the scene at build index i + 1, asynchronously when a Pro license is present.
 */
using UnityEngine;

public class LevelLoader {
	public static void LoadLevel(int i) {
		if (Application.HasProLicense()) {
			Application.LoadLevelAsync(i + 1);
		}else { 
			Application.LoadLevel(i + 1);
		}
	}
}
