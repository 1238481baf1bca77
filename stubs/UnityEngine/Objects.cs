// Stand-in for the Unity engine (not the engine itself): objects, components and the searches
// over the live scene, with only the members that the game's scripts and its start call.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        /// <summary>
        /// Copies a GameObject with copies of its components; they are awoken on the next frame.
        /// </summary>
        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            var copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
            copy.transform.position = position;
            copy.transform.localScale = original.transform.localScale;
            foreach (Component component in original.Components.Where(c => !(c is Transform)))
                copy.Attach(component.Copy());
            return copy;
        }

        /// <summary>
        /// Takes a GameObject out of the frame loop and the searches.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj is GameObject gameObject)
            {
                GameObject.Live.Remove(gameObject);
                gameObject.destroyed = true;
            }
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object =>
            GameObject.Live.Where(g => g.IsLive).SelectMany(g => g.Components.OfType<T>()).ToArray();
    }

    public class GameObject : Object
    {
        internal static readonly List<GameObject> Live = new List<GameObject>();
        internal readonly List<Component> Components = new List<Component>();

        public string tag = "Untagged";
        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf { get; private set; } = true;
        internal bool destroyed;
        internal bool IsLive => activeSelf && !destroyed;

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Live.Add(this);
        }

        public T AddComponent<T>() where T : Component, new() => (T)Attach(new T());

        internal Component Attach(Component component)
        {
            component.gameObject = this;
            Components.Add(component);
            if (component is MonoBehaviour behaviour)
                EngineLoop.Pending.Add(behaviour);
            return component;
        }

        public T GetComponent<T>() => Components.OfType<T>().FirstOrDefault();

        public void SetActive(bool value) => activeSelf = value;

        public static GameObject FindGameObjectWithTag(string tag) => Live.FirstOrDefault(g => g.IsLive && g.tag == tag);

        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var primitive = new GameObject(type.ToString());
            primitive.AddComponent<MeshFilter>();
            primitive.AddComponent<MeshRenderer>();
            primitive.AddComponent<BoxCollider>();
            return primitive;
        }
    }

    public enum PrimitiveType
    {
        Cube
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

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        internal Component Copy() => (Component)MemberwiseClone();
    }

    public class MonoBehaviour : Component
    {
    }

    public class Transform : Component
    {
        public Vector3 position;
        public Vector3 eulerAngles;
        public Vector3 localScale = new Vector3(1, 1, 1);
        public Transform parent;

        /// <summary>
        /// Turns forward (+z) toward the target: yaw about y, then pitch about x.
        /// </summary>
        public void LookAt(Vector3 target)
        {
            Vector3 to = target - position;
            float flat = (float)System.Math.Sqrt(to.x * to.x + to.z * to.z);
            eulerAngles = new Vector3(-Mathf.Atan2(to.y, flat) * Mathf.Rad2Deg, Mathf.Atan2(to.x, to.z) * Mathf.Rad2Deg, 0);
        }

        /// <summary>
        /// Turns the position about the point by angle degrees around axis, and adds the same turn
        /// to the Euler angles.
        /// </summary>
        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            axis = axis * (1 / Vector3.Distance(axis, Vector3.zero));
            float radians = angle * Mathf.Deg2Rad, cos = Mathf.Cos(radians), sin = Mathf.Sin(radians);
            Vector3 v = position - point;
            Vector3 cross = new Vector3(axis.y * v.z - axis.z * v.y, axis.z * v.x - axis.x * v.z, axis.x * v.y - axis.y * v.x);
            float dot = axis.x * v.x + axis.y * v.y + axis.z * v.z;
            position = point + v * cos + cross * sin + axis * (dot * (1 - cos));
            eulerAngles = eulerAngles + axis * angle;
        }
    }
}
