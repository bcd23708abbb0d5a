// The start: it does the host's part for one gameplay level. It builds the level in code as its
// scene file would, then reads commands from standard input, one a line, and runs the frames.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityStandardAssets.Characters.ThirdPerson;

public class Level
{
    /// <summary>
    /// Kept after construction so that Do, Summary and a test can reach the player and both end
    /// screens.
    /// </summary>
    public readonly GameObject player, failed, complete;
    public readonly GameManager gameManager;

    /// <summary>
    /// Takes the level number from the first argument, or 1 when there is none. It runs every
    /// command line from standard input, then prints the summary. A first argument that is not an
    /// integer makes int.Parse throw.
    /// </summary>
    public static void Main(string[] args)
    {
        Level level = new Level(args.Length > 0 ? int.Parse(args[0]) : 1);
        level.Run(Console.In);
        Console.WriteLine(level.Summary());
    }

    public Level(int number)
    {
        // Reset must come first. It removes any earlier scene, timers and keys, and it deletes all
        // prefs, so the LevelSelected value set next would be lost if the two were swapped.
        Engine.Reset();
        PlayerPrefs.SetInt("LevelSelected", number);
        // The gameplay scene's index, not scene 0's.
        Application.loadedLevel = 1;

        GameObject canvas = Make("Canvas", null, 0, 0, typeof(Canvas));
        GameObject inGame = Make("InGame", canvas, 0, 0);
        // Both end screens start hidden, and Summary tells the screen state by which of them is
        // active.
        failed = Hidden(Make("LevelFailed", canvas, 0, 0));
        complete = Hidden(Make("LevelComplete", canvas, 0, 0));
        GameObject controller = Make("UIController", null, 0, 0, typeof(UIController));
        controller.GetComponent<UIController>().helpText1 = Hidden(Make("HelpText1", inGame, 0, 0));

        gameManager = Make("GameManager", null, 0, 0, typeof(GameManager)).GetComponent<GameManager>();
        gameManager.inGame = inGame;
        gameManager.levelFailed = failed;
        gameManager.levelComplete = complete;
        gameManager.UIController = controller;
        gameManager.EndPoint = Hidden(Make("EndPoint", null, 0, -8));
        gameManager.alarmSound = Hidden(Make("AlarmSound", null, 0, 0, typeof(AudioSource)));
        gameManager.alarmLights = Hidden(Make("AlarmLights", null, 0, 0));
        // Two, matching the two guards the loop below builds.
        gameManager.levelEnemies = 2;
        Make("Target", null, 0, -8, typeof(BoxCollider)).tag = "Target";
        Make("Laser", null, 8, 0, typeof(BoxCollider)).tag = "Laser";
        GameObject car = Make("Car", null, -8, 0);
        Hidden(Make("Driver", car, 0, 0));

        player = Make("Player", null, 0, 0, typeof(Animator), typeof(AudioSource), typeof(CapsuleCollider), typeof(HealthManager), typeof(PlayerScript));
        player.tag = "Player";
        // Engine's trigger pass treats each collider as a sphere of radius times x scale. The
        // player therefore touches another collider when the two centres are within 0.4 plus that
        // collider's size.
        player.GetComponent<CapsuleCollider>().radius = 0.4f;
        PlayerScript script = player.GetComponent<PlayerScript>();
        script.gameManager = gameManager;
        script.arrow = Hidden(Make("EndArrow", player, 0, 0, typeof(BriteFen.LHLookAt))).GetComponent<BriteFen.LHLookAt>();
        script.arrow.car = car;
        Make("EnemyArrow", player, 0, 0, typeof(ArrowLook));
        script.bloodParticle = Hidden(Make("Blood", null, 0, 0));
        script.getHitAudio = new[] { new AudioClip { name = "Ouch" } };
        // The knife and its button start hidden, while the bat and its button are shown.
        script.knife = Hidden(Weapon("Knife", player));
        script.bat = Weapon("Bat", player);
        script.knifeBtn = Hidden(Make("KnifeBtn", inGame, 0, 0));
        script.batBtn = Make("BatBtn", inGame, 0, 0);
        script.text = Make("Hint", inGame, 0, 0);
        script.shoot = Hidden(Make("ShootBtn", inGame, 0, 0));
        script.gunCursor = Hidden(Make("GunCursor", inGame, 0, 0));
        script.gun = Hidden(Make("Gun", player, 0, 0));
        script.cam_pos = Make("PlayerCamera", player, 0, 0, typeof(Camera));
        script.cam_pos.tag = "MainCamera";
        script.normal_control = new RuntimeAnimatorController { name = "Normal" };
        script.sneak_control = new RuntimeAnimatorController { name = "Sneak" };
        script.pistol_control = new RuntimeAnimatorController { name = "Pistol" };
        // Each bullet is a hidden root object, not a child of the player, so moving or turning the
        // player does not carry it along.
        script.bullet = Bullet("PlayerBullet");
        script.pos = Make("Pos", player, 0, 0.6f);
        script.origin = Make("Origin", player, 0, 0.3f).transform;
        script.sound = Make("Sound", player, 0, 0, typeof(AudioSource));

        // Guard1 stands at (0, 5) and Guard2 at (6, -6); the conditional expressions below pick
        // these from i.
        for (int i = 1; i <= 2; i++)
        {
            GameObject guard = Make("Guard" + i, null, i == 1 ? 0 : 6, i == 1 ? 5 : -6, typeof(Animator), typeof(AudioSource), typeof(CapsuleCollider),
                typeof(HealthManager), typeof(NavMeshAgent), typeof(AICharacterControl), typeof(EnemyAI), typeof(Shoot));
            guard.tag = "Enemy";
            guard.GetComponent<CapsuleCollider>().radius = 0.4f;
            // The guard's agent walks at 1.5 units a second and stops within 1.5 of its
            // destination. With the target set to the player's transform, both guards head for the
            // player once frames run.
            guard.GetComponent<NavMeshAgent>().speed = 1.5f;
            guard.GetComponent<NavMeshAgent>().stoppingDistance = 1.5f;
            guard.GetComponent<AICharacterControl>().target = player.transform;
            EnemyAI ai = guard.GetComponent<EnemyAI>();
            ai.forearm = Weapon("Forearm", guard);
            ai.head = Make("Head", guard, 0, 0);
            // Both guards get the player's own blood object and hit-sound array, the same
            // instances rather than copies.
            ai.bloodParticle = script.bloodParticle;
            ai.getHitAudio = script.getHitAudio;
            Shoot gun = guard.GetComponent<Shoot>();
            gun.bullet = Bullet("GuardBullet");
            gun.pos = Make("Pos", guard, 0, 0.6f);
            gun.sound = Make("Sound", guard, 0, 0, typeof(AudioSource));
            // Nests HealthBar, Background and Bar under the guard, with the script on the
            // innermost object.
            Make("Bar", Make("Background", Make("HealthBar", guard, 0, 0), 0, 0), 0, 0, typeof(EnemyHealthBarScript));
        }

        GameObject quit = Make("QuitApp", null, 0, 0, typeof(QuitApp));
        quit.GetComponent<QuitApp>().ExitPopup = Hidden(Make("ExitPopup", canvas, 0, 0));
    }

    /// <summary>
    /// Parents the object only when a parent is given; a null parent leaves it a scene root. The
    /// position is local, and its height is always 0.
    /// </summary>
    static GameObject Make(string name, GameObject parent, float x, float z, params Type[] components)
    {
        GameObject made = new GameObject(name, components);
        if (parent)
            made.transform.parent = parent.transform;
        made.transform.localPosition = new Vector3(x, 0, z);
        return made;
    }

    /// <summary>
    /// Deactivates the object and hands back the same one, so it can wrap a Make call inline.
    /// </summary>
    public static GameObject Hidden(GameObject made)
    {
        made.SetActive(false);
        return made;
    }

    /// <summary>
    /// A weapon sits 0.8 ahead of its owner in local space and carries a collider and HitCheck.
    /// </summary>
    static GameObject Weapon(string name, GameObject owner) => Make(name, owner, 0, 0.8f, typeof(BoxCollider), typeof(HitCheck));

    static GameObject Bullet(string name)
    {
        GameObject bullet = Hidden(Make(name, null, 0, 0, typeof(Rigidbody), typeof(BoxCollider), typeof(ray)));
        bullet.tag = "bullet";
        // A 0.1 radius keeps the bullet's trigger sphere small next to the 0.4 of the characters.
        bullet.GetComponent<BoxCollider>().radius = 0.1f;
        return bullet;
    }

    public void Run(TextReader commands)
    {
        string line;
        // Stops at the end of input. Every line, blank ones too, goes to Do, and a blank line is
        // reported as no command.
        while ((line = commands.ReadLine()) != null)
            Do(line);
    }

    /// <summary>
    /// Object.Method (a button press or a clip's event), wait SECONDS, move X Z, face NAME, key NAME.
    /// </summary>
    public void Do(string line)
    {
        // Two splits are made: words serves wait, move, face and key, and call serves
        // Object.Method. A line such as Player.Attack is one word, so it fails every other form
        // and reaches only the last branch.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string[] call = line.Trim().Split('.');
        // The player's height before the command, which move and face both keep.
        Vector3 at = player.transform.position;
        // For example, wait 1.5 runs Math.Round(1.5 * 50) = 75 frames of 0.02 s. Text that is not
        // a number falls through to the last branch and is reported.
        if (words.Length == 2 && words[0] == "wait" && Number(words[1], out float seconds))
            Engine.Run(seconds);
        else if (words.Length == 3 && words[0] == "move" && Number(words[1], out float x) && Number(words[2], out float z))
            player.transform.position = new Vector3(x, at.y, z);
        else if (words.Length == 2 && words[0] == "face" && GameObject.Find(words[1]))
        {
            // The look point is moved to the player's own height, so the turn happens only about
            // the vertical axis.
            Vector3 toward = GameObject.Find(words[1]).transform.position;
            player.transform.LookAt(new Vector3(toward.x, at.y, toward.z));
        }
        else if (words.Length == 2 && words[0] == "key" && Enum.TryParse(words[1], out KeyCode key))
        {
            // One 0.02 s frame follows because Engine.Frame clears the released keys at its end.
            // Scripts therefore see the release during that frame only.
            Input.ReleaseKey(key);
            Engine.Frame(0.02f);
        }
        else if (!(words.Length == 1 && call.Length == 2 && GameObject.Find(call[0]) && Engine.Send(GameObject.Find(call[0]), call[1])))
            Console.WriteLine("no command: " + line);
    }

    /// <summary>
    /// Invariant culture, so 0.5 parses with a dot whatever the system locale.
    /// </summary>
    static bool Number(string word, out float value) => float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);

    public string Summary()
    {
        // The complete screen wins if both are active; neither active means the level is still
        // being played.
        string screen = complete.activeSelf ? "complete" : failed.activeSelf ? "failed" : "playing";
        return "health " + player.GetComponent<HealthManager>().health + ", enemies defeated " + gameManager.enemiesDefeated
            + " of " + gameManager.levelEnemies + ", screen " + screen;
    }
}
