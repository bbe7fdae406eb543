/*
 * Subclasses Loader and overrides each of its virtual methods only to call the base version. Its
 * behaviour therefore matches Loader, and StartGame stays marked as an RPC.
 */
using UnityEngine;

public class NetworkLoader : Loader 
{
	protected override void Start()
	{
		base.Start();
	}
	
	protected override void OnGUI()
	{
		base.OnGUI();
	}

	protected override void CreateServer()
	{
		base.CreateServer();
	}
	
	protected override void JoinToServer()
	{
		base.JoinToServer();
	}
	
	protected override void DisconnectFromServer()
	{
		base.DisconnectFromServer();
	}
	
	protected override void OnConnectedToServer()
	{
		base.OnConnectedToServer();
	}
	
	protected override void OnDisconnectedFromServer()
	{
		base.OnDisconnectedFromServer();
	}

	[RPC]
	protected override void StartGame()
	{
		base.StartGame();
	}
}
