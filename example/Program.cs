// The example host: does Unity's part for the game's scripts. It builds the game scene in code,
// drives frames (30 a second) and passes on the button presses that it reads from standard input.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>Builds the game scene: what the scripts look up by name or hold in fields.</summary>
    public static GameController Build()
    {
        Application.LoadLevel("game");
        GameController game = new GameObject("GameController").AddComponent<GameController>();

        GameObject fps = new GameObject("FPSController") { tag = "Player" };
        fps.AddComponent<Collider>();
        fps.AddComponent<Player>().health = 100;
        PlayerController pc = fps.AddComponent<PlayerController>();
        pc.score = Label("Score");
        pc.missionGUI = Label("MissionGUI");
        game.player = fps.transform;
        game.playerController = pc;
        game.playerWeapons = fps.AddComponent<WeaponController>();
        game.playerWeapons.weapons = Enumerable.Repeat(new Weapon { bulletsMag = 30, damage = 50 }, 5).ToArray();
        new GameObject("Shop").AddComponent<Shop>();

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
        game.missions = Enumerable.Range(1, 6).Select(i => Hidden("mission" + i)).ToArray();
        game.ScreenWin = Hidden("ScreenWin");
        game.ScreenLose = Hidden("ScreenLose");
        game.tutor = Hidden("tutor");
        game.GAME = Hidden("GAME");
        game.SHOP = Hidden("SHOP");
        game.joy1 = new GameObject("joy1").AddComponent<Canvas>().gameObject;
        game.joy2 = new GameObject("joy2").AddComponent<Canvas>().gameObject;
        game.miss = new GameObject("miss");
        return game;
    }

    static Text Label(string name) => new GameObject(name).AddComponent<Text>();

    static GameObject Hidden(string name)
    {
        GameObject g = new GameObject(name);
        g.SetActive(false);
        return g;
    }

    static void Main(string[] args)
    {
        if (args.Length > 0) PlayerPrefs.SetInt("LevelCurrent", int.Parse(args[0]));
        GameController game = Load();
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] cmd = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (cmd.Length == 0) continue;
            WeaponController weapons = game.playerWeapons;
            if (cmd[0] == "wait")
            {
                for (int i = 0; i < float.Parse(cmd[1]) * 30; i++) Engine.Frame(1 / 30f);
            }
            else if (cmd[0] == "aim")
            {
                GameObject near = GameObject.FindGameObjectsWithTag("bot").OrderBy(b => Vector3.Distance(b.transform.position, game.player.position)).FirstOrDefault();
                if (near != null) weapons.ArtTo(near.transform.position);
            }
            else
            {
                object target = game;
                MethodInfo m = typeof(GameController).GetMethod(cmd[0]);
                if (m == null) (target, m) = (weapons, typeof(WeaponController).GetMethod(cmd[0]));
                if (m == null)
                {
                    Console.WriteLine("no such method: " + cmd[0]);
                    continue;
                }
                m.Invoke(target, m.GetParameters().Select((p, i) => Convert.ChangeType(cmd[i + 1], p.ParameterType)).ToArray());
            }
            if (Application.loadedLevelName == "menu")
            {
                Console.WriteLine("loaded menu: the match is over");
                return;
            }
            if (GameObject.Find("GameController") == null) game = Load();
            else Print(game);
        }
    }

    static GameController Load()
    {
        GameController game = Build();
        Engine.Frame(1 / 30f);
        Print(game);
        return game;
    }

    static void Print(GameController g)
    {
        WeaponController w = g.playerWeapons;
        PlayerController pc = g.playerController;
        var panels = new[] { ("shop", g.SHOP), ("tutorial", g.tutor), ("banner", g.miss), ("win", g.ScreenWin), ("lose", g.ScreenLose) };
        Console.WriteLine($"timeScale {Time.timeScale} | bots {GameObject.FindGameObjectsWithTag("bot").Length} | health {g.player.GetComponent<Player>().health}"
            + $" | kills {pc.mission_Kills} | money {pc.money} | weapon {w.currentWeaponId}: {w.weapons[w.currentWeaponId].bulletsMag} bullets"
            + $" | mission \"{g.MissionInfo.text}\" \"{pc.missionGUI.text}\" | showing {string.Join(",", panels.Where(p => p.Item2.activeSelf).Select(p => p.Item1))}"
            + $" | level {Application.loadedLevelName}");
    }
}
