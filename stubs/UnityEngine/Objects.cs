/*
 * Stand-in for the Unity engine (not rebuilt here): objects, game objects, components, transforms
 * and behaviours with their coroutines. A destroyed object compares equal to null and is false as
 * a bool, as in the engine. Instantiate copies a game object with its children and components;
 * references inside the copied tree point at the copies.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Objects keep their state in the shared Host lists. Constructing a GameObject registers it
    /// and puts a Transform at slot 0 of its components. The find methods walk those lists in the
    /// order the objects were made. A coroutine runs to its first yield as soon as it starts, and
    /// then waits in Host.Coroutines until Ready holds.
    /// </summary>
    public class Object
    {
        internal bool _Destroyed;
        string _Name = string.Empty;

        public virtual string name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        internal static bool IsNull(Object o) { return ReferenceEquals(o, null) || o._Destroyed; }

        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a);
            bool bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object && this == (Object)o; }
        public override int GetHashCode() { return base.GetHashCode(); }
        /// <summary>
        /// Gives the short type name, as in "Cube (GameObject)", unlike Unity, which prints the
        /// full name with its namespace, as in "Cube (UnityEngine.GameObject)".
        /// </summary>
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        /// <summary>The object goes at the end of the frame, or once the delay of game time has passed.</summary>
        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { Host.QueueDestroy(obj, Time.time + t); }
        public static void DestroyImmediate(Object obj) { Host.DestroyNow(obj); }

        public static Object Instantiate(Object original) { return Host.Clone(original); }

        /// <summary>The first active object with a component of that type.</summary>
        public static Object FindObjectOfType(Type type)
        {
            foreach (Component c in Host.Components)
            {
                if (type.IsInstanceOfType(c) && Host.IsLive(c))
                {
                    return c;
                }
            }
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectOfType(typeof(T)) as T; }

        /// <summary>Every active object's components of that type, in the order they were made.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            return Host.Components.FindAll(c => type.IsInstanceOfType(c) && Host.IsLive(c)).ToArray();
        }

        internal virtual Object CloneObject() { return (Object)MemberwiseClone(); }
    }

    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane }

    public sealed class GameObject : Object
    {
        internal List<Component> _Components = new List<Component>();
        internal bool _Active = true;
        internal bool _IsPrefab;
        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            Host.Objects.Add(this);
            AddComponent<Transform>();
        }

        public Transform transform { get { return (Transform)_Components[0]; } }
        public Renderer renderer { get { return GetComponent<Renderer>(); } }
        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }

        public bool activeSelf { get { return _Active; } }
        public bool activeInHierarchy
        {
            get
            {
                Transform parent = transform.parent;
                return _Active && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        public void SetActive(bool value)
        {
            _Active = value;
            if (value)
            {
                Host.AwakeTree(this);
            }
        }

        public void SetActiveRecursively(bool state)
        {
            _Active = state;
            foreach (Transform child in transform._Children.ToArray())
            {
                child.gameObject.SetActiveRecursively(state);
            }
            if (state)
            {
                Host.AwakeTree(this);
            }
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(string className)
        {
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type type = assembly.GetType(className);
                if (type != null && typeof(Component).IsAssignableFrom(type))
                {
                    return AddComponent(type);
                }
            }
            Debug.LogError("Can't add component '" + className + "': no such script");
            return null;
        }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            Host.Attach(this, c);
            return c;
        }

        public T GetComponent<T>() where T : Component { return GetComponent(typeof(T)) as T; }

        public Component GetComponent(Type type)
        {
            foreach (Component c in _Components)
            {
                if (type.IsInstanceOfType(c) && !c._Destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            GameObject go = new GameObject(type.ToString());
            go.AddComponent<MeshFilter>().sharedMesh = new Mesh();
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material();
            // Every shape but the sphere gets a BoxCollider in this stub, unlike Unity, which
            // gives the capsule and the cylinder a CapsuleCollider and the plane a MeshCollider.
            if (type == PrimitiveType.Sphere)
            {
                go.AddComponent<SphereCollider>();
            }
            else
            {
                go.AddComponent<BoxCollider>();
            }
            return go;
        }

        /// <summary>The first active object of that name.</summary>
        public static GameObject Find(string name)
        {
            foreach (GameObject go in Host.Objects)
            {
                if (go.name == name && !go._Destroyed && !go._IsPrefab && go.activeInHierarchy)
                {
                    return go;
                }
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject _GameObject;

        public GameObject gameObject { get { return _GameObject; } }
        public Transform transform { get { return _GameObject.transform; } }
        public Renderer renderer { get { return _GameObject.renderer; } }
        public Rigidbody rigidbody { get { return _GameObject.rigidbody; } }
        public Collider collider { get { return _GameObject.collider; } }
        public string tag { get { return _GameObject.tag; } set { _GameObject.tag = value; } }

        public override string name
        {
            get { return _GameObject.name; }
            set { _GameObject.name = value; }
        }

        public T GetComponent<T>() where T : Component { return _GameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return _GameObject.GetComponent(type); }
    }

    public class Transform : Component
    {
        internal Vector3 _LocalPosition = Vector3.zero;
        internal Quaternion _LocalRotation = Quaternion.identity;
        internal Vector3 _LocalScale = Vector3.one;
        internal Transform _Parent;
        internal List<Transform> _Children = new List<Transform>();

        public Vector3 localPosition { get { return _LocalPosition; } set { _LocalPosition = value; } }
        public Quaternion localRotation { get { return _LocalRotation; } set { _LocalRotation = value; } }
        public Vector3 localScale { get { return _LocalScale; } set { _LocalScale = value; } }

        /// <summary>Setting the parent keeps the world position, rotation and scale.</summary>
        public Transform parent
        {
            get { return _Parent; }
            set
            {
                Vector3 pos = position;
                Quaternion rot = rotation;
                Vector3 scale = lossyScale;
                if (_Parent != null)
                {
                    _Parent._Children.Remove(this);
                }
                _Parent = value;
                if (value != null)
                {
                    value._Children.Add(this);
                }
                position = pos;
                rotation = rot;
                Vector3 ps = value != null ? value.lossyScale : Vector3.one;
                _LocalScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
            }
        }

        public Vector3 position
        {
            get { return _Parent == null ? _LocalPosition : _Parent.TransformPoint(_LocalPosition); }
            set { _LocalPosition = _Parent == null ? value : _Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return _Parent == null ? _LocalRotation : _Parent.rotation * _LocalRotation; }
            set { _LocalRotation = _Parent == null ? value : Quaternion.Inverse(_Parent.rotation) * value; }
        }

        public Vector3 lossyScale
        {
            get { return _Parent == null ? _LocalScale : Vector3.Scale(_Parent.lossyScale, _LocalScale); }
        }

        public Vector3 up { get { return rotation * Vector3.up; } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (p - position);
            Vector3 s = lossyScale;
            return new Vector3(local.x / s.x, local.y / s.y, local.z / s.z);
        }

        /// <summary>Turns about the axis, given in the object's own space, by the angle in degrees.</summary>
        public void Rotate(Vector3 axis, float angle)
        {
            _LocalRotation = Quaternion.Normalize(_LocalRotation * Quaternion.AngleAxis(angle, axis));
        }
    }

    public class Behaviour : Component
    {
        /// <summary>
        /// A plain field in this stub, so setting it calls no OnEnable or OnDisable, unlike Unity's
        /// enabled property, which sends them to a MonoBehaviour on an active object.
        /// </summary>
        public bool enabled = true;
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float _Seconds;

        public WaitForSeconds(float seconds) { _Seconds = seconds; }
    }

    /// <summary>A running coroutine; the host steps it after Update each frame.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator _Routine;
        internal MonoBehaviour _Owner;
        internal string _Name;
        internal bool _Done;
        internal int _ResumeFrame;
        internal float _ResumeTime;
        internal Coroutine _WaitFor;

        /// <summary>Runs the routine to its next yield and notes when it may go on.</summary>
        internal void Step()
        {
            if (!_Routine.MoveNext())
            {
                _Done = true;
                return;
            }
            object current = _Routine.Current;
            _ResumeFrame = Time.frameCount + 1;
            _ResumeTime = 0;
            _WaitFor = current as Coroutine;
            WaitForSeconds wait = current as WaitForSeconds;
            if (wait != null)
            {
                _ResumeTime = Time.time + wait._Seconds;
            }
        }

        internal bool Ready
        {
            get { return Time.frameCount >= _ResumeFrame && Time.time >= _ResumeTime && (_WaitFor == null || _WaitFor._Done); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _Awoken;
        internal bool _Started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Run(routine, null); }

        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

        /// <summary>Starts the named method of this script; only a coroutine started by name can be stopped by name.</summary>
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo method = Host.FindMethod(GetType(), methodName);
            if (method == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            object[] args = method.GetParameters().Length == 0 ? new object[0] : new object[] { value };
            return Run((IEnumerator)method.Invoke(this, args), methodName);
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in Host.Coroutines)
            {
                if (c._Owner == this && c._Name == methodName)
                {
                    c._Done = true;
                }
            }
        }

        Coroutine Run(IEnumerator routine, string name)
        {
            Coroutine c = new Coroutine();
            c._Routine = routine;
            c._Owner = this;
            c._Name = name;
            Host.Coroutines.Add(c);
            c.Step();
            return c;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }
}
