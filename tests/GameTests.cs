/*
 * Each test builds the example host's scene with Program.Build, advances it with Engine.Frame at
 * 30 frames a second and checks what the game scripts do. Load wipes PlayerPrefs and sets the
 * level first; Play then closes the shop and unpauses for a running match. The constructor fixes
 * the random seed, and xUnit makes a new instance per test, so every test sees the same random
 * numbers.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// One test a job, on the example host's scene. The engine stand-in is static, so all run in this class, in turn.
public class GameTests
{
    public GameTests() { Random.InitState(7); }

    // At least one frame.
    static void Wait(float seconds) { int i = 0; do Engine.Frame(1 / 30f); while (++i < seconds * 30); }
    static GameObject[] Bots() => GameObject.FindGameObjectsWithTag("bot");
    static Player Hero(GameController g) => g.player.GetComponent<Player>();

    /// <summary>
    /// Leaves PlayerPrefs as they are, so a second Scene sees what the previous one saved; the one
    /// frame runs every Start.
    /// </summary>
    static GameController Scene()
    {
        GameController game = Program.Build();
        Wait(0);
        return game;
    }

    static GameController Load(int level)
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.SetInt("LevelCurrent", level);
        return Scene();
    }

    static GameController Play(int level)
    {
        GameController game = Load(level);
        game.CloseShop();
        // As SetPauseStopsBotsAndTime checks, true lets the match run and false pauses it.
        game.SetPause(true);
        return game;
    }

    [Fact]
    public void LevelStartsWithItsMissionInTheShop()
    {
        GameController g = Load(2);
        string mission = "KILL 25 ENEMIES IN 120 SECONDS";
        Assert.Equal((mission, mission, mission), (g.MissionInfo.text, g.miss1.text, g.miss2.text));
        Assert.Equal((true, 0f, 3), (g.SHOP.activeSelf, Time.timeScale, g.playerWeapons.currentWeaponId));
        Wait(5);
        Assert.True(g.miss.activeSelf);
        g.CloseShop();
        g.SetPause(true);
        // The miss panel is expected to stay on through the 5 seconds in the shop and to go off
        // between 2.9 and 3.1 seconds after play starts.
        Wait(2.9f);
        Assert.True(g.miss.activeSelf);
        Wait(0.2f);
        Assert.False(g.miss.activeSelf);
        Assert.Equal("SURVIVE!", Load(10).MissionInfo.text);
    }

    [Fact]
    public void CloseShopSavesAndShowsTheTutorialOnTheFirstTwoLoads()
    {
        GameController g = Load(1);
        g.CloseShop();
        Assert.Equal((30, false, true, 0f), (PlayerPrefs.GetInt("w1"), g.SHOP.activeSelf, g.tutor.activeSelf, Time.timeScale));
        g.CloseShop();
        Assert.False(g.GAME.activeSelf);
        Scene().CloseShop();
        Assert.True(GameObject.Find("tutor").activeSelf);
        g = Scene();
        g.CloseShop();
        Assert.Equal((false, 1f), (g.tutor.activeSelf, Time.timeScale));
    }

    [Fact]
    public void SetPauseStopsBotsAndTime()
    {
        GameController g = Play(1);
        Wait(1.5f);
        GameObject bot = Bots().Single();
        g.SetPause(false);
        Vector3 at = bot.transform.position;
        // Without the pause a second bot would come about 60 frames after the first, well within
        // these 90, so Assert.Single shows spawning stops as well.
        Wait(3);
        Assert.Equal(at, bot.transform.position);
        Assert.Single(Bots());
        Assert.False(g.joy1.GetComponent<Canvas>().enabled || bot.GetComponent<BotController>().isActive || g.playerController.enabled);
        g.SetPause(true);
        Assert.True(g.joy2.GetComponent<Canvas>().enabled && bot.GetComponent<BotController>().isActive && g.playerController.enabled);
        Wait(0.3f);
        Assert.NotEqual(at, bot.transform.position);
    }

    [Fact]
    public void BotsComeAroundThePlayerUpToBotMax()
    {
        GameController g = Play(1);
        Hero(g).health = 100000;
        int frames = 0;
        for (; Bots().Length == 0; frames++) Wait(0);
        // About 30 frames, the one second set as botAddDelay in Build.
        Assert.InRange(frames, 29, 31);
        // xUnit rounds both values to 3 decimals, so the bot must appear 20 units from the player.
        Assert.Equal(20, Vector3.Distance(g.player.position, Bots()[0].transform.position), 3);
        for (frames = 0; Bots().Length == 1; frames++) Wait(0);
        Assert.InRange(frames, 59, 61);
        int most = 0;
        for (int i = 0; i < 600; i++, Wait(0)) most = System.Math.Max(most, Bots().Length);
        Assert.Equal(g.botMax, most);
    }

    [Fact]
    public void BotChasesAttacksAndDespawns()
    {
        GameController g = Play(1);
        Wait(1.1f);
        // No more spawns are expected after this, so the one bot can be followed until it leaves.
        g.MakeBotArroundPlayer = false;
        Transform bot = Bots().Single().transform;
        float far = Vector3.Distance(bot.position, g.player.position);
        Wait(0.5f);
        Assert.True(Vector3.Distance(bot.position, g.player.position) < far);
        Wait(5);
        Assert.True(Hero(g).health < 100);
        // At 50 units away, the bot is expected to despawn within 1.1 seconds and the bot count to
        // drop back to 0.
        g.player.position = new Vector3(50, 0, 0);
        Wait(1.1f);
        Assert.Empty(Bots());
        Assert.Equal(0, g.botNum);
    }

    [Fact]
    public void PlayerShootsABotDown()
    {
        GameController g = Play(2);
        Wait(1.1f);
        Player bot = Bots().Single().GetComponent<Player>();
        WeaponController w = g.playerWeapons;
        w.ArtTo(bot.transform.position);
        // Weapon 3 deals 80 (20 × 4 from Build): an empty magazine fires nothing, then two shots
        // take 100 to 20 and then to -60.
        w.weapons[3].bulletsMag = 0;
        w.Fire();
        Assert.Equal(100, bot.health);
        w.weapons[3].bulletsMag = 2;
        w.Fire();
        Assert.Equal((20, 1), (bot.health, g.botNum));
        GameObject ragdoll = bot.GetComponent<BotController>().BotRagDoll;
        ragdoll.SetActive(false);
        w.Fire();
        // The test expects a copy named BotRagDoll(Clone) to be active while the object the field
        // points at stays off.
        Assert.True(GameObject.Find("BotRagDoll(Clone)") != null && !ragdoll.activeSelf);
        Assert.Equal((1, 25, 0, 0), (g.playerController.mission_Kills, g.playerController.money, g.botNum, w.weapons[3].bulletsMag));
        Assert.Empty(Bots());
    }

    [Fact]
    public void MissionEndsOnceWonOrLost()
    {
        GameController g = Play(1);
        g.playerController.mission_Kills = 10;
        g.playerController.UpdateScore();
        Assert.Equal((true, 0f), (g.ScreenWin.activeSelf, Time.timeScale));
        g = Play(2);
        g.playerController.mission_Timer = 1;
        Wait(1.1f);
        Assert.True(g.ScreenLose.activeSelf);
        g.playerController.mission_Kills = 25;
        g.playerController.UpdateScore();
        // The lost mission stays lost: EndMission acts only once.
        Assert.False(g.ScreenWin.activeSelf);
        g = Play(10);
        Hero(g).health = 0;
        Wait(0);
        Assert.Equal((true, false), (g.ScreenLose.activeSelf, g.ScreenWin.activeSelf));
    }

    [Fact]
    public void LoadMenuAndReplayKeepMoneyAndBullets()
    {
        Load(10).LoadMenu();
        Assert.Equal(10, PlayerPrefs.GetInt("levels"));
        GameController g = Load(1);
        g.playerController.money = 70;
        g.playerWeapons.weapons[4].bulletsMag = 7;
        // The next Scene, built with the same prefs, is expected to get back 70 money and 7
        // bullets.
        g.Replay();
        Assert.Null(GameObject.Find("GameController"));
        g = Scene();
        Assert.Equal((70, 7), (g.playerController.money, g.playerWeapons.weapons[4].bulletsMag));
        g.LoadMenu();
        Assert.Equal(("menu", 1f, 1, 70, 7), (Application.loadedLevelName, Time.timeScale, PlayerPrefs.GetInt("levels"), PlayerPrefs.GetInt("money"), PlayerPrefs.GetInt("w5")));
    }
}
