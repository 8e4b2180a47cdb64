/*
 * Drives one obstacle piece: each frame it either spins the piece about the z axis or, once armed
 * and triggered, eases it sideways. The Obstacle spawner sets these flags right after
 * instantiation. Vert starts the spin; Shod arms the slide, which begins when any 2D trigger
 * touches the piece.
 */
using UnityEngine;

public class ObstController : MonoBehaviour {
    public bool IsVert;
    public float SpeedRotate = 2f;
    bool InRight;
    public bool IsShod, IsShodInv, IsShodGo;
    public float to;
    
	// Update is called once per frame
	void Update () {
        if (IsVert)
        {
            if (InRight)
            {
                gameObject.transform.Rotate(0, 0, SpeedRotate * Time.timeScale);
            }
            else
            {
                gameObject.transform.Rotate(0, 0, -SpeedRotate * Time.timeScale);
            }
        }
        if(IsShodGo)
        {
            if(IsShodInv)
            {
                // Lerp covers a deltaTime * 0.7 share of the remaining gap each frame: at
                // deltaTime 0.02 that is 1.4%, so the piece eases toward x = to and slows as it
                // nears it.
                gameObject.transform.position = Vector2.Lerp(gameObject.transform.position, new Vector2(to, gameObject.transform.position.y), Time.deltaTime * 0.7f);
            }
            else
            {
                gameObject.transform.position = Vector2.Lerp(gameObject.transform.position, new Vector2(0, gameObject.transform.position.y), Time.deltaTime * 0.2f);
            }
        }
    }
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(IsShod)
        {
            IsShodGo = true;
        }
    }
    public void Vert(bool IsTrue)
    {

        // Vert(false) leaves InRight unchanged, so the spin direction stays as it was, which is
        // false on a fresh instance.
        if(IsTrue)
        {
            InRight = true;
        }
        IsVert = true;
    }
    public void Shod(bool IsTrue)
    {
        IsShod = IsTrue;
    }
}
