// Stand-in for the Unity engine: game objects, components and the transform tree.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        /// <summary>
        /// Copies a GameObject: a new, unparented GameObject with a copy of each component.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            // Only GameObjects can be copied here, and the copy keeps the source's name and has no
            // children, whereas Unity clones the whole hierarchy and appends (Clone) to the name.
            GameObject source = (GameObject)(Object)original;
            GameObject copy = new GameObject(source.name);
            copy.m_Components.Clear();
            foreach (Component component in source.m_Components)
            {
                copy.Attach(component.Copy());
            }
            return (T)(Object)copy;
        }

        /// <summary>
        /// Takes a GameObject out of its parent's children and out of the frame loop.
        /// </summary>
        public static void Destroy(Object obj)
        {
            // Takes effect at once here, unlike Unity, which destroys at the end of the frame; the
            // children also stay in the frame loop, while Unity destroys them too.
            GameObject target = (GameObject)obj;
            target.transform.SetParent(null);
            foreach (Component component in target.m_Components)
            {
                Engine.Remove(component as MonoBehaviour);
            }
        }
    }

    public sealed class GameObject : Object
    {
        internal List<Component> m_Components = new List<Component>();
        Transform m_Transform;

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Type transformType = Array.IndexOf(components, typeof(RectTransform)) < 0 ? typeof(Transform) : typeof(RectTransform);
            AddComponent(transformType);
            foreach (Type type in components)
            {
                if (type != transformType)
                {
                    AddComponent(type);
                }
            }
        }

        public Transform transform { get { return m_Transform; } }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type);
            Attach(component);
            return component;
        }

        internal void Attach(Component component)
        {
            component.gameObject = this;
            m_Components.Add(component);
            if (component is Transform)
            {
                m_Transform = (Transform)component;
            }
            Engine.Add(component as MonoBehaviour);
        }

        /// <summary>
        /// The first component that is a T, by class or by an interface it implements, else null.
        /// </summary>
        public T GetComponent<T>()
        {
            foreach (Component component in m_Components)
            {
                if (component is T)
                {
                    return (T)(object)component;
                }
            }
            return default(T);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal virtual Component Copy()
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Transform : Component, IEnumerable
    {
        Transform m_Parent;
        List<Transform> m_Children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Vector3 position
        {
            // Parent rotation and scale are ignored here, unlike Unity's world position.
            get { return null == m_Parent ? localPosition : localPosition + m_Parent.position; }
        }

        public void SetParent(Transform parent)
        {
            if (null != m_Parent)
            {
                m_Parent.m_Children.Remove(this);
            }
            m_Parent = parent;
            if (null != parent)
            {
                parent.m_Children.Add(this);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return m_Children.GetEnumerator();
        }

        internal override Component Copy()
        {
            Transform copy = (Transform)base.Copy();
            copy.m_Parent = null;
            copy.m_Children = new List<Transform>();
            return copy;
        }
    }

    /// <summary>
    /// Sized by sizeDelta and centred on its position.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Rect rect
        {
            // The size here is sizeDelta alone, unlike Unity, where rect also depends on the
            // anchors.
            get { return new Rect { width = sizeDelta.x, height = sizeDelta.y }; }
        }
    }

    public class MonoBehaviour : Component
    {
        /// <summary>
        /// Runs the coroutine at once up to its first yield, then resumes it once a frame.
        /// </summary>
        public void StartCoroutine(IEnumerator routine)
        {
            if (routine.MoveNext())
            {
                Engine.m_Coroutines.Add(new KeyValuePair<MonoBehaviour, IEnumerator>(this, routine));
            }
        }

        public void StopAllCoroutines()
        {
            Engine.m_Coroutines.RemoveAll(routine => routine.Key == this);
        }
    }

    public class ScriptableObject : Object
    {
    }

    public class Camera : Component
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponentAttribute : Attribute
    {
        /// <summary>
        /// Does nothing here; Unity adds the required component when this one is added.
        /// </summary>
        public RequireComponentAttribute(Type requiredComponent)
        {
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>
        /// The screen point less the RectTransform's position; no camera, rotation or scale.
        /// </summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 origin = rect.position;
            localPoint = new Vector2(screenPoint.x - origin.x, screenPoint.y - origin.y);
            return true;
        }
    }
}
