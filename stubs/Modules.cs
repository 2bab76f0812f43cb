// Stands in for Unity's UI, navigation, scene, event and input modules: only what the scripts and
// the start use. A NavMeshAgent walks straight toward its destination over the ground (x and z).
using System;
using UnityEngine;

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class Button : MonoBehaviour
    {
        public UnityEngine.Events.UnityEvent onClick = new UnityEngine.Events.UnityEvent();
    }
}

namespace UnityEngine.AI
{
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, stoppingDistance;
        public bool pathPending;
        public Vector3? destination;

        /// <summary>
        /// This is a straight distance over the ground that ignores height, unlike Unity, which
        /// measures along the planned path.
        /// </summary>
        public float remainingDistance => destination == null ? 0 : Flat(destination.Value - transform.position).magnitude;

        static Vector3 Flat(Vector3 v) => new Vector3(v.x, 0, v.z);

        /// <summary>
        /// Here the destination always takes effect at once and true is returned. Unity plans the
        /// path asynchronously and can return false.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        internal void Move()
        {
            if (remainingDistance > stoppingDistance)
            {
                Vector3 d = Flat(destination.Value - transform.position);
                transform.position += d.normalized * Math.Min(d.magnitude, speed * Time.deltaTime);
            }
        }
    }
}

namespace Unity.AI.Navigation
{
    public class NavMeshSurface : MonoBehaviour
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        internal static Scene active;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName) => Engine.loading = sceneName;
    }
}

namespace UnityEngine.Events
{
    public class UnityEvent
    {
        Action calls;

        public void AddListener(Action call) => calls += call;

        public void Invoke() => calls?.Invoke();
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData
    {
    }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }
}

namespace UnityEngine.InputSystem
{
}

namespace UnityEngine.UIElements
{
}

namespace Unity.IO.LowLevel.Unsafe
{
}
