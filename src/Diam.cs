/*
 * When the Player-tagged object enters it, calls that object's Control.CollectCoin and destroys
 * itself.
 */
using UnityEngine;

public class Diam : MonoBehaviour
{
    void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            collision.gameObject.GetComponent<Control>().CollectCoin();
            Destroy(gameObject);
        }
    }
}
