/*
 * Keeps the player's progress in an XML file under the persistent data path, and offers read and
 * write calls for stats, settings, per-level attributes and shop slots. Awake builds the file with
 * FirstOpen when it is missing and otherwise loads the stats with LoadData. In both cases it then
 * runs UpdateLevelInfo to add any stage, level or attribute entries that are absent. Every read or
 * write method loads the whole file, changes one node and saves it again, so the file on disk, not
 * these fields, is the state shared between calls.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Xml.Linq;
using System.Xml;
using System.IO;

public class Saving : MonoBehaviour
{

    /// <summary>
    /// Default skin, reset in Awake and overwritten by LoadData when the file exists.
    /// </summary>
    public string ActiveSkin = "Test_0";

    /// <summary>
    /// Resolved in Awake; FirstOpen and UpdateLevelInfo use the child count of Stages to decide
    /// which stages start active.
    /// </summary>
    public GameObject Stages;
    public GameObject Levels;

    /// <summary>
    /// Awake replaces this with a path inside Application.persistentDataPath, so this initial value
    /// is never read or written.
    /// </summary>
    private string filepath = "data.xml";


    public int Deaths;
    public int LastScore;
    public int BestScore;
    public int Coins;
    public bool IsSounds;
    public bool IsFirstOpen;

    private void Awake()
    {
        ActiveSkin = "Test_0";
        Application.targetFrameRate = 60;
        // Both lookups follow the first child three levels down from the named objects, so those
        // scene objects must exist with that nesting before Awake runs.
        Stages = GameObject.Find("Stages").transform.GetChild(0).GetChild(0).GetChild(0).gameObject;
        Levels = GameObject.Find("Levels").transform.GetChild(0).GetChild(0).GetChild(0).gameObject;
        filepath = Path.Combine(Application.persistentDataPath, "Dat.xml");
        // Stages must be set before FirstOpen and UpdateLevelInfo run, because both read its child
        // count.
        if (!File.Exists(filepath))
            FirstOpen();
        else
           LoadData();
        // Runs after both branches, so a new file gets the Remuniration attributes that FirstOpen
        // does not write, and an older file gains entries for newly added levels.
        UpdateLevelInfo();
    }
    #region Load
    /// <summary>
    /// Expects Game/Stats to hold all five stat elements; a missing element makes Element return
    /// null and the read throws, and a non-numeric value makes int.Parse throw.
    /// </summary>
    public void LoadData()
    {
        XDocument spisok = XDocument.Load(filepath);

        XElement stat = spisok.Element("Game").Element("Stats");

        ActiveSkin = stat.Element("ActiveSkin").Value;
        Deaths = int.Parse(stat.Element("Deaths").Value);
        LastScore = int.Parse(stat.Element("LastScore").Value);
        BestScore = int.Parse(stat.Element("BestScore").Value);
        Coins = int.Parse(stat.Element("Coins").Value);

        // Reads the combined text of Settings, which equals the IsSounds text while Settings holds
        // only that child; bool.Parse accepts both the lowercase default and the "True"/"False"
        // that WriteSettings stores.
        IsSounds = bool.Parse(spisok.Element("Game").Element("Settings").Value);
    }


    /// <summary>
    /// Writes the default layout: zeroed stats with skin Test_0, sounds on, nine stage elements
    /// with their levels, and one shop slot per sprite under Resources/Test.
    /// </summary>
    void FirstOpen()
    {
        XmlDocument xmlDocument = new XmlDocument();
        XmlNode rootNode = xmlDocument.CreateElement("Game");
        xmlDocument.AppendChild(rootNode);
        // The empty Game root is saved first so that XDocument.Load below has a file to read back.
        xmlDocument.Save(filepath);

        XDocument spisok = XDocument.Load(filepath);
        spisok.Element("Game").Add(new XElement("Stats"));


        spisok.Element("Game").Element("Stats").Add(new XElement("Deaths"));
        spisok.Element("Game").Element("Stats").Element("Deaths").Value = "0";

        spisok.Element("Game").Element("Stats").Add(new XElement("LastScore"));
        spisok.Element("Game").Element("Stats").Element("LastScore").Value = "0";

        spisok.Element("Game").Element("Stats").Add(new XElement("BestScore"));
        spisok.Element("Game").Element("Stats").Element("BestScore").Value = "0";

        spisok.Element("Game").Element("Stats").Add(new XElement("Coins"));
        spisok.Element("Game").Element("Stats").Element("Coins").Value = "0";

        spisok.Element("Game").Element("Stats").Add(new XElement("ActiveSkin"));
        spisok.Element("Game").Element("Stats").Element("ActiveSkin").Value = "Test_0";


        spisok.Element("Game").Add(new XElement("Settings"));
        spisok.Element("Game").Element("Settings").Add(new XElement("IsSounds"));
        spisok.Element("Game").Element("Settings").Element("IsSounds").Value = "true";

        // Builds Stages1 to Stages9; if Stages has three children, Stages1 to Stages3 get Active=1
        // and Stages4 to Stages9 get Active=0.
        for (int i = 1; i < 10; i++)
        {
            spisok.Element("Game").Add(new XElement("Stages" + i));
            if (Stages.transform.childCount >= i)
                spisok.Element("Game").Element("Stages" + i).Add(new XAttribute("Active", 1));
            else
                spisok.Element("Game").Element("Stages" + i).Add(new XAttribute("Active", 0));

            // The level count is the number of assets in Resources/Obstacles/Levels/BoxN, so a box
            // with five prefabs gets Level1 to Level5.
            int LevCount = Resources.LoadAll("Obstacles/Levels/Box" + i.ToString(), typeof(Object)).Length;
            spisok.Element("Game").Element("Stages" + i).Add(new XAttribute("LevelCount", LevCount));
            for (int k = 1; k <= LevCount; k++)
            {
                spisok.Element("Game").Element("Stages" + i).Add(new XElement("Level" + k));
                spisok.Element("Game").Element("Stages" + i).Element("Level" + k).Add(new XAttribute("Progress", 0));
                spisok.Element("Game").Element("Stages" + i).Element("Level" + k).Add(new XAttribute("Activated", 0));
                spisok.Element("Game").Element("Stages" + i).Element("Level" + k).Add(new XAttribute("ProgressInProc", 0));
                spisok.Element("Game").Element("Stages" + i).Element("Level" + k).Add(new XAttribute("Deaths", 0));
                spisok.Element("Game").Element("Stages" + i).Element("Level" + k).Add(new XAttribute("Complited", 0));
            }
        }


        spisok.Element("Game").Add(new XElement("Shop"));
        // Slot numbers start at one, and only Slot1 starts with Buyed=1, so the first sprite is
        // owned from the start.
        for (int i = 0; i < Resources.LoadAll<Sprite>("Test").Length; i++)
        {
            spisok.Element("Game").Element("Shop").Add(new XElement("Slot" + (i + 1)));
            if (i != 0)
                spisok.Element("Game").Element("Shop").Element("Slot" + (i + 1)).Add(new XAttribute("Buyed", 0));
            else
                spisok.Element("Game").Element("Shop").Element("Slot" + (i + 1)).Add(new XAttribute("Buyed", 1));
        }

        spisok.Save(filepath);
    }

    /// <summary>
    /// Adds only what is missing and never overwrites existing values, so saved progress survives
    /// while new stages, levels or attributes get defaults.
    /// </summary>
    public void UpdateLevelInfo()
    {
        XDocument spisok = XDocument.Load(filepath);
        for (int i = 1; i < 10; i++)
        {
            if (spisok.Element("Game").Element("Stages" + i) == null)
                spisok.Element("Game").Add(new XElement("Stages" + i));
            if (spisok.Element("Game").Element("Stages" + i).Attribute("Active") == null)
            {
                if (Stages.transform.childCount >= i)
                    spisok.Element("Game").Element("Stages" + i).Add(new XAttribute("Active", 1));
                else
                    spisok.Element("Game").Element("Stages" + i).Add(new XAttribute("Active", 0));
            }

            // Counted again on each run, so levels added to Resources get elements even though an
            // existing LevelCount attribute is left unchanged.
            int LevCount = Resources.LoadAll("Obstacles/Levels/Box" + i.ToString(), typeof(Object)).Length;
            if (spisok.Element("Game").Element("Stages" + i).Attribute("LevelCount") == null)
                spisok.Element("Game").Element("Stages" + i).Add(new XAttribute("LevelCount", LevCount));
            for (int k = 1; k <= LevCount; k++)
            {
                if (spisok.Element("Game").Element("Stages" + i).Element("Level" + k) == null)
                    spisok.Element("Game").Element("Stages" + i).Add(new XElement("Level" + k));
                if (spisok.Element("Game").Element("Stages" + i).Element("Level" + k).Attribute("Progress") == null)
                    spisok.Element("Game").Element("Stages" + i).Element("Level" + k).Add(new XAttribute("Progress", 0));
                if (spisok.Element("Game").Element("Stages" + i).Element("Level" + k).Attribute("Activated") == null)
                    spisok.Element("Game").Element("Stages" + i).Element("Level" + k).Add(new XAttribute("Activated", 0));
                if (spisok.Element("Game").Element("Stages" + i).Element("Level" + k).Attribute("ProgressInProc") == null)
                    spisok.Element("Game").Element("Stages" + i).Element("Level" + k).Add(new XAttribute("ProgressInProc", 0));
                if (spisok.Element("Game").Element("Stages" + i).Element("Level" + k).Attribute("Deaths") == null)
                    spisok.Element("Game").Element("Stages" + i).Element("Level" + k).Add(new XAttribute("Deaths", 0));
                if (spisok.Element("Game").Element("Stages" + i).Element("Level" + k).Attribute("Complited") == null)
                    spisok.Element("Game").Element("Stages" + i).Element("Level" + k).Add(new XAttribute("Complited", 0));
                // Remuniration is filled once, from the remuneration field of the Finish component
                // on the Fin child of the Box{i}/Level{k} prefab; a level prefab without Fin or
                // Finish throws here.
                if (spisok.Element("Game").Element("Stages" + i).Element("Level" + k).Attribute("Remuniration") == null)
                {
                    spisok.Element("Game").Element("Stages" + i).Element("Level" + k).Add(new XAttribute("Remuniration", 0));
                    spisok.Element("Game").Element("Stages" + i).Element("Level" + k).Attribute("Remuniration").Value = Resources.Load<GameObject>("Obstacles/Levels/Box" + i + "/Level" + k)
                        .transform.Find("Fin").GetComponent<Finish>().remuneration.ToString();
                }
                }
        }
        // Saved on every call, even when nothing was added.
        spisok.Save(filepath);
    }
    #endregion

    #region WriteData

    /// <summary>
    /// Name must be an existing child of Stats, such as Coins or BestScore; any other name gives
    /// null and the assignment throws.
    /// </summary>
    public void WriteData(string Name, int Val)
    {
        XDocument spisok = XDocument.Load(filepath);
        spisok.Element("Game").Element("Stats").Element(Name).Value = Val.ToString();
        spisok.Save(filepath);
    } 
    
    public void WriteData(string Name, string Val)
    {
        XDocument spisok = XDocument.Load(filepath);
        spisok.Element("Game").Element("Stats").Element(Name).Value = Val;
        spisok.Save(filepath);
    }    

    /// <summary>
    /// bool.ToString stores "True" or "False", which LoadData parses back.
    /// </summary>
    public void WriteSettings(string Name, bool Val)
    {
        XDocument spisok = XDocument.Load(filepath);
        spisok.Element("Game").Element("Settings").Element(Name).Value = Val.ToString();
        spisok.Save(filepath);
    }

    #endregion

    #region Levels

    /// <summary>
    /// Name is one of the level attributes, such as Progress, Deaths or Complited; Box and Level
    /// start at one, matching the Stages{Box}/Level{Level} names.
    /// </summary>
    public void WriteDataLevels(string Name, int Val, int Box, int Level)
    {
        XDocument spisok = XDocument.Load(filepath);
        spisok.Element("Game").Element("Stages" + Box).Element("Level" + Level).Attribute(Name).Value = Val.ToString();
        spisok.Save(filepath);
    }

    public int ReadDataLevels(string Name, int Box, int Level)
    {
        XDocument spisok = XDocument.Load(filepath);
        return int.Parse(spisok.Element("Game").Element("Stages" + Box).Element("Level" + Level).Attribute(Name).Value);
    }

    /// <summary>
    /// Returns the stored LevelCount, which UpdateLevelInfo does not refresh once it exists.
    /// </summary>
    public int GetLevelCount(int Box)
    {
        XDocument spisok = XDocument.Load(filepath);
        return int.Parse(spisok.Element("Game").Element("Stages" + Box).Attribute("LevelCount").Value);
    }


    #endregion

    #region Shop

    /// <summary>
    /// Num is the slot number starting at one, so the first shop sprite is slot 1.
    /// </summary>
    public void WriteDataShop(string Name, int Val, int Num)
    {
        XDocument spisok = XDocument.Load(filepath);
        spisok.Element("Game").Element("Shop").Element("Slot" + Num).Attribute(Name).Value = Val.ToString();
        spisok.Save(filepath);
    }

    public int ReadDataShop(string Name, int Num)
    {
        XDocument spisok = XDocument.Load(filepath);
        return int.Parse(spisok.Element("Game").Element("Shop").Element("Slot" + Num).Attribute(Name).Value);
    }

    #endregion
}
