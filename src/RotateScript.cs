/*
 * Rotates an object in the mode chosen by Type, treating Speed as degrees per second on each axis.
 * Start schedules timed callbacks with Invoke, and those callbacks flip Rot, dir or Speed, which
 * Update reads each frame. RotateAndStop alternates spinning and pausing for random spans of up to
 * two seconds. InverseAndStop spins for 3 to 3.5 seconds, then pauses for 0.3 to 0.5 seconds and
 * reverses direction at each pause.
 */
using UnityEngine;

public enum RoataionType
{
    JustRotation,
    RotateAndStop,
    SineRoation,
    InverseAndStop,
    randdomSpeed
}

public class RotateScript : MonoBehaviour
{
    public RoataionType Type;
    public Vector3 Speed;
    private bool Rot;
    public int dir = 1;
    // Start is called before the first frame update
    void Start()
    {
        switch (Type)
        {
            case RoataionType.RotateAndStop:
                Rot = true;
                Invoke("Stop", Random.Range(0f, 2f));
                break;
            case RoataionType.randdomSpeed:
                // Starting after one second, Rand sets a Y speed of 20 to 79 every second; integer
                // Random.Range excludes the upper bound.
                InvokeRepeating("Rand", 1, 1);
                break;
            case RoataionType.InverseAndStop:
                // Rot starts false in this mode, so the object stays still until Stop1 reverses
                // dir and Play1 starts it.
                Invoke("Stop1", Random.Range(0f, 2f));
                break;
            default:
                break;
        }
    }

    void Rand()
    {
        Speed = new Vector3(0, Random.Range(20, 80), 0);
    }

    // Update is called once per frame
    void Update()
    {
        switch (Type)
        {
            case RoataionType.JustRotation:
                transform.Rotate(Time.deltaTime * Speed.x, Time.deltaTime * Speed.y, Time.deltaTime * Speed.z);
                break;
            case RoataionType.RotateAndStop:
                if (Rot)
                {
                    transform.Rotate(Time.deltaTime * Speed.x, Time.deltaTime * Speed.y, Time.deltaTime * Speed.z);
                }
               
                break;
            case RoataionType.InverseAndStop:
                if(Rot){
                     // The Y rate is a new whole number from 20 to 79 each frame, signed by dir,
                     // so the spin speed jitters; X and Z still use Speed.
                     transform.Rotate(Time.deltaTime * Speed.x, Time.deltaTime * Random.Range(20, 80) * dir, Time.deltaTime * Speed.z);
                }

                break;
            case RoataionType.SineRoation:
                break;
            case RoataionType.randdomSpeed:
                break;
        }

    }
    /// <summary>
    /// Stop and Play schedule each other, so the spin and pause cycle keeps repeating by itself
    /// once Start begins it.
    /// </summary>
    void Stop()
    {
        Rot = false;
        Invoke("Play", Random.Range(0f, 2f));
    }

    void Play()
    {
        Rot = true;
        Invoke("Stop", Random.Range(0f, 2f));

    }
    void Stop1()
    {
        Rot = false;
        dir = -dir;
        Invoke("Play1", Random.Range(0.3f, 0.5f));
    }

    void Play1()
    {
        Rot = true;
        Invoke("Stop1", Random.Range(3f, 3.5f));
    }
}
