// Stand-in for the game engine's API (UnityEngine), written for this project's scripts; not the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The stand-in's main loop; tests drive it. It keeps every live GameObject and component (in the
    /// order they were added), sends the engine messages (Awake, OnEnable, Start, Update, OnDisable,
    /// OnDestroy) by reflection, and each Frame() runs: clock, Start/Update, coroutines, audio, animators.
    /// Lifecycle as in the engine: Awake once the GameObject is active in hierarchy, OnEnable/OnDisable
    /// whenever a behaviour becomes live (enabled and active) or stops being so, Start before the first
    /// Update, and OnDestroy only for behaviours that had their Awake.
    /// </summary>
    public static class Engine
    {
        /// <summary>Length of one frame in seconds.</summary>
        public const float FrameTime = 1f / 60f;

        private static readonly List<GameObject> _gameObjects = new List<GameObject>();
        private static readonly List<Component> _components = new List<Component>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly Dictionary<(Type, string), MethodInfo> _methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Current time in seconds, computed from the frame count so it never drifts.</summary>
        internal static double Now => Time.frameCount * (double)FrameTime;

        /// <summary>Runs one frame.</summary>
        public static void Frame()
        {
            Time.frameCount++;
            // deltaTime here is always FrameTime, whereas in Unity it is the measured length of
            // the previous frame.
            Time.deltaTime = FrameTime;
            Time.time = (float)Now;

            Component[] snapshot = _components.ToArray();
            foreach (Component component in snapshot)
            {
                if (!(component is MonoBehaviour behaviour) || behaviour.IsDestroyed || !behaviour.IsLive)
                {
                    continue;
                }
                if (!behaviour.HasStarted)
                {
                    behaviour.HasStarted = true;
                    // Send discards the return value, so a Start declared as IEnumerator is not
                    // run as a coroutine here. Unity starts such a Start as a coroutine.
                    Send(behaviour, "Start");
                    if (behaviour.IsDestroyed || !behaviour.IsLive)
                    {
                        continue;
                    }
                }
                Send(behaviour, "Update");
            }

            StepCoroutines();

            foreach (Component component in snapshot)
            {
                if (component is AudioSource source && !source.IsDestroyed)
                {
                    source.Step(Now);
                }
            }

            foreach (Component component in snapshot)
            {
                if (component is Animator animator && !animator.IsDestroyed && animator.enabled
                    && animator.gameObject.activeInHierarchy)
                {
                    animator.Step(Time.deltaTime);
                }
            }
        }

        /// <summary>Runs count frames.</summary>
        public static void Frames(int count)
        {
            for (int i = 0; i < count; i++)
            {
                Frame();
            }
        }

        /// <summary>Destroys every live GameObject (sending OnDestroy) and puts the clock back to zero.</summary>
        public static void Reset()
        {
            // A few passes, in case OnDestroy handlers create new objects.
            for (int pass = 0; pass < 10 && _gameObjects.Count > 0; pass++)
            {
                GameObject[] live = _gameObjects.ToArray();
                foreach (GameObject gameObject in live)
                {
                    if (gameObject.transform.parent == null)
                    {
                        Destroy(gameObject);
                    }
                }
                foreach (GameObject gameObject in live)
                {
                    Destroy(gameObject);
                }
            }
            _gameObjects.Clear();
            _components.Clear();
            _coroutines.Clear();
            Time.frameCount = 0;
            Time.time = 0f;
            Time.deltaTime = FrameTime;
        }

        internal static void RegisterGameObject(GameObject gameObject) => _gameObjects.Add(gameObject);

        internal static void RegisterComponent(Component component) => _components.Add(component);

        internal static Component AddComponent(GameObject gameObject, Type type)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract)
            {
                throw new ArgumentException("AddComponent needs a concrete Component type, got " + type + ".");
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                Debug.LogError("'" + gameObject.name + "' already has its Transform.");
                return null;
            }
            foreach (RequireComponent requirement in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in requirement.RequiredTypes)
                {
                    if (required != null && gameObject.GetComponent(required) == null)
                    {
                        AddComponent(gameObject, required);
                    }
                }
            }
            var component = (Component)Activator.CreateInstance(type, true);
            component.Attach(gameObject);
            gameObject.Components.Add(component);
            _components.Add(component);
            if (component is MonoBehaviour behaviour)
            {
                Refresh(behaviour);
            }
            return component;
        }

        internal static Object Instantiate(Object original)
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                return original.CloneForInstantiate();
            }
            GameObject copy = source.CloneTree();
            copy.name = source.name + "(Clone)";
            RefreshTree(copy);
            return original is Component component ? copy.Components[source.Components.IndexOf(component)] : copy;
        }

        /// <summary>Sends Awake (once the object is active) and OnEnable/OnDisable as the behaviour's state asks.</summary>
        internal static void Refresh(MonoBehaviour behaviour)
        {
            GameObject gameObject = behaviour.gameObject;
            if (behaviour.IsDestroyed || gameObject == null)
            {
                return;
            }
            if (!behaviour.HasAwoken && gameObject.activeInHierarchy)
            {
                behaviour.HasAwoken = true;
                Send(behaviour, "Awake");
            }
            bool shouldBeLive = !behaviour.IsDestroyed && behaviour.enabled && gameObject.activeInHierarchy;
            if (shouldBeLive && !behaviour.IsLive)
            {
                behaviour.IsLive = true;
                Send(behaviour, "OnEnable");
            }
            else if (!shouldBeLive && behaviour.IsLive)
            {
                behaviour.IsLive = false;
                Send(behaviour, "OnDisable");
            }
            if (!gameObject.activeInHierarchy)
            {
                StopAllCoroutines(behaviour);
            }
        }

        /// <summary>Refreshes the behaviours of a GameObject, then of its children, depth first.</summary>
        internal static void RefreshTree(GameObject gameObject)
        {
            if (gameObject == null || gameObject.IsDestroyed)
            {
                return;
            }
            foreach (Component component in gameObject.Components.ToArray())
            {
                if (component is MonoBehaviour behaviour)
                {
                    Refresh(behaviour);
                }
            }
            foreach (Transform child in gameObject.transform)
            {
                RefreshTree(child.gameObject);
            }
        }

        /// <summary>
        /// The object is torn down at once here. Unity's Destroy delays the actual destruction
        /// until after the current Update loop.
        /// </summary>
        internal static void Destroy(Object obj)
        {
            if (obj == null || obj.IsDestroyed)
            {
                return;
            }
            switch (obj)
            {
                case GameObject gameObject:
                    DestroyGameObject(gameObject);
                    break;
                case Transform _:
                    Debug.LogError("A Transform cannot be destroyed; destroy its GameObject instead.");
                    break;
                case Component component:
                    DestroyComponent(component);
                    break;
                default:
                    obj.IsDestroyed = true;
                    break;
            }
        }

        private static void DestroyGameObject(GameObject root)
        {
            var tree = new List<GameObject>();
            CollectTree(root, tree);
            foreach (GameObject gameObject in tree)
            {
                gameObject.IsDestroyed = true;
            }
            foreach (GameObject gameObject in tree)
            {
                foreach (Component component in gameObject.Components.ToArray())
                {
                    if (component is MonoBehaviour behaviour && behaviour.IsLive)
                    {
                        behaviour.IsLive = false;
                        Send(behaviour, "OnDisable");
                    }
                }
            }
            foreach (GameObject gameObject in tree)
            {
                foreach (Component component in gameObject.Components.ToArray())
                {
                    if (!component.IsDestroyed)
                    {
                        FinishComponent(component);
                    }
                }
            }
            _gameObjects.RemoveAll(gameObject => gameObject.IsDestroyed);
            _components.RemoveAll(component => component.IsDestroyed);
            root.transform.Reparent(null);
        }

        private static void CollectTree(GameObject gameObject, List<GameObject> tree)
        {
            tree.Add(gameObject);
            foreach (Transform child in gameObject.transform)
            {
                CollectTree(child.gameObject, tree);
            }
        }

        private static void DestroyComponent(Component component)
        {
            if (component is MonoBehaviour behaviour && behaviour.IsLive)
            {
                behaviour.IsLive = false;
                Send(behaviour, "OnDisable");
            }
            if (!component.IsDestroyed)
            {
                FinishComponent(component);
                component.gameObject.Components.Remove(component);
                _components.Remove(component);
            }
        }

        /// <summary>Marks a component destroyed, stops its coroutines and sends OnDestroy if it had Awake.</summary>
        private static void FinishComponent(Component component)
        {
            component.IsDestroyed = true;
            if (component is MonoBehaviour behaviour)
            {
                StopAllCoroutines(behaviour);
                if (behaviour.HasAwoken)
                {
                    Send(behaviour, "OnDestroy");
                }
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null)
            {
                throw new ArgumentNullException(nameof(routine));
            }
            if (owner.IsDestroyed || owner.gameObject == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine not started: '" + owner.name + "' is inactive or destroyed.");
                return null;
            }
            var coroutine = new Coroutine(owner, routine);
            _coroutines.Add(coroutine);
            Advance(coroutine);
            return coroutine;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine coroutine)
        {
            if (coroutine != null && coroutine.Owner == owner)
            {
                coroutine.IsDone = true;
            }
        }

        internal static void StopAllCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine coroutine in _coroutines)
            {
                if (coroutine.Owner == owner)
                {
                    coroutine.IsDone = true;
                }
            }
        }

        /// <summary>Resumes the coroutines whose wait is over; ones started this frame wait for the next.</summary>
        private static void StepCoroutines()
        {
            foreach (Coroutine coroutine in _coroutines.ToArray())
            {
                if (coroutine.IsDone)
                {
                    continue;
                }
                if (coroutine.Owner.IsDestroyed || !coroutine.Owner.gameObject.activeInHierarchy)
                {
                    coroutine.IsDone = true;
                    continue;
                }
                if (coroutine.StartFrame == Time.frameCount || Now < coroutine.ResumeAt
                    || (coroutine.WaitingFor != null && !coroutine.WaitingFor.IsDone))
                {
                    continue;
                }
                Advance(coroutine);
            }
            _coroutines.RemoveAll(coroutine => coroutine.IsDone);
        }

        /// <summary>Runs the coroutine up to its next yield and records what it waits for.</summary>
        private static void Advance(Coroutine coroutine)
        {
            coroutine.ResumeAt = 0;
            coroutine.WaitingFor = null;
            while (!coroutine.IsDone)
            {
                IEnumerator current = coroutine.Routines.Peek();
                if (!current.MoveNext())
                {
                    coroutine.Routines.Pop();
                    coroutine.IsDone = coroutine.Routines.Count == 0;
                    continue;
                }
                switch (current.Current)
                {
                    case IEnumerator nested:
                        coroutine.Routines.Push(nested);
                        continue;
                    case WaitForSeconds wait:
                        coroutine.ResumeAt = Now + wait.Seconds;
                        return;
                    case Coroutine other:
                        coroutine.WaitingFor = other;
                        return;
                    // Any other yielded value waits just one frame here. Unity gives
                    // WaitForEndOfFrame and WaitForFixedUpdate their own timing.
                    default:
                        return;
                }
            }
        }

        /// <summary>
        /// Calls the parameterless instance method of that name (any access level, most derived
        /// declaration) if the target's type has one. Exceptions from it are not wrapped.
        /// </summary>
        internal static bool Send(object target, string methodName)
        {
            Type type = target.GetType();
            if (!_methods.TryGetValue((type, methodName), out MethodInfo method))
            {
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
                    | BindingFlags.DeclaredOnly;
                for (Type level = type; level != null && method == null; level = level.BaseType)
                {
                    method = level.GetMethod(methodName, flags, null, Type.EmptyTypes, null);
                }
                _methods[(type, methodName)] = method;
            }
            if (method == null)
            {
                return false;
            }
            method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, null, null);
            return true;
        }
    }
}
