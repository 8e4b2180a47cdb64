/*
 * Spawns the next obstacle when the player reaches this trigger. OnTriggerEnter2D picks a type
 * from 0 to 8, and CreateObstacle broadcasts "Obst" plus that number, so the matching ObstN method
 * runs. That method loads prefab "Obstacles/N", stacks it just above this object's collider,
 * randomizes its pieces through ObstController and parents it under "Old". CreateObstacle then
 * sometimes drops a "Diam" coin at the new obstacle's base, under "OldCoins". Number carries the
 * chosen type from CreateObstacle to the ObstN method, so it must be set before the broadcast.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class Obstacle : MonoBehaviour {
    public GameObject NewObstacle, Coinn;
    public Collider2D collision;
    public int Number;
    public Transform OldObjects, OldCoins;

    /// <summary>
    /// Both containers are found by name, so scene objects named "Old" and "OldCoins" must exist,
    /// or later uses of these transforms will fail.
    /// </summary>
    private void Start()
    {
        OldObjects = GameObject.Find("Old").transform;
        OldCoins = GameObject.Find("OldCoins").transform;
    }

    /// <summary>
    /// Only a collider tagged "Player" triggers spawning. Removing this object's own collider
    /// afterwards stops a second entry from spawning another obstacle.
    /// </summary>
    void OnTriggerEnter2D(Collider2D coll)
    {
        collision = coll;
        if (collision.gameObject.tag == "Player")
        {
            CreateObstacle(RandomObstacle());

            Destroy(gameObject.GetComponent<Collider2D>());
        }
    }
    
    public void CreateObstacle(int Type)
    {
        Number = Type;
        // BroadcastMessage calls the method with that name on components of this object and its
        // children, so Type 3 runs Obst3. RandomObstacle returns 0 to 8, one value for each of
        // Obst0 through Obst8.
        BroadcastMessage("Obst" + Type);
        // Random.Range with int bounds excludes the upper one, so this draws 1 to 10 and places a
        // coin in 2 of 10 cases, or 20%.
        if (Random.Range(1, 11) <= 2)
        {
            // The ObstN method has just appended its obstacle as the last child of OldObjects, so
            // this picks the new obstacle. The broadcast must run before this step.
            GameObject OldObject = OldObjects.GetChild(OldObjects.childCount - 1).gameObject;
            // The coin's x is -17 to 16, because the upper bound is excluded, and its y is the
            // bottom edge of the new obstacle's collider.
            GameObject Coin = Instantiate(Resources.Load<GameObject>("Diam"), new Vector2(Random.Range(-17, 17), OldObject.GetComponent<Collider2D>().bounds.min.y), Quaternion.identity);
            Coin.transform.SetParent(OldCoins);
        }
    }
    public void Obst0()
    {
        // X is -17 to 16. Obst0 to Obst2 place the obstacle at a random x; Obst3 to Obst8 center
        // it at x = 0.
        int RandomX = Random.Range(-17, 17);
        GameObject Object = Instantiate(Resources.Load<GameObject>("Obstacles/" + Number));
        Collider2D NewCollider = Object.GetComponent<Collider2D>();
        Collider2D OwnCollider = gameObject.GetComponent<Collider2D>();

        // The freshly instantiated object's collider is still at the prefab position, so
        // |bounds.min.y| is its reach below the pivot. With a top of 40 and min.y of -6, y is 46,
        // which puts the new bottom near this collider's top. z = 10 places it behind objects at z
        // 0.
        Object.transform.position = new Vector3(RandomX, OwnCollider.bounds.max.y + Mathf.Abs(NewCollider.bounds.min.y), 10);
        Object.transform.SetParent(OldObjects);

        // Rand

        Object.transform.GetChild(0).rotation = Quaternion.Euler(0f, 0f, Random.Range(-60, 60));

        Object.transform.SetParent(OldObjects);
    }
    public void Obst1()
    {
        int RandomX = Random.Range(-17, 17);
        GameObject Object = Instantiate(Resources.Load<GameObject>("Obstacles/" + Number));
        Collider2D NewCollider = Object.GetComponent<Collider2D>();
        Collider2D OwnCollider = gameObject.GetComponent<Collider2D>();

        Object.transform.position = new Vector3(RandomX, OwnCollider.bounds.max.y + Mathf.Abs(NewCollider.bounds.min.y), 10);
        Object.transform.SetParent(OldObjects);

        // Rand

        Object.transform.GetChild(0).transform.rotation = Quaternion.Euler(0f, 0f, Random.Range(-45, 45));
        Object.transform.SetParent(OldObjects);
    }
    public void Obst2()
    {
        int RandomX = Random.Range(-17, 17);
        GameObject Object = Instantiate(Resources.Load<GameObject>("Obstacles/" + Number));
        Collider2D NewCollider = Object.GetComponent<Collider2D>();
        Collider2D OwnCollider = gameObject.GetComponent<Collider2D>();

        Object.transform.position = new Vector3(RandomX, OwnCollider.bounds.max.y + Mathf.Abs(NewCollider.bounds.min.y), 10);

        // Rand

        Object.transform.GetChild(0).transform.rotation = Quaternion.Euler(0f, 0f, Random.Range(-45, 45));
        Object.transform.SetParent(OldObjects);
    }
    public void Obst3()
    {
        
        GameObject Object = Instantiate(Resources.Load<GameObject>("Obstacles/" + Number));
        Collider2D NewCollider = Object.GetComponent<Collider2D>();
        Collider2D OwnCollider = gameObject.GetComponent<Collider2D>();

        Object.transform.position = new Vector3(0, OwnCollider.bounds.max.y + Mathf.Abs(NewCollider.bounds.min.y), 10);

        // Rand

        Object.transform.GetChild(0).transform.rotation = Quaternion.Euler(0f, 0f, Random.Range(-45, 45));
        // This type alone halves the rotating piece's speed from the default of 2.
        Object.transform.GetChild(0).GetComponent<ObstController>().SpeedRotate = 1f;
        // A coin flip picks the spin direction: Vert(true) sets InRight, and Vert(false) keeps the
        // default false. Either call turns on spinning.
        if (Random.Range(0, 2) == 0)
        {
            Object.transform.GetChild(0).GetComponent<ObstController>().Vert(false);
        }
        else
        {
            Object.transform.GetChild(0).GetComponent<ObstController>().Vert(true);
        }

        Object.transform.SetParent(OldObjects);
    }
    public void Obst4()
    {

        GameObject Object = Instantiate(Resources.Load<GameObject>("Obstacles/" + Number));
        Collider2D NewCollider = Object.GetComponent<Collider2D>();
        Collider2D OwnCollider = gameObject.GetComponent<Collider2D>();

        Object.transform.position = new Vector3(0, OwnCollider.bounds.max.y + Mathf.Abs(NewCollider.bounds.min.y), 10);
        Object.transform.SetParent(OldObjects);

        // Rand

        if (Random.Range(0, 2) == 0)
        {
            Object.transform.GetChild(0).GetComponent<ObstController>().Vert(false);
        }
        else
        {
            Object.transform.GetChild(0).GetComponent<ObstController>().Vert(true);
        }

        Object.transform.SetParent(OldObjects);
    }
    public void Obst5()
    {

        GameObject Object = Instantiate(Resources.Load<GameObject>("Obstacles/" + Number));
        Collider2D NewCollider = Object.GetComponent<Collider2D>();
        Collider2D OwnCollider = gameObject.GetComponent<Collider2D>();

        Object.transform.position = new Vector3(0, OwnCollider.bounds.max.y + Mathf.Abs(NewCollider.bounds.min.y), 10);
        Object.transform.SetParent(OldObjects);
    }
    public void Obst6()
    {

        GameObject Object = Instantiate(Resources.Load<GameObject>("Obstacles/" + Number));
        Collider2D NewCollider = Object.GetComponent<Collider2D>();
        Collider2D OwnCollider = gameObject.GetComponent<Collider2D>();

        Object.transform.position = new Vector3(0, OwnCollider.bounds.max.y + Mathf.Abs(NewCollider.bounds.min.y), 10);

        // Rand

        if (Random.Range(0, 2) == 0)
        {
            // The two inner pieces get independent coin flips, so they may spin the same way or in
            // opposite directions.
            Object.transform.GetChild(0).GetChild(1).GetComponent<ObstController>().Vert(false);
        }
        else
        {
            Object.transform.GetChild(0).GetChild(1).GetComponent<ObstController>().Vert(true);
        }
        if (Random.Range(0, 2) == 0)
        {
            Object.transform.GetChild(0).GetChild(0).GetComponent<ObstController>().Vert(false);
        }
        else
        {
            Object.transform.GetChild(0).GetChild(0).GetComponent<ObstController>().Vert(true);
        }

        Object.transform.SetParent(OldObjects);
    }
    public void Obst7()
    {

        GameObject Object = Instantiate(Resources.Load<GameObject>("Obstacles/" + Number));
        Collider2D NewCollider = Object.GetComponent<Collider2D>();
        Collider2D OwnCollider = gameObject.GetComponent<Collider2D>();

        Object.transform.position = new Vector3(0, OwnCollider.bounds.max.y + Mathf.Abs(NewCollider.bounds.min.y), 10);
        // Both pieces are armed to slide: on their first trigger contact they ease toward x = 0 at
        // factor 0.2.
        Object.transform.GetChild(0).GetChild(0).GetComponent<ObstController>().Shod(true);
        Object.transform.GetChild(0).GetChild(1).GetComponent<ObstController>().Shod(true);

        Object.transform.SetParent(OldObjects);
    }
    public void Obst8()
    {

        GameObject Object = Instantiate(Resources.Load<GameObject>("Obstacles/" + Number));
        Collider2D NewCollider = Object.GetComponent<Collider2D>();
        Collider2D OwnCollider = gameObject.GetComponent<Collider2D>();

        Object.transform.position = new Vector3(0, OwnCollider.bounds.max.y + Mathf.Abs(NewCollider.bounds.min.y), 10);
        Object.transform.GetChild(0).GetChild(0).GetComponent<ObstController>().Shod(true);
        // IsShodInv makes these pieces ease toward each piece's own `to` value at factor 0.7
        // instead of toward x = 0.
        Object.transform.GetChild(0).GetChild(0).GetComponent<ObstController>().IsShodInv = true;
        Object.transform.GetChild(0).GetChild(1).GetComponent<ObstController>().Shod(true);
        Object.transform.GetChild(0).GetChild(1).GetComponent<ObstController>().IsShodInv = true;

        Object.transform.SetParent(OldObjects);
    }
    public int RandomObstacle()
    {
        // The upper bound is excluded, so the result is 0 to 8.
        return Random.Range(0, 9);
    }
}
