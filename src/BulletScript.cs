using UnityEngine;

public class BulletScript : MonoBehaviour
{
    // A super bullet flies on through several pieces.
    public bool isSuperBullet;

    /// <summary>
    /// A hit on the treasure costs it one health; any other hit object breaks through
    /// ObstacleDestroy. Either way the count left drops by one and the score rises by one.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        Treasure treasure = collision.gameObject.GetComponent<Treasure>();
        if (treasure)
        {
            treasure.TreasureHealth--;
        }
        else
        {
            collision.gameObject.AddComponent<ObstacleDestroy>();
        }
        GameManager._gameManager.CurrentObstaclestoDestroy--;
        GameManager.score++;
        GameUI._Instance.showScore();
        if (!isSuperBullet)
        {
            Destroy(gameObject);
        }
    }
}
