/*
 * Runs a level as a series of towers that are played one step at a time, with field i as the
 * current step index into Towers, RotatingRings and ringMaterials. Start raises the current tower,
 * enables its obstacle colliders and seeds GameManager's obstacle counter. LateUpdate waits until
 * that tower is empty and the counter is zero, then starts MovePlayer.Move. Move sets ReachedNext
 * when it is done, which LateUpdate consumes to advance i and call SpawnLevel for the next tower.
 * On the final step, clearing the tower marks the level complete after one second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelScript : MonoBehaviour
{
    public bool Finished;
    /// <summary>
    /// Each tower's children are its obstacles, except the last child, which never gets its
    /// collider enabled here and is left out of the obstacle count.
    /// </summary>
    public GameObject[] Towers;
    public PlayerController playerControl;
    public Transform[] Positions;
    public GameObject[] RotatingRings;
    public bool ReachedNext;
    /// <summary>
    /// Only LateUpdate advances this; PlayerController reads it to show BossLevel on the final
    /// step.
    /// </summary>
    public int i;
    public int StepsInLevel;
    public MeshRenderer[] ringMaterials;
    public Color FinalColor;
    public Treasure TreasureScript;
    public GameObject ConfetiEffect;

    public List<Vector2> RingToActivate = new List<Vector2>(4);

    private void Awake()
    {
        // Every tower starts at the same local height, before Start or SpawnLevel raises it.
        foreach (GameObject obj in Towers)
        {
            obj.transform.localPosition = new Vector3(0f, 0.5f, 0f);
        }
    }
    void Start()
    {

        Debug.Log("kkkkkkkkkkkkkkkkkkk11111111");
        GameUI._Instance.showTexLevel(SceneManager.GetActiveScene().buildIndex + "");
        Debug.Log("kkkkkkkkkkkkkkkkkkk222222222222");
        for (int i = 0; i < Towers.Length; i++)
        {
            // Colliders are switched off on every tower, so only the tower being played can be
            // hit.
            for (int j = 0; j < Towers[i].transform.childCount - 1; j++)
            {
                Towers[i].transform.GetChild(j).GetComponent<Collider>().enabled = false;
            }
        }
        RingToActivate.Clear();
        StepsInLevel = Towers.Length;
        // Example: a tower with 5 children gives a counter of 4 and rises 4 units over 2 seconds,
        // one unit per obstacle.
        GameManager._gameManager.CurrentObstaclestoDestroy = Towers[i].transform.childCount - 1;


        for (int j = 0; j < Towers[i].transform.childCount - 1; j++)
        {
            Towers[i].transform.GetChild(j).GetComponent<Collider>().enabled = true;
        }
        // Tween order: raise the tower, then lift the ring 0.006, then recolour ring material
        // slots 0 and 2 and allow play, so each ring renderer needs at least three materials.
        LTSeq tween = LeanTween.sequence(true);
        tween.append(LeanTween.moveY(Towers[i], (Towers[i].transform.localPosition.y) + (Towers[i].transform.childCount - 1), 2f).setEaseInSine());
        tween.append(LeanTween.moveLocalY(RotatingRings[i], (RotatingRings[i].transform.localPosition.y) + 0.006f, 1).setEaseOutQuad());
        tween.append(() =>
        {
       
            ringMaterials[i].materials[0].color = FinalColor;
            ringMaterials[i].materials[2].color = FinalColor;
            GameManager._gameManager.GameStarted = true;
            GameManager._gameManager.CanFire = true;
        });


    }
    private void LateUpdate()
    {
        if (!GameManager._gameManager.LevelComplere)
        {
            // On the final step, once one child remains, the ring and timer image are hidden and
            // hasPower lets PlayerController fire without draining the mask.
            if (i == FindObjectOfType<LevelScript>().StepsInLevel - 1 && Towers[i].transform.childCount == 1)
            {
                RotatingRings[i].SetActive(false);
                PlayerController._instance.TimeImage.gameObject.SetActive(false);
                GameManager.hasPower = true;
            }
            // A step is cleared when the tower has no children and the shared counter is at zero;
            // Finished keeps this branch from starting another move every frame until ReachedNext
            // resets it.
            if (Towers[i].transform.childCount == 0 && !Finished && GameManager._gameManager.CurrentObstaclestoDestroy <= 0)
            {
                ringMaterials[i].materials[0].color = Color.white;
                ringMaterials[i].materials[2].color = Color.white;
                 if (i == FindObjectOfType<LevelScript>().StepsInLevel - 1)
                {

                     if (Towers[i].transform.childCount == 0)
                     {
                        Debug.Log("Level Complete");
                        // delayLevelComplere sets LevelComplere one second later, which stops both
                        // this method and PlayerController.Update.
                        StartCoroutine(delayLevelComplere());
                        playerControl.BossLevel.SetActive(false);
                        GameManager._gameManager.GameStarted = false;
                    }
                }
                else
                {
    
                    playerControl.IsMoving = true;
                    Finished = true;
                    if (RotatingRings[i] != null)
                    {
                        RotatingRings[i].SetActive(false);
                    }

                    // Move walks the player to the next pair of waypoints and then sets
                    // ReachedNext.
                    StartCoroutine(FindObjectOfType<MovePlayer>().Move(1));
                    ringMaterials[i].material.color = Color.white;


                }

            }
            // ReachedNext comes from MovePlayer.Move; consuming it here moves on to the next
            // tower.
            if (ReachedNext)
            {
                ReachedNext = false;
                Finished = false;
                i++;
                SpawnLevel(i);
            }
        }





    }
    IEnumerator delayLevelComplere() {
        yield return new WaitForSeconds(1f);
        GameManager._gameManager.LevelComplere = true;
    }
    /// <summary>
    /// Does nothing once index is past the last step. GameStarted stays false until the rise tween
    /// ends, and CanFire, cleared by MovePlayer.Move, returns through Change one second after that.
    /// </summary>
    void SpawnLevel(int index)
    {

        GameManager._gameManager.GameStarted = false;
        if (index < StepsInLevel)
        {
            GameManager._gameManager.CurrentObstaclestoDestroy = Towers[index].transform.childCount - 1;
            for (int j = 0; j < Towers[index].transform.childCount - 1; j++)
            {
                Towers[index].transform.GetChild(j).GetComponent<Collider>().enabled = true;
                
            }
            LTSeq tween = LeanTween.sequence(true);
            tween.append(LeanTween.moveY(Towers[index], (Towers[index].transform.localPosition.y) + (Towers[index].transform.childCount - 1), 2f).setEaseOutQuad());
            tween.append(LeanTween.moveLocalY(RotatingRings[index], (RotatingRings[index].transform.localPosition.y) + 0.006f, 1).setEaseInSine());

            tween.append(() =>
            {
                Invoke("Change", 1);
                ringMaterials[i].materials[0].color = FinalColor;
                ringMaterials[i].materials[2].color = FinalColor;
                GameManager._gameManager.GameStarted = true;
            });
            // On the final step TreasureHealth is added to the counter, so LateUpdate also waits
            // for it to reach zero.
            if (i == FindObjectOfType<LevelScript>().StepsInLevel - 1)
            {
                GameManager._gameManager.CurrentObstaclestoDestroy += TreasureScript.TreasureHealth;
            }
        }
    }
    void Change()
    {
        GameManager._gameManager.CanFire = true;
    }


}
