/*
 * Lists the screens the interface can show, from menus and lobby to game results.
 */
using UnityEngine;

public enum InterfaceMode
{
	None,
	MainMenu,
	Settings,
	LevelSelect,
	MultiplayerSelect,
	Lobby,
	Game,
	GameMenu,
	Win,
	Loose
}
