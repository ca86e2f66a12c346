// Stand-in for the Unity engine (not the engine itself): objects, components, transforms and
// behaviours, run frame by frame by a host program that builds each scene and writes the trace.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the stand-in: the objects alive, the frames, scene loads and the trace.
    /// </summary>
    public static class Engine
    {
        public static TextWriter output = Console.Out;
        /// <summary>Builds the objects of scene N, as the scene file would hold them.</summary>
        public static Action<int> builder;
        public static bool quit;
        internal static bool building;
        public static readonly List<GameObject> objects = new List<GameObject>();
        internal static int frame;
        internal static int sceneToLoad = -1;
        static readonly List<Routine> routines = new List<Routine>();

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public float resumeAt;
        }

        public static void Log(string text)
        {
            output.WriteLine(Time.time.ToString("0.00") + " " + text);
        }

        public static void Reset()
        {
            foreach (GameObject gameObject in objects.ToArray())
            {
                Object.DestroyImmediate(gameObject);
            }
            routines.Clear();
            frame = 0;
            sceneToLoad = -1;
            quit = false;
            Input.mouseHeld = false;
            Input.EndFrame();
        }

        /// <summary>
        /// One frame: a scene load asked for, Start then Update of every shown behaviour, then the
        /// coroutines.
        /// </summary>
        public static void Frame()
        {
            if (sceneToLoad >= 0)
            {
                int scene = sceneToLoad;
                sceneToLoad = -1;
                foreach (GameObject gameObject in objects.ToArray())
                {
                    if (gameObject.transform.parent == null && !gameObject.kept)
                    {
                        Object.DestroyImmediate(gameObject);
                    }
                }
                Log("scene " + scene);
                building = true;
                builder(scene);
                building = false;
            }
            MonoBehaviour[] behaviours = objects.SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.Running() && !behaviour.started)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
            foreach (MonoBehaviour behaviour in behaviours)
            {
                if (behaviour.Running())
                {
                    Call(behaviour, "Update");
                }
            }
            foreach (Routine routine in routines.ToArray())
            {
                // A routine is dropped once its behaviour is disabled, while Unity keeps a
                // disabled behaviour's coroutines and Invoke calls running and stops them only
                // when the object is deactivated or destroyed.
                if (!routine.owner.Running())
                {
                    routines.Remove(routine);
                }
                else if (Time.time >= routine.resumeAt)
                {
                    // A routine started during this frame's Start or Update that yielded no wait
                    // is stepped again here in the same frame, where Unity resumes it on the next
                    // frame.
                    Step(routine);
                }
            }
            frame++;
            Input.EndFrame();
        }

        internal static void Call(MonoBehaviour behaviour, string method)
        {
            behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                ?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        internal static void StartRoutine(MonoBehaviour owner, IEnumerator steps)
        {
            Routine routine = new Routine { owner = owner, steps = steps };
            routines.Add(routine);
            Step(routine);
        }

        static void Step(Routine routine)
        {
            if (!routine.steps.MoveNext())
            {
                routines.Remove(routine);
                return;
            }
            WaitForSeconds wait = routine.steps.Current as WaitForSeconds;
            routine.resumeAt = Time.time + (wait == null ? 0f : wait.seconds);
        }
    }

    public class Object
    {
        internal bool destroyed;
        public virtual string name { get; set; }

        // As in the engine, a destroyed object equals null.
        public static bool operator ==(Object a, Object b)
        {
            bool aGone = a is null || a.destroyed, bGone = b is null || b.destroyed;
            return aGone && bGone || ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object other)
        {
            return base.Equals(other);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Destroys at once, where Unity defers Destroy to the end of the frame; no OnDestroy or
        /// OnDisable call is made here, unlike Unity.
        /// </summary>
        public static void Destroy(Object target)
        {
            DestroyImmediate(target);
        }

        public static void DestroyImmediate(Object target)
        {
            GameObject gameObject = target as GameObject;
            // A component passed here is ignored and stays attached, whereas Unity removes it from
            // its GameObject.
            if (gameObject == null)
            {
                return;
            }
            foreach (Transform child in gameObject.transform.children.ToArray())
            {
                DestroyImmediate(child.gameObject);
            }
            gameObject.transform.parent?.children.Remove(gameObject.transform);
            Engine.objects.Remove(gameObject);
            gameObject.destroyed = true;
            gameObject.components.ForEach(c => c.destroyed = true);
        }

        /// <summary>Keeps a root object when another scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            ((target as Component)?.gameObject ?? (GameObject)target).kept = true;
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;
        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public GameObject gameObject => this;

        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (value != activeSelf && !Engine.building)
            {
                Engine.Log((value ? "shown " : "hidden ") + name);
            }
            activeSelf = value;
        }

        public T GetComponent<T>() where T : Component
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this };
            components.Add(component);
            component.Added();
            return component;
        }

        /// <summary>The first shown object of that name.</summary>
        public static GameObject Find(string name)
        {
            return Engine.objects.Find(o => o.name == name && o.activeInHierarchy);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public override string name
        {
            get => gameObject.name;
            set => gameObject.name = value;
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual void Added()
        {
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Vector3 localScale = new Vector3(1f, 1f, 1f);
        public Quaternion rotation;
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        internal Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        /// <summary>World position, through the parents' positions and scales.</summary>
        public Vector3 position
        {
            // Rotation plays no part in the world position here, unlike Unity, where a parent's
            // rotation turns its children's offsets.
            get => parentTransform == null ? localPosition : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition);
            set
            {
                if (parentTransform == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 scale = parentTransform.lossyScale, offset = value - parentTransform.position;
                localPosition = new Vector3(offset.x / scale.x, offset.y / scale.y, offset.z / scale.z);
            }
        }

        /// <summary>Setting it keeps the world position.</summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 world = position;
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
                position = world;
            }
        }

        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>A direct child by name, hidden ones too.</summary>
        public Transform Find(string childName)
        {
            // Only a direct child's name matches; a path such as "a/b", which Unity follows down
            // the hierarchy, finds nothing here.
            return children.Find(c => c.name == childName);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        internal override void Added()
        {
            // Awake runs as soon as the component is added, even on an inactive object, where
            // Unity holds it back until the object is first active; this stub makes no OnEnable
            // call.
            Engine.Call(this, "Awake");
        }

        internal bool Running()
        {
            return !destroyed && enabled && gameObject.activeInHierarchy;
        }

        public void StartCoroutine(IEnumerator routine)
        {
            Engine.StartRoutine(this, routine);
        }

        public void Invoke(string methodName, float time)
        {
            StartCoroutine(CallLater(methodName, time));
        }

        IEnumerator CallLater(string methodName, float time)
        {
            yield return new WaitForSeconds(time);
            Engine.Call(this, methodName);
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>Time never stops here, so real time is game time.</summary>
    public class WaitForSecondsRealtime : WaitForSeconds
    {
        public WaitForSecondsRealtime(float seconds) : base(seconds)
        {
        }
    }
}
