using UnityEngine;

public class Cam : MonoBehaviour {

    public bool InGame;
    private GameObject Player;

    void Start ()
    {
        Player = GameObject.FindGameObjectWithTag("Player");
    }

	// Update is called once per frame
	void Update () {
        // The camera stays 25 above the figure, where Control.Die puts it back at the start.
        if (InGame)
            transform.position = new Vector3(transform.position.x, Player.transform.position.y + 25, transform.position.z);
    }
}
