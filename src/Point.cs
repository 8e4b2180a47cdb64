/*
 * Turns a sprite into a shape-matching pickup. Start adds a trigger collider and reads the point's
 * type from its sprite name. When touched, it compares that type with the player's Control.Type.
 * On a match, it switches the player to a different type from the first four entries of TypeList,
 * rebuilds the player's polygon collider, and removes the point.
 */
using UnityEngine;

public class Point : MonoBehaviour {
    public string[] TypeList;
    public string Type;
    public GameObject player;
	// Use this for initialization
	void Start () {
        TypeList = new string[8];
        
        TypeList[0] = "TrianglePust";
        TypeList[1] = "QubePust";
        TypeList[2] = "StarPust";
        TypeList[3] = "OcrPust";

        TypeList[4] = "Triangle";
        TypeList[5] = "Qube";
        TypeList[6] = "Star";
        TypeList[7] = "Ocr";
        PolygonCollider2D coll = gameObject.AddComponent<PolygonCollider2D>();
        coll.isTrigger = true;
        player = GameObject.FindGameObjectWithTag("Player");
        Type = gameObject.GetComponent<SpriteRenderer>().sprite.name;
    }
    public void OnTriggerEnter2D(Collider2D collision)
    {
        // Any collider entering runs this check, but only the player's current type is compared. A
        // mismatch does nothing.
        if(player.GetComponent<Control>().Type == Type)
        {
            player.GetComponent<Control>().SetType(AddRandomType(player.GetComponent<Control>().Type));
            // The old polygon collider is replaced with a new one, so the player's collider is
            // built again after SetType.
            Destroy(player.GetComponent<PolygonCollider2D>());
            player.AddComponent<PolygonCollider2D>();
            
            Destroy(gameObject);
        }
        else
        {
        }
        
    }
    public string AddRandomType(string TypePlayer)
    {
        // "0" marks "not chosen yet". Only indices 0 to 3 are drawn, and the loop repeats until
        // the pick differs from TypePlayer. If TypePlayer is not among those four, the first draw
        // is taken.
        string NewType = "0";
        while(NewType == "0")
        {
            int i = Random.Range(0,4);
            if (TypePlayer != TypeList[i])
            {
                NewType = TypeList[i];
                
            }

        }
        return NewType;
    }
    public void AddRandomType()
    {
        // Unlike the overload above, this draws from all eight entries and may return the player's
        // current type.
        int i = Random.Range(0, TypeList.Length);
        Debug.Log(TypeList[i]);
        player.GetComponent<Control>().SetType(TypeList[i]);
    }
}
