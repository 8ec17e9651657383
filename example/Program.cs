// The example host: does Unity's part. It builds the game scene in code, drives frames (30 a
// second) and passes on button presses read from standard input.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Application.LoadLevel first empties the scene and its coroutines; then the GameController,
    /// the player FPSController, the Shop, a bot template and the labels and panels are made. Shop
    /// and PlayerController find the player and the GameController by these names, so renaming one
    /// breaks them.
    /// </summary>
    public static GameController Build()
    {
        Application.LoadLevel("game");
        GameController game = new GameObject("GameController").AddComponent<GameController>();
        GameObject fps = new GameObject("FPSController") { tag = "Player" };
        // Without a Collider, Physics.Raycast never hits this object.
        fps.AddComponent<Collider>();
        fps.AddComponent<Player>().health = 100;
        game.player = fps.transform;
        game.playerController = fps.AddComponent<PlayerController>();
        game.playerController.score = Label("Score");
        game.playerController.missionGUI = Label("MissionGUI");
        game.playerWeapons = fps.AddComponent<WeaponController>();
        // Damage 20, 40, 60, 80 and 100 at indexes 0 to 4; Shop reads and writes five magazines,
        // so the array needs at least five.
        game.playerWeapons.weapons = Enumerable.Range(1, 5).Select(i => new Weapon { bulletsMag = 30, damage = 20 * i }).ToArray();
        new GameObject("Shop").AddComponent<Shop>();

        // The true argument keeps the bot out of the scene list, so it never updates, is never
        // found by tag and is never hit by a ray; the same holds for the three objects below.
        GameObject bot = new GameObject("bot", true) { tag = "bot" };
        bot.AddComponent<Collider>();
        bot.AddComponent<Player>().health = 100;
        bot.AddComponent<NavMeshAgent>();
        BotController bc = bot.AddComponent<BotController>();
        bc.animator = bot.AddComponent<Animator>();
        bc.weapons = bot.AddComponent<WeaponController>();
        bc.weapons.weapons = new[] { new Weapon { bulletsMag = 100, damage = 2 } };
        bc.weaponsMesh = new[] { new GameObject("weaponMesh", true) };
        bc.sndDeath = new GameObject("sndDeath", true);
        bc.BotRagDoll = new GameObject("BotRagDoll", true);
        game.bot = new[] { bot };
        game.MakeBotArroundPlayer = true;
        game.botAddDelay = 1;

        game.MissionInfo = Label("MissionInfo");
        game.miss1 = Label("miss1");
        game.miss2 = Label("miss2");
        // All start inactive, so GameObject.Find misses them until activated; indexes 0 to 5
        // become the missions, 6 to 10 the screens in the tuple's order.
        GameObject[] hidden = "mission1 mission2 mission3 mission4 mission5 mission6 ScreenWin ScreenLose tutor GAME SHOP".Split(' ')
            .Select(name => new GameObject(name)).ToArray();
        foreach (GameObject g in hidden) g.SetActive(false);
        game.missions = hidden.Take(6).ToArray();
        (game.ScreenWin, game.ScreenLose, game.tutor, game.GAME, game.SHOP) = (hidden[6], hidden[7], hidden[8], hidden[9], hidden[10]);
        game.joy1 = new GameObject("joy1").AddComponent<Canvas>().gameObject;
        game.joy2 = new GameObject("joy2").AddComponent<Canvas>().gameObject;
        game.miss = new GameObject("miss");
        return game;
    }

    static Text Label(string name) => new GameObject(name).AddComponent<Text>();

    static void Main(string[] args)
    {
        // An optional first argument sets the saved level before the first scene is built.
        if (args.Length > 0) PlayerPrefs.SetInt("LevelCurrent", int.Parse(args[0]));
        GameController game = Load();
        // One command per line until input ends; a word that is neither wait nor aim goes to Press
        // as a method name with its arguments.
        for (string line; (line = Console.ReadLine()) != null;)
        {
            string[] cmd = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (cmd.Length == 0) continue;
            // The frame count is rounded up: wait 0.5 runs 15 frames of 1/30 second, wait 0 none.
            if (cmd[0] == "wait") for (int i = 0; i < float.Parse(cmd[1]) * 30; i++) Engine.Frame(1 / 30f);
            else if (cmd[0] == "aim")
            {
                // The bot template is not in the scene, so with no spawned bot this is null and
                // aim does nothing.
                GameObject near = Bots().OrderBy(b => Vector3.Distance(b.transform.position, game.player.position)).FirstOrDefault();
                if (near != null) game.playerWeapons.ArtTo(near.transform.position);
            }
            else if (!Press(game, cmd))
            {
                Console.WriteLine("no such method: " + cmd[0]);
                continue;
            }
            if (Application.loadedLevelName == "menu")
            {
                Console.WriteLine("loaded menu: the match is over");
                return;
            }
            // Find sees only active scene objects; after a command that empties the level, as
            // Replay does in the tests, none is found and the scene is rebuilt and printed.
            if (GameObject.Find("GameController") == null) game = Load();
            else Print(game);
        }
    }

    // A button press: a public method of the GameController, else of the player's WeaponController.
    static bool Press(GameController game, string[] cmd)
    {
        object target = game;
        // GameController methods win over WeaponController ones of the same name; each parameter
        // comes from the next word through Convert.ChangeType, so ChangeWeaponTo 2 passes the int
        // 2, and extra words are ignored.
        MethodInfo m = typeof(GameController).GetMethod(cmd[0]);
        if (m == null) (target, m) = (game.playerWeapons, typeof(WeaponController).GetMethod(cmd[0]));
        m?.Invoke(target, m.GetParameters().Select((p, i) => Convert.ChangeType(cmd[i + 1], p.ParameterType)).ToArray());
        return m != null;
    }

    static GameObject[] Bots() => GameObject.FindGameObjectsWithTag("bot");

    static GameController Load()
    {
        GameController game = Build();
        // This frame runs each new behaviour's Start and first Update before printing.
        Engine.Frame(1 / 30f);
        Print(game);
        return game;
    }

    static void Print(GameController g)
    {
        PlayerController pc = g.playerController;
        WeaponController w = g.playerWeapons;
        var shown = new[] { g.SHOP, g.tutor, g.miss, g.ScreenWin, g.ScreenLose }.Where(p => p.activeSelf).Select(p => p.name);
        Console.WriteLine($"timeScale {Time.timeScale} bots {Bots().Length} health {g.player.GetComponent<Player>().health} kills {pc.mission_Kills}"
            + $" money {pc.money} weapon {w.currentWeaponId}:{w.weapons[w.currentWeaponId].bulletsMag} | {g.MissionInfo.text} | {pc.missionGUI.text}"
            + $" | showing {string.Join(",", shown)} | level {Application.loadedLevelName}");
    }
}
