// The start: it does the engine's part for the game's scripts and no more. It builds the scene that
// the Unity scene file would hold, runs the player loop, turns typed commands into joypad input and
// shows the HUD and, on request, the scene as text.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.UI;
using UnityStandardAssets.Vehicles.Car;

public static class Scene
{
    /// <summary>
    /// Parentless objects made by Make, in the order they were made. Build clears it first and
    /// activates each of them at its end; children are left out because they wake with their root.
    /// </summary>
    static readonly List<GameObject> roots = new List<GameObject>();

    /// <summary>
    /// An object at its local position; a root is built inactive, so that its scripts wake only
    /// when the scene is loaded, with their fields set.
    /// </summary>
    static GameObject Make(string name, float x, float y, float z, Transform parent = null, string tag = "Untagged")
    {
        var obj = new GameObject(name) { tag = tag };
        obj.transform.SetParent(parent);
        // Only a root is kept inactive and listed. A child takes its parent's active state, so the
        // whole tree wakes when the root does.
        if (parent == null)
        {
            obj.SetActive(false);
            roots.Add(obj);
        }
        // Set after SetParent, so the numbers are relative to the parent. For example, Camera's
        // (0, 2, -4) puts it 2 up and 4 behind whatever it is attached to.
        obj.transform.localPosition = new Vector3(x, y, z);
        return obj;
    }

    static GameObject Box(GameObject obj, float x, float y, float z, bool isTrigger = true)
    {
        // Colliders are triggers unless asked otherwise, which suits zones and pickups. Solid
        // bodies pass false.
        BoxCollider box = obj.AddComponent<BoxCollider>();
        box.size = new Vector3(x, y, z);
        box.isTrigger = isTrigger;
        return obj;
    }

    /// <summary>
    /// An animator whose states each follow one value of the parameter, as the controller asset
    /// gives them; the parameter starts at the first state's value.
    /// </summary>
    static Animator Animator(GameObject obj, string parameter, params (string name, object value, float exitTime)[] states)
    {
        Animator animator = obj.AddComponent<Animator>();
        foreach (var state in states)
            animator.AddState(state.name, parameter, state.value, state.exitTime);
        // states[0] must exist. Only a bool first value is written. The player's int StateAnim
        // starts with no entry, which the animator reads as 0, matching its first state.
        if (states[0].value is bool open)
            animator.SetBool(parameter, open);
        return animator;
    }

    static GameObject Camera(Transform parent) => Make("Camera", 0, 2, -4, parent);

    /// <summary>
    /// A 2 × 3 × 2 trigger on the ground at (x, z), carrying script T.
    /// </summary>
    static T Zone<T>(string name, float x, float z) where T : MonoBehaviour, new() =>
        Box(Make(name, x, 0, z), 2, 3, 2).AddComponent<T>();

    static void ActionZone(string name, float x, float z, ButtonActionController.tipObj type, GameObject target)
    {
        // target may be null, as for RaceResetZone.
        var zone = Zone<ButtonActionController>(name, x, z);
        zone.tipObjToControl = type;
        zone.objToControl = target;
    }

    /// <summary>
    /// A car facing north with its body collider on a child; a car the player can get into has
    /// its CarPlayerDetectToActBtn zone beside it and a parking spot at the north end.
    /// </summary>
    static CarGameController Car(string name, float x, CarGameController.TypeCar type, Animator endDoor, int countCoin = 0)
    {
        // Only the mini car gets the GreenCar tag.
        GameObject obj = Make(name, x, 0, 0, tag: type == CarGameController.TypeCar.mini ? "GreenCar" : "Untagged");
        obj.AddComponent<Rigidbody>();
        // The solid body sits on a child raised 0.5, while the car's own root carries the
        // Rigidbody.
        Box(Make(name + "Body", 0, 0.5f, 0, obj.transform), 2, 1.5f, 4, false);
        obj.AddComponent<CarController>();
        var car = obj.AddComponent<CarGameController>();
        car.typeCar = type;
        car.countCoin = countCoin;
        // The mini car returns here with its camera and a top speed of 10. It gets no seat, door,
        // zone or spot, so its endDoor is never read and null is passed for it.
        if (type == CarGameController.TypeCar.mini)
        {
            car.m_Camera = Camera(obj.transform);
            obj.GetComponent<CarController>().topSpeed = 10;
            return car;
        }
        car.playerPos = Make(name + "Seat", 0, 0.5f, 0, obj.transform);
        // The door point is 2 to the car's west (-x), where the player is put on leaving.
        car.outPos = Make(name + "Door", -2, 0, 0, obj.transform);
        // The zone is a separate root at the car's starting x, not a child, so it does not follow
        // the car. At 5 × 3 × 6 it surrounds the 2 × 1.5 × 4 body.
        Box(Make(name + "Zone", x, 0, 0), 5, 3, 6).AddComponent<CarPlayerDetectToActBtn>().car = car;
        // The parking spot is 30 north of the car's start. The taxi at x = 12 gets its spot at
        // (12, 0, 30), just short of the end door at (12, 0, 36).
        var spot = Box(Make(name + "Spot", x, 0, 30), 4, 3, 7).AddComponent<FinalCarPosition>();
        spot.findCar = car;
        spot.EndGameDoor = endDoor;
        return car;
    }

    /// <summary>
    /// Empties the scene and builds and loads it anew: the player starts at the origin facing north (+z);
    /// coins and keys lie ahead, cars to the east, the race and the creature to the west, the
    /// zones behind. Returns the HUD.
    /// </summary>
    public static JoyInterfaces Build()
    {
        // The loop and the root list are emptied before anything is made, so a second Build
        // neither wakes nor steps the first scene's roots twice.
        PlayerLoop.Clear();
        roots.Clear();
        // A fixed seed makes every run's random choices repeat.
        UnityEngine.Random.InitState(1);

        var hud = Make("HUD", 0, 0, 0).AddComponent<JoyInterfaces>();
        hud.btnJump = Make("btnJump", 0, 0, 0, hud.transform);
        hud.btnFire = Make("btnFire", 0, 0, 0, hud.transform);
        hud.btnAction = Make("btnAction", 0, 0, 0, hud.transform);
        hud.btnInCar = Make("btnInCar", 0, 0, 0, hud.transform);
        hud.coinText = Make("coinText", 0, 0, 0, hud.transform).AddComponent<Text>();
        hud.textInfo = Make("textInfo", 0, 0, 0, hud.transform).AddComponent<Text>();
        hud.keyCarInfo = Make("keyCarInfo", 0, 0, 0, hud.transform);
        hud.keyDoorInfo = Make("keyDoorInfo", 0, 0, 0, hud.transform);
        hud.keyGateInfo = Make("keyGateInfo", 0, 0, 0, hud.transform);
        // These start inactive; at load only btnJump and btnFire are active.
        foreach (GameObject hidden in new[] { hud.btnAction, hud.btnInCar, hud.keyCarInfo, hud.keyDoorInfo, hud.keyGateInfo })
            hidden.SetActive(false);

        // Prefabs come from PlayerLoop.Prefab, not Make, so they are not in roots and are not
        // activated at the end. The solid 0.2 cube flies without gravity and gets a TimeDestroy
        // time of 2.
        GameObject bullet = Box(PlayerLoop.Prefab("Bullet"), 0.2f, 0.2f, 0.2f, false);
        bullet.tag = "Bullet";
        bullet.AddComponent<Rigidbody>().useGravity = false;
        bullet.AddComponent<TimeDestroy>().time = 2;

        // The player is a solid 0.6 × 1.8 × 0.6 box at the origin.
        GameObject playerObj = Box(Make("Player", 0, 0, 0, tag: "Player"), 0.6f, 1.8f, 0.6f, false);
        playerObj.AddComponent<Rigidbody>();
        playerObj.AddComponent<AudioSource>();
        var player = playerObj.AddComponent<PlayerController>();
        // These points are local and turn with the player: move 1 ahead, jump 1.5 ahead and 1 up,
        // jump up 3 up, fire 10 ahead.
        player.pointMoveTo = Make("pointMoveTo", 0, 0, 1, playerObj.transform);
        player.pointJumpTo = Make("pointJumpTo", 0, 1, 1.5f, playerObj.transform);
        player.pointJumpUpTo = Make("pointJumpUpTo", 0, 3, 0, playerObj.transform);
        player.pointFireTo = Make("pointFireTo", 0, 0, 10, playerObj.transform);
        player.m_Camera = Camera(playerObj.transform);
        player.hidePlMesh1 = Make("PlayerBody", 0, 0, 0, playerObj.transform);
        player.hidePlMesh2 = Make("PlayerHead", 0, 0.8f, 0, playerObj.transform);
        player.BulletPrefab = bullet;
        // StateAnim values 0–3 select the states. Attack has an exit time of 0.6, so once entered
        // it plays at least 0.6 s before the animator leaves it.
        player.animator = Animator(playerObj, "StateAnim", ("Idle", 0, 0), ("Walk", 1, 0), ("Jump", 2, 0), ("Attack", 3, 0.6f));
        player.speed = 6;
        player.speedRotate = 4.5f;
        player.forceBullet = 20;
        player.m_FootstepSounds = new[] { new AudioClip("step1"), new AudioClip("step2"), new AudioClip("step3") };
        player.m_JumpSound = new AudioClip("jump");
        player.m_LandSound = new AudioClip("land");
        player.m_Shot = new AudioClip("shot");

        var pickups = new[] { ("Coin1", coin.typeObject.coin), ("Coin2", coin.typeObject.coin), ("Coin3", coin.typeObject.coin),
            ("Coin4", coin.typeObject.coin), ("KeyCar", coin.typeObject.keyCar), ("KeyDoor", coin.typeObject.keyDoor), ("KeyGate", coin.typeObject.keyGate) };
        // The pickups are laid in a row north of the player at height 0.5: Coin1 at z = 2 through
        // KeyGate at z = 8 (i = 6).
        for (int i = 0; i < pickups.Length; i++)
            Box(Make(pickups[i].Item1, 0, 0.5f, 2 + i), 0.5f, 0.5f, 0.5f).AddComponent<coin>().coinType = pickups[i].Item2;
        Box(Make("Banner", 0, 0, 11), 4, 8, 4).AddComponent<BanerInfoActions>().textBaner = "Собери монеты и ключи, припаркуй машины и открой дверь";

        // The door starts Closed, since the first state sets open to false. Open has an exit time
        // of 1. The end zone is 4 beyond it, at z = 40.
        Animator endDoor = Animator(Make("EndDoor", 12, 0, 36), "open", ("Closed", false, 0), ("Open", true, 1));
        Zone<EndGame>("EndZone", 12, 40);
        CarGameController cityCar = Car("CityCar", 6, CarGameController.TypeCar.city, endDoor);
        // Only the taxi carries coins (3).
        Car("Taxi", 12, CarGameController.TypeCar.taxi, endDoor, 3);
        Car("PoliceCar", 18, CarGameController.TypeCar.policy, endDoor);

        CarGameController miniCar = Car("MiniCar", -10, CarGameController.TypeCar.mini, null);
        ActionZone("MiniCarZone", -4, 0, ButtonActionController.tipObj.MiniCar, miniCar.gameObject);
        // The trigger and the animated door are two roots at the same spot. The door starts Open,
        // with open set to true, and Closed holds for at least 1 s once entered.
        Box(Make("AutoGate", -10, 0, 12), 6, 3, 1).AddComponent<GateAutoClosed>().animator =
            Animator(Make("AutoGateDoor", -10, 0, 12), "open", ("Open", true, 0), ("Closed", false, 1));
        Box(Make("FinishGate", -10, 0, 24), 6, 3, 1).AddComponent<RaceFinishGate>().carF = miniCar;
        ActionZone("RaceResetZone", -4, -4, ButtonActionController.tipObj.btnRaceReset, null);
        ActionZone("CarResetZone", 3, -4, ButtonActionController.tipObj.btnResetCar, cityCar.gameObject);
        var teleport = Zone<TeleportGoto>("TeleportZone", 0, -4);
        // The point lies 2 south of the end door at z = 36.
        teleport.pointTo = Make("TeleportPoint", 12, 0, 34);
        teleport.textTo = "Телепорт к двери конца игры";

        // Box's default leaves the creature's collider a trigger, unlike the other bodies.
        GameObject creature = Box(Make("Creature", -20, 0, 10), 1, 3, 1);
        var deepAI = creature.AddComponent<DeepAI>();
        deepAI.anim = Animator(creature, "run", ("Idle", false, 0), ("Run", true, 0));
        // MapPoints is a root at the origin, so its waypoints' local positions are world
        // positions: the corners of a rectangle from x -24 to -16 and z 6 to 16.
        deepAI.MapPoints = Make("Waypoints", 0, 0, 0);
        deepAI.speed = 3;
        foreach (var (x, z) in new[] { (-24, 6), (-16, 6), (-16, 16), (-24, 16) })
            Make("Waypoint", x, 0, z, deepAI.MapPoints.transform);

        // The owl spawns the hamster from this prefab. Its camera is named Camera like the others,
        // so Status finds it when active.
        GameObject hamsterObj = Box(PlayerLoop.Prefab("Hamster"), 0.4f, 0.4f, 0.4f, false);
        hamsterObj.tag = "Hamster";
        hamsterObj.AddComponent<Rigidbody>();
        hamsterObj.AddComponent<AudioSource>();
        Camera(hamsterObj.transform);
        var hamster = hamsterObj.AddComponent<HamsterController>();
        hamster.animator = Animator(hamsterObj, "run", ("Idle", false, 0), ("Run", true, 0));
        hamster.pointMoveTo = Make("pointMoveTo", 0, 0, 1, hamsterObj.transform);
        hamster.m_FootstepSounds = new[] { new AudioClip("hamsterStep1"), new AudioClip("hamsterStep2") };

        // The owl sits 3 up with gravity off. Its drop point is 1 below it and its move point 2
        // ahead.
        GameObject owlObj = Box(Make("Owl", -20, 3, -6, tag: "Owl"), 1, 1, 1, false);
        owlObj.AddComponent<Rigidbody>().useGravity = false;
        var owl = owlObj.AddComponent<OwlController>();
        owl.animator = Animator(owlObj, "fly", ("Sit", false, 0), ("Fly", true, 0));
        owl.m_Camera = Camera(owlObj.transform);
        owl.pointMoveTo = Make("pointMoveTo", 0, 0, 2, owlObj.transform);
        owl.pointDrop = Make("pointDrop", 0, -1, 0, owlObj.transform);
        owl.hamsterPrefab = hamsterObj;
        ActionZone("OwlZone", -16, -6, ButtonActionController.tipObj.Owl, owlObj);

        // The scene loads: each object's scripts run Awake, then OnEnable.
        foreach (GameObject root in roots)
            root.SetActive(true);
        return hud;
    }
}

public static class Program
{
    /// <summary>
    /// Set from Build's result in Main and read by Status.
    /// </summary>
    static JoyInterfaces hud;

    static void Steps(int n)
    {
        for (int i = 0; i < n; i++)
            PlayerLoop.Step();
    }

    /// <summary>
    /// Uses activeSelf, so an object counts as shown even when a parent is inactive. For example,
    /// with only the first two buttons active the result is "btnJump,btnFire".
    /// </summary>
    static string Active(params GameObject[] objects) => string.Join(",", objects.Where(o => o.activeSelf).Select(o => o.name));

    /// <summary>
    /// The time, what is controlled (the object whose camera is on) and where, then the HUD.
    /// </summary>
    static string Status()
    {
        // The first active object named Camera in scene order decides. Every such object is made
        // with a parent, so parent is not null. With none active, control and position print
        // empty.
        GameObject controlled = PlayerLoop.scene.FirstOrDefault(o => o.name == "Camera" && o.activeInHierarchy)?.transform.parent.gameObject;
        return $"t={Time.time:F2} control={controlled?.name} {controlled?.transform.position} coins={hud.coins}"
            + $" keys=[{Active(hud.keyCarInfo, hud.keyDoorInfo, hud.keyGateInfo)}] buttons=[{Active(hud.btnJump, hud.btnFire, hud.btnAction, hud.btnInCar)}]"
            + $" info=\"{hud.textInfo.text.Replace("\n", " ")}\"";
    }

    /// <summary>
    /// One object a line: name, position, whether it is active, its animator and its last sound.
    /// </summary>
    static void Look()
    {
        foreach (GameObject obj in PlayerLoop.scene)
        {
            Animator animator = obj.GetComponent<Animator>();
            AudioSource audio = obj.GetComponent<AudioSource>();
            Console.WriteLine($"{obj.name} {obj.transform.position}{(obj.activeInHierarchy ? "" : " inactive")}"
                + (animator == null ? "" : $" animator={animator.stateName}[{string.Join(",", animator.Parameters.Select(p => p.Key + "=" + p.Value))}]")
                + (audio?.lastPlayed == null ? "" : $" sound={audio.lastPlayed.name}"));
        }
    }

    public static void Main()
    {
        hud = Scene.Build();
        // One step runs before the first listing and status are printed.
        PlayerLoop.Step();
        Look();
        Console.WriteLine("w/s/a/d/wa/wd/sa/sd N: stick for N steps of 0.02 s; j f e c: jump, fire, action, in-car; wait N; look; q");
        Console.WriteLine(Status());
        string line;
        // The loop ends at end of input or on a line reading q.
        while ((line = Console.ReadLine()) != null && line.Trim() != "q")
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                continue;
            // The count is the second word. A missing or non-numeric value gives 1, so "w 50" runs
            // 50 steps, or 1 s at 0.02 s each. A count of 0 or less runs no steps.
            int n = words.Length > 1 && int.TryParse(words[1], out int count) ? count : 1;
            string button = words[0] switch { "j" => "buttonSouth", "f" => "buttonWest", "e" => "buttonNorth", "c" => "buttonEast", _ => null };
            if (button != null)
            {
                // The press performs the matching enabled actions at once, before the following
                // step; any count after a button is ignored.
                Joypad.Press("<Gamepad>/" + button);
                PlayerLoop.Step();
            }
            else if (words[0] == "wait")
                Steps(n);
            else if (words[0] == "look")
                Look();
            else if (new[] { "w", "s", "a", "d", "wa", "wd", "sa", "sd" }.Contains(words[0]))
            {
                string stick = words[0];
                // The stick is not normalized: "wd" gives (1, 1) and "sa" gives (-1, -1).
                Joypad.leftStick = new Vector2(stick.Contains('d') ? 1 : stick.Contains('a') ? -1 : 0, stick.Contains('w') ? 1 : stick.Contains('s') ? -1 : 0);
                Steps(n);
                // The stick is released after the steps, so movement never carries over to the
                // next command.
                Joypad.leftStick = Vector2.zero;
            }
            else
            {
                Console.WriteLine("unknown command: " + words[0]);
                // Skips the status line for a command that did nothing.
                continue;
            }
            Console.WriteLine(Status());
        }
    }
}
