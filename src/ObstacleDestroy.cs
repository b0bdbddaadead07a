/*
 * Plays a break-up effect when an obstacle is enabled. It detaches from its parent, which lowers
 * the tower child count LevelScript watches, and swaps every material to the shared shader. It
 * then doubles in size, fades out and destroys itself after half a second.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObstacleDestroy : MonoBehaviour
{
    private void OnEnable()
    {
        transform.parent = null;
        foreach (Material material in GetComponent<MeshRenderer>().materials)
        {
            material.shader = GameManager._gameManager.TochangeShader;
        }
    }
    IEnumerator Start()
    {
        GetComponent<Collider>().enabled = false;
        Vector3 scale = transform.localScale;
        LeanTween.scale(gameObject, scale * 2, 0.5f);
        LeanTween.alpha(gameObject, 0, 0.3f);


        yield return new WaitForSeconds(0.5f);

        Destroy(gameObject);
    }

}
