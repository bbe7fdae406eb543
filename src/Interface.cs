/*
 * Holds layout sizes, text styles and UI textures as static state for immediate-mode GUI code. The
 * static constructor runs Init on first use of the class, and Reinit runs it again. Init reads the
 * banner flag first because the banner and full-screen rects depend on it, then builds the styles
 * and reloads the textures.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public static class Interface {
	public static bool Inited;
	/// <summary>
	/// Keyed by asset name, so two assets with the same name under the UI folder make Add throw.
	/// </summary>
	private static Dictionary<string, Texture2D> textures;
	public static bool BannerShow = false;
	public static bool UseAccelerometer = false;
	private static float _defaultButtonSizeX;
	private static float _defaultButtonSizeY;
	private static float _bannerSizeX;
	private static float _bannerSizeY;
	private static Rect _bannerRect = new Rect(0, 0, 0, 0);
	private static Rect fullScreen;
	public static string BundleID;
	public static float ShadowShift = 0.003f;
	
	public static GUIStyle defaultStyle;
	public static GUIStyle TextStyle;
	public static GUIStyle ShadowTextStyle;
	private static Color fontColor = Color.white;
	private static Color shadowColor = Color.black;
	public static float FontCoeff = 12;
	public static string UserFontName = string.Empty;
	


	public static string KoreanFontName = "font";
	
	static Interface() {
		Init();
	}

	public static float defaultButtonSizeX {
		get { return _defaultButtonSizeX; }
	}
	public static float defaultButtonSizeY {
		get { return _defaultButtonSizeY; }
	}
	public static float bannerSizeX {
		get { return _bannerSizeX; }
	}
	public static float bannerSizeY {
		get { return _bannerSizeY; }
	}
	public static Rect bannerRect {
		get { return _bannerRect; }
	}
	public static Rect FullScreen {
		get { return fullScreen; }
	}
	
	
	public static Color FontColor {
		get { return fontColor; }
		// Each set rebuilds every style as a new GUIStyle object, so a style reference read
		// earlier keeps the old colours.
		set { fontColor = value; InitStyles(); }
	}
	
	public static Color ShadowColor {
		get { return shadowColor; }
		set { shadowColor = value; InitStyles(); }
	}
	
	/// <summary>
	/// Buttons are one eighth of the shorter screen side, and the banner spans the width with
	/// height min × 50 / 320. At 1280×720 this gives 90-pixel buttons, a banner 112.5 high at y
	/// 607.5, and a full-screen rect 607.5 high.
	/// </summary>
	private static void Init() {
		Inited = true;
		BannerShow = GetBannerFromFile();
		float min = Mathf.Min(Screen.width, Screen.height);
		_defaultButtonSizeX = min / 8;
		_defaultButtonSizeY = min / 8;
		if (BannerShow) {
			_bannerSizeX = Screen.width;
			_bannerSizeY = min * 50f / 320;
			_bannerRect = new Rect(0, Screen.height - _bannerSizeY, _bannerSizeX, _bannerSizeY);
			fullScreen = new Rect(0, 0, Screen.width, Screen.height - _bannerSizeY);
		} else {
			fullScreen = new Rect(0, 0, Screen.width, Screen.height);
		}
		
		
		InitStyles();
		
		// The dictionary is recreated before loading so that Reinit does not add duplicate keys.
		textures = new Dictionary<string, Texture2D>();
		
		LoadResources();
	}
	
	/// <summary>
	/// Font size is the shorter screen side divided by FontCoeff, so 720 / 12 gives 60. A named
	/// user font takes precedence over the Korean font, and when the Resources load returns null
	/// the styles keep the built-in font.
	/// </summary>
	private static void InitStyles() {
		float min = Mathf.Min(Screen.width, Screen.height);
		defaultStyle = new GUIStyle();
		TextStyle = new GUIStyle();
		TextStyle.normal.textColor = FontColor;
		TextStyle.fontStyle = FontStyle.Bold;
		TextStyle.alignment = TextAnchor.MiddleCenter;
		TextStyle.fontSize = (int)(min / FontCoeff);
		ShadowTextStyle = new GUIStyle();
		ShadowTextStyle.fontStyle = FontStyle.Bold;
		ShadowTextStyle.alignment = TextAnchor.MiddleCenter;
		ShadowTextStyle.fontSize = (int)(min / FontCoeff);
		ShadowTextStyle.normal.textColor = ShadowColor;
		
		if (UserFontName != string.Empty) {
			Font font = Resources.Load("Fonts/" + UserFontName) as Font;
			if (font != null) { 
				TextStyle.font = font;
				ShadowTextStyle.font = font;
				defaultStyle.font = font;
			}
		} else if (Localizator.defaultLanguage == SystemLanguage.Korean) {
			Font font = Resources.Load("Fonts/" + KoreanFontName) as Font;
			if (font != null) { 
				TextStyle.font = font;
					ShadowTextStyle.font = font;
					defaultStyle.font = font;
			}
		}
	}
	
	/// <summary>
	/// Any failure, such as a missing banner asset or text that is not a boolean, is logged and
	/// treated as no banner.
	/// </summary>
	private static bool GetBannerFromFile() {
		bool res;
		try {
			string FileName = "banner";
			TextAsset asset = (TextAsset) Resources.Load(FileName);
			res = bool.Parse(asset.text);
		} catch {
			Debug.LogError("Banner file not found");
			res = false;
		}
		return res;
	}
	
	private static void SetBundleFromFile() {
		try {
		string FileName = "bundle";
		TextAsset asset = (TextAsset)Resources.Load(FileName);
		BundleID = asset.text;
		} catch {
			Debug.Log("Can't read bundle id!");
		}
	}
	
	public static void Reinit() {
		Init();
	}
	
	/// <summary>
	/// Every asset under Images/Interface/UI is cast to Texture2D, so a non-texture asset there
	/// throws.
	/// </summary>
	private static void LoadResources() {
		UnityEngine.Object[] textures = Resources.LoadAll("Images/Interface/UI");
		foreach (UnityEngine.Object obj in textures) {
			Interface.textures.Add(obj.name, (Texture2D) obj);
		}
	}
	
	/// <summary>
	/// Returns each texture whose name begins with the prefix, in dictionary enumeration order; an
	/// empty prefix returns all of them.
	/// </summary>
	public static Texture2D[] GetTextures(string firstLetters) {
		List<Texture2D> result = new List<Texture2D>();
		
		foreach (string key in textures.Keys) {
			if (key.StartsWith(firstLetters)) {
				result.Add(textures[key]);
			}
		}
		
		return result.ToArray();
	}
	
	/// <summary>
	/// An unknown name throws KeyNotFoundException instead of returning null.
	/// </summary>
	public static Texture2D GetTexture(string name) {
		return textures[name];
	}
	
	public static bool IsClosable() {
		return Application.platform != RuntimePlatform.IPhonePlayer;
	}
	
	public static void LoadControlsSettings() {
		// A missing key reads as 1, so the accelerometer is on unless 0 was stored.
		if (PlayerPrefs.GetInt("UseAccelerometer", 1) == 0) {
			UseAccelerometer = false;
		} else {
			UseAccelerometer = true;
		}
	}
	
	/// <summary>
	/// The offset scales with the screen: at 1280×720 the shadow moves 3.84 pixels right and 2.16
	/// down.
	/// </summary>
	private static Rect GetShadowRect(Rect rect) {
		return new Rect(rect.x + ShadowShift * Screen.width, rect.y + ShadowShift * Screen.height, rect.width, rect.height);
	}

	public static void ShadowLabel(Rect rect, string text, TextAnchor anchor) {
		// The styles are copied so the anchor leaves the shared styles unchanged, and the shadow
		// is drawn first so the text lands on top.
		GUI.Label(GetShadowRect(rect), text, new GUIStyle(ShadowTextStyle){alignment = anchor});
		GUI.Label(rect, text, new GUIStyle(TextStyle){alignment = anchor});
	}

	public static void ShadowLabel(Rect rect, string text) {
		GUI.Label(GetShadowRect(rect), text, ShadowTextStyle);
		GUI.Label(rect, text, TextStyle);
	}

	public static void ShadowLabel(Rect rect, string text, GUIStyle style, GUIStyle shadow_style) {
		GUI.Label(GetShadowRect(rect), text, shadow_style);
		GUI.Label(rect, text, style);
	}
	
	/// <summary>
	/// The left cap is 1.5 button sizes wide and the right cap is rightWidth wide. The click area
	/// extends 1.5 button sizes on each side of the centre whatever rightWidth is: with 90-pixel
	/// buttons and a centre 200 wide, it is 470 wide and starts 135 left of the centre.
	/// </summary>
	public static bool DrawPartedButton(Rect centerRect, Texture2D leftPart, Texture2D rightPart, Texture2D centerPart, string text, float rightWidth) {
		GUI.DrawTexture(new Rect(centerRect.x - defaultButtonSizeX * 1.5f, centerRect.y, defaultButtonSizeX * 1.5f, centerRect.height), leftPart);
		GUI.DrawTexture(new Rect(centerRect.x + centerRect.width, centerRect.y, rightWidth, centerRect.height), rightPart);
		
		GUI.DrawTexture(centerRect, centerPart);
		
		ShadowLabel(centerRect, text);
		Rect fullScreenRect = new Rect(centerRect.x - defaultButtonSizeX * 1.5f, centerRect.y,
		                               centerRect.width + defaultButtonSizeX * 3, centerRect.height);
		return GUI.Button(fullScreenRect, string.Empty, defaultStyle);	
	}
	
	/// <summary>
	/// Returns true while the GUI repeat button is held or while any touch lies inside the rect,
	/// edges included.
	/// </summary>
	public static bool RepeatButton(Rect rect, Texture2D texture) {
		if (GUI.RepeatButton(rect, texture, defaultStyle)) return true;
		
		foreach (Touch touch in Input.touches) {
			// GUI rects measure y down from the top while touches measure y up from the bottom, so
			// y is flipped against the screen's height.
			if (touch.position.x >= rect.x && touch.position.x <= rect.x + rect.width &&
			    touch.position.y >= Screen.height - rect.y - rect.height && touch.position.y <= Screen.height - rect.y)
				return true;
		}
		
		return false;
	}

	public static bool Button(Rect rect, Texture2D texture, bool onEnd = true) {
		return GUI.Button(rect, texture, defaultStyle);
	}
}
