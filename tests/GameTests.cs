/*
 * Checks the example game end to end: each test builds the scene, drives the static player loop
 * step by step with a simulated joypad stick and buttons, then asserts on positions, animator
 * state, sounds, HUD text and which object holds the camera. Helpers wrap the common moves:
 * holding the stick for a number of steps, pressing a button for one step, and teleporting an
 * object to run its triggers. xUnit makes a new instance of the class for every test, so the
 * constructor rebuilds the scene each time. Each step is 0.02 s, so the step counts below are
 * times: 50 steps make one second.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

// The engine's state is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test builds the example's scene and plays it as a player does, with the joypad and the loop.
/// </summary>
public class GameTests
{
    /// <summary>
    /// The HUD script returned by the scene build; the tests read its buttons, texts, coin count
    /// and key flags.
    /// </summary>
    readonly JoyInterfaces hud;
    readonly GameObject player;

    /// <summary>
    /// One step after the build sends Start to the new scripts, since the loop sends Start only
    /// from Step; the tests then begin with every script started.
    /// </summary>
    public GameTests()
    {
        hud = Scene.Build();
        player = Find("Player");
        PlayerLoop.Step();
    }

    /// <summary>
    /// Searches only the scene's objects, so prefab assets are skipped; a destroyed object has been
    /// removed from the list, so its name gives null.
    /// </summary>
    static GameObject Find(string name) => PlayerLoop.scene.FirstOrDefault(o => o.name == name);

    /// <summary>
    /// The stick is held for all n steps and then released, so later steps run without input unless
    /// a test sets it again.
    /// </summary>
    static void Steps(int n, float x = 0, float y = 0)
    {
        Joypad.leftStick = new Vector2(x, y);
        for (int i = 0; i < n; i++)
            PlayerLoop.Step();
        Joypad.leftStick = Vector2.zero;
    }

    /// <summary>
    /// The press is followed by exactly one step, the one in which the scripts can react to it.
    /// </summary>
    static void Press(string button)
    {
        Joypad.Press("<Gamepad>/" + button);
        PlayerLoop.Step();
    }

    /// <summary>
    /// Sets the object's position as a start point, then lets its triggers run.
    /// </summary>
    static void Place(string name, float x, float z, float y = 0)
    {
        // Setting the world position goes through the parent's rotation, so this works for a child
        // object too; the step then runs the trigger pass, which sends OnTriggerExit for the old
        // overlaps and OnTriggerEnter for the new ones in one go.
        Find(name).transform.position = new Vector3(x, y, z);
        PlayerLoop.Step();
    }

    /// <summary>
    /// Names of the active buttons in a fixed order joined by commas, so one string compare checks
    /// which buttons are shown and which are hidden.
    /// </summary>
    string Buttons => string.Join(",", new[] { hud.btnJump, hud.btnFire, hud.btnAction, hud.btnInCar }.Where(b => b.activeSelf).Select(b => b.name));
    /// <summary>
    /// The controlled object is taken to be the parent of the one active Camera; First throws if no
    /// camera is active.
    /// </summary>
    static string Controlled => PlayerLoop.scene.First(o => o.name == "Camera" && o.activeInHierarchy).transform.parent.gameObject.name;
    static Vector3 Position(string name) => Find(name).transform.position;
    static Animator Animator(string name) => Find(name).GetComponent<Animator>();

    [Fact]
    public void Job1_StickWalksTurnsAndSoundsSteps()
    {
        var sounds = new List<string>();
        for (int i = 0; i < 150; i++)
        {
            Steps(1, 0, 1);
            sounds.Add(player.GetComponent<AudioSource>().lastPlayed.name);
            Assert.True(Animator("Player").GetCurrentAnimatorStateInfo(0).IsName("Walk"));
        }
        // 150 steps are 3 s, so reaching z = 18 means 6 units per second from the very first step.
        Assert.Equal(18f, player.transform.position.z, 2);
        // Keeps a sound only when it differs from the one before, so the count is of changes: 10
        // footstep changes over the 3 s walk.
        List<string> steps = sounds.Where((s, i) => i == 0 || s != sounds[i - 1]).ToList();
        Assert.True(steps.Count == 10 && steps.All(s => s.StartsWith("step")));
        Steps(10, 0, -1);
        // Ten steps back are 0.2 s at 6 units/s, taking 1.2 off the 18.
        Assert.Equal(16.8f, player.transform.position.z, 2);
        Steps(2);
        Assert.Equal(0, Animator("Player").GetInteger("StateAnim"));
        Steps(20, 1, 0);
        Assert.Equal(1f, Position("pointMoveTo").x - player.transform.position.x, 2);
        Steps(10, 0, 1);
        // Ten steps at 6 units/s give the 1.2, here along x rather than z.
        Assert.Equal(1.2f, player.transform.position.x, 2);
    }

    [Fact]
    public void Job2_JumpRisesForOneSecondThenLands()
    {
        Press("buttonSouth");
        // 24 steps are about 0.48 s into the jump; with the 26 steps after, the landing sound has
        // played by 50 steps, one second.
        Steps(24);
        Assert.True(player.transform.position.y > 1.5f);
        Assert.Equal("jump", player.GetComponent<AudioSource>().lastPlayed.name);
        Assert.Equal("Jump", Animator("Player").stateName);
        Steps(26);
        Assert.Equal("land", player.GetComponent<AudioSource>().lastPlayed.name);
        Assert.Equal(0, Animator("Player").GetInteger("StateAnim"));
        Steps(10);
        Assert.Equal(0, player.transform.position.y);
        Press("buttonSouth");
        Steps(20, 0, 1);
        // A second jump while walking forward must both move and rise, so jumping does not stop
        // the walk.
        Assert.True(player.transform.position.z > 1.5f && player.transform.position.y > 0.3f);
    }

    [Fact]
    public void Job3_FireHoldsThePlayerAndShootsABulletThatExpires()
    {
        Press("buttonWest");
        Steps(5, 0, 1);
        // During the attack the held stick does not move the player at all.
        Assert.Equal(Vector3.zero, player.transform.position);
        Assert.Equal("Attack", Animator("Player").stateName);
        Steps(12);
        GameObject bullet = Find("Bullet(Clone)");
        Assert.Equal("shot", player.GetComponent<AudioSource>().lastPlayed.name);
        Assert.Equal(0f, bullet.transform.position.x, 2);
        Assert.Equal(1f, bullet.transform.position.y, 2);
        Assert.Equal(20f, bullet.GetComponent<Rigidbody>().velocity.z, 2);
        Steps(15);
        Steps(10, 0, 1);
        Assert.Equal(1.2f, player.transform.position.z, 2);
        Steps(80);
        // The implicit bool of an object is false once it is destroyed, which is how the expired
        // bullet is checked; the reference held here stays non-null.
        Assert.False(bullet);
    }

    [Fact]
    public void Job4_CoinsAndKeysArePickedUpByThePlayerOnly()
    {
        // Moving the mini car onto a pickup must not collect it; the coin is still there
        // afterwards.
        Place("MiniCar", 0, 2);
        Assert.True(Find("Coin1"));
        Steps(70, 0, 1);
        Assert.Equal(4, hud.coins);
        Assert.Equal("4", hud.coinText.text);
        Assert.True(hud.isKeyCar && hud.isKeyDoor && hud.isKeyGate);
        Assert.True(hud.keyCarInfo.activeSelf && hud.keyDoorInfo.activeSelf && hud.keyGateInfo.activeSelf);
        // Collected pickups are destroyed, so Find no longer sees them.
        Assert.Null(Find("Coin1"));
        Assert.Null(Find("KeyGate"));
    }

    [Fact]
    public void Job5_BannerShowsItsTextAndHintsTimeOut()
    {
        string text = Find("Banner").GetComponent<BanerInfoActions>().textBaner;
        Place("Player", 0, 11);
        Assert.Equal(text, hud.textInfo.text);
        Place("Player", 0, 20);
        Assert.Equal("", hud.textInfo.text);
        Place("Owl", 0, 11);
        Assert.Equal(text, hud.textInfo.text);
        Place("Player", 3, -4);
        Assert.NotEqual("", hud.textInfo.text);
        // Together with the 2 steps below, the hint lasts about 250 steps, 5 s.
        Steps(249);
        Assert.NotEqual("", hud.textInfo.text);
        Steps(2);
        Assert.Equal("", hud.textInfo.text);
    }

    [Fact]
    public void Job6_PlayerGetsIntoDrivesAndLeavesACar()
    {
        Place("Player", 5, 0);
        Assert.Equal("btnJump,btnFire,btnInCar", Buttons);
        Press("buttonEast");
        Assert.Equal("btnInCar", Buttons);
        Assert.False(Find("PlayerBody").activeSelf || Find("PlayerHead").activeSelf);
        Steps(30, 0, 1);
        Assert.True(Position("CityCar").z > 1);
        // While driving, the player rides on the car at its seat.
        Assert.Equal(Position("CityCarSeat"), player.transform.position);
        Steps(10, 1, 1);
        Assert.True(Position("CityCar").x > 6.1f);
        Steps(120);
        Press("buttonEast");
        Assert.Equal(Position("CityCarDoor"), player.transform.position);
        Assert.True(Find("PlayerBody").activeSelf && player.GetComponent<BoxCollider>().enabled);
        Assert.Equal("btnJump,btnFire", Buttons);
    }

    [Fact]
    public void Job7_ActionZoneShowsTheButtonAndItsHint()
    {
        Place("Player", -4, 0);
        Assert.Equal("btnJump,btnFire,btnAction", Buttons);
        Assert.Equal("Активация позволит вам управлять удаленно гоночной машиной", hud.textInfo.text);
        Place("Player", 0, 0);
        Assert.Equal("btnJump,btnFire", Buttons);
        Assert.Equal("", hud.textInfo.text);
    }

    [Fact]
    public void Job8_ActionHandsTheStickToTheMiniCarAndBack()
    {
        Place("Player", -4, 0);
        Press("buttonNorth");
        Assert.Equal("MiniCar", Controlled);
        Steps(50, 0, 1);
        Assert.True(Position("MiniCar").z > 3);
        // While the mini car is controlled, the player stays where it stood.
        Assert.Equal(new Vector3(-4, 0, 0), player.transform.position);
        Press("buttonNorth");
        Assert.Equal("Player", Controlled);
        Steps(10, 0, 1);
        Assert.Equal(1.2f, player.transform.position.z, 2);
    }

    [Fact]
    public void Job9_RaceCarFinishesAndTheRaceResets()
    {
        // The scene is loaded again: the gates and cars of the first load go with it.
        Scene.Build();
        // The new load's scripts need this step for their Start.
        PlayerLoop.Step();
        Place("Player", -4, 0);
        Press("buttonNorth");
        Assert.False(RaceFinishGate.isAllGatesAction());
        // 200 steps of forward stick, 4 s, carry the mini car through the finish; control then
        // goes back to the player.
        Steps(200, 0, 1);
        Assert.False(Find("MiniCar").activeSelf);
        Assert.False(Animator("AutoGateDoor").GetBool("open"));
        Assert.True(RaceFinishGate.isAllGatesAction());
        Assert.Equal("Player", Controlled);
        Place("Player", -4, -4);
        Press("buttonNorth");
        Assert.True(Find("MiniCar").activeSelf);
        // The reset puts the mini car back at its start point and opens the gate again.
        Assert.Equal(new Vector3(-10, 0, 0), Position("MiniCar"));
        Assert.True(Animator("AutoGateDoor").GetBool("open"));
        Assert.False(RaceFinishGate.isAllGatesAction());
        Assert.Equal("Player", Controlled);
    }

    [Fact]
    public void Job10_ResetZoneSendsItsCarBack()
    {
        Place("Player", 5, 0);
        Press("buttonEast");
        Steps(60, 1, 1);
        Press("buttonEast");
        Place("Player", 3, -4);
        Press("buttonNorth");
        // The reset zone's action puts the car back at its start with no rotation and no velocity.
        Assert.Equal(new Vector3(6, 0, 0), Position("CityCar"));
        Assert.Equal(Quaternion.identity, Find("CityCar").transform.rotation);
        Assert.Equal(Vector3.zero, Find("CityCar").GetComponent<Rigidbody>().velocity);
    }

    [Fact]
    public void Job11_TeleportMovesThePlayerToItsPoint()
    {
        Place("Player", 0, -4);
        Assert.Equal("Телепорт к двери конца игры", hud.textInfo.text);
        Press("buttonNorth");
        Assert.Equal(Position("TeleportPoint"), player.transform.position);
    }

    [Fact]
    public void Job12_EndDoorOpensWhenEveryCarIsOnItsSpot()
    {
        // The scene is loaded again: the spots of the first load go with it.
        Scene.Build();
        // As above, the new load's scripts need one step for Start.
        PlayerLoop.Step();
        Place("CityCar", 6, 30);
        Place("Taxi", 12, 30);
        Place("PoliceCar", 18, 10);
        Assert.False(Animator("EndDoor").GetBool("open"));
        Place("Taxi", 12, 0);
        Place("PoliceCar", 18, 30);
        Assert.False(Animator("EndDoor").GetBool("open"));
        // The door opens only once all three cars overlap their spots at the same time; one car on
        // its spot and then off it is not enough.
        Place("Taxi", 12, 29);
        Assert.True(Animator("EndDoor").GetBool("open"));
        Steps(60);
        // 60 steps, 1.2 s, after the door opens, its animator has reached the Open state.
        Assert.Equal("Open", Animator("EndDoor").stateName);
    }

    [Fact]
    public void Job13_EndZoneCongratulates()
    {
        Place("Player", 12, 40);
        Assert.Equal("Поздравляем!!!\n\nВы прошли эту игру!", hud.textInfo.text);
    }

    [Fact]
    public void Job14_CreatureRunsBetweenWaypointsWithPauses()
    {
        var waypoints = Find("Waypoints").transform.Cast<Transform>().Select(t => t.position).ToList();
        var reached = new HashSet<int>();
        bool paused = false;
        // 3000 steps are 60 s, long enough to pass several waypoints and at least one pause; a
        // waypoint counts as reached within 1 unit.
        for (int i = 0; i < 3000; i++)
        {
            Steps(1);
            Vector3 at = Position("Creature");
            reached.UnionWith(Enumerable.Range(0, 4).Where(w => Vector3.Distance(at, waypoints[w]) <= 1));
            paused |= !Animator("Creature").GetBool("run");
        }
        Assert.True(reached.Count >= 3);
        Assert.True(paused);
    }

    [Fact]
    public void Job15_OwlTakesTheStickAndGivesItBack()
    {
        Place("Player", -16, -6);
        Press("buttonNorth");
        Assert.Equal("Owl", Controlled);
        Steps(50, 0, 1);
        // Fifty forward steps must leave the owl at this exact point while the player stays where
        // it stood.
        Assert.Equal(new Vector3(-20, 3, -2), Position("Owl"));
        Assert.True(Animator("Owl").GetBool("fly"));
        Assert.Equal(new Vector3(-16, 0, -6), player.transform.position);
        Press("buttonNorth");
        Assert.Equal("Player", Controlled);
        Assert.Equal("btnJump,btnFire,btnAction", Buttons);
    }

    [Fact]
    public void Job16_OwlDropsTheHamsterThatReturnsControl()
    {
        Place("Player", -16, -6);
        Press("buttonNorth");
        Press("buttonSouth");
        // The drop hands the camera to a hamster spawned from a prefab, whose clone name ends in
        // "(Clone)".
        Assert.Equal("Hamster(Clone)", Controlled);
        Assert.Equal("btnInCar", Buttons);
        Steps(50, 0, 1);
        Assert.Equal(-4f, Position("Hamster(Clone)").z, 1);
        Assert.Equal(new Vector3(-20, 3, -6), Position("Owl"));
        Press("buttonEast");
        // Leaving the hamster destroys it and gives control back to the owl.
        Assert.Null(Find("Hamster(Clone)"));
        Assert.Equal("Owl", Controlled);
        Assert.Equal("btnJump,btnAction", Buttons);
    }

    [Fact]
    public void CarsRefuseWithoutCoinsOrKeyAndTakeThePlayerWithThem()
    {
        Place("Player", 11, 0);
        Assert.Equal("btnJump,btnFire", Buttons);
        // At 11 the car refuses for lack of coins, and at 17 for lack of keys; in neither case is
        // the get-in button shown.
        Assert.StartsWith("У вас недостаточно монет", hud.textInfo.text);
        Place("Player", 17, 0);
        Assert.Equal("Закрыто, необходимо найти ключи", hud.textInfo.text);
        Press("buttonEast");
        Assert.Null(player.transform.parent);
        Place("Player", 0, 0);
        Steps(30, 0, 1);
        // Thirty forward steps from the origin pick up enough coins for the car at 11, but the car
        // at 17 still needs its key, picked up on the walk from (0, 4).
        Assert.Equal(3, hud.coins);
        Place("Player", 11, 0);
        Assert.Equal("btnJump,btnFire,btnInCar", Buttons);
        Place("Player", 17, 0);
        Assert.Equal("btnJump,btnFire", Buttons);
        Place("Player", 0, 4);
        Steps(20, 0, 1);
        Place("Player", 17, 0);
        Press("buttonEast");
        Assert.Equal("PoliceCarSeat", player.transform.parent.gameObject.name);
    }

    [Fact]
    public void FinishedMiniCarIsRefusedUntilTheRaceReset()
    {
        Place("MiniCar", -10, 23);
        // A mini car placed on the finish is taken out of play at once, and the action is refused
        // until the reset zone at (-4, -4) is used.
        Assert.False(Find("MiniCar").activeSelf);
        Place("Player", -4, 0);
        Press("buttonNorth");
        Assert.Equal("Эта машина уже финишировала", hud.textInfo.text);
        Assert.Equal("Player", Controlled);
        Place("Player", -4, -4);
        Press("buttonNorth");
        Place("Player", 0, 0);
        Place("Player", -4, 0);
        Press("buttonNorth");
        Assert.Equal("MiniCar", Controlled);
    }

    [Fact]
    public void NoJumpWhileTheAttackPlays()
    {
        Press("buttonWest");
        Steps(20);
        Press("buttonSouth");
        Steps(5);
        Assert.Equal(0, player.transform.position.y);
        Steps(20);
        Press("buttonSouth");
        Steps(5);
        Assert.True(player.transform.position.y > 0.3f);
    }

    [Fact]
    public void CreatureStandsAfterABulletAndSendsAGreenCarBack()
    {
        Press("buttonWest");
        Steps(17);
        Vector3 bullet = Position("Bullet(Clone)");
        // The creature is put just ahead of the live bullet so that their triggers meet in the
        // step that places it.
        Place("Creature", bullet.x, bullet.z + 0.4f);
        Vector3 stopped = Position("Creature");
        Assert.False(Animator("Creature").GetBool("run"));
        Steps(990);
        // It stands still for about 20 s after the hit; 20 more steps later it is moving again.
        Assert.Equal(stopped, Position("Creature"));
        Steps(20);
        Assert.NotEqual(stopped, Position("Creature"));
        // The creature sends the mini car back to its start when it touches it.
        Place("MiniCar", Position("Creature").x, Position("Creature").z);
        Assert.Equal(new Vector3(-10, 0, 0), Position("MiniCar"));
    }
}
