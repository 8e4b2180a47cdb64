/*
 * Calls Die on the Control of any Player-tagged object that collides with it.
 */
using UnityEngine;

public class Spikes : MonoBehaviour {
    private void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Player")
        {
            collision.gameObject.GetComponent<Control>().Die();
        }
    }
}
