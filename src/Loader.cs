/*
 * Draws a lobby screen on Unity's legacy networking, where a player either hosts a server or types
 * an address and joins one. The host then starts the game by an RPC that loads the next scene on
 * every peer. Start computes every rectangle once from the screen size. Each frame, OnGUI picks
 * one of four panels from Network.isServer, Network.isClient and isWaitForServerClient, and the
 * connection callbacks change that flag and the heading text. Each button is drawn as three
 * texture slices under an untexted, full-size GUI.Button.
 */
using UnityEngine;

public class Loader : MonoBehaviour 
{
	public int nextSceneID;
	public GUIStyle textStyle;
	public GUIStyle smallTextStyle;
	/// <summary>
	/// Copy of textStyle with black text, so the inspector style keeps its own colour.
	/// </summary>
	private GUIStyle buttonStyle;

	public Texture2D rightCreateButtonPart;
	public Texture2D rightJoinButtonPart;
	public Texture2D leftButtonPart;
	public Texture2D middleButtonPart;
	public Texture2D rightButtonPart;

	/// <summary>
	/// Each array holds four rectangles from GetTrippleButtonRect: the click area followed by three
	/// texture slices.
	/// </summary>
	private Rect[] createServerRect;
	private Rect[] joinToServerRect;
	private Rect descriptionTopRect;
	private Rect ipAdressRect;
	private Rect[] connectButtonRect;	
	private Rect playersInfoRect;
	private Rect statusDescriptionRect;
	private Rect statusRect;
	private Rect[] backButtonRect;
	private Rect[] StartButtonRect;

	private string descriptionTop;	
	private string ipAdress;
	/// <summary>
	/// True while the address-entry panel should show; connecting or pressing Back clears it.
	/// </summary>
	private bool isWaitForServerClient;

	protected virtual void Start()
	{
		// Builds a new style from textStyle, so recolouring here leaves textStyle unchanged.
		buttonStyle = new GUIStyle(textStyle);
		buttonStyle.normal.textColor = Color.black;
		descriptionTop = string.Empty;
		ipAdress = "192.168.9.175";

		// Sizes scale with the screen. On 1920x1080, width is 576 and height 216, so
		// createServerRect starts at x 672, y 216.
		float width = Screen.width * 0.3f;
		float height = Screen.height * 0.2f;
				
		createServerRect = GetTrippleButtonRect(0.5f, 0.3f, width, height, false);
		joinToServerRect = GetTrippleButtonRect(0.5f, 0.55f, width, height, false);


		descriptionTopRect = GetRect(0.5f, 0.4f, width, height);
		ipAdressRect = GetRect(0.5f, 0.35f, width, height * 0.5f);
		connectButtonRect = GetTrippleButtonRect(0.5f, 0.5f, width, height * 0.5f, true);
		
		statusDescriptionRect = GetLeftRect(0.05f, 0.7f, Localizator.GetString("Connection status"), smallTextStyle);
		statusRect = GetLeftRect(0.05f, 0.75f, width, height * 0.5f);
		playersInfoRect = GetRect(0.5f, 0.6f, Screen.width * 0.5f, Screen.height * 0.3f);
		backButtonRect = GetTrippleButtonRect(0.9f, 0.1f, width * 0.5f, height * 0.5f, true);
			
		StartButtonRect = GetTrippleButtonRect(0.5f, 0.7f, width, height * 0.5f, true);	
		
	}
	
	protected virtual void OnGUI()
	{
		// GUI.skin is only available inside OnGUI, so the font sizes are set here on every frame.
		GUI.skin.button.fontSize = 30;
		GUI.skin.textField.fontSize = 30;

		// Idle panel: not hosting, not connected and not entering an address.
		if (!Network.isServer && !isWaitForServerClient && !Network.isClient)
		{
			if (DrawTrippleButton(createServerRect, leftButtonPart, middleButtonPart, rightCreateButtonPart, Localizator.GetString("Create Server"), buttonStyle))
			{
				CreateServer();
				descriptionTop = Localizator.GetString("Provide IP address to your friends");
				// The heading rectangle is measured again from the new text, because its width
				// depends on the string.
				descriptionTopRect = GetRect(0.5f, 0.2f, descriptionTop, textStyle);
			}
			


			if (DrawTrippleButton(joinToServerRect, leftButtonPart, middleButtonPart, rightJoinButtonPart, Localizator.GetString("Join to Server"), buttonStyle))
			{
				descriptionTop = Localizator.GetString("Put server IP address here");
				descriptionTopRect = GetRect(0.5f, 0.2f, descriptionTop, textStyle);
				
				// Switches to the address-entry panel from the next frame on, since no Network
				// flag changes yet.
				isWaitForServerClient = true;
			}

			if (DrawTrippleButton(backButtonRect, leftButtonPart, middleButtonPart, rightButtonPart, Localizator.GetString("Back"), buttonStyle))
			{
				Application.LoadLevel(0);
			}
		}
		else if (Network.isServer)
		{
			GUI.Label(descriptionTopRect, descriptionTop, textStyle);
			
			GUI.Label(ipAdressRect, Network.player.ipAddress, textStyle);
			
			DisplayConnectionStatus();
			DisplayConnectedPlayersTable();

			if (DrawTrippleButton(StartButtonRect, leftButtonPart, middleButtonPart, rightButtonPart, Localizator.GetString("Start Game"), buttonStyle))
			{
				// RPCMode.All runs StartGame on the host too, so every peer loads nextSceneID.
				// This needs a NetworkView on this object.
				networkView.RPC("StartGame", RPCMode.All);
			}

			if (DrawTrippleButton(backButtonRect, leftButtonPart, middleButtonPart, rightButtonPart, Localizator.GetString("Back"), buttonStyle))
			{
				DisconnectFromServer();
			}
		}
		else if (Network.isClient)
		{
			GUI.Label(descriptionTopRect, descriptionTop, textStyle);

			// Reuses the connect button's position for disconnecting.
			if (DrawTrippleButton(connectButtonRect, leftButtonPart, middleButtonPart, rightButtonPart, Localizator.GetString("Disconnect from Server"), buttonStyle))
			{
				DisconnectFromServer();
			}

			DisplayConnectionStatus();

			if (DrawTrippleButton(backButtonRect, leftButtonPart, middleButtonPart, rightButtonPart, Localizator.GetString("Back"), buttonStyle))
			{
				DisconnectFromServer();
				isWaitForServerClient = false;
			}
		}
		else if (isWaitForServerClient)
		{
			GUI.Label(descriptionTopRect, descriptionTop, textStyle);
			
			// TextField returns the edited text each frame; storing it keeps what the user typed.
			ipAdress = GUI.TextField (ipAdressRect, ipAdress);
			
			if (DrawTrippleButton(connectButtonRect, leftButtonPart, middleButtonPart, rightButtonPart, Localizator.GetString("Connect to Server"), buttonStyle))
			{
				// Network.Connect is asynchronous. Success arrives later through
				// OnConnectedToServer and Network.isClient.
				JoinToServer();
			}
			
			DisplayConnectionStatus();

			if (DrawTrippleButton(backButtonRect, leftButtonPart, middleButtonPart, rightButtonPart, Localizator.GetString("Back"), buttonStyle))
			{
				isWaitForServerClient = false;
			}
			
		}
		
	}

	/// <summary>
	/// Unity calls this on the client once connected. Clearing the flag leaves the client panel,
	/// chosen by Network.isClient.
	/// </summary>
	protected virtual void OnConnectedToServer()
	{
		descriptionTop = Localizator.GetString("Wait while server starting the game");
		descriptionTopRect = GetRect(0.5f, 0.2f, descriptionTop, textStyle);
		
		isWaitForServerClient = false;
	}
	
	/// <summary>
	/// Branches on Network.isServer at callback time. The host drops back to the idle panel, and
	/// others return to address entry with its heading restored.
	/// </summary>
	protected virtual void OnDisconnectedFromServer()
	{
		if(Network.isServer)
		{
			isWaitForServerClient = false;
		}
		else
		{
			isWaitForServerClient = true;
			
			descriptionTop = Localizator.GetString("Put server IP address here");
			descriptionTopRect = GetRect(0.5f, 0.2f, descriptionTop, textStyle);
		}
	}

	protected virtual void CreateServer()
	{
		// Accepts up to 10 connections on port 25000 with NAT punchthrough off. JoinToServer uses
		// the same port.
		Network.InitializeServer(10, 25000, false);
	}
	
	protected virtual void JoinToServer()
	{
		Network.Connect(ipAdress, 25000);
	}

	/// <summary>
	/// The string "StartGame" passed to networkView.RPC must match this method's name.
	/// </summary>
	[RPC]
	protected virtual void StartGame()
	{
		Application.LoadLevel(nextSceneID);
	}
	
	protected virtual void DisconnectFromServer()
	{
		Network.Disconnect();
	}
	
	/// <summary>
	/// Lays out a header row, a row for this machine, then one row per entry in
	/// Network.connections. Each row gives the player, IP address and last ping, all positioned
	/// inside playersInfoRect.
	/// </summary>
	private void DisplayConnectedPlayersTable()
	{
		NetworkPlayer[] connections = Network.connections;
		
		GUILayout.BeginArea(playersInfoRect, smallTextStyle);
		
		GUILayout.BeginHorizontal();
		
		GUILayout.Label(Localizator.GetString("Player ID"), smallTextStyle);
		GUILayout.FlexibleSpace();
		GUILayout.Label(Localizator.GetString("Player IP address"), smallTextStyle);
		GUILayout.FlexibleSpace();
		
		GUILayout.Label(Localizator.GetString("Ping"), smallTextStyle);
		
		GUILayout.EndHorizontal();
		GUILayout.BeginHorizontal();
		
		GUILayout.Label(Network.player.ToString(), smallTextStyle);
		GUILayout.FlexibleSpace();
		GUILayout.Label(Network.player.ipAddress, smallTextStyle);
		GUILayout.FlexibleSpace();
		GUILayout.Label(Network.GetLastPing(Network.player).ToString(), smallTextStyle);
		
		GUILayout.EndHorizontal();
		
		GUILayout.BeginVertical();
		for (int i = 0; i < connections.Length; i++)
		{
			GUILayout.BeginHorizontal();
			GUILayout.Label(connections[i].ToString(), smallTextStyle);
			
			GUILayout.FlexibleSpace();
			GUILayout.Label(connections[i].ipAddress, smallTextStyle);
			
			GUILayout.FlexibleSpace();
			GUILayout.Label(Network.GetLastPing(connections[i]).ToString(), smallTextStyle);
			
			GUILayout.EndHorizontal();
		}
		GUILayout.EndVertical();
		
		GUILayout.EndArea();
	
	}

	private void DisplayConnectionStatus()
	{
		GUI.Label(statusDescriptionRect, Localizator.GetString("Connection status"), smallTextStyle);
		// Shows the NetworkPeerType name, such as Disconnected, Connecting, Server or Client.
		GUI.Label(statusRect, Network.peerType.ToString(), smallTextStyle);
	}

	#region Helpers 

	/// <summary>
	/// left and top are screen fractions that give the centre. For example, 0.5, 0.3 with 576x216
	/// on 1920x1080 gives x 960-288=672 and y 324-108=216.
	/// </summary>
	protected Rect GetRect(float left, float top, float width, float height)
	{
		return new Rect(Screen.width * left - width / 2, Screen.height * top - height / 2, width, height);
	}
	
	/// <summary>
	/// The size comes from style.CalcSize, so the rectangle fits the text exactly.
	/// </summary>
	protected Rect GetRect(float left, float top, string contentString, GUIStyle style)
	{
		Vector2 size = style.CalcSize(new GUIContent(contentString));
		return new Rect(Screen.width * left - size.x / 2, Screen.height * top - size.y / 2, size.x, size.y);
	}

	protected Rect GetRect(float left, float top, GUIContent content, GUIStyle style)
	{
		Vector2 size = style.CalcSize(content);
		return new Rect(Screen.width * left - size.x / 2, Screen.height * top - size.y / 2, size.x, size.y);
	}
	
	/// <summary>
	/// Here left is the left edge as a screen fraction, while top is still the vertical centre.
	/// </summary>
	protected Rect GetLeftRect(float left, float top, float width, float height)
	{
		return new Rect(Screen.width * left, Screen.height * top - height / 2, width, height);
	}
	
	protected Rect GetLeftRect(float left, float top, string contentString, GUIStyle style)
	{
		Vector2 size = style.CalcSize(new GUIContent(contentString));
		return new Rect(Screen.width * left, Screen.height * top - size.y / 2, size.x, size.y);
	}
	
	/// <summary>
	/// Simple buttons split the width 10/80/10 percent. Otherwise the split is 10/60/30, widening
	/// the right piece that shows the create or join texture. With width 576, the second layout
	/// gives slices of 57.6, 345.6 and 172.8 starting at x, x+57.6 and x+403.2.
	/// </summary>
	protected Rect[] GetTrippleButtonRect(float left, float top, float width, float height, bool isSimpleButton)
	{
		Rect[] trippleRects = new Rect[4]; //0 fo full button, 1-3 for left,central,right textures
		
		trippleRects[0] = GetRect(left, top, width, height);
		
		if (isSimpleButton)
		{
			trippleRects[1] = new Rect(Screen.width * left - width / 2, Screen.height * top - height / 2, width * 0.1f, height);
			trippleRects[2] = new Rect(Screen.width * left - width / 2 + width * 0.1f, Screen.height * top - height / 2, width * 0.8f, height);
			trippleRects[3] = new Rect(Screen.width * left - width / 2 + width * 0.9f, Screen.height * top - height / 2, width * 0.1f, height);
		}
		else
		{
			trippleRects[1] = new Rect(Screen.width * left - width / 2, Screen.height * top - height / 2, width * 0.1f, height);
			trippleRects[2] = new Rect(Screen.width * left - width / 2 + width * 0.1f, Screen.height * top - height / 2, width * 0.6f, height);
			trippleRects[3] = new Rect(Screen.width * left - width / 2 + width * 0.7f, Screen.height * top - height / 2, width * 0.3f, height);
		}
		
		return trippleRects;
	}
	
	/// <summary>
	/// Expects at least four rectangles. Textures and the label go into the slices, then a button
	/// with empty text is drawn last over rects[0], so clicks anywhere on the composed shape
	/// register. Returns true only on the frame of the click.
	/// </summary>
	protected bool DrawTrippleButton(Rect[] rects, Texture2D leftTexture, Texture2D centerTexture, Texture2D rightTexture, string text, GUIStyle style)
	{
		GUI.DrawTexture(rects[1], leftTexture);
		GUI.DrawTexture(rects[2], centerTexture);		
		GUI.DrawTexture(rects[3], rightTexture);

		GUI.Label(rects[2], text, style);
		
		if (GUI.Button(rects[0], string.Empty, style))
		{
			return true;
		}
		
		return false;
	}

	#endregion
}
