/*
 * Moves the player along LevelScript.Positions two waypoints per step. LevelScript starts Move,
 * and Move answers by setting ReachedNext; while the player moves with firing off, LateUpdate
 * turns it toward the current waypoint.
 */
using System.Collections;
using UnityEngine;

public class MovePlayer : MonoBehaviour
{
    public int Index;
    public Transform[] Pos;
    public float damping = 6.0f;



    void Start()
    {
        Pos = FindObjectOfType<LevelScript>().Positions;
    }

    /// <summary>
    /// Example: the first call, with Index 0 and CurrentStep 0, visits Pos[0] then Pos[1]; the next
    /// call skips ahead to Pos[2] then Pos[3]. Waypoints therefore come in pairs, and Index ends on
    /// the last one reached.
    /// </summary>
    public IEnumerator Move(float delay)
    {
        Debug.Log(Pos[Index].position);

        yield return new WaitForSeconds(delay);

        if (Index < FindObjectOfType<MovePlayer>().Pos.Length)
        {
            GameManager._gameManager.CanFire = false;
            if (GameManager._gameManager.CurrentStep > 0)
            {
                Index++;
            }
            LeanTween.move(gameObject, Pos[Index].position, 1);
            yield return new WaitForSeconds(1);
            Index++;
            LeanTween.move(gameObject, Pos[Index].position, 1);
            yield return new WaitForSeconds(1);
            FindObjectOfType<LevelScript>().ReachedNext = true;
            GetComponent<PlayerController>().IsMoving = false;
            GameManager._gameManager.CurrentStep++;
        }
    }
    private void LateUpdate()
    {
        // Slerps by deltaTime times damping each frame, so a larger damping turns faster.
        if (GetComponent<PlayerController>().IsMoving && !(FindObjectOfType<GameManager>().CanFire) )
        {
            Quaternion rotation = Quaternion.LookRotation(Pos[Index].position - transform.position);
            transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * damping);

        }
    }
}
