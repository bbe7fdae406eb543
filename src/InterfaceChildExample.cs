/*
 * When Init is called it sets a rect over the middle third of the screen, and each GUI pass draws
 * a button there with Interface.TextStyle.
 */
using UnityEngine;

public class InterfaceChildExample : ParentInterface {
	private Rect myRect;

  public override void Init()
  {
    myRect = new Rect(Screen.width/3, Screen.height/3, Screen.width/3, Screen.height/3);
  }

	public void OnGUI() {
		GUI.Button(myRect,"TEST", Interface.TextStyle);
  }
}
