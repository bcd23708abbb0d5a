using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;
using Xunit;

// The engine stand-in and the game's statics are shared: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    /// <summary>
    /// Builds the level and runs the script at once. The returned level can take more scripts
    /// through Run, which carry on from the same scene and clock.
    /// </summary>
    static Level Play(int number, string commands)
    {
        Level level = new Level(number);
        Run(level, commands);
        return level;
    }

    /// <summary>
    /// Each line of the string is one command, in the format the level files use.
    /// </summary>
    static void Run(Level level, string commands) => level.Run(new StringReader(commands));

    /// <summary>
    /// Used by tests that build their scene by hand. It clears the engine and sets the scene index
    /// to 1, which the game scripts read as their level.
    /// </summary>
    static void Fresh()
    {
        Engine.Reset();
        Application.loadedLevel = 1;
    }

    /// <summary>
    /// GameObject.Find matches only objects active in the hierarchy, so this throws
    /// NullReferenceException for a hidden or missing object.
    /// </summary>
    static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();

    /// <summary>
    /// Two hits take a guard from full health to zero; the melee test shows 50 left after the first
    /// hit and 0 after the second.
    /// </summary>
    static void Kill(string guard)
    {
        Get<EnemyAI>(guard).GetHit();
        Get<EnemyAI>(guard).GetHit();
    }

    [Fact]
    public void TheReadmeRunBeatsBothGuardsAndCompletesTheLevel()
    {
        // Reads level1.txt from the working directory. The summary line packs player health,
        // guards beaten and the final screen into one string.
        Level level = new Level(1);
        level.Run(File.OpenText("level1.txt"));
        Assert.Equal("health 100, enemies defeated 2 of 2, screen complete", level.Summary());
    }

    [Fact]
    public void MeleeHitsAGuardOncePer04SecondsAndItDiesOnce()
    {
        // The melee window opens 3 s in, and 0.2 s of hitting gives exactly one hit, leaving 50.
        // Another 0.4 s gives the second and last hit.
        Level level = Play(1, "wait 3\nPlayer.SetHittingTrue\nwait 0.2");
        GameObject guard = GameObject.Find("Guard1");
        EnemyAI ai = guard.GetComponent<EnemyAI>();
        Assert.Equal(50, guard.GetComponent<HealthManager>().health);
        Run(level, "wait 0.4");
        Assert.Equal(0, guard.GetComponent<HealthManager>().health);
        Assert.Equal(2, guard.GetComponent<AudioSource>().oneShots.Count);
        Assert.Equal(2, guard.GetComponent<Animator>().triggers.Count(t => t == "GetHit"));
        Assert.True(GameObject.Find("Blood(Clone)"));
        Assert.True(guard.GetComponent<Animator>().GetBool("Dead"));
        Assert.False(ai.head.activeSelf);
        Assert.False(ai.forearm.GetComponent<BoxCollider>().enabled || ai.forearm.GetComponent<HitCheck>().enabled || ai.enabled
            || guard.GetComponent<AICharacterControl>().enabled || guard.GetComponent<CapsuleCollider>().enabled);
        Assert.Equal(0, guard.GetComponent<NavMeshAgent>().speed);
        // A hit on a guard that is already dead must not count it again.
        ai.GetHit();
        Assert.Equal(1, level.gameManager.enemiesDefeated);
        // The dead guard is destroyed within the next 6 s; the implicit bool is false once it is.
        Run(level, "wait 6");
        Assert.False(guard);
    }

    [Theory]
    [InlineData("FightingStance", "PunchDown", "Punch")]
    [InlineData("HitWithStick2", "PunchDown", "Punch")]
    [InlineData("Punch", "PunchDown", "Punch2")]
    [InlineData("Punch2", "PunchDown", "Punch3")]
    [InlineData("Punch3", "PunchDown", null)]
    [InlineData("Punch", "HitStickDown", "HitStick")]
    [InlineData("Punch2", "HitStickDown", null)]
    public void Combo_APressAdvancesOneStepByTheStateAndAReleaseClearsIt(string state, string press, string step)
    {
        // Forcing animator.state stands in for the animation the player is in. One press may raise
        // at most one of the four flags; from Punch3, or from Punch2 with the stick, it raises
        // none.
        Level level = Play(1, "wait 0.02");
        Animator animator = level.player.GetComponent<Animator>();
        string[] flags = { "Punch", "Punch2", "Punch3", "HitStick" };
        animator.state = state;
        Run(level, "Player." + press);
        Assert.Equal(step == null ? new string[0] : new[] { step }, flags.Where(animator.GetBool));
        // A release clears every combo flag, whatever the press set.
        Run(level, press == "PunchDown" ? "Player.PunchUp" : "Player.HitStickUp");
        Assert.DoesNotContain(flags, animator.GetBool);
    }

    [Theory]
    [InlineData(1, true, false, false)]
    [InlineData(5, false, true, false)]
    [InlineData(7, false, false, true)]
    [InlineData(10, false, false, true)]
    public void LevelSelected_DecidesHeadsFightsShotsTheCameraAndTheEnd(int number, bool headHidden, bool fights, bool shoots)
    {
        // Level 1 shows neither stance, level 5 fights, and levels 7 and 10 shoot. Level 10 puts
        // the camera at z 2.31 and the others at 1.16. Only level 5 keeps EndPoint hidden after
        // both guards die.
        Level level = Play(number, "wait 3.5\nPlayer.gunBtn");
        Assert.Equal(fights, Get<Animator>("Guard1").GetBool("FightStance"));
        Assert.Equal(shoots, Get<Animator>("Guard1").GetBool("Shooting"));
        Assert.Equal(number == 10 ? 2.31f : 1.16f, level.player.GetComponent<PlayerScript>().cam_pos.transform.localPosition.z);
        Kill("Guard1");
        Kill("Guard2");
        Assert.Equal(headHidden, !Get<EnemyAI>("Guard1").head.activeSelf);
        Assert.Equal(number != 5, level.gameManager.EndPoint.activeSelf);
    }

    [Fact]
    public void ThePistolFiresOneBulletPerHalfSecondThatHitsTheGuard()
    {
        // The second ShootDown comes 0.1 s after the first. At that point no bullet exists yet: it
        // appears between 0.2 and 0.4 s after the first press.
        Level level = Play(1, "wait 0.02\nface Guard2\nPlayer.gunBtn\nPlayer.ShootDown\nPlayer.ShootUp\nwait 0.1\nPlayer.ShootDown\nwait 0.1");
        PlayerScript player = level.player.GetComponent<PlayerScript>();
        Assert.True(player.shoot.activeSelf && player.gun.activeSelf && player.gunCursor.activeSelf);
        Assert.Same(player.pistol_control, level.player.GetComponent<Animator>().runtimeAnimatorController);
        Assert.False(player.prefab);
        Run(level, "wait 0.2");
        // The bullet leaves at 40 units per second.
        Assert.Equal(40, player.prefab.GetComponent<Rigidbody>().velocity.magnitude, 0.01);
        Run(level, "wait 1");
        // Guard2 drops from 100 to 50, so exactly one bullet struck.
        Assert.Equal(50, Get<HealthManager>("Guard2").health);
        Assert.False(player.prefab);
        Run(level, "Player.gunBtn");
        Assert.False(player.shoot.activeSelf || player.gun.activeSelf || player.gunCursor.activeSelf);
        Assert.Same(player.normal_control, level.player.GetComponent<Animator>().runtimeAnimatorController);
        // Holstering restores the normal controller and pulls the camera back from its gun
        // position to z 0.043.
        Assert.Equal(0.043f, player.cam_pos.transform.localPosition.z);
    }

    [Fact]
    public void Bullet_AWallRemovesItAtOnceAndAMissGoesAfterFiveSeconds()
    {
        Level level = Play(1, "wait 0.02\nface Laser\nPlayer.ShootDown\nwait 0.4");
        GameObject bullet = level.player.GetComponent<PlayerScript>().prefab;
        // The wall is placed 1 unit from the bullet on x, which sets the bullet's path into its
        // collider within the next 0.2 s.
        GameObject wall = new GameObject("Wall", typeof(BoxCollider)) { tag = "wall" };
        wall.transform.position = bullet.transform.position + new Vector3(1, 0, 0);
        Run(level, "wait 0.2");
        Assert.False(bullet);
        // Facing the car sends the second bullet off without hitting anything before its timeout.
        Run(level, "face Car\nPlayer.ShootDown\nwait 0.4");
        bullet = level.player.GetComponent<PlayerScript>().prefab;
        // The bullet is still alive 5.2 s after the press and gone by 5.5 s. With a spawn 0.2 to
        // 0.4 s after the press, this brackets a five-second life.
        Run(level, "wait 4.8");
        Assert.True(bullet);
        Run(level, "wait 0.3");
        Assert.False(bullet);
    }

    [Fact]
    public void TheLastDeathShowsTheWayAndOnlyThenTheTargetCompletes()
    {
        // Moving 8 units back reaches the end area. With both guards alive it only shows the help
        // text and does not end the level.
        Level level = Play(1, "wait 0.02\nmove 0 -8\nwait 0.04");
        Assert.True(level.gameManager.UIController.GetComponent<UIController>().helpText1.activeSelf);
        Assert.False(level.gameManager.ended);
        Kill("Guard1");
        Kill("Guard2");
        // Child 1 of the player is the arrow toward guards and child 0 the arrow toward the end.
        // The last death swaps them and reveals EndPoint.
        Assert.False(level.player.transform.GetChild(1).gameObject.activeSelf);
        Assert.True(level.player.transform.GetChild(0).gameObject.activeSelf && level.gameManager.EndPoint.activeSelf);
        // The player first steps off the spot and comes back, so entering the end area anew
        // completes the level.
        Run(level, "move 0 0\nwait 0.04\nmove 0 -8\nwait 1.1");
        Assert.True(level.complete.activeSelf);
        // The end arrow is hidden again once the level is complete.
        Assert.False(level.player.transform.GetChild(0).gameObject.activeSelf);
    }

    [Fact]
    public void AnEndedLevelShowsItsScreenAfterTheDelayAndStartsNothingMore()
    {
        Level level = Play(1, "wait 0.02");
        // Starting LevelFailed with a 2 s delay marks the level as ended at once, before any time
        // passes.
        level.gameManager.StartCoroutine("LevelFailed", 2f);
        Assert.True(level.gameManager.ended);
        // 1.8 s later the screen is still hidden. Neither the laser at x 8 nor the end area has
        // raised an alarm or shown the help text, because the level is ended.
        Run(level, "move 8 0\nwait 0.2\nmove 0 -8\nwait 1.6");
        Assert.False(level.failed.activeSelf);
        Assert.False(level.gameManager.alarmSound.activeSelf || level.gameManager.UIController.GetComponent<UIController>().helpText1.activeSelf);
        // Two hits would otherwise empty the player's health; once ended, the player no longer
        // dies.
        level.player.GetComponent<PlayerScript>().GetHit();
        level.player.GetComponent<PlayerScript>().GetHit();
        Assert.False(level.player.GetComponent<Animator>().GetBool("Dead"));
        // At 2.1 s the delayed failure screen replaces the in-game UI.
        Run(level, "wait 0.3");
        Assert.True(level.failed.activeSelf);
        Assert.False(level.gameManager.inGame.activeSelf);
    }

    [Fact]
    public void AGuardInReachPunchesAndItsForearmHurtsThePlayerOncePerPunch()
    {
        // In level 2 the guard takes its fighting stance within 2.5 s.
        Level level = Play(2, "wait 2.5");
        Animator guard = Get<Animator>("Guard1");
        HealthManager health = level.player.GetComponent<HealthManager>();
        Assert.True(guard.GetBool("FightStance"));
        Run(level, "wait 2");
        // The guard's attacks fire one Punch, then one HitStick.
        Assert.Equal(new[] { "Punch", "HitStick" }, guard.triggers);
        // Turning on the forearm's hitting for a full second costs exactly 50 health and one
        // sound, which is one hit per punch.
        Run(level, "Guard1.SetHittingTrue\nwait 1");
        Assert.Equal(50, health.health);
        Assert.Single(level.player.GetComponent<AudioSource>().oneShots);
        // Moving 20 units away drops the stance, and no attacks are triggered while the player is
        // out of reach.
        Run(level, "move 0 -20\nwait 0.1");
        Assert.False(guard.GetBool("FightStance"));
        int punches = guard.triggers.Count;
        Run(level, "wait 2.5");
        Assert.Equal(punches, guard.triggers.Count);
        Run(level, "move 0 0\nwait 2");
        // Back in reach, the next attack starts again with Punch.
        Assert.Equal("Punch", guard.triggers[punches]);
        Run(level, "Guard1.SetHittingTrue\nwait 0.1");
        // The second punch empties the player's health and hides the guard arrow.
        Assert.Equal(0, health.health);
        Assert.True(level.player.GetComponent<Animator>().GetBool("Dead"));
        Assert.False(level.player.transform.GetChild(1).gameObject.activeSelf);
        Run(level, "wait 2.5");
        punches = guard.triggers.Count;
        // The guard stops attacking a dead player, and the failure screen shows by 4 s after
        // death.
        Run(level, "wait 1.5");
        Assert.True(level.failed.activeSelf);
        Assert.Equal(punches, guard.triggers.Count);
    }

    [Fact]
    public void AGuardInRangeShootsThePlayerOnlyWhileInSight()
    {
        // At level 7 the guard shoots from range. By 3.2 s one shot has already cost 50 health,
        // and the guard's Sound child is playing.
        Level level = Play(7, "wait 3.2");
        Animator guard = Get<Animator>("Guard1");
        Assert.True(guard.GetBool("Shooting"));
        Assert.True(GameObject.Find("Guard1").transform.FindChild("Sound").GetComponent<AudioSource>().isPlaying);
        Assert.Equal(50, level.player.GetComponent<HealthManager>().health);
        // With the player's collider disabled, raycasts no longer reach the player, so the guard
        // loses sight.
        level.player.GetComponent<CapsuleCollider>().enabled = false;
        // Over the next 4.6 s the guard stops shooting and no further shot lands.
        Run(level, "wait 4.6");
        Assert.False(guard.GetBool("Shooting"));
        Assert.Equal(50, level.player.GetComponent<HealthManager>().health);
    }

    [Fact]
    public void AGuardThatSeesThePlayerStrikesAndTheLevelFails()
    {
        Level level = Play(1, "wait 0.1");
        GameObject guard = GameObject.Find("Guard1");
        // A vision cone 2 units in front of the guard, with the player placed inside it, is seen
        // in the very next 0.02 s step.
        GameObject cone = new GameObject("Vision", typeof(BoxCollider), typeof(look));
        cone.transform.parent = guard.transform;
        cone.transform.localPosition = new Vector3(0, 0, 2);
        level.player.transform.position = cone.transform.position;
        Run(level, "wait 0.02");
        // Being seen hides the in-game UI and the guard arrow, sounds the alarm, halts the guard
        // and starts its HitStick attack.
        Assert.False(level.gameManager.inGame.activeSelf || level.player.transform.GetChild(1).gameObject.activeSelf);
        Assert.True(level.gameManager.alarmSound.activeSelf);
        Assert.Equal(0, guard.GetComponent<NavMeshAgent>().speed);
        Assert.Contains("HitStick", guard.GetComponent<Animator>().triggers);
        // The player is dead within 1.1 s, but the failure screen waits roughly 2 s more.
        Run(level, "wait 1.1");
        Assert.True(level.player.GetComponent<Animator>().GetBool("Dead"));
        Assert.False(level.failed.activeSelf);
        Run(level, "wait 2");
        Assert.True(level.failed.activeSelf);
    }

    [Theory]
    [InlineData("laser", 3)]
    [InlineData("alarm", 6)]
    [InlineData("boundary", 1)]
    [InlineData("scene 0", 3)]
    [InlineData("camera", 3)]
    public void EachAlarmFailsTheLevelAfterItsDelay(string cause, float delay)
    {
        // The default check is the alarm lights. Each case below first sets up its trigger and may
        // swap in its own check.
        Level level = Play(1, "wait 0.02");
        GameManager gm = level.gameManager;
        GameObject thing = new GameObject(cause, typeof(BoxCollider));
        Func<bool> effect = () => gm.alarmLights.activeSelf;
        if (cause == "laser")
            Run(level, "move 8 0");
        if (cause == "alarm")
        {
            // A guard is needed at the alarm's position. The effect is the guard's alarm flag plus
            // the player's camera being switched off.
            thing.AddComponent<alarm>().pCam = level.player.GetComponent<PlayerScript>().cam_pos.GetComponent<Camera>();
            thing.transform.position = GameObject.Find("Guard1").transform.position;
            effect = () => Get<Animator>("Guard1").GetBool("alarm") && !level.player.GetComponent<PlayerScript>().cam_pos.activeSelf;
        }
        if (cause == "boundary")
        {
            // The boundary object sits at the origin, and the player steps 5 units back across it.
            thing.tag = "Boundary";
            Run(level, "wait 0.02\nmove -5 0");
            effect = () => true;
        }
        if (cause == "scene 0")
        {
            // The scene with index 0 fails with the second ambience replacing the first.
            Application.loadedLevel = 0;
            gm.gameplayAmbience1 = new GameObject("Ambience1");
            gm.gameplayAmbience2 = Level.Hidden(new GameObject("Ambience2"));
            effect = () => gm.gameplayAmbience2.activeSelf && !gm.gameplayAmbience1.activeSelf;
        }
        if (cause == "camera")
        {
            // A security camera, tagged sCam, with a cone that holds a hidden guard; failing
            // reveals that guard in its fighting stance.
            thing.tag = "sCam";
            GameObject cone = new GameObject("Cone", typeof(BoxCollider), typeof(look));
            cone.transform.parent = thing.transform;
            GameObject guard = Level.Hidden(new GameObject("CameraGuard", typeof(Animator)));
            cone.GetComponent<look>().guard = guard;
            effect = () => guard.activeSelf && guard.GetComponent<Animator>().GetBool("FightStance");
        }
        // The screen must be hidden 0.1 s before the cause's delay and shown 0.1 s after it: 3 s
        // for the laser and the cameras, 6 s for the alarm, 1 s for the boundary.
        Engine.Run(delay - 0.1f);
        Assert.False(level.failed.activeSelf);
        Engine.Run(0.2f);
        Assert.True(level.failed.activeSelf && effect());
    }

    [Fact]
    public void AGuardWalksBackAndForthBetweenItsWaypoints()
    {
        Fresh();
        new GameObject("GameManager", typeof(GameManager));
        new GameObject("Player") { tag = "Player" };
        // The guard starts 4.7 units up. W1 stays at its local origin and W2 sits 3 lower and 6
        // ahead.
        GameObject guard = new GameObject("Guard", typeof(BoxCollider), typeof(NavMeshAgent), typeof(AICharacterControl), typeof(EnemyAI), typeof(walk));
        guard.transform.position = new Vector3(0, 4.7f, 0);
        guard.GetComponent<NavMeshAgent>().speed = 2;
        GameObject[] points = { new GameObject("W1", typeof(BoxCollider)) { tag = "WayPoint1" }, new GameObject("W2", typeof(BoxCollider)) { tag = "WayPoint2" } };
        foreach (GameObject point in points)
            point.transform.parent = guard.transform;
        points[1].transform.localPosition = new Vector3(0, -3, 6);
        new GameObject("EnemyVision", typeof(PlayerDetected)).transform.parent = guard.transform;
        AICharacterControl ai = guard.GetComponent<AICharacterControl>();
        Engine.Run(0.1f);
        // On start the waypoints are detached from the guard and brought to its height, so the
        // guard does not carry them along or walk off its level.
        Assert.All(points, p => Assert.True(p.transform.parent == null && p.transform.position.y == 4.7f));
        Assert.Same(points[1].transform, ai.target);
        // At speed 2 the 6-unit leg takes about 3 s. By then the target has turned back to W1,
        // with the guard between z 4 and 5.
        Engine.Run(2.9f);
        Assert.Same(points[0].transform, ai.target);
        Assert.InRange(guard.transform.position.z, 4, 5);
        // Two more seconds bring it back to W1 and turn it toward W2 again.
        Engine.Run(2);
        Assert.Same(points[1].transform, ai.target);
    }

    [Fact]
    public void ACameraTurnsToAndFroUntilABulletHitsIt()
    {
        Fresh();
        // The camera and the later bullet both sit at the origin, so the bullet's collider meets
        // the camera's at once.
        GameObject cam = new GameObject("SecurityCam", typeof(BoxCollider), typeof(CameraRotateLeftRight), typeof(s_cam));
        s_cam script = cam.GetComponent<s_cam>();
        script.cone = new GameObject("Cone");
        script.cam = new GameObject("Lens");
        Engine.Run(1);
        // The yaw is 20 degrees after 1 s and 30 after 3 s.
        Assert.Equal(20, cam.transform.rotation.eulerAngles.y, 0.5);
        Engine.Run(2);
        Assert.Equal(30, cam.transform.rotation.eulerAngles.y, 0.5);
        new GameObject("Bullet", typeof(BoxCollider)) { tag = "bullet" };
        Engine.Run(1);
        // After the bullet touches it, the yaw stays at 30, and the cone and lens are hidden.
        Assert.Equal(30, cam.transform.rotation.eulerAngles.y, 0.5);
        Assert.False(script.cone.activeSelf || script.cam.activeSelf);
    }

    [Fact]
    public void TheEnemyArrowTurnsFlatToTheFirstLiveGuard()
    {
        Level level = Play(1, "wait 0.02");
        Transform arrow = level.player.transform.GetChild(1);
        // Lifting the arrow 2 units checks that it turns only in yaw: its pitch stays 0 even
        // though Guard1 is below it.
        arrow.localPosition = new Vector3(0, 2, 0);
        Run(level, "wait 0.04");
        Assert.Equal(0, arrow.rotation.eulerAngles.y, 0.5);
        Assert.Equal(0, arrow.rotation.eulerAngles.x);
        Kill("Guard1");
        Run(level, "wait 0.04");
        // A dead guard loses its tag, so the arrow skips it and turns 135 degrees toward the next
        // guard.
        Assert.Equal("Untagged", GameObject.Find("Guard1").tag);
        Assert.Equal(135, arrow.rotation.eulerAngles.y, 0.5);
    }

    [Theory]
    [InlineData(8, 180)]
    [InlineData(9, 270)]
    public void TheEndArrowPointsAtTheEndPointOrFirstAtTheCar(int number, float yaw)
    {
        // With the end point revealed, level 8 points the end arrow at yaw 180 and level 9 at 270.
        Level level = Play(number, "wait 0.02");
        Transform arrow = level.player.transform.GetChild(0);
        level.gameManager.EndPoint.SetActive(true);
        arrow.gameObject.SetActive(true);
        Run(level, "wait 0.04");
        Assert.Equal(yaw, arrow.rotation.eulerAngles.y, 0.5);
        // While the car's first child is active, the arrow points at the car instead, at yaw 180,
        // in both levels.
        GameObject.Find("Car").transform.GetChild(0).gameObject.SetActive(true);
        Run(level, "wait 0.04");
        Assert.Equal(180, arrow.rotation.eulerAngles.y, 0.5);
    }

    [Fact]
    public void TheHealthBarShrinksWithHealthAndGoesAtZero()
    {
        Level level = Play(1, "wait 0.02");
        Transform bar = GameObject.Find("Guard1").transform.FindChild("HealthBar");
        Get<EnemyAI>("Guard1").GetHit();
        Run(level, "wait 0.04");
        // The bar's inner fill scales with health: 50 of 100 gives 0.5 on x.
        Assert.Equal(0.5f, bar.GetChild(0).GetChild(0).localScale.x);
        Get<EnemyAI>("Guard1").GetHit();
        Run(level, "wait 0.06");
        // At zero health the bar itself is destroyed within 0.06 s.
        Assert.False(bar);
    }

    [Fact]
    public void SneakIsSharedByAllPlayersAndWeaponChangeAlternates()
    {
        Level level = Play(1, "wait 0.02");
        PlayerScript player = level.player.GetComponent<PlayerScript>();
        PlayerScript other = new GameObject("Other", typeof(Animator), typeof(PlayerScript)).GetComponent<PlayerScript>();
        // Both players get the same two controllers, so any difference comes only from the sneak
        // state.
        other.sneak_control = player.sneak_control;
        other.normal_control = player.normal_control;
        player.Sneak();
        other.Sneak();
        // After one Sneak call each, the two animators hold different controllers, so the sneak
        // state is not kept per player.
        Assert.NotSame(level.player.GetComponent<Animator>().runtimeAnimatorController, other.GetComponent<Animator>().runtimeAnimatorController);
        // From the start, the first change shows the knife and hides the bat and the text; the
        // next change shows the bat again.
        player.weapon_change();
        Assert.True(player.knife.activeSelf && player.knifeBtn.activeSelf);
        Assert.False(player.bat.activeSelf || player.batBtn.activeSelf || player.text.activeSelf);
        player.weapon_change();
        Assert.True(player.bat.activeSelf && player.batBtn.activeSelf);
        Assert.False(player.knife.activeSelf || player.knifeBtn.activeSelf);
    }

    static void Escape()
    {
        // The release is seen in one 0.02 s frame.
        Input.ReleaseKey(KeyCode.Escape);
        Engine.Frame(0.02f);
    }

    [Fact]
    public void APopupPausesAndTwoQuickEscapesOfferToQuit()
    {
        Fresh();
        // The ad list is static and outlives Engine.Reset, so it is cleared by hand.
        ConsoliAds.Instance.shown.Clear();
        // The player and the trigger both sit at the origin, so their colliders touch in the first
        // frame.
        GameObject player = new GameObject("Player", typeof(BoxCollider)) { tag = "Player" };
        GameObject trigger = new GameObject("Trigger", typeof(BoxCollider), typeof(PopupScript));
        PopupScript popup = trigger.GetComponent<PopupScript>();
        popup.gameplayUI = new GameObject("UI");
        popup.popup = Level.Hidden(new GameObject("Tip"));
        popup.timeScale = 0.5f;
        QuitApp quit = new GameObject("QuitApp", typeof(QuitApp)).GetComponent<QuitApp>();
        quit.ExitPopup = Level.Hidden(new GameObject("Exit"));
        Engine.Frame(0.02f);
        // The popup hides the gameplay UI and its own trigger, and applies its configured time
        // scale.
        Assert.False(popup.gameplayUI.activeSelf || trigger.activeSelf);
        Assert.True(popup.popup.activeSelf);
        Assert.Equal(0.5f, Time.timeScale);
        Time.timeScale = 1;
        Escape();
        // Escapes 0.42 s apart do not offer to quit; the next one, 0.12 s after the last, does. So
        // the window lies between those gaps.
        Engine.Run(0.4f);
        Escape();
        Assert.False(quit.ExitPopup.activeSelf);
        Engine.Run(0.1f);
        Escape();
        Assert.True(quit.ExitPopup.activeSelf);
        // The quit offer pauses time and shows one interstitial ad.
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(new[] { "interstitial 1" }, ConsoliAds.Instance.shown);
        quit.ExitNo();
        Assert.False(quit.ExitPopup.activeSelf);
        Assert.Equal(1, Time.timeScale);
        quit.ExitYes();
        Assert.True(Application.quitRequested);
        QuitApp second = new GameObject("QuitApp2", typeof(QuitApp)).GetComponent<QuitApp>();
        Engine.Frame(0.02f);
        // Loading GamePlay keeps the first QuitApp alive but destroys the second and the player.
        // The scene clear spares only what DontDestroyOnLoad marked.
        quit.ChangeToGamePlay();
        Assert.Equal("GamePlay", Application.loadedLevelName);
        Assert.True(quit);
        Assert.False(second || player);
        QuitApp back = new GameObject("QuitApp3", typeof(QuitApp)).GetComponent<QuitApp>();
        back.ExitPopup = Level.Hidden(new GameObject("Exit3"));
        Engine.Frame(0.02f);
        // A QuitApp made in the new scene answers two quick escapes. The second offer adds a
        // second ad.
        Escape();
        Escape();
        Assert.True(back.ExitPopup.activeSelf);
        Assert.Equal(2, ConsoliAds.Instance.shown.Count);
    }

    static LoadingTimer Intro()
    {
        GameObject timer = new GameObject("Timer", typeof(AudioSource), typeof(LoadingTimer));
        timer.transform.parent = new GameObject("Intro").transform;
        return timer.GetComponent<LoadingTimer>();
    }

    [Fact]
    public void TheIntroPlaysOnceAndLaterMenusSkipItWithAds()
    {
        Fresh();
        ConsoliAds.Instance.shown.Clear();
        // Resets the static counter and sets the flag that marks a return from the game, so the
        // intro starts as it would on that return.
        LoadingTimer.iterator = 0;
        UIController.backFromGame = true;
        LoadingTimer intro = Intro();
        AudioSource audio = intro.GetComponent<AudioSource>();
        intro.SoundObj = Level.Hidden(new GameObject("Music", typeof(AudioSource)));
        intro.Sound = new AudioClip();
        // The first frame starts the intro, and each animation-event method is then called
        // directly in order.
        Engine.Frame(0.02f);
        intro.Sound1();
        Assert.True(audio.isPlaying);
        intro.Sound2();
        Assert.Same(intro.Sound, audio.clip);
        intro.SlowVolume();
        // SlowVolume lowers the intro audio to 0.3.
        Assert.Equal(0.3f, audio.volume);
        intro.Stop();
        Assert.False(audio.isPlaying);
        intro.EndAnimation();
        // Ending the intro hides its parent and starts the looping menu music.
        Assert.False(intro.transform.parent.gameObject.activeSelf);
        Assert.True(intro.SoundObj.activeSelf && intro.SoundObj.GetComponent<AudioSource>().isPlaying);
        LoadingTimer later = Intro();
        Engine.Frame(0.02f);
        // A second intro is skipped in its first frame. The ads show one banner, an interstitial
        // and another banner across the two menus.
        Assert.False(later.transform.parent.gameObject.activeSelf);
        Assert.Equal(new[] { "banner 9", "interstitial 0", "banner 9" }, ConsoliAds.Instance.shown);
        new GameObject("Policy", typeof(PolicyBtnScript)).GetComponent<PolicyBtnScript>().BtnClicked();
        // The stub records the URL instead of opening it.
        Assert.Equal("http://www.studio-site.example/privacy.html", Application.openedURL);
    }

    [Fact]
    public void SceneEffectsRunOnTheirOwn()
    {
        Fresh();
        GameObject faded = new GameObject("Faded");
        Fading fading = new GameObject("Fader", typeof(EasyTween), typeof(Fading)).GetComponent<Fading>();
        fading.EasyTweenStart = fading.GetComponent<EasyTween>();
        fading.EasyTweenStart.animated = faded;
        colourchange colour = new GameObject("Flash", typeof(Image), typeof(colourchange)).GetComponent<colourchange>();
        // Setting disable makes the flash hide itself once disableDelay, here 2 s, has passed.
        colour.disable = true;
        colour.disableDelay = 2;
        DisableMe note = new GameObject("Note", typeof(DisableMe)).GetComponent<DisableMe>();
        DisableMe gone = new GameObject("Gone", typeof(DisableMe)).GetComponent<DisableMe>();
        note.time = gone.time = 1;
        // After 1 s the note only hides, but gone is destroyed.
        gone.destroy = true;
        MoveMe mover = new GameObject("Mover", typeof(MoveMe)).GetComponent<MoveMe>();
        mover.translate = true;
        mover.translation = new Vector3(0, 0, 1);
        FollowAndMove follower = new GameObject("Follower", typeof(BoxCollider), typeof(FollowAndMove)).GetComponent<FollowAndMove>();
        // Two destination targets lie 4 units either side of the follower, which moves at 2 units
        // per second.
        follower.Targets = new[] { new GameObject("A", typeof(BoxCollider)), new GameObject("B", typeof(BoxCollider)) };
        follower.Targets[0].transform.position = new Vector3(-4, 0, 0);
        follower.Targets[1].transform.position = new Vector3(4, 0, 0);
        follower.Targets[0].tag = follower.Targets[1].tag = "Destination";
        follower.MoveSpeed = 2;
        Engine.Run(0.5f);
        Assert.False(faded.activeSelf);
        // The flash's green channel has reached 0.5 at 0.5 s and 0.4 by 1.6 s.
        Assert.Equal(0.5, colour.image.color.g, 0.05);
        // The mover advances 1 unit per second on z.
        Assert.Equal(0.5, mover.transform.position.z, 0.05);
        Engine.Run(1.1f);
        Assert.Equal(0.4, colour.image.color.g, 0.05);
        Assert.False(note.gameObject.activeSelf || gone || follower.Targets[1].activeSelf);
        // Re-enabling the note restarts its 1 s timer, so it hides again within 1.1 s.
        note.gameObject.SetActive(true);
        Engine.Run(1.1f);
        Assert.False(note.gameObject.activeSelf || colour.gameObject.activeSelf);
        Engine.Run(3);
        Assert.False(follower.Targets[0].activeSelf);
        // By 5.7 s the follower has reached A, hidden it and stopped at x -4.
        Assert.Equal(-4, follower.transform.position.x, 0.05);
        // With timeScale at 0.5, the mover does not move over a further second.
        Time.timeScale = 0.5f;
        float z = mover.transform.position.z;
        Engine.Run(1);
        Assert.Equal(z, mover.transform.position.z);
    }
}
