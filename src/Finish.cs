/*
 * A trigger at a level's end that awards its remuneration when the Player enters.
 */
using UnityEngine;

public class Finish : MonoBehaviour
{
    public int remuneration;

    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            collision.gameObject.GetComponent<Control>().Win(remuneration);
        }
    }
}
