/*
 * Drives the menus: home, stage list, level list, shop and result panel, plus the current Box and
 * Level numbers that Control reads to build a level. Start hides the sub-screens and builds the
 * shop once. OnChellenge opens stages, OpenLevels builds a box's level buttons, and OnLevel starts
 * play through Control.GameStart. OnUndo steps back one screen using the InStages, InLevels and
 * InShop flags. Unlocks, progress, purchases and coins are all read from and written to the Saving
 * component on the canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class Levels : MonoBehaviour
{
    public Button BtnStrt;
    public Button Shop;
    public Button Challenge;

    public GameObject undo;

    public GameObject Settings;
    public GameObject cnvs;
    public GameObject Stages;

    public GameObject Leveles;
    public GameObject Player;
    public GameObject Menu;
    public GameObject Fail;
    public GameObject ShopList;
    public GameObject OnBegin;
    /// <summary>
    /// Level and Box are 1-based inside challenge mode; both are 0 in endless mode.
    /// </summary>
    public int Level;
    public int Box;
    public bool InStages;
    public bool InLevels;
    public bool InShop;
    void Start()
    {
        OnBegin = GameObject.Find("OnBegin");
        cnvs = GameObject.Find("Canvas");
        Player = GameObject.FindGameObjectWithTag("Player");
        Stages = GameObject.Find("Stages");
        Leveles = GameObject.Find("Levels");
        Menu = GameObject.Find("Menu");
        Fail = GameObject.Find("Fail");
        ShopList = GameObject.Find("Slots");
        undo = GameObject.Find("undo");
        Challenge = GameObject.Find("Challenge").GetComponent<Button>();
        BtnStrt = GameObject.Find("Strt").GetComponent<Button>();
        Shop = GameObject.Find("Magaz").GetComponent<Button>();
        undo.gameObject.SetActive(false);
        Stages.SetActive(false);
        Leveles.SetActive(false);
        Fail.SetActive(false);
        // The shop is filled while visible and then hidden.
        EditShopList();
        ShopList.SetActive(false);
    }

    public void EditShopList()
    {
        int count = ShopList.transform.GetChild(0).GetChild(0).GetChild(0).childCount;
        for (int i = 0; i < count; i++)
        {
            // Each slot is moved under the canvas before Destroy, so it leaves the container at
            // once and the next GetChild(0) finds the following slot.
            GameObject Slot = ShopList.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).gameObject;
            Slot.transform.parent = cnvs.transform;
            Destroy(Slot);
        }
        // One slot is made for each sprite in Resources/Test, in the order they load.
        for (int i = 1; i <= Resources.LoadAll<Sprite>("Test").Length; i++)
        {
            GameObject Entry = Instantiate(Resources.Load<GameObject>("Slot"), ShopList.transform.GetChild(0).GetChild(0).GetChild(0));
            Entry.transform.GetChild(0).GetComponent<Image>().sprite = Resources.LoadAll<Sprite>("Test")[i - 1];
            // Entry is declared inside the loop, so each listener buys its own slot.
            Entry.GetComponent<Button>().onClick.AddListener(() => gameObject.GetComponent<Levels>().Buy(Entry));
            float Size = Entry.transform.parent.GetComponent<GridLayoutGroup>().cellSize.y;
            // The icon is 80% of the cell height and keeps the sprite's aspect ratio. For example,
            // a 200×100 sprite in a 150-high cell becomes 240×120.
            Entry.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(Resources.LoadAll<Sprite>("Test")[i - 1].rect.width / (Resources.LoadAll<Sprite>("Test")[i - 1].rect.height / Size) * 0.8f, Size * 0.8f);
        }
    }

    public void OnHome()
    {
        // Returning home resets both numbers, which puts the next GameStart in endless mode.
        Box = 0;
        Level = 0;
        Menu.SetActive(true);
        Fail.SetActive(false);
        OnBegin.SetActive(true);
    }

    public void OnSettings()
    {
        Saving save = cnvs.GetComponent<Saving>();
        save.IsSounds = !save.IsSounds;
        save.WriteSettings("IsSounds", save.IsSounds);
    }

    public void OnFail()
    {
        // The result panel is shown only outside a mission.
        if (!Player.GetComponent<Control>().InMission)
            Fail.SetActive(true);
    }

    public void OnShop()
    {
        InShop = true;
        Saving save = cnvs.GetComponent<Saving>();
        OnBegin.SetActive(false);
        undo.gameObject.SetActive(true);
        Menu.SetActive(false);
        ShopList.gameObject.SetActive(true);
        // Purchase flags are keyed by slot index + 1. Owned slots get a transparent overlay and a
        // hidden price, and Buy treats the hidden price as ownership.
        for (int i = 0; i <= ShopList.gameObject.transform.GetChild(0).GetChild(0).GetChild(0).childCount - 1; i++)
        {
            if (save.ReadDataShop("Buyed", i + 1) == 1)
            {
                ShopList.gameObject.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(i).GetChild(0).GetChild(0).gameObject.GetComponent<Image>().color = new Color(158, 158, 158, 0);
                ShopList.gameObject.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(i).GetChild(1).gameObject.SetActive(false);
            }
        }
    }

    public void OpenLevels(GameObject GO)
    {
        Saving save = cnvs.GetComponent<Saving>();
        int child = GO.transform.GetSiblingIndex();
        // The stage button's position picks the box: the first button is Box 1.
        Box = child + 1;
        InLevels = true;
        Stages.SetActive(false);
        Leveles.SetActive(true);
        int count = Leveles.transform.GetChild(0).GetChild(0).GetChild(0).childCount;
        for (int i = 0; i < count; i++)
        {
            GameObject Level = Leveles.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(0).gameObject;
            Level.transform.parent = cnvs.transform;
            Destroy(Level);
        }
        for (int i = 1; i <= cnvs.GetComponent<Saving>().GetLevelCount(Box); i++)
        {
            // Level 1 of Box 1 is always open; other levels need their Activated flag. Locked
            // entries keep their lock image and get an empty click handler.
            if ((Box == 1 && i == 1) || save.ReadDataLevels("Activated", Box, i) == 1)
            {
                GameObject Entry = Instantiate(Resources.Load<GameObject>("Level"));
                Entry.transform.SetParent(Leveles.transform.GetChild(0).GetChild(0).GetChild(0));
                Entry.transform.GetChild(2).GetComponent<Text>().text = (Entry.transform.GetSiblingIndex() + 1).ToString();
                Entry.transform.GetChild(1).gameObject.SetActive(false);
                Entry.GetComponent<Button>().onClick.AddListener(() => gameObject.GetComponent<Levels>().OnLevel(Entry));
                // Progress bar height is the stored percentage over 100, e.g. 40 gives a scale of
                // 0.4.
                Entry.transform.GetChild(0).localScale = new Vector3(1, gameObject.GetComponent<Saving>().ReadDataLevels("ProgressInProc", Box, i) / 100f, 1);
                // The reward badge is hidden once the level is completed, or when it has no
                // reward.
                if (save.ReadDataLevels("Complited", Box, i) == 1 || save.ReadDataLevels("Remuniration", Box, i) == 0)
                    Entry.transform.GetChild(3).gameObject.SetActive(false);
                else
                    Entry.transform.GetChild(3).GetChild(0).gameObject.GetComponent<Text>().text = "+" + save.ReadDataLevels("Remuniration", Box, i).ToString();
            }
            else
            {
                GameObject Entry = Instantiate(Resources.Load<GameObject>("Level"));
                Entry.transform.SetParent(Leveles.transform.GetChild(0).GetChild(0).GetChild(0));
                Entry.transform.GetChild(2).GetComponent<Text>().text = (Entry.transform.GetSiblingIndex() + 1).ToString();
                Entry.GetComponent<Button>().onClick.AddListener(() => { });
                Entry.transform.GetChild(0).localScale = new Vector3(1, gameObject.GetComponent<Saving>().ReadDataLevels("ProgressInProc", Box, i) / 100f, 1);
                if (save.ReadDataLevels("Remuniration", Box, i) == 0)
                    Entry.transform.GetChild(3).gameObject.SetActive(false);
                else
                    Entry.transform.GetChild(3).GetChild(0).gameObject.GetComponent<Text>().text = "+" + save.ReadDataLevels("Remuniration", Box, i).ToString();
            }
        }
    }

    public void OnLevel(GameObject GO)
    {
        int child = GO.transform.GetSiblingIndex();
        // Level number comes from the button's position, first button = 1.
        Level = child + 1;
        OnBegin.SetActive(true);
        Stages.SetActive(false);
        Leveles.SetActive(false);
        undo.gameObject.SetActive(false);
        Player.GetComponent<Control>().InMission = true;
        InLevels = InStages = false;
        // The mission flag is set before GameStart, so failing mid-mission does not open the
        // result panel through OnFail.
        Player.GetComponent<Control>().GameStart();
    }

    public void OnChellenge()
    {
        InStages = true;
        Stages.SetActive(true);
        undo.gameObject.SetActive(true);
        Menu.SetActive(false);
        OnBegin.SetActive(false);
        Saving save = gameObject.GetComponent<Saving>();

        int count = Stages.transform.GetChild(0).GetChild(0).GetChild(0).childCount;
        int sum = 0;
        int k = 0;
        // Stage i is Box i. Its bar shows the average stored percentage of its levels. Integer
        // division comes first: 50 and 75 give 125 / 2 = 62, so the scale is 0.62.
        for (int i = 1; i <= count; i++)
        {

            GameObject Entry = Stages.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(i - 1).gameObject;
            for (int j = 1; j <= save.GetLevelCount(i); j++)
            {
                sum += save.ReadDataLevels("ProgressInProc", i, j);
                k++;
            }
            // A box with no levels leaves its bar unchanged.
            if (k != 0)
                Entry.transform.GetChild(0).localScale = new Vector3(sum / k / 100f, 1, 1);
            k = 0;
            sum = 0;
        }
    }


    public void OnUndo()
    {
        // Only one step back is taken: stages go to the home menu, and levels go to stages. The
        // first branch clears InStages, so the second cannot follow it in the same call.
        if (!InLevels && InStages)
        {
            Box = 0;
            InStages = false;
            Stages.SetActive(false);
            OnBegin.SetActive(true);
            undo.gameObject.SetActive(false);
            Menu.SetActive(true);
        }
        if (InLevels && InStages)
        {
            Level = 0;
            InLevels = false;
            InStages = true;
            Stages.SetActive(true);
            Leveles.SetActive(false);
        }
        // The shop closes straight back to the home menu.
        if (InShop)
        {
            OnBegin.SetActive(true);
            InShop = false;
            Menu.SetActive(true);
            ShopList.SetActive(false);
            undo.gameObject.SetActive(false);
        }
    }

    public void Buy(GameObject GO)
    {
        // The price text is parsed even for owned skins, so it must always hold an integer or this
        // throws.
        int BuyCoins = int.Parse(GO.transform.GetChild(1).GetComponent<Text>().text);
        Saving save = cnvs.GetComponent<Saving>();
        // A hidden price marks an owned skin. Choosing it applies the sprite, rebuilds the
        // collider to its shape and saves the sprite name as the active skin.
        if (!GO.transform.GetChild(1).gameObject.activeSelf)
        {
            Destroy(Player.GetComponent<PolygonCollider2D>());
            Player.GetComponent<SpriteRenderer>().sprite = GO.transform.GetChild(0).gameObject.GetComponent<Image>().sprite;
            Player.AddComponent<PolygonCollider2D>();
            save.WriteData("ActiveSkin", Player.GetComponent<SpriteRenderer>().sprite.name);
        }
        else
           if (BuyCoins <= save.Coins)
        {
            save.Coins -= BuyCoins;
            save.WriteData("Coins", save.Coins);
            GO.transform.GetChild(1).gameObject.SetActive(false);
            GO.transform.GetChild(0).GetChild(0).gameObject.GetComponent<Image>().color = new Color(158, 158, 158, 0);
            GameObject.Find("Coins").GetComponent<Coins>().SavedCoins();
            // The purchase is saved under slot index + 1, the same key OnShop reads.
            save.WriteDataShop("Buyed", 1, GO.transform.GetSiblingIndex() + 1);
        }
    }
}
