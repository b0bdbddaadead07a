/*
 * Builds the in-game FairyGUI screen and passes touches and counters between it and GameManager's
 * static state. Awake loads the package, creates the view, caches its children and attaches touch
 * handlers, so it has to run before anything calls the show or count methods through _Instance.
 * Touching the CD button fires a bullet when GameManager.isCdFull is set, and opens an ad
 * placement when it is not. Holding the background keeps GameManager.cdNotfullbtn true for as long
 * as the touch lasts.
 */
using FairyGUI;
using UnityEngine;
using UnityEngine.SceneManagement;

/**
 * @target 游戏界面的UI
 */
public class GameUI : MonoBehaviour
{
	private GComponent mainCom;
	//主UI

	private GComponent cd;
	//cd控件

	private GImage img_Jia;
	//Cd上的加号图片

	private GComponent btn_close;
	//关闭按钮

	private GList list;
	//列表

	private GTextField tex_destroyNum;
	//数字
	private GTextField tex_diamondNum;

	public GImage mask;
	//cd的遮罩

	private GComponent img_jia;

	private GComponent backGround;

	private GTextField Tex_levelNum;

    private GComponent CDBackGround;

	/// <summary>
	/// Not assigned in this class; while it is true, the plus image is shown at Start and after
	/// each fired shot.
	/// </summary>
	public bool isCdReadey;

	private int maskFulledNum = 81;
	//cd遮罩满了的时候的Y坐标

	public static GameUI _Instance;

	void Awake()
	{
		// Static handle through which other scripts, such as Treasure, refresh the diamond count
		// and call show.
		_Instance = this;

		// Design size is 640 by 1136; FairyGUI scales content from this size to the actual screen.
		GRoot.inst.SetContentScaleFactor(640, 1136);
		//需要FairyGUI管理Package，才能方便随时查找和使用组件，调试器才能正常工作。
		//加载UI包
		UIPackage.AddPackage("UI/MainView");

		//创建组件
		mainCom = UIPackage.CreateObject("MainView", "GameUI").asCom;
		//将组件添加到舞台上
		GRoot.inst.AddChild(mainCom);
		//因为舞台的初始尺寸是适应设计尺寸的，如果本组件不需要自适应，就直接设置好size了，
		//否则需要设置component和stage的关联关系。
		mainCom.SetSize(GRoot.inst.width, GRoot.inst.height);
		//添加关联，组件尺寸会随着屏幕的尺寸自动调整
		mainCom.AddRelation(GRoot.inst, RelationType.Size);
		//通过相关变量创建对应的组件
		Tex_levelNum = mainCom.GetChild("Tex_levelNum").asTextField;
		tex_destroyNum = mainCom.GetChild("tex_destroyNum").asTextField;
		tex_diamondNum = mainCom.GetChild("tex_diamondNum").asTextField;
        cd = mainCom.GetChild("cd").asCom;
		// Touch begin, not a click, triggers the CD action, so it runs as soon as the finger
		// lands.
		cd.onTouchBegin.Add(btnCdOnClick);
		img_Jia = cd.GetChild("img_jia").asImage;
        img_Jia.visible = false;
		backGround = mainCom.GetChild("backGround").asCom;
		backGroundOnEvent();
        CDBackGround = cd.GetChild("CDBackGround").asCom;
		mask = CDBackGround.GetChild("mask").asImage;
		showDiamondNum();
		// Checks readiness of the same ad placement that btnCdOnClick opens when the bar is not
		// full.
		SDKManager.Instance.IsAdReady("dj_mfzs");
	}

	void Start()
	{
		// Start runs after Awake, so the bar begins empty and the plus image appears only if
		// isCdReadey was already true.
		hideCd();
		showjiaImg();
	}

	/**
	 * @发射子弹数字显示
	 */
	public void showScore()
	{
		//调用GameManage的数字，显示发射的子弹数量
		tex_destroyNum.text = GameManager.score + "";
	}
	public void showDiamondNum()
    {
		int diamondNum = PlayerPrefs.GetInt("diamondNum");
		tex_diamondNum.text = diamondNum + "";
	}
	/**
	 * @目标：进入游戏加载
	 */
	public void backGroundOnEvent()
	{
		Debug.Log("backGroundOnEvent");
		backGround.onTouchBegin.Add(backGroundOnTouchBegin);
		backGround.onTouchEnd.Add(backGroundOnTouchEnd);
	}
	public void backGroundOnTouchBegin()
    {
		// Stays true only between touch begin and touch end on the background.
		GameManager.cdNotfullbtn = true;
	}
	public void backGroundOnTouchEnd()
	{
		GameManager.cdNotfullbtn = false;
	}
	/**
	 * @目标：显示加号图片
	 */
	public void showjiaImg()
	{
		if(isCdReadey == true)
			img_Jia.visible = true;
	}

	/**
	 * @目标：CD条充满的时候设置的属性
	 */
	public void cdFull()
	{
		Debug.Log("kkkkkkkkkkkcdFullcdFullcdFull");
		// A y of 0 is the filled position of the mask; btnCdOnClick moves it back to 78 after a
		// shot.
		mask.y = 0;
		//cd条满的状态
		GameManager.isCdFull = true;
        //隐藏cd按钮的加号图标
        img_Jia.visible = false;
		if(SoundManager._soundManager) SoundManager._soundManager.play("FullCd");
	}

	/**
	 * @主游戏界面点击cd按钮
	 */
	public void btnCdOnClick()
	{
		//判断CD是否充满并且已经进入游戏
		if (GameManager.isCdFull == true && GameManager._gameManager.GameStarted && PlayerController._instance.IsMoving == false)
		{
			GameManager.updateFlag = true;
			if(SoundManager._soundManager) SoundManager._soundManager.play("BulletFire");
			Debug.Log("btnCdOnClick");
			// Clearing the flag here sends a repeated touch into the ad branch instead of firing
			// again.
			GameManager.isCdFull = false;
			//生成子弹
			PlayerController._instance.CreateBullet();
			mask.y = 78;
			//显示加号按钮
			if (isCdReadey == true)
				img_Jia.visible = true;
			//隐藏CD按钮
			hideCd();
		} else if(GameManager.isCdFull == false)
        {
            // Reached only when the bar is empty; when it is full but the game has not started or
            // the player is moving, the touch does nothing.
            SDKManager.Instance.OpenAd("dj_mfzs");
            SoundManager._soundManager.stop("BG");
        }
	}

	/**
	 * @目标：设置CD按钮显示
	 */
	public void showCd()
	{
		// Marks the bar full and turns off the super bullet state; nothing visual changes here.
		GameManager.isCdFull = true;
		GameManager.isSuperBullet = false;
	}

	/**
	 * @目标： 设置CD按钮隐藏
	 */
	public void hideCd()
	{
		GameManager.isCdFull = false;
	}

	/**
	 * @目标： 显示GameUI界面
	 */
	public void show()
	{
		mainCom.visible = true;
		SDKManager.Instance.OpenAd("banner");
		GameManager.isGameUI = true;
	}

	/**
	 * @目标： 隐藏界面
	 */
	public void hide()
	{
		mainCom.visible = false;
	}

	/**
	 * @目标： 显示游戏关卡数
	 */
	public void showTexLevel(string level)
	{
		Debug.Log("showTexLevelshowTexLevel");
		// Showing the screen also opens the banner ad, before the level text and score are
		// written.
		show();
		Tex_levelNum.text = level;
        showScore();
    }

}
