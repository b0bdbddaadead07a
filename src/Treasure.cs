/*
 * Watches its health and, once it reaches zero, plays an opening sequence, then awards diamonds
 * and shows the win screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Treasure : MonoBehaviour {
    public int TreasureHealth;
    bool Complete = false;
    public int DiamondToEarn;
    public GameObject DiamondObj;
    public GameObject DiamondObj2;
    public GameObject TrunkDoor;

    void Start() {
        DiamondObj.SetActive(false);
        DiamondObj2.SetActive(true);
    }

    void Update() {
        if (!Complete && TreasureHealth <= 0) {
            // Set first so the coroutine starts only once, even though health stays at or below
            // zero every frame.
            Complete = true;
            // Detaching makes localPosition world space for the tweens below.
            transform.parent = null;
            StartCoroutine(FinalAct());
        }
    }
    IEnumerator FinalAct() {
        FindObjectOfType<LevelScript>().ringMaterials[FindObjectOfType<LevelScript>().ringMaterials.Length - 1].material.color = Color.white;
        // Rises 10 units over one second, then drops back over 0.2 seconds with ease-in; each wait
        // matches its tween's length.
        LeanTween.moveLocalY(gameObject, transform.localPosition.y + 10, 1);
        yield return new WaitForSeconds(1);
        LeanTween.moveLocalY(gameObject, transform.localPosition.y - 10, 0.2f).setEaseInQuad();
        yield return new WaitForSeconds(0.2f);
        LeanTween.rotateX(TrunkDoor, transform.localEulerAngles.x - 90, 1);
        var direction = FindObjectOfType<PlayerController>().transform.position - transform.position;
        Quaternion rotation = Quaternion.LookRotation(direction);
        // A blend factor of 1 yields the target rotation outright, so the object faces the player.
        transform.rotation = Quaternion.Slerp(transform.rotation, rotation, 1);

        yield return new WaitForSeconds(1);
        DiamondObj.SetActive(true);
        DiamondObj2.SetActive(false);
        FindObjectOfType<LevelScript>().ConfetiEffect.SetActive(true);
        yield return new WaitForSeconds(2);
        handlerWin();
        SoundManager._soundManager.play("Win");
        GameManager.hasPower = false;
    }

    private void handlerWin(){
        int time = PlayerPrefs.GetInt("WinTime");
        int sceneIndex = SceneManager.GetActiveScene().buildIndex;
        // Rewards only when the scene index equals the saved win count and that count is below
        // 100. Example: WinTime 9 in scene 9 becomes 10, which earns (10/10+1)*4 = 8 diamonds.
        if (time < 100 && sceneIndex == time){
            PlayerPrefs.SetInt("WinTime", (PlayerPrefs.GetInt("WinTime") + 1));
            int winTime =  PlayerPrefs.GetInt("WinTime");
            int earnNum = (winTime / 10 + 1) * 4;
            PlayerPrefs.SetInt("diamondNum", (PlayerPrefs.GetInt("diamondNum") + earnNum));
            //完成关卡就增加钻石数量
            GameUI._Instance.showDiamondNum();
        }
        WinUI._Instance.show();
    }
}
