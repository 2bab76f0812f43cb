// Stands in for Unity's physics and animation: sphere and axis-aligned box colliders, trigger and
// collision messages, overlap and ray queries, layers, and animator states with their behaviours.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.AI;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        public bool isTrigger;

        public abstract Vector3 ClosestPoint(Vector3 position);

        internal abstract float Hit(Ray ray);
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        public override Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            return d.magnitude <= radius ? position : transform.position + d.normalized * radius;
        }

        internal override float Hit(Ray ray)
        {
            Vector3 o = ray.origin - transform.position;
            float b = Vector3.Dot(o, ray.direction), d = b * b - Vector3.Dot(o, o) + radius * radius;
            float t = d < 0 ? -1 : -b - (float)Math.Sqrt(d);
            return t < 0 ? Mathf.Infinity : t;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);

        /// <summary>
        /// The box ignores the transform's rotation and scale, unlike Unity's BoxCollider, which
        /// turns and scales with its transform.
        /// </summary>
        public override Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(Math.Clamp(position.x, c.x - size.x / 2, c.x + size.x / 2), Math.Clamp(position.y, c.y - size.y / 2, c.y + size.y / 2), Math.Clamp(position.z, c.z - size.z / 2, c.z + size.z / 2));
        }

        /// <summary>
        /// A ray that starts inside the box hits at distance 0 here. Unity's raycasts miss
        /// colliders that contain their origin.
        /// </summary>
        internal override float Hit(Ray ray)
        {
            float near = 0, far = Mathf.Infinity;
            for (int i = 0; i < 3; i++)
            {
                float o = ray.origin[i] - transform.position[i], t1 = (-size[i] / 2 - o) / ray.direction[i], t2 = (size[i] / 2 - o) / ray.direction[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far ? near : Mathf.Infinity;
        }
    }

    public class Collision
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
    }

    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public struct LayerMask
    {
        public int value;
        static Dictionary<string, int> layers = new Dictionary<string, int> { { "Default", 0 }, { "Ignore Raycast", 2 } };

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        /// <summary>
        /// An unknown name gets a new layer number here, unlike Unity, which returns -1.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (!layers.ContainsKey(layerName))
            {
                layers[layerName] = layers.Count + 4;
            }
            return layers[layerName];
        }

        public static int GetMask(params string[] layerNames) => layerNames.Sum(n => 1 << NameToLayer(n));
    }

    public static class Physics
    {
        internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders() => Object.FindObjectsByType<Collider>(FindObjectsSortMode.None).ToList();

        /// <summary>
        /// The trigger argument is ignored, so triggers always count. Unity leaves them out when it
        /// is Ignore.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Colliders().Where(c => (layerMask >> c.gameObject.layer & 1) != 0 && Vector3.Distance(c.ClosestPoint(position), position) <= radius).ToArray();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float nearest = Mathf.Infinity;
            foreach (Collider c in Colliders().Where(c => c.gameObject.layer != 2))
            {
                float t = c.Hit(ray);
                if (t < nearest)
                {
                    nearest = t;
                    hitInfo = new RaycastHit { point = ray.origin + ray.direction * t, collider = c };
                }
            }
            return hitInfo.collider != null;
        }

        static bool Overlap(Collider a, Collider b)
        {
            if (a is SphereCollider s)
            {
                return Vector3.Distance(b.ClosestPoint(s.transform.position), s.transform.position) <= s.radius;
            }
            if (b is SphereCollider)
            {
                return Overlap(b, a);
            }
            BoxCollider x = (BoxCollider)a, y = (BoxCollider)b;
            Vector3 d = x.transform.position - y.transform.position;
            return Enumerable.Range(0, 3).All(i => Math.Abs(d[i]) <= (x.size[i] + y.size[i]) / 2);
        }

        internal static void Step()
        {
            foreach (NavMeshAgent agent in Object.FindObjectsByType<NavMeshAgent>(FindObjectsSortMode.None).Where(a => a.enabled))
            {
                agent.Move();
            }
            List<Collider> colliders = Colliders();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    if (Overlap(colliders[i], colliders[j]))
                    {
                        now.Add((colliders[i], colliders[j]));
                    }
                }
            }
            foreach ((Collider a, Collider b) in now.Except(touching))
            {
                Contact(a, b, "Enter");
            }
            foreach ((Collider a, Collider b) in touching.Except(now))
            {
                Contact(a, b, "Exit");
            }
            touching = now;
        }

        /// <summary>
        /// Neither Stay messages nor OnCollisionExit are sent, and no Rigidbody is needed. Unity
        /// sends those messages as well, and only when a Rigidbody is on one side.
        /// </summary>
        static void Contact(Collider a, Collider b, string phase)
        {
            bool trigger = a.isTrigger || b.isTrigger;
            if (trigger || phase == "Enter")
            {
                foreach ((Collider self, Collider other) in new[] { (a, b), (b, a) })
                {
                    foreach (MonoBehaviour m in self.gameObject.components.OfType<MonoBehaviour>().ToList())
                    {
                        Engine.Send(m, trigger ? "OnTrigger" + phase : "OnCollisionEnter", trigger ? other : new Collision { gameObject = other.gameObject });
                    }
                }
            }
        }
    }

    public struct AnimatorStateInfo
    {
    }

    public class StateMachineBehaviour : Object
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }

        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public class Animator : Behaviour
    {
        Dictionary<string, (float length, StateMachineBehaviour[] behaviours)> states = new Dictionary<string, (float, StateMachineBehaviour[])>();
        public string state;
        float entered;

        public void AddState(string stateName, float length, params StateMachineBehaviour[] behaviours)
        {
            states[stateName] = (length, behaviours);
        }

        /// <summary>
        /// The parameter name is taken as a state and entered at once, and false does nothing. In
        /// Unity, SetBool only sets a parameter that the controller's transitions read.
        /// </summary>
        public void SetBool(string name, bool value)
        {
            if (value && state != name)
            {
                Enter(name);
            }
        }

        public void SetTrigger(string name)
        {
            if (state == null)
            {
                Enter(name);
            }
        }

        void Enter(string name)
        {
            if (states.ContainsKey(name))
            {
                Leave();
                state = name;
                entered = Time.time;
                foreach (StateMachineBehaviour b in states[name].behaviours)
                {
                    b.OnStateEnter(this, new AnimatorStateInfo(), 0);
                }
            }
        }

        void Leave()
        {
            string left = state;
            state = null;
            foreach (StateMachineBehaviour b in left == null ? new StateMachineBehaviour[0] : states[left].behaviours)
            {
                b.OnStateExit(this, new AnimatorStateInfo(), 0);
            }
        }

        void Update()
        {
            if (state != null && Time.time >= entered + states[state].length)
            {
                Leave();
            }
        }
    }
}
