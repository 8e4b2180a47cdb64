using UnityEngine;

public class Older : MonoBehaviour {

	// Update is called once per frame
	void Update () {
	    // Keeps at most four children; only one is removed per frame.
	    if (gameObject.transform.childCount == 5)
        {
            
            Destroy(gameObject.transform.GetChild(0).gameObject);
            
        }
	}
}
