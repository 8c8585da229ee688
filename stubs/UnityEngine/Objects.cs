// Stand-in for the game engine's API (UnityEngine), written for this project's scripts; not the engine.
// The object model: objects, game objects, components, transforms, behaviours and coroutine handles.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>Base of everything the engine owns. Plain reference equality (a destroyed object is not null).</summary>
    public class Object
    {
        private string _name = "";

        public virtual string name
        {
            get => _name;
            set => _name = value;
        }

        /// <summary>Set once Destroy has run on this object.</summary>
        internal bool IsDestroyed { get; set; }

        /// <summary>
        /// Copies an object. A GameObject is copied with its components and children; a component copies
        /// its whole GameObject and the matching component of the copy is returned. Fields are copied
        /// shallowly (collections are shared with the original, and references to objects inside the
        /// original hierarchy are not redirected to the copy); the stand-in's own types copy their state.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            if (original == null)
            {
                throw new ArgumentException("The object to instantiate is null.");
            }
            return (T)Engine.Instantiate(original);
        }

        public static void Destroy(Object obj) => Engine.Destroy(obj);

        /// <summary>A shallow copy with fresh engine-side state; types holding collections copy them.</summary>
        internal virtual Object CloneForInstantiate()
        {
            var copy = (Object)MemberwiseClone();
            copy.IsDestroyed = false;
            return copy;
        }
    }

    public class GameObject : Object
    {
        private readonly List<Component> _components = new List<Component>();
        private readonly Transform _transform;
        private bool _activeSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            _transform = new Transform();
            _transform.Attach(this);
            _components.Add(_transform);
            Engine.RegisterGameObject(this);
        }

        public Transform transform => _transform;

        public bool activeSelf => _activeSelf;

        /// <summary>Active itself and every parent active too.</summary>
        public bool activeInHierarchy => _activeSelf && (_transform.parent == null || _transform.parent.gameObject.activeInHierarchy);

        internal List<Component> Components => _components;

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType) => Engine.AddComponent(this, componentType);

        public T GetComponent<T>()
        {
            foreach (Component component in _components)
            {
                if (component is T match)
                {
                    return match;
                }
            }
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component component in _components)
            {
                if (type.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            return null;
        }

        /// <summary>This object's components first, then its children's, depth first.</summary>
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            if (includeInactive || activeInHierarchy)
            {
                CollectComponents(this, includeInactive, found);
            }
            return found.ToArray();
        }

        private static void CollectComponents<T>(GameObject gameObject, bool includeInactive, List<T> found)
        {
            foreach (Component component in gameObject._components)
            {
                if (component is T match)
                {
                    found.Add(match);
                }
            }
            foreach (Transform child in gameObject._transform)
            {
                if (includeInactive || child.gameObject._activeSelf)
                {
                    CollectComponents(child.gameObject, includeInactive, found);
                }
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value || IsDestroyed)
            {
                return;
            }
            _activeSelf = value;
            Engine.RefreshTree(this);
        }

        /// <summary>Copies this object, its components and children; no engine messages are sent yet.</summary>
        internal GameObject CloneTree()
        {
            var copy = new GameObject(name);
            copy._activeSelf = _activeSelf;
            copy._transform.localPosition = _transform.localPosition;
            copy._transform.localRotation = _transform.localRotation;
            copy._transform.localScale = _transform.localScale;
            foreach (Component component in _components)
            {
                if (component is Transform || component.IsDestroyed)
                {
                    continue;
                }
                var twin = (Component)component.CloneForInstantiate();
                twin.Attach(copy);
                copy._components.Add(twin);
                Engine.RegisterComponent(twin);
            }
            foreach (Transform child in _transform)
            {
                child.gameObject.CloneTree()._transform.Reparent(copy._transform);
            }
            return copy;
        }
    }

    public class Component : Object
    {
        private GameObject _gameObject;

        public GameObject gameObject => _gameObject;

        public Transform transform => _gameObject?.transform;

        /// <summary>A component shares its GameObject's name.</summary>
        public override string name
        {
            get => _gameObject != null ? _gameObject.name : base.name;
            set
            {
                if (_gameObject != null)
                {
                    _gameObject.name = value;
                }
                else
                {
                    base.name = value;
                }
            }
        }

        public T GetComponent<T>() => _gameObject.GetComponent<T>();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => _gameObject.GetComponentsInChildren<T>(includeInactive);

        internal void Attach(GameObject gameObject) => _gameObject = gameObject;

        internal override Object CloneForInstantiate()
        {
            var copy = (Component)base.CloneForInstantiate();
            copy._gameObject = null;
            return copy;
        }
    }

    /// <summary>
    /// Place in the hierarchy. World position is the parent's world position plus the local position:
    /// parents' scale and rotation are ignored, and rotation is simply the stored local rotation.
    /// Enumerating a Transform walks its direct children.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        private readonly List<Transform> _children = new List<Transform>();
        private Transform _parent;
        private Vector3 _localPosition = Vector3.zero;
        private Vector3 _localScale = Vector3.one;
        private Quaternion _localRotation = Quaternion.identity;

        internal Transform()
        {
        }

        public Transform parent
        {
            get => _parent;
            set => SetParent(value);
        }

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            for (Transform ancestor = parent; ancestor != null; ancestor = ancestor._parent)
            {
                if (ancestor == this)
                {
                    Debug.LogError("Cannot make '" + name + "' a child of itself or of its own children.");
                    return;
                }
            }
            Vector3 world = position;
            Reparent(parent);
            if (worldPositionStays)
            {
                position = world;
            }
            Engine.RefreshTree(gameObject);
        }

        /// <summary>Moves this transform under another parent (or to the root) without engine messages.</summary>
        internal void Reparent(Transform parent)
        {
            _parent?._children.Remove(this);
            _parent = parent;
            _parent?._children.Add(this);
        }

        public Vector3 localPosition
        {
            get => _localPosition;
            set => _localPosition = value;
        }

        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.position + _localPosition;
            set => _localPosition = _parent == null ? value : value - _parent.position;
        }

        public Vector3 localScale
        {
            get => _localScale;
            set => _localScale = value;
        }

        public Quaternion localRotation
        {
            get => _localRotation;
            set => _localRotation = value;
        }

        public Quaternion rotation
        {
            get => _localRotation;
            set => _localRotation = value;
        }

        /// <summary>Walks a snapshot of the children, so reparenting during the loop is safe.</summary>
        public IEnumerator GetEnumerator() => _children.ToArray().GetEnumerator();
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value)
                {
                    return;
                }
                _enabled = value;
                if (this is MonoBehaviour behaviour)
                {
                    Engine.Refresh(behaviour);
                }
            }
        }
    }

    /// <summary>
    /// Base of game scripts. The Engine finds Awake, OnEnable, Start, Update, OnDisable and OnDestroy
    /// by name (any access level) and calls them.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool HasAwoken { get; set; }
        internal bool HasStarted { get; set; }

        /// <summary>OnEnable has been called and OnDisable not since.</summary>
        internal bool IsLive { get; set; }

        public bool isActiveAndEnabled => IsLive && !IsDestroyed;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

        public void StopCoroutine(Coroutine routine) => Engine.StopCoroutine(this, routine);

        internal override Object CloneForInstantiate()
        {
            var copy = (MonoBehaviour)base.CloneForInstantiate();
            copy.HasAwoken = false;
            copy.HasStarted = false;
            copy.IsLive = false;
            return copy;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }

        internal float Seconds { get; }
    }

    /// <summary>Handle to a running coroutine; yielding it waits until that coroutine has finished.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            Routines.Push(routine);
            StartFrame = Time.frameCount;
        }

        internal MonoBehaviour Owner { get; }

        /// <summary>The routine and the nested ones it is waiting on; the innermost is on top.</summary>
        internal Stack<IEnumerator> Routines { get; } = new Stack<IEnumerator>();

        internal int StartFrame { get; }
        internal double ResumeAt { get; set; }
        internal Coroutine WaitingFor { get; set; }
        internal bool IsDone { get; set; }
    }
}
