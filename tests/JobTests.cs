/*
 * Plays the game's scenes through a Host that takes player inputs as text lines ("click X", "touch
 * X", "frames N") and then checks the save file Dat.xml, the scene's objects and the UI texts.
 * Each test instance makes its own temporary folder, which becomes both the working directory and
 * the persistent data path, and Start builds a new Host there. Calling Start again partway through
 * a test restarts the game from whatever the save file holds at that moment. Parallel runs are
 * disabled because the current directory, Application settings and the static Engine object list
 * are shared by the whole process.
 */
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test for each job of the game, played through the example's scene as a player would.
public class JobTests
{
    /// <summary>
    /// xUnit makes a new instance for each test, so each test starts with its own empty folder and
    /// no save file.
    /// </summary>
    readonly string folder = Directory.CreateTempSubdirectory().FullName;
    Host host;

    /// <summary>
    /// The first Start in an empty folder creates the default save that the first test checks.
    /// </summary>
    public JobTests() => Start();

    void Start()
    {
        // Setting the working directory makes relative paths, such as data.xml in the last test,
        // resolve inside the temporary folder.
        Directory.SetCurrentDirectory(folder);
        Application.persistentDataPath = folder;
        // A new Host stands in for a game restart, so it reloads any edits that SetStat or a test
        // made to the save file.
        host = new Host();
    }

    void Run(params string[] lines)
    {
        // Each command must answer with an empty string, and any other reply fails the test at
        // that command.
        foreach (string line in lines)
            Assert.Equal("", host.Run(line));
    }

    /// <summary>
    /// The save is reloaded from disk on every access, so each read sees the game's latest write,
    /// and edits to a returned element stay in memory until they are saved.
    /// </summary>
    XElement Save => XDocument.Load(Path.Combine(folder, "Dat.xml")).Root;

    string Stat(string name) => Save.Element("Stats").Element(name).Value;

    /// <summary>
    /// For example, LevelData(1, 1, "Remuniration") reads the attribute from Stages1/Level1; a
    /// missing attribute makes the int cast throw.
    /// </summary>
    int LevelData(int box, int level, string name) => (int)Save.Element("Stages" + box).Element("Level" + level).Attribute(name);

    /// <summary>
    /// The game does not see this edit until Start is called again.
    /// </summary>
    void SetStat(string name, string value)
    {
        XElement save = Save;
        save.Element("Stats").Element(name).Value = value;
        save.Document.Save(Path.Combine(folder, "Dat.xml"));
    }

    static bool Shown(string name) => Engine.Objects().Any(go => go.name == name);

    /// <summary>
    /// The count picks among objects of the same name, so Text("Number", 2) reads the second
    /// level's number.
    /// </summary>
    static string Text(string name, int count = 1) => Host.Named(name, count).GetComponent<Text>().text;

    Vector3 Figure => host.Player.transform.position;

    string Skin => host.Player.GetComponent<SpriteRenderer>().sprite.name;

    // Touches the newest obstacle, which stacks the next one.
    void Climb()
    {
        // The last child of Old is taken as the newest obstacle, and a single Frame lets the
        // stacking happen before the next Climb.
        Transform old = GameObject.Find("Old").transform;
        Engine.Contact(old.GetChild(old.childCount - 1).gameObject, host.Player);
        Engine.Frame();
    }

    [Fact]
    public void StartUpCreatesTheSaveAndALaterStartLoadsItAndAddsNewLevels()
    {
        // These are the defaults a new save gets: no coins, the first skin, three of four stages
        // active and only the first shop slot owned.
        Assert.Equal("0", Stat("Coins"));
        Assert.Equal("Test_0", Stat("ActiveSkin"));
        Assert.Equal(new[] { "1", "1", "1", "0" }, Enumerable.Range(1, 4).Select(i => Save.Element("Stages" + i).Attribute("Active").Value));
        Assert.Equal("2", Save.Element("Stages1").Attribute("LevelCount").Value);
        Assert.Equal(10, LevelData(1, 1, "Remuniration"));
        Assert.Equal(new[] { "1", "0", "0" }, Save.Element("Shop").Elements().Select(slot => slot.Attribute("Buyed").Value));
        Assert.True(Shown("Menu"));
        Assert.False(Shown("Stages") || Shown("Levels") || Shown("Slots") || Shown("Fail") || Shown("Scr") || Shown("undo"));
        // The left wall sits at -25 × 0.5625 = -14.0625.
        Assert.Equal(-25 * 0.5625f, GameObject.Find("LeftBoard").transform.position.x);
        Assert.Equal(25, GameObject.Find("RightBoard").transform.position.y);
        Assert.Equal("Test_0", Skin);

        // Removing Stages2/Level1 and restarting checks that loading restores a missing level with
        // its reward of 20, while the edited coins and skin are kept.
        XElement save = Save;
        save.Element("Stages2").Element("Level1").Remove();
        save.Element("Stats").Element("ActiveSkin").Value = "Test_2";
        save.Element("Stats").Element("Coins").Value = "7";
        save.Document.Save(Path.Combine(folder, "Dat.xml"));
        Start();
        Assert.Equal(20, LevelData(2, 1, "Remuniration"));
        Assert.Equal("7", Text("Diamonds"));
        Assert.Equal("Test_2", Skin);
    }

    [Fact]
    public void EndlessRunLaysOutTheStartAndClearsTheRunsCoins()
    {
        // The 3 coins are added before the run so the check can show that starting the endless run
        // resets the run's count to 0.
        GameObject.Find("Coins").GetComponent<Coins>().AddCoins(3);
        Run("click Strt");
        Assert.True(Shown("Level0(Clone)") && Shown("Scr"));
        Assert.False(Shown("Menu"));
        Assert.True(Host.Named("Left").GetComponent<Button>().interactable);
        Assert.Equal("0", Text("Coins"));
    }

    [Fact]
    public void JumpsClimbWithTheCameraWallsScoreAndTime()
    {
        Run("click Strt", "click Right", "frames 30");
        Assert.True(Figure.x > 0 && Figure.y > 20);
        Assert.NotEqual(0, host.Player.transform.rotation.eulerAngles.z);
        float right = Figure.x;
        Run("click Left", "frames 30");
        Assert.True(Figure.x < right);
        Assert.Equal(2, GameObject.Find("AudioJump").GetComponent<AudioSource>().timesPlayed);
        float camera = GameObject.Find("Main Camera").transform.position.y;
        // The camera stays 25 above the figure, and the height text is the height divided by 10
        // and truncated, so y = 47.3 shows "4".
        Assert.Equal(Figure.y + 25, camera, 3);
        Assert.Equal(camera, GameObject.Find("LeftBoard").transform.position.y, 3);
        Assert.Equal(((int)Figure.y / 10).ToString(), Text("Height"));
        Assert.True(Time.timeScale > 1);
    }

    [Fact]
    public void ObstaclesStackOnTheNewestWithDiamondsAndOnlyFourAreKept()
    {
        // Touching the start block stacks the first obstacle, which is named a single digit from 0
        // to 8 and placed at y = 30.
        Run("click Strt", "touch Level0(Clone)");
        Transform old = GameObject.Find("Old").transform;
        Assert.Matches("^[0-8]\\(Clone\\)$", old.GetChild(0).gameObject.name);
        Assert.Equal(30, old.GetChild(0).position.y);
        // A second touch of the start block adds nothing, so only the newest obstacle stacks the
        // next one.
        Run("touch Level0(Clone)");
        Assert.Equal(1, old.childCount);
        for (int i = 0; i < 50; i++)
            Climb();
        // After 50 climbs only four obstacles remain under Old.
        Assert.Equal(4, old.childCount);
        Assert.InRange(GameObject.Find("OldCoins").transform.childCount, 1, 25);
        int bodies = Engine.Objects().Count(go => go.name == "Body");
        // Touching the Deleter removes exactly one Body.
        Run("touch Deleter Body");
        Assert.Equal(bodies - 1, Engine.Objects().Count(go => go.name == "Body"));
    }

    [Fact]
    public void ADiamondCountsForTheRunAndTheSave()
    {
        Run("click Strt", "touch Level0(Clone)");
        while (!Shown("Diam(Clone)"))
            Climb();
        Run("touch Diam(Clone)");
        Assert.False(Shown("Diam(Clone)"));
        Assert.Equal("1", Text("Coins"));
        Assert.Equal("1", Stat("Coins"));
    }

    [Fact]
    public void DeathSavesTheScoreAndOffersRetryAndHome()
    {
        Run("click Strt", "click Left", "frames 60");
        // The score is taken before death, because death puts the figure back to y = 0.
        int score = (int)(Figure.y / 10);
        Run("touch Spike");
        Assert.Equal(new[] { score.ToString(), score.ToString(), "1" }, new[] { Stat("LastScore"), Stat("BestScore"), Stat("Deaths") });
        Assert.Equal(0, Figure.y);
        Assert.Equal(25, GameObject.Find("Main Camera").transform.position.y);
        Assert.Equal(1, GameObject.Find("AudioFail").GetComponent<AudioSource>().timesPlayed);
        Assert.Equal("Score: " + score, Text("Score"));
        Assert.Equal("Best: " + score, Text("Best"));
        Assert.True(Shown("Retry") && !Shown("Next"));
        // Dying straight after a retry scores 0, so the best score stays at the earlier value.
        Run("click Retry", "touch Spike");
        Assert.Equal(score.ToString(), Stat("BestScore"));
        Run("click Home");
        Assert.True(Shown("Menu") && !Shown("Fail"));

        Run("click Challenge", "click Stage 1", "click Level(Clone) 1", "click Left", "frames 60");
        float height = Figure.y;
        Run("touch Spike");
        // A challenge death stores the height / 10 as Progress and the percentage of 300 as
        // ProgressInProc, so a height of 150 gives 15 and 50.
        Assert.Equal((int)(height / 10), LevelData(1, 1, "Progress"));
        Assert.Equal((int)(height / 300 * 100), LevelData(1, 1, "ProgressInProc"));
        Assert.Equal(1, LevelData(1, 1, "Deaths"));
        Assert.Equal("2", Stat("Deaths"));
    }

    [Fact]
    public void TheStageListShowsEachStagesAverageCompletion()
    {
        Run("click Challenge", "click Stage 1", "click Level(Clone) 1", "touch Fin", "click Home", "click Challenge");
        // Stage 1 has two levels and one of them is complete, so its bar is (100 + 0) / 2 % = 0.5;
        // stage 2 has no progress and shows 0.
        Assert.Equal(0.5f, Host.Named("Bar", 1).transform.localScale.x);
        Assert.Equal(0, Host.Named("Bar", 2).transform.localScale.x);
    }

    [Fact]
    public void TheLevelListNumbersLevelsAndALockedOneIgnoresAPress()
    {
        Run("click Challenge", "click Stage 1");
        Assert.Equal(new[] { "1", "2" }, new[] { Text("Number", 1), Text("Number", 2) });
        Assert.Equal("+10", Text("Reward"));
        Assert.Single(Engine.Objects(), go => go.name == "Reward");
        // Only level 2 carries the lock, and only level 1 shows a reward.
        Assert.Equal(Host.Named("Level(Clone)", 2).transform, Host.Named("Lock").transform.parent);
        // Pressing a locked level leaves the level list open and starts no run.
        Run("click Level(Clone) 2");
        Assert.True(Shown("Levels") && !Shown("Scr"));
        Run("click undo", "click Stage 2", "click Level(Clone) 1");
        Assert.True(Shown("Lock") && !Shown("Scr"));
    }

    [Fact]
    public void WinningPaysOnceUnlocksTheNextAndNextGoesOn()
    {
        Run("click Challenge", "click Stage 1", "click Level(Clone) 1", "touch Fin");
        // Finishing level 1 records 30 points and 100 %, marks it complete, unlocks level 2 and
        // pays its reward of 10.
        Assert.Equal(new[] { 30, 100, 1, 1 }, new[] { LevelData(1, 1, "Progress"), LevelData(1, 1, "ProgressInProc"), LevelData(1, 1, "Complited"), LevelData(1, 2, "Activated") });
        Assert.Equal("10", Stat("Coins"));
        Assert.True(Shown("Next") && !Shown("Retry"));
        Assert.Equal("Score: 30", Text("Score"));
        Run("click Next", "touch Fin");
        Assert.Equal(1, LevelData(2, 1, "Activated"));
        // After the last level of a stage, Next returns to the stage list.
        Run("click Next");
        Assert.True(Shown("Stages") && !Shown("Fail"));
        // Finishing an already completed level pays nothing more, so the coins stay at 10.
        Run("click Stage 1", "click Level(Clone) 1", "touch Fin");
        Assert.Equal("10", Stat("Coins"));
    }

    [Fact]
    public void UndoGoesBackOneList()
    {
        Run("click Challenge", "click Stage 1", "click undo");
        Assert.True(Shown("Stages") && !Shown("Levels"));
        Run("click undo");
        Assert.True(Shown("Menu") && !Shown("Stages"));
        Run("click Magaz", "click undo");
        Assert.True(Shown("Menu") && !Shown("Slots") && !Shown("undo"));
    }

    [Fact]
    public void TheShopSellsForEnoughCoinsAndWearsOwnedSkins()
    {
        Run("click Magaz");
        // Only the two slots that are not owned show a price.
        Assert.Equal(2, Engine.Objects().Count(go => go.name == "Price"));
        // With 0 coins the purchase is refused and the slot stays unowned.
        Run("click Slot(Clone) 2");
        Assert.Equal(0, (int)Save.Element("Shop").Element("Slot2").Attribute("Buyed"));

        // With 7 coins the purchase goes through and leaves 2, so slot 2 costs 5.
        SetStat("Coins", "7");
        Start();
        Run("click Magaz", "click Slot(Clone) 2");
        Assert.Equal(1, (int)Save.Element("Shop").Element("Slot2").Attribute("Buyed"));
        Assert.Equal("2", Stat("Coins"));
        Assert.Equal("2", Text("Coins"));
        // A second click on an owned slot puts that skin on, and the restart below keeps it.
        Run("click Slot(Clone) 2");
        Assert.Equal("Test_1", Skin);
        Assert.Equal("Test_1", Stat("ActiveSkin"));
        Start();
        Assert.Equal("Test_1", Skin);
    }

    [Fact]
    public void SoundsSwitchOffAndStayOff()
    {
        // One Settings click turns sound off, and the restart checks that this setting was saved.
        Run("click Settings");
        Start();
        Assert.Equal("False", Save.Element("Settings").Element("IsSounds").Value);
        Run("click Strt", "click Left", "touch Spike");
        Assert.Equal(0, GameObject.Find("AudioJump").GetComponent<AudioSource>().timesPlayed + GameObject.Find("AudioFail").GetComponent<AudioSource>().timesPlayed);
        // A second Settings click turns sound back on, so only this new jump plays.
        Run("click Home", "click Settings", "click Strt", "click Left");
        Assert.Equal(1, GameObject.Find("AudioJump").GetComponent<AudioSource>().timesPlayed);
    }

    [Fact]
    public void APointOfTheFiguresShapeChangesItAndAnotherDoesNothing()
    {
        string[] hollow = { "QubePust", "StarPust", "OcrPust" };
        // Touching Qube while wearing the Test_0 skin changes nothing and does not remove the
        // point.
        Run("click Challenge", "click Stage 1", "click Level(Clone) 1", "touch Qube");
        Assert.Equal("Test_0", Skin);
        Assert.True(Shown("Qube"));
        // Touching a point of another shape changes the skin to one of the hollow shapes and
        // removes that point.
        Run("touch TrianglePust");
        Assert.Contains(Skin, hollow);
        Assert.False(Shown("TrianglePust"));
        Run("touch Qube");
        Assert.Contains(Skin, hollow);
        Host.Named("Qube").GetComponent<Point>().AddRandomType();
        Assert.Contains(Skin, Host.Named("Qube").GetComponent<Point>().TypeList);
    }

    [Fact]
    public void TheStatsPanelShowsRateDeathsAndCoins()
    {
        SetStat("Coins", "4");
        Start();
        Run("click Strt", "touch Spike");
        // After one run and one death, the panel shows a rate of 60, the death count and the saved
        // coins under Diamonds.
        Assert.Equal(60, float.Parse(Text("Rate")), 0);
        Assert.Equal("1", Text("Deaths"));
        Assert.Equal("4", Text("Diamonds"));
    }

    [Fact]
    public void AStageEntryAppendsItsRecord()
    {
        Run("click Challenge", "click Stage 2", "click undo", "click Stage 2");
        // Each entry into a stage appends its own Stage2 element to data.xml, so entering twice
        // gives two records.
        Assert.Equal(new[] { "Stage2", "Stage2" }, XDocument.Load("data.xml").Root.Elements().Select(stage => stage.Name.LocalName));
    }
}
