/*
 * Moves a note along its local z axis at note_speed per second in FixedUpdate, which stops while
 * timeScale is 0; a note_speed of 0 halts it.
 */
using UnityEngine;

public class Note : MonoBehaviour
{

    public float note_speed;
    public float timing;
    public bool? touch_flag;
    public float difficulty;

    // Use this for initialization
    void Start()
    {
        transform.Rotate(90f, 0f, 0f);
    }

    void FixedUpdate()
    {//移動
        transform.Translate(0, 0, -1 * note_speed * Time.fixedDeltaTime);

    }

    
}
