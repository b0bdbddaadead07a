/*
 * Controls the player's gun. On start it spawns four model variants under the Player object and
 * shows one, chosen from GameManager.itemClick when GameManager.isChoosed is set. While the level
 * is not complete and GameManager.cdNotfullbtn is set, it fires bullets at fireRate intervals, but
 * only when the player is not moving and GameStarted is true. Without power, each shot drains
 * GameUI's mask by 4, and the mask refills 0.1 per frame up to 78; with hasPower, set by
 * LevelScript on the final step, shots cost nothing. It also shows or hides the obstacle counter
 * and the BossLevel panel based on LevelScript's step.
 */
using MyBox;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
    [Foldout("Player Settings", true)]
    public Transform ShootPosition;
    public float ShootDelay;
    public GameObject BulletPrefab;
    public GameObject ObstacleToDestroy;
    public Text CurrentObstacleToDestroytext;
    Vector3 tankPos;
    GameObject tank;
    GameObject player;
    GameObject canvas;
    GameObject HuoPao;
    GameObject HuoPao1;
    GameObject HuoPao2;
    GameObject HuoPao3;
    GameObject HuoPao4;
    /// <summary>
    /// Awake sets this to the latest instance; LevelScript reads TimeImage through it.
    /// </summary>
    public static PlayerController _instance;

    private void Awake()
    {
        _instance = this;
    }

    public Image TimeImage;

    public float fireRate;
    /// <summary>
    /// Holds the Time.time after which the next shot is allowed.
    /// </summary>
    private float nextFire;
    public float force;


    public float maxTime;
    public float timefirfire;

    [Foldout("Player Settings", false)]
    public Transform Player;

    public MovePlayer movePlayer;


    public bool IsMoving;
    public GameObject BossLevel;


    // Start is called before the first frame update
    void Start()
    {
        // These scene objects are found by name; Player becomes the parent of the spawned models.
        tank = GameObject.Find("Cube");
        tank.SetActive(false);
        player = GameObject.Find("Player");
        // Loads prefabs cube1 to cube4 from Resources. Only the first stays active and is named
        // choosedPlayer, the name hidePlayer searches for.
        HuoPao1 = Resources.Load<GameObject>("cube1");
        HuoPao1 = Instantiate(HuoPao1, this.transform.position, Quaternion.Euler(new Vector3(270, 0, 0)));
        HuoPao1.transform.name = "choosedPlayer";
        HuoPao1.gameObject.transform.SetParent(player.transform);
        HuoPao2 = Resources.Load<GameObject>("cube2");
        HuoPao2 = Instantiate(HuoPao2, this.transform.position, Quaternion.Euler(new Vector3(270, 0, 0)));
        HuoPao2.gameObject.transform.SetParent(player.transform);
        HuoPao2.SetActive(false);
        HuoPao3 = Resources.Load<GameObject>("cube3");
        HuoPao3 = Instantiate(HuoPao3, this.transform.position, Quaternion.Euler(new Vector3(270, 0, 0)));
        HuoPao3.gameObject.transform.SetParent(player.transform);
        HuoPao3.SetActive(false);
        HuoPao4 = Resources.Load<GameObject>("cube4");
        HuoPao4 = Instantiate(HuoPao4, this.transform.position, Quaternion.Euler(new Vector3(270, 0, 0)));
        HuoPao4.gameObject.transform.SetParent(player.transform);
        HuoPao4.SetActive(false);
        canvas = gameObject.transform.Find("Canvas").gameObject;
        if (canvas != null)
        {
            canvas.gameObject.SetActive(false);
        }
        if(GameManager.isChoosed){
            chooseplayerCube();
        }
   
    }
    private void hidePlayer()
    {
        GameObject objPlayer = player.transform.Find("choosedPlayer").gameObject;
        if (objPlayer)
        {
            objPlayer.SetActive(false);
        }
    }
    private void chooseplayerCube()
    {
        Debug.Log("chooseplayerCube");
        Debug.Log(GameManager.itemClick + "GameManager.itemClickGameManager.itemClick");
        // itemClick counts from zero, so itemClick 1 becomes case 2 and shows HuoPao2. Case 1
        // keeps the first model and leaves HuoPao unset.
        switch (GameManager.itemClick+1)
        {
            case 1:
                break;
            case 2:
                HuoPao1.SetActive(false);
                HuoPao3.SetActive(false);
                HuoPao4.SetActive(false);
                HuoPao2.SetActive(true);

                HuoPao = HuoPao2;
                break;
            case 3:
                HuoPao1.SetActive(false);
                HuoPao2.SetActive(false);
                HuoPao3.SetActive(false);
                HuoPao3.SetActive(true);

                HuoPao = HuoPao3;
                break;
            case 4:
                HuoPao1.SetActive(false);
                HuoPao2.SetActive(false);
                HuoPao3.SetActive(false);
                HuoPao4.SetActive(true);

                HuoPao = HuoPao4;
                break;

        }
    }
    /// <summary>
    /// Fires one bullet marked isSuperBullet with its first child shown. One second later it clears
    /// GameManager.updateFlag, which delayFire checks before firing a plain bullet.
    /// </summary>
    public void CreateBullet()
    {
        GameObject bullet = Instantiate(BulletPrefab, ShootPosition.position, ShootPosition.rotation);
        bullet.transform.GetChild(0).transform.gameObject.SetActive(true);
        bullet.GetComponent<Rigidbody>().velocity = force * ShootPosition.forward;
        bullet.GetComponent<BulletScript>().isSuperBullet = true;
        StartCoroutine(updateBeFale());
    }
    IEnumerator updateBeFale()
    {
        yield return new WaitForSeconds(1f);
        GameManager.updateFlag = false;
    }
    IEnumerator delayFire()
    {
        yield return new WaitForSeconds(0.01f);
        if (!GameManager.updateFlag)
        {
            GameObject bullet1 = Instantiate(BulletPrefab, ShootPosition.position, ShootPosition.rotation);
            bullet1.GetComponent<Rigidbody>().velocity = force * ShootPosition.forward;
        }


    }
    // Update is called once per frame
    void Update()
    {
        if (!GameManager._gameManager.LevelComplere)
        {
            if (!GameManager.hasPower)//没能量时
            {
                //如果没充能
                if (!GameManager.isCdFull)
                {
                    // The mask refills by 0.1 per frame, so going from 0 to the 78 cap takes about
                    // 780 frames.
                    GameUI._Instance.mask.y += 0.1f;
                    if (GameUI._Instance.mask.y >= 78f)
                    {
                        GameUI._Instance.mask.y = 78f;
                    }

                }
                if (GameManager.cdNotfullbtn && !IsMoving && GameManager._gameManager.GameStarted)
                {
                    if (GameManager.cdNotfullbtn && Time.time > nextFire)
                    {
                        // Each shot costs 4: from a full 78, the twentieth shot takes it to -2 and
                        // calls cdFull.
                        GameUI._Instance.mask.y -= 4;
                        if (GameUI._Instance.mask.y <= 0)
                        {
                            GameUI._Instance.cdFull();
                        }
                        nextFire = Time.time + fireRate;
                        GameObject bullet = Instantiate(BulletPrefab, ShootPosition.position, ShootPosition.rotation);
                        bullet.GetComponent<Rigidbody>().velocity = force * ShootPosition.forward;
                    }
                }
                else
                {
                    // When not firing, timefirfire adds elapsed time until it reaches maxTime; the
                    // last addition can pass maxTime by up to one frame.
                    if (timefirfire < maxTime)
                    {
                        timefirfire = timefirfire + Time.deltaTime;
                    }
                }
                // The counter panel is hidden while the player moves between towers. Once the
                // player stops it comes back, with BossLevel shown only on the last step.
                if (IsMoving)
                {
                    CurrentObstacleToDestroytext.transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    if (FindObjectOfType<LevelScript>().i == FindObjectOfType<LevelScript>().StepsInLevel - 1)
                    {
                        BossLevel.SetActive(true);
                    }
                    else
                    {
                        BossLevel.SetActive(false);
                    }
                    CurrentObstacleToDestroytext.transform.parent.gameObject.SetActive(true);

                }
                CurrentObstacleToDestroytext.text = GameManager._gameManager.CurrentObstaclestoDestroy.ToString();
            }
            else
            {
                // Fires on the same rule as the no-power branch but leaves the mask untouched.
                if (GameManager.cdNotfullbtn && !IsMoving && GameManager._gameManager.GameStarted)
                {
                    if (GameManager.cdNotfullbtn && Time.time > nextFire)
                    {
                        nextFire = Time.time + fireRate;
                        GameObject bullet = Instantiate(BulletPrefab, ShootPosition.position, ShootPosition.rotation);
                        bullet.GetComponent<Rigidbody>().velocity = force * ShootPosition.forward;
                    }
                }
                else
                {
                }
                if (IsMoving)
                {
                    CurrentObstacleToDestroytext.transform.parent.gameObject.SetActive(false);
                }
                else
                {
                    if (FindObjectOfType<LevelScript>().i == FindObjectOfType<LevelScript>().StepsInLevel - 1)
                    {
                        BossLevel.SetActive(true);
                    }
                    else
                    {
                        BossLevel.SetActive(false);
                    }
                    CurrentObstacleToDestroytext.transform.parent.gameObject.SetActive(true);

                }
                CurrentObstacleToDestroytext.text = GameManager._gameManager.CurrentObstaclestoDestroy.ToString();
            }
        }     
    }


}
