// Stand-in for the Unity engine's player loop: it runs one step of 0.02 s at a call, calling the
// scripts' messages in Unity's order.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> pendingDestroy = new List<GameObject>();
        static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        /// <summary>
        /// The scene's objects, active or not, in the order they were made; prefabs are left out.
        /// </summary>
        public static IEnumerable<GameObject> scene => objects.Where(o => !o.root.isPrefab);

        /// <summary>
        /// An object outside the scene, such as a prefab asset: its scripts never run, but its clones' do.
        /// </summary>
        public static GameObject Prefab(string name) => new GameObject(name) { isPrefab = true };

        /// <summary>
        /// Unloads the scene, as Unity does before it loads the next: every object is destroyed,
        /// then the joypad is emptied and the clock set back to 0.
        /// </summary>
        public static void Clear()
        {
            foreach (GameObject obj in objects.Where(o => o.transform.parent == null).ToList())
                Destroy(obj);
            pendingDestroy.Clear();
            Joypad.Clear();
            Time.time = 0;
        }

        /// <summary>
        /// Runs Awake, if it has not run, then OnEnable (on) or OnDisable of the scripts of the
        /// object and of its active children.
        /// </summary>
        internal static void Activate(GameObject obj, bool on)
        {
            foreach (MonoBehaviour script in obj.components.OfType<MonoBehaviour>().ToList())
            {
                if (on)
                    script.Enable();
                else
                    script.Disable();
            }
            foreach (Transform child in obj.transform)
                if (child.gameObject.activeSelf)
                    Activate(child.gameObject, on);
        }

        static List<T> Live<T>() => objects.Where(o => o.live).SelectMany(o => o.components.OfType<T>()).ToList();

        /// <summary>
        /// Sends the message to each started script on a live object; Start goes to the others.
        /// </summary>
        static void Send(string message)
        {
            bool start = message == "Start";
            foreach (MonoBehaviour script in Live<MonoBehaviour>())
            {
                if (!script.gameObject.live || script.started == start)
                    continue;
                script.started = true;
                script.Send(message);
            }
        }

        /// <summary>
        /// One step: Start of new scripts, FixedUpdate, physics (rigidbodies, then triggers), Update,
        /// animators, then pending destroys.
        /// </summary>
        public static void Step()
        {
            Send("Start");
            Send("FixedUpdate");
            foreach (Rigidbody body in Live<Rigidbody>())
                body.Step();
            Triggers();
            Send("Update");
            foreach (Animator animator in Live<Animator>())
                animator.Step();
            foreach (GameObject obj in pendingDestroy.ToList())
                Destroy(obj);
            pendingDestroy.Clear();
            Time.time += Time.deltaTime;
        }

        /// <summary>
        /// Pairs of a trigger and a collider with a rigidbody on itself or a parent (not the same
        /// one) get OnTriggerEnter and OnTriggerExit on each side's object when their overlap starts
        /// and ends. A disabled collider or inactive object keeps its contacts as they were.
        /// </summary>
        static void Triggers()
        {
            List<Collider> colliders = Live<Collider>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if (!a.enabled || !b.enabled || !a.gameObject.live || !b.gameObject.live
                        || !(a.isTrigger || b.isTrigger) || a.attachedRigidbody == b.attachedRigidbody)
                        continue;
                    bool touching = a.Overlaps(b);
                    if (touching == contacts.Contains((a, b)))
                        continue;
                    string message = touching ? "OnTriggerEnter" : "OnTriggerExit";
                    if (touching)
                        contacts.Add((a, b));
                    else
                        contacts.Remove((a, b));
                    foreach (var (self, other) in new[] { (a, b), (b, a) })
                        foreach (MonoBehaviour script in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                            if (self.gameObject.live)
                                script.Send(message, other);
                }
        }

        static void Destroy(GameObject obj)
        {
            if (obj.destroyed)
                return;
            if (obj.live)
                Activate(obj, false);
            foreach (Transform child in obj.transform)
                Destroy(child.gameObject);
            foreach (MonoBehaviour script in obj.components.OfType<MonoBehaviour>().Where(s => s.awoken))
                script.Send("OnDestroy");
            obj.destroyed = true;
            obj.transform.SetParent(null);
            objects.Remove(obj);
            contacts.RemoveWhere(c => ReferenceEquals(c.Item1.gameObject, obj) || ReferenceEquals(c.Item2.gameObject, obj));
        }
    }
}
