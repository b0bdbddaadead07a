using UnityEngine;

/// <summary>
/// Holds the game's shared state: the statics that the UI and the player read and set, and the
/// level's progress on the one GameManager of the scene.
/// </summary>
public class GameManager : MonoBehaviour
{
    public static GameManager _gameManager;

    // Hits so far, shown by GameUI.
    public static int score;
    // True while the background is held down.
    public static bool cdNotfullbtn;
    public static bool isCdFull;
    // True for one second after a super bullet.
    public static bool updateFlag;
    public static bool isSuperBullet;
    public static bool isGameUI;
    // Set on the boss stage once only the treasure is left.
    public static bool hasPower;
    // Set by the cannon chooser; itemClick is zero-based.
    public static bool isChoosed;
    public static int itemClick;

    public bool GameStarted;
    public bool CanFire;
    public bool LevelComplere;
    public int CurrentObstaclestoDestroy;
    public int CurrentStep;
    public Shader TochangeShader;

    void Awake()
    {
        _gameManager = this;
    }
}
