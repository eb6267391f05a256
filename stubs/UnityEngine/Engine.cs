// Stand-in of Unity's player loop (UnityEngine): object registry, Awake/Start/Update and other
// messages by name, coroutines, deferred Destroy, Instantiate's deep copy and scene loading.
// The host drives it through Player (Player.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        internal static bool building, loadingTemplate;
        internal static int activeScene = -1, pendingScene = -1, frame;
        internal static List<Action> scenes = new List<Action>();

        internal static void Register(GameObject go)
        {
            go.isTemplate = loadingTemplate;
            if (!loadingTemplate) objects.Add(go);
        }

        internal static Component Attach(GameObject go, Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.owner = go;
            go.components.Add(c);
            if (!go.isTemplate) components.Add(c);
            if (c is MonoBehaviour) FillSerializedLists(c);
            return c;
        }

        // Unity's serializer leaves serialized list and array fields empty, never null.
        static void FillSerializedLists(Component c)
        {
            foreach (FieldInfo f in SerializedFields(c.GetType()))
            {
                if (f.GetValue(c) != null) continue;
                if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
            }
        }

        // Public and [SerializeField] fields of the game's own classes; every field of the engine's.
        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Engine).Assembly;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (engineType || f.IsPublic || f.IsDefined(typeof(SerializeField), false)) yield return f;
                }
            }
        }

        internal static IEnumerable<Component> SceneComponents()
        {
            foreach (Component c in components.ToArray())
            {
                if (!c.destroyed && c.gameObject.activeInHierarchy) yield return c;
            }
        }

        // Awake for every component of this tree that is now active and not yet awake.
        internal static void Wake(GameObject go)
        {
            if (building || go.isTemplate || !go.activeInHierarchy) return;
            List<Component> toWake = new List<Component>();
            CollectUnawoken(go.transform, toWake);
            foreach (Component c in toWake)
            {
                if (c.awoken || c.destroyed || !c.gameObject.activeInHierarchy) continue;
                c.awoken = true;
                // Unlike Unity, no OnEnable follows this Awake.
                Send(c, "Awake");
            }
        }

        static void CollectUnawoken(Transform t, List<Component> found)
        {
            if (!t.gameObject.activeSelf) return;
            foreach (Component c in t.gameObject.components)
            {
                if (!c.awoken) found.Add(c);
            }
            foreach (Transform child in t.children) CollectUnawoken(child, found);
        }

        internal static void Send(Component c, string message, object argument = null)
        {
            if (!(c is MonoBehaviour)) return;
            MethodInfo m = FindMessage(c.GetType(), message);
            if (m == null) return;
            try
            {
                object result = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { argument });
                if (result is IEnumerator routine) StartCoroutine((MonoBehaviour)c, routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
        }

        static MethodInfo FindMessage(Type type, string message)
        {
            if (messages.TryGetValue((type, message), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == message && m.GetParameters().Length <= 1) { found = m; break; }
                }
            }
            messages[(type, message)] = found;
            return found;
        }

        // Sends a message to every behaviour on the object, as GameObject.SendMessage does.
        internal static void SendToObject(GameObject go, string message, object argument)
        {
            // A message that no behaviour handles passes silently here; Unity's SendMessage logs
            // an error for it by default.
            foreach (Component c in go.components.ToArray())
            {
                if (!c.destroyed) Send(c, message, argument);
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Coroutine co = new Coroutine { owner = owner, routine = routine };
            if (Step(co)) coroutines.Add(co);
            return co;
        }

        // Runs the routine to its next yield; false once it has ended.
        static bool Step(Coroutine co)
        {
            try
            {
                if (!co.routine.MoveNext()) return false;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                return false;
            }
            WaitForSeconds wait = co.routine.Current as WaitForSeconds;
            // Only WaitForSeconds is honoured. Any other yielded value, including a nested
            // coroutine or WaitForEndOfFrame, resumes on the next frame, whereas Unity would wait
            // for that coroutine to finish.
            co.resumeAt = wait == null ? float.NegativeInfinity : Time.time + wait.seconds;
            co.yieldFrame = frame;
            return true;
        }

        internal static void Frame(float deltaTime)
        {
            frame++;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;

            foreach (Component c in components.ToArray())
            {
                if (c.awoken && !c.started && !c.destroyed && c is MonoBehaviour b && b.enabled && c.gameObject.activeInHierarchy)
                {
                    c.started = true;
                    Send(c, "Start");
                }
            }
            Physics.Simulate();
            Physics.SendMouseDown();
            foreach (Component c in components.ToArray())
            {
                if (c.started && !c.destroyed && ((MonoBehaviour)c).enabled && c.gameObject.activeInHierarchy) Send(c, "Update");
            }
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy) coroutines.Remove(co);
                else if (frame > co.yieldFrame && Time.time + 1e-4f >= co.resumeAt)
                {
                    if (!Step(co)) coroutines.Remove(co);
                }
            }
            EndOfFrame();
        }

        internal static void EndOfFrame()
        {
            foreach (Object o in destroyQueue.ToArray()) Destroy(o, true);
            destroyQueue.Clear();
            if (pendingScene >= 0)
            {
                int scene = pendingScene;
                pendingScene = -1;
                foreach (GameObject go in objects.ToArray())
                {
                    if (!go.destroyed && go.transform.parent == null && !go.keptOnLoad) Destroy(go, true);
                }
                activeScene = scene;
                Console.WriteLine("scene " + scene + " loaded");
                building = true;
                try { scenes[scene](); }
                finally { building = false; }
                foreach (GameObject go in objects.ToArray())
                {
                    if (go.transform.parent == null) Wake(go);
                }
            }
        }

        internal static void Destroy(Object o, bool now)
        {
            if (o is null || o.destroyed) return;
            if (!now) { destroyQueue.Add(o); return; }
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) Destroy(child.gameObject, true);
                // Behaviours destroyed here get no OnDisable or OnDestroy, unlike Unity, which
                // sends both.
                foreach (Component c in go.components) c.destroyed = true;
                go.transform.SetParent(null, false);
                go.destroyed = true;
                objects.Remove(go);
                components.RemoveAll(c => c.owner == go);
            }
            else if (o is Transform t)
            {
                // Destroying a Transform destroys its whole GameObject in this stub, whereas Unity
                // refuses and logs an error.
                Destroy(t.gameObject, true);
            }
            else if (o is Component c)
            {
                c.destroyed = true;
                c.owner.components.Remove(c);
                components.Remove(c);
            }
            else o.destroyed = true;
        }

        internal static GameObject Clone(GameObject source, Transform parent, Vector3 position, Quaternion rotation)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<Component> originals = new List<Component>();
            GameObject copy = CloneTree(source.transform, map, originals, source.name + "(Clone)");
            foreach (Component original in originals)
            {
                foreach (FieldInfo f in SerializedFields(original.GetType()))
                {
                    f.SetValue(map[original], CopyValue(f.GetValue(original), map));
                }
                if (original is Behaviour b) ((Behaviour)map[original]).enabled = b.enabled;
            }
            copy.transform.parentTransform = parent;
            if (parent != null) parent.children.Add(copy.transform);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            Wake(copy);
            return copy;
        }

        static GameObject CloneTree(Transform source, Dictionary<Object, Object> map, List<Component> originals, string name)
        {
            GameObject go = new GameObject(name) { tag = source.gameObject.tag, layer = source.gameObject.layer };
            go.SetActiveQuietly(source.gameObject.activeSelf);
            map[source.gameObject] = go;
            map[source] = go.transform;
            go.transform.localPosition = source.localPosition;
            go.transform.localRotation = source.localRotation;
            go.transform.localScale = source.localScale;
            foreach (Component c in source.gameObject.components)
            {
                if (c is Transform) continue;
                map[c] = Attach(go, c.GetType());
                originals.Add(c);
            }
            foreach (Transform child in source.children)
            {
                GameObject childCopy = CloneTree(child, map, originals, child.name);
                childCopy.transform.parentTransform = go.transform;
                go.transform.children.Add(childCopy.transform);
            }
            return go;
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (value is Array array)
            {
                Array result = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) result.SetValue(CopyValue(array.GetValue(i), map), i);
                return result;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                IList result = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) result.Add(CopyValue(item, map));
                return result;
            }
            // Any other reference, such as an instance of a plain serializable class, is shared
            // with the source instead of being copied as Unity's Instantiate would copy it.
            return value;
        }

        internal static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) Destroy(go, true);
            objects.Clear();
            components.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            activeScene = pendingScene = -1;
            Time.time = Time.deltaTime = 0;
            Time.timeScale = 1;
        }
    }
}
