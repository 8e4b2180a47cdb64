/*
 * Removes any object tagged "Del" that collides with this object.
 */
using UnityEngine;

public class Deleter : MonoBehaviour
{
    void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.gameObject.tag == "Del")
        {
            Destroy(collision.gameObject);
        }
    }
}
