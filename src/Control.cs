/*
 * Runs the player figure: it fits the side walls and backdrops to the camera view, turns button
 * taps into angled jumps, and speeds up game time as the figure climbs. It also loads, clears and
 * restarts level prefabs and handles death and finish. Start must run first, because every other
 * method uses the scene objects it looks up and the Saving and Levels components on the canvas.
 * Die and Win both save progress while the figure is still where it ended, then reset it. They
 * then call GameFineshed, which locks the controls, and FailMenu, which shows the result panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class Control : MonoBehaviour
{
    /// <summary>
    /// Corners of the camera view in world units, set once in Start and used to place the walls and
    /// the spike.
    /// </summary>
    public Vector2 lowerLeft;

    public Vector2 lowerRight;

    public Vector2 upperRight;

    public Vector2 upperLeft;

    public Camera cm;

    public float Force;

    /// <summary>
    /// Starts as the name of the sprite before Start swaps in the saved skin, so it can differ from
    /// the sprite actually shown.
    /// </summary>
    public string Type;

    public GameObject Figure;

    public Rigidbody2D rb;

    public GameObject Cube;

    GameObject Spike;

    public GameObject LeftBoard;

    public GameObject RightBoard;

    GameObject BackR, BackL;

    public Button BtnLeft, BtnRight, BtnStrt, Shop;

    public GameObject Settings;

    GameObject Canvas, Challenge, Menu;

    public GameObject Scr;

    public AudioSource AudioJump;

    public AudioSource AudioFail;

    Coins Coinn;

    public Saving Save;

    /// <summary>
    /// True between the first jump and the end of a run; ControlTime only changes the time scale
    /// while it is set.
    /// </summary>
    public bool InGame;

    public bool InMission;

    /// <summary>
    /// Copy of Time.timeScale taken each frame by ControlTime.
    /// </summary>
    public float SpeedTime;

   
    
    void Start()
    {
        Coinn = GameObject.Find("Coins").GetComponent<Coins>();
        Challenge = GameObject.Find("Challenge");
        Menu = GameObject.Find("Menu");
        Scr = GameObject.Find("Scr");
        BackL = GameObject.Find("BackL");
        BackR = GameObject.Find("BackR");
        Canvas = GameObject.FindGameObjectWithTag("Canvas");
        AudioJump = GameObject.Find("AudioJump").GetComponent<AudioSource>();
        AudioFail = GameObject.Find("AudioFail").GetComponent<AudioSource>();
        Shop = GameObject.Find("Magaz").GetComponent<Button>();
        BtnLeft = GameObject.Find("Left").GetComponent<Button>();
        BtnRight = GameObject.Find("Right").GetComponent<Button>();
        BtnStrt = GameObject.Find("Strt").GetComponent<Button>();
        // Jumps stay disabled until GameStart loads a level.
        BtnLeft.interactable = false;
        BtnRight.interactable = false;
        Scr.SetActive(false);
        lowerLeft = cm.ViewportToWorldPoint(new Vector2(0, 0));
        lowerRight = cm.ViewportToWorldPoint(new Vector2(1, 0));
        upperLeft = cm.ViewportToWorldPoint(new Vector2(0, 1));
        upperRight = cm.ViewportToWorldPoint(new Vector2(1, 1));
        rb = Figure.GetComponent<Rigidbody2D>();
        Type = gameObject.GetComponent<SpriteRenderer>().sprite.name;
        Spike = GameObject.Find("Spike");
        // The spike sits at the bottom edge of the view.
        Spike.transform.localPosition = new Vector3(0, lowerLeft.y, 17);
        InGame = false;
        rb.bodyType = RigidbodyType2D.Static;
        LeftBoard = GameObject.Find("LeftBoard");
        // The walls follow the screen edges on narrow screens but stop at x = ±22 on wide ones.
        // For example, a view reaching x = 30 puts the walls at -22 and 22.
        if (upperRight.x < 22)
            LeftBoard.transform.position = new Vector2(upperLeft.x, upperLeft.y / 2);
        else
            LeftBoard.transform.position = new Vector2(-22, upperLeft.y / 2);
        // Each wall's height is set to the full view height.
        LeftBoard.GetComponent<Collider2D>().transform.localScale = new Vector2(0.3f, upperLeft.y - lowerLeft.y);

        RightBoard = GameObject.Find("RightBoard");
        if (upperRight.x < 22)
            RightBoard.transform.position = new Vector2(upperRight.x, upperRight.y / 2);
        else
            RightBoard.transform.position = new Vector2(22, upperRight.y / 2);

        RightBoard.GetComponent<Collider2D>().transform.localScale = new Vector2(0.3f, upperRight.y - lowerRight.y);
        BackL.transform.position = new Vector3(upperLeft.x, 0, 0);
        // Width is twice the gap between the view edge and the wall, so it is 0 when the wall sits
        // on the edge. Height covers the view top plus one unit, doubled.
        BackL.transform.localScale = new Vector3((upperLeft.x - LeftBoard.transform.position.x) * 2f, (upperLeft.y + 1) * 2, 0);
        BackR.transform.position = new Vector3(upperRight.x, 0, 0);
        BackR.transform.localScale = new Vector3((upperRight.x - RightBoard.transform.position.x) * 2f, (upperRight.y + 1) * 2, 0);
        Save = Canvas.GetComponent<Saving>();
        // This resets the selected level to 0 at start-up.
        Canvas.GetComponent<Levels>().Level = 0;
        // The collider is removed and added again around the sprite swap so that its shape is
        // built from the new skin.
        Destroy(gameObject.GetComponent<PolygonCollider2D>());
        // The saved skin name is cut from index 5 and parsed as an index into the sprites in
        // Resources/Test. For example, a name whose text from index 5 on is "3" picks the fourth
        // sprite. A shorter or non-numeric name throws here.
        gameObject.GetComponent<SpriteRenderer>().sprite = Resources.LoadAll<Sprite>("Test")[int.Parse(Save.ActiveSkin.Substring(5))];
        gameObject.AddComponent<PolygonCollider2D>();
    }

    // Update is called once per frame
    void Update()
    {
        // Walls and backdrops keep their x but follow the camera height every frame, so they never
        // scroll out of view.
        RightBoard.transform.position = new Vector2(RightBoard.transform.position.x, cm.transform.position.y);
        LeftBoard.transform.position = new Vector2(LeftBoard.transform.position.x, cm.transform.position.y);
        BackR.transform.position = new Vector2(BackR.transform.position.x, cm.transform.position.y);
        BackL.transform.position = new Vector2(BackL.transform.position.x, cm.transform.position.y);
        ControlTime();
    }

    public void ToRight()
    {
        // The first tap of a run turns the body dynamic and tells the camera to follow. Every tap
        // then switches the body to Static and back before pushing it up and to the right with a
        // clockwise spin.
        if(Save.IsSounds)
            AudioJump.Play();
        if (!InGame)
        {
            InGame = true;
            rb.bodyType = RigidbodyType2D.Dynamic;
            cm.gameObject.GetComponent<Cam>().InGame = true;
        }
        cm.gameObject.GetComponent<Cam>().InGame = true;
        rb.bodyType = RigidbodyType2D.Static;
        rb.bodyType = RigidbodyType2D.Dynamic;
        rb.AddForce(new Vector2(0.5f, 3f) * Force);
        rb.AddTorque(-8000f);
    }

    public void ToLeft()
    {
        // Mirror of ToRight: a push up and to the left with a counter-clockwise spin.
        if (!InGame)
        {
            InGame = true;
            rb.bodyType = RigidbodyType2D.Dynamic;
            cm.gameObject.GetComponent<Cam>().InGame = true;
        }
        if (Save.IsSounds)
            AudioJump.Play();
        cm.gameObject.GetComponent<Cam>().InGame = true;
        rb.bodyType = RigidbodyType2D.Static;
        rb.bodyType = RigidbodyType2D.Dynamic;
        rb.AddForce(new Vector2(-0.5f, 3f) * Force);
        rb.AddTorque(8000f);
    }

    public void ControlTime()
    {
        // Time speeds up by 0.1 for every 1000 units of height. For example, y = 5000 gives a time
        // scale of 1.5. Outside a run the last value is kept.
        if (InGame)
            Time.timeScale = (1 + gameObject.transform.position.y / 1000f / 10);
        SpeedTime = Time.timeScale;
    }

   
    public void SetType(string NewType)
    {
        Debug.Log(NewType);
        Type = NewType;
        gameObject.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>(NewType);
    }

    public void Die()
    {
        if (Save.IsSounds)
            AudioFail.Play();
        // Saving must come before the reset to the origin, because SavingOnDie reads the figure's
        // height.
        SavingOnDie();
        gameObject.transform.position = new Vector3(0, 0, 0);
        gameObject.transform.rotation = Quaternion.identity;
        // Camera goes back to its start position.
        cm.transform.position = new Vector3(0, 25, -15);
        GameFineshed();

        FailMenu(false);
    }

    public void Win(int remuniration)
    {
        // Reward and progress are written before the figure and camera are reset.
        SavingOnWin(remuniration);
        gameObject.transform.position = new Vector3(0, 0, 0);
        gameObject.transform.rotation = Quaternion.identity;
        cm.transform.position = new Vector3(0, 25, -15);
        GameFineshed();
        FailMenu(true);
    }


    /// <summary>
    /// Fills the shared result panel. A win shows Next and hides Retry; a loss does the reverse. In
    /// endless mode (Box 0) a loss shows the last and best overall score. Otherwise it shows this
    /// run's score next to the level's stored best and its percentage.
    /// </summary>
    public void FailMenu(bool Wined)
    {
        int Box = Canvas.GetComponent<Levels>().Box;
        int Level = Canvas.GetComponent<Levels>().Level;
        GameObject First = Canvas.GetComponent<Levels>().Fail.transform.Find("Stats").gameObject.transform.GetChild(0).gameObject;
        GameObject Second = Canvas.GetComponent<Levels>().Fail.transform.Find("Stats").gameObject.transform.GetChild(1).gameObject;
        if (Wined)
        {

            Canvas.GetComponent<Levels>().Fail.SetActive(true);
            Canvas.GetComponent<Levels>().Fail.transform.Find("Next").gameObject.SetActive(true);
            Canvas.GetComponent<Levels>().Fail.transform.Find("Retry").gameObject.SetActive(false);
            // After a win, both lines read the level's stored Progress, which SavingOnWin has just
            // written.
            First.GetComponent<Text>().text = "Score: " + Save.ReadDataLevels("Progress", Box, Level);
            Second.GetComponent<Text>().text = "Best: " + Save.ReadDataLevels("Progress", Box, Level) + " (" + Save.ReadDataLevels("ProgressInProc", Box, Level) + "%)";
        }
        else
        {
            Canvas.GetComponent<Levels>().Fail.SetActive(true);
            Canvas.GetComponent<Levels>().Fail.transform.Find("Next").gameObject.SetActive(false);
            Canvas.GetComponent<Levels>().Fail.transform.Find("Retry").gameObject.SetActive(true);
            if (Box == 0)
            {
                First.GetComponent<Text>().text = "Score: " + Save.LastScore;
                Second.GetComponent<Text>().text = "Best: " + Save.BestScore;
            }
            else
            {
                First.GetComponent<Text>().text = "Score: " + Save.LastScore;
                Second.GetComponent<Text>().text = "Best: " + Save.ReadDataLevels("Progress", Box, Level) + " (" + Save.ReadDataLevels("ProgressInProc", Box, Level) + "%)";
            }
        }
    }

    public void GameFineshed()
    {
        // Stores the coin count, locks both jump buttons and freezes the body until the next
        // GameStart.
        Coinn.SavedCoins();
        Scr.SetActive(false);
        BtnLeft.interactable = false;
        BtnRight.interactable = false;
        InGame = false;
        rb.bodyType = RigidbodyType2D.Static;
        cm.gameObject.GetComponent<Cam>().InGame = false;
    }

    public void ClearLevel()
    {
        GameObject OldObjects = GameObject.Find("Old");
        GameObject OldCoins = GameObject.Find("OldCoins");
        // Children are removed from the last index down, for both the collected coins and the old
        // obstacles. The active level object tagged Level is then removed as well.
        for (int i = OldCoins.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(OldCoins.transform.GetChild(i).gameObject);
        }
        for (int i = OldObjects.transform.childCount - 1; i >= 0; i--)
        {
            Destroy(OldObjects.transform.GetChild(i).gameObject);
        }
        Destroy(GameObject.FindGameObjectWithTag("Level"));
    }

    public void NextLevel()
    {
        // Advances only while the current level number is below the box's level count. For
        // example, with 5 levels, Level 5 returns to the stage list instead of loading a sixth.
        if (Canvas.GetComponent<Saving>().GetLevelCount(Canvas.GetComponent<Levels>().Box) > Canvas.GetComponent<Levels>().Level)
        {
            Canvas.GetComponent<Levels>().Level++;
            GameStart();
        }
        else
        {
            Canvas.GetComponent<Levels>().OnChellenge();
            Canvas.GetComponent<Levels>().Fail.SetActive(false);
        }
    }
    public void GameStart()
    {
        // The old level is removed before the new prefab is made.
        ClearLevel();
        if (Canvas.GetComponent<Levels>().Fail.activeSelf)
            Canvas.GetComponent<Levels>().Fail.SetActive(false);
        int WorkingBox = Canvas.GetComponent<Levels>().Box;
        int WorkingLevel = Canvas.GetComponent<Levels>().Level;
        // Only endless mode clears the coins before starting.
        if(WorkingBox == 0)
            Coinn.ClearCoins();
        // Loads a prefab by path built from the numbers. For example, Box 2 and Level 3 load
        // "Obstacles/Levels/Box2/Level3", and the start-up values of 0 and 0 load "Box0/Level0".
        Instantiate(Resources.Load("Obstacles/Levels/Box" + WorkingBox + "/Level" + WorkingLevel));
        Scr.SetActive(true);
        Menu.SetActive(false);
        BtnLeft.interactable = true;
        BtnRight.interactable = true;
    }

   public void CollectCoin()
    {
        // Raises both the shown counter and the saved total, and writes the total at once.
        Coinn.AddCoins(1);
        Save.Coins++;
        Save.WriteData("Coins", Save.Coins);
    }

    public void SavingOnWin(int remuniration)
    {
        Levels lvl = Canvas.GetComponent<Levels>();
        GameObject Finish = GameObject.FindGameObjectWithTag("Finish");
        // The cast applies before the division, so a finish at y = 437.8 stores 437 / 10 = 43.
        Save.WriteDataLevels("Progress", (int)Finish.transform.position.y / 10, lvl.Box, lvl.Level);
        Save.WriteDataLevels("ProgressInProc", 100, lvl.Box, lvl.Level);
        // The reward is paid only the first time a level is completed.
        if (Save.ReadDataLevels("Complited", lvl.Box, lvl.Level) != 1)
        {
            Save.Coins += remuniration;
            Save.WriteData("Coins", Save.Coins);
        }
        Save.WriteDataLevels("Complited", 1, lvl.Box, lvl.Level);
        // Finishing the last level of a box unlocks level 1 of the next box; otherwise the next
        // level in the same box is unlocked.
        if (lvl.Level == Save.GetLevelCount(lvl.Box))
        {
            Save.WriteDataLevels("Activated", 1, lvl.Box + 1, 1);
        }
        else
        {
            Save.WriteDataLevels("Activated", 1, lvl.Box, lvl.Level + 1);
        }
    }

    public void SavingOnDie()
    {
        Levels lvl = Canvas.GetComponent<Levels>();
        // Score is the height divided by 10, cut to an integer. For example, y = 253 gives 25.
        Save.LastScore = (int)(gameObject.transform.position.y / 10);
        Save.WriteData("LastScore", Save.LastScore);
        // Level runs need both numbers to be non-zero. Anything else counts as endless mode and
        // updates the global death count and best score.
        if(lvl.Box != 0 && lvl.Level != 0)
        {
            // A new best is kept only when it is higher. The percentage is height over finish
            // height: y = 250 with a finish at 500 stores 50.
            if (Save.ReadDataLevels("Progress", lvl.Box, lvl.Level) < (int)(gameObject.transform.position.y / 10))
            {
                Save.WriteDataLevels("Progress", (int)(gameObject.transform.position.y / 10), lvl.Box, lvl.Level);
                GameObject Finish = GameObject.FindGameObjectWithTag("Finish");
                Save.WriteDataLevels("ProgressInProc", (int)(gameObject.transform.position.y / Finish.transform.position.y * 100), lvl.Box, lvl.Level);
            }
            Save.WriteDataLevels("Deaths", Save.ReadDataLevels("Deaths", lvl.Box, lvl.Level) + 1, lvl.Box, lvl.Level);
        }
        else
        {
            Save.Deaths++;
            Save.WriteData("Deaths", Save.Deaths);
            if (Save.LastScore > Save.BestScore)
            {
                Save.BestScore = Save.LastScore;
                Save.WriteData("BestScore", Save.BestScore);
            }
        }
        
    }
}
