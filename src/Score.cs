using UnityEngine;
using UnityEngine.UI;

public class Score : MonoBehaviour {


    private GameObject Player;
    private Text tx;

    // Use this for initialization
    void Start ()
    {
        // The player is looked up once; Update throws if no object was tagged Player.
        Player = GameObject.FindGameObjectWithTag("Player");
        tx = transform.GetChild(0).gameObject.GetComponent<Text>();
    }
	
	// Update is called once per frame
	void Update () {
        // The cast applies to y before the division, so it is integer division toward zero: 57.9
        // gives 5 and -15 gives -1.
        tx.text = ((int)Player.transform.position.y / 10).ToString();
    }
}
