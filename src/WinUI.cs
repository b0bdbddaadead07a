using FairyGUI;
using UnityEngine;

/**
 * @target 胜利界面的UI
 */
public class WinUI : MonoBehaviour
{
	private GComponent mainCom;

	public static WinUI _Instance;

	void Awake()
	{
		_Instance = this;
		// Loaded here too, so that this does not depend on GameUI's Awake running first.
		UIPackage.AddPackage("UI/MainView");
		mainCom = UIPackage.CreateObject("MainView", "WinUI").asCom;
		GRoot.inst.AddChild(mainCom);
		mainCom.visible = false;
	}

	/**
	 * @目标： 显示胜利界面
	 */
	public void show()
	{
		mainCom.visible = true;
	}
}
