// Stand-in for the Unity player loop (not Unity API): the host drives it frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>
        /// Every frame advances simulated time by exactly 1/60 s, whereas Unity measures real
        /// elapsed time.
        /// </summary>
        public const float FrameTime = 1f / 60f;
        public const float FixedStep = 0.02f;

        sealed class Invocation
        {
            public MonoBehaviour owner;
            public string method;
            public double at;
            public bool cancelled;
        }

        // Scene objects in the order they were made.
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<(Object target, double at)> destroys = new List<(Object, double)>();
        static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool building;
        static int sceneToLoad = -1;
        static AsyncOperation sceneOperation;
        static int sceneRequestFrame;

        internal static double time;
        static double fixedTime;
        internal static int frameCount;

        // True from Application.OpenURL until the host brings the app back.
        public static bool awayFromApp { get; private set; }

        // Starts the player afresh, as a new process would: the old scene is dropped without messages.
        public static void Boot()
        {
            foreach (GameObject go in objects.ToArray())
            {
                MarkDestroyed(go);
            }
            destroys.Clear();
            invokes.Clear();
            coroutines.Clear();
            touching.Clear();
            sceneToLoad = -1;
            sceneOperation = null;
            time = fixedTime = 0;
            frameCount = 0;
            awayFromApp = false;
            Input.SetMouse(false, false, false);
            PlayerPrefs.Reload();
            Social.Clear();
            Random.InitState(Environment.TickCount);
        }

        // One frame of 1/60 s: starts, fixed steps with physics, the host's input, Update, invokes,
        // coroutines, then destroys and scene loads.
        public static void Frame(Action input = null)
        {
            frameCount++;
            time += FrameTime;
            Time.deltaTime = FixedStep;
            RunStarts();
            while (fixedTime + FixedStep <= time + 1e-6)
            {
                fixedTime += FixedStep;
                Broadcast("FixedUpdate");
                Physics();
            }
            Time.deltaTime = FrameTime;
            if (input != null)
            {
                Call(input);
            }
            RunStarts();
            Broadcast("Update");
            RunInvokes();
            RunCoroutines();
            EndOfFrame();
        }

        static void Pause(bool paused)
        {
            foreach (MonoBehaviour b in Behaviours(false))
            {
                Send(b, "OnApplicationPause", paused);
            }
        }

        internal static void LeaveApp()
        {
            if (!awayFromApp)
            {
                awayFromApp = true;
                // Only OnApplicationPause is sent; Unity also sends OnApplicationFocus when the
                // app loses and regains focus.
                Pause(true);
            }
        }

        public static void ReturnToApp()
        {
            if (awayFromApp)
            {
                awayFromApp = false;
                Pause(false);
            }
        }

        public static void Quit()
        {
            foreach (MonoBehaviour b in Behaviours(false))
            {
                Send(b, "OnApplicationQuit");
            }
            PlayerPrefs.Save();
        }

        // Active scene objects, each parent before its children.
        public static List<GameObject> SceneObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in objects.ToArray())
            {
                if (ReferenceEquals(go.transform.parent, null))
                {
                    AddTree(go, list);
                }
            }
            return list;
        }

        static void AddTree(GameObject go, List<GameObject> list)
        {
            if (go.destroyed || !go.active)
            {
                return;
            }
            list.Add(go);
            foreach (Transform child in go.transform.children.ToArray())
            {
                AddTree(child.gameObject, list);
            }
        }

        public static List<T> Components<T>() where T : Component
        {
            List<T> list = new List<T>();
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && go.activeInHierarchy)
                {
                    foreach (Component c in go.components.ToArray())
                    {
                        if (c is T found && !c.destroyed && (!(c is Behaviour b) || b.enabled))
                        {
                            list.Add(found);
                        }
                    }
                }
            }
            return list;
        }

        internal static GameObject Find(Func<GameObject, bool> match)
        {
            foreach (GameObject go in objects)
            {
                if (!go.destroyed && go.activeInHierarchy && match(go))
                {
                    return go;
                }
            }
            return null;
        }

        internal static void Join(GameObject go)
        {
            go.inScene = true;
            objects.Add(go);
        }

        // Awake runs once an object is active in the scene; while a scene is built it waits for the whole scene.
        internal static void AwakeTree(GameObject go)
        {
            if (building || !go.inScene || !go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && !b.awoken)
                {
                    b.awoken = true;
                    Send(b, "Awake");
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                AwakeTree(child.gameObject);
            }
        }

        static List<MonoBehaviour> Behaviours(bool startedOnly)
        {
            List<MonoBehaviour> list = new List<MonoBehaviour>();
            foreach (MonoBehaviour b in Components<MonoBehaviour>())
            {
                if (b.awoken && (b.started || !startedOnly))
                {
                    list.Add(b);
                }
            }
            return list;
        }

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour b in Behaviours(true))
            {
                if (!b.destroyed)
                {
                    Send(b, message);
                }
            }
        }

        static void RunStarts()
        {
            List<MonoBehaviour> waiting;
            while ((waiting = Behaviours(false).Where(b => !b.started).ToList()).Count > 0)
            {
                foreach (MonoBehaviour b in waiting)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
        }

        static MethodInfo Method(Type type, string name)
        {
            if (!methods.TryGetValue((type, name), out MethodInfo found))
            {
                for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name);
                }
                methods[(type, name)] = found;
            }
            return found;
        }

        // Calls a message by reflection, private methods too; false when the behaviour has no such method.
        internal static bool Send(MonoBehaviour b, string message, params object[] args)
        {
            MethodInfo m = Method(b.GetType(), message);
            if (m == null)
            {
                return false;
            }
            Call(() => m.Invoke(b, m.GetParameters().Length == 0 ? null : args));
            return true;
        }

        public static bool SendToObject(GameObject go, string message, params object[] args)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && !c.destroyed && Send(b, message, args))
                {
                    received = true;
                }
            }
            return received;
        }

        // An exception in a callback is logged and the frame goes on, as in Unity.
        static void Call(Action action)
        {
            try
            {
                action();
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static void Invoke(MonoBehaviour owner, string method, float delay)
        {
            invokes.Add(new Invocation { owner = owner, method = method, at = time + delay });
        }

        internal static void CancelInvoke(MonoBehaviour owner, string method)
        {
            foreach (Invocation i in invokes)
            {
                if (i.owner == owner && i.method == method)
                {
                    i.cancelled = true;
                }
            }
            invokes.RemoveAll(i => i.cancelled);
        }

        static void RunInvokes()
        {
            List<Invocation> due = invokes.Where(i => i.at <= time + 1e-6).OrderBy(i => i.at).ToList();
            invokes.RemoveAll(i => due.Contains(i));
            foreach (Invocation i in due)
            {
                if (!i.cancelled && i.owner)
                {
                    Send(i.owner, i.method);
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine c = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine c in coroutines)
            {
                if (c.owner == owner)
                {
                    c.stopped = true;
                }
            }
        }

        static void Step(Coroutine c)
        {
            bool more = false;
            Call(() => more = c.routine.MoveNext());
            if (!more)
            {
                c.stopped = true;
                return;
            }
            c.waitingFor = c.routine.Current;
            c.frame = frameCount;
            if (c.waitingFor is WaitForSeconds wait)
            {
                c.resumeAt = time + wait.seconds;
            }
        }

        static void RunCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.stopped || !c.owner || !c.owner.gameObject.activeInHierarchy)
                {
                    c.stopped = true;
                    continue;
                }
                if (c.frame == frameCount)
                {
                    continue;
                }
                bool ready = true;
                if (c.waitingFor is WaitForSeconds)
                {
                    ready = time + 1e-6 >= c.resumeAt;
                }
                else if (c.waitingFor is WWW www)
                {
                    // The simulated clock waits for the real request.
                    www.Wait();
                }
                else if (c.waitingFor is AsyncOperation operation)
                {
                    ready = operation.isDone;
                }
                // Any other yielded value, a nested Coroutine included, resumes on the next frame;
                // Unity makes a yielded Coroutine wait until that coroutine ends.
                if (ready)
                {
                    Step(c);
                }
            }
            coroutines.RemoveAll(c => c.stopped);
        }

        internal static void Destroy(Object target, float delay)
        {
            destroys.Add((target, time + delay));
        }

        static void EndOfFrame()
        {
            List<(Object target, double at)> due;
            while ((due = destroys.Where(d => d.at <= time + 1e-6).ToList()).Count > 0)
            {
                destroys.RemoveAll(d => due.Contains(d));
                foreach ((Object target, double at) d in due)
                {
                    DestroyNow(d.target);
                }
            }
            if (sceneToLoad >= 0 && (sceneOperation == null || frameCount > sceneRequestFrame))
            {
                int index = sceneToLoad;
                AsyncOperation operation = sceneOperation;
                sceneToLoad = -1;
                sceneOperation = null;
                LoadScene(index);
                if (operation != null)
                {
                    operation.progress = 1f;
                    operation.isDone = true;
                }
            }
        }

        // Takes the children along and sends OnDestroy before the object leaves its parent.
        static void DestroyNow(Object target)
        {
            if (target.destroyed)
            {
                return;
            }
            // A Transform target is passed over silently, where Unity logs an error for destroying
            // one.
            if (target is GameObject go)
            {
                SendDestroyMessages(go);
                MarkDestroyed(go);
                go.transform.SetParent(null, false);
            }
            else if (target is Component c && !(c is Transform))
            {
                if (c is MonoBehaviour b && b.awoken)
                {
                    Send(b, "OnDestroy");
                }
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
        }

        static void SendDestroyMessages(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && b.awoken && !b.destroyed)
                {
                    Send(b, "OnDestroy");
                }
            }
            foreach (Transform child in go.transform.children.ToArray())
            {
                SendDestroyMessages(child.gameObject);
            }
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components)
            {
                c.destroyed = true;
            }
            foreach (Transform child in go.transform.children)
            {
                MarkDestroyed(child.gameObject);
            }
        }

        internal static void RequestScene(int index, AsyncOperation operation)
        {
            sceneToLoad = index;
            sceneOperation = operation;
            sceneRequestFrame = frameCount;
        }

        // Every scene object goes, then the host's builder for that build index makes the new scene.
        static void LoadScene(int index)
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (ReferenceEquals(go.transform.parent, null))
                {
                    DestroyNow(go);
                }
            }
            touching.Clear();
            building = true;
            try
            {
                SceneManager.builders[index]();
            }
            finally
            {
                building = false;
            }
            foreach (GameObject go in objects.ToArray())
            {
                AwakeTree(go);
            }
        }

        // Moves every non-static body by velocity * dt (no gravity, joints or rotation); a moving box
        // that starts to overlap another sends OnCollisionEnter2D to both objects.
        static void Physics()
        {
            foreach (Rigidbody2D body in Components<Rigidbody2D>())
            {
                // Kinematic bodies move and collide like dynamic ones here; Unity reports no
                // kinematic-against-static contacts unless full kinematic contacts are turned on.
                if (body.destroyed || body.bodyType == RigidbodyType2D.Static || body.velocity == Vector2.zero)
                {
                    continue;
                }
                // Overlapping boxes are only reported, never pushed apart, so bodies pass through
                // each other where Unity would resolve the contact.
                body.transform.position += (Vector3)(body.velocity * FixedStep);
                BoxCollider2D box = body.GetComponent<BoxCollider2D>();
                if (box == null || !box.enabled)
                {
                    continue;
                }
                foreach (BoxCollider2D other in Components<BoxCollider2D>())
                {
                    if (other == box)
                    {
                        continue;
                    }
                    bool overlap = Overlaps(box, other);
                    if (overlap && touching.Add((box, other)))
                    {
                        SendToObject(box.gameObject, "OnCollisionEnter2D", new Collision2D { collider = other });
                        SendToObject(other.gameObject, "OnCollisionEnter2D", new Collision2D { collider = box });
                    }
                    else if (!overlap)
                    {
                        // Separating only clears the pair; no OnCollisionExit2D is sent, unlike
                        // Unity.
                        touching.Remove((box, other));
                    }
                }
            }
        }

        static bool Overlaps(BoxCollider2D a, BoxCollider2D b)
        {
            Vector3 pa = a.transform.position;
            Vector3 pb = b.transform.position;
            // Box size is used unscaled and centred on the transform; Unity scales it by the
            // object's scale and adds the collider's offset.
            return Mathf.Abs(pa.x - pb.x) * 2 < a.size.x + b.size.x && Mathf.Abs(pa.y - pb.y) * 2 < a.size.y + b.size.y;
        }

        // Instantiate: copies the tree with each component's public fields; references inside the tree
        // point at the copies. Awake runs at once.
        internal static GameObject Clone(GameObject original, Transform parent)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(original, parent, copies);
            copy.name = original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in copies)
            {
                if (pair.Key is Component source && !(source is Transform))
                {
                    // Only public fields are copied, and a List or other non-array reference ends
                    // up shared with the original; Unity's Instantiate also copies
                    // [SerializeField] private fields and gives the copy its own serialized lists.
                    foreach (FieldInfo field in source.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                    {
                        object value = field.GetValue(source);
                        if (value is Object reference && copies.TryGetValue(reference, out Object mapped))
                        {
                            value = mapped;
                        }
                        else if (value is Array array)
                        {
                            value = array.Clone();
                        }
                        field.SetValue(pair.Value, value);
                    }
                }
            }
            AwakeTree(copy);
            return copy;
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> copies)
        {
            GameObject copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.active = source.active;
            copy.transform.SetParent(parent, false);
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            copies[source] = copy;
            copies[source.transform] = copy.transform;
            foreach (Component c in source.components)
            {
                if (!(c is Transform))
                {
                    copies[c] = copy.Attach(c.GetType());
                }
            }
            foreach (Transform child in source.transform.children)
            {
                CopyTree(child.gameObject, copy.transform, copies);
            }
            return copy;
        }
    }
}
