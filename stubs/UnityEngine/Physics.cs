// A plain stand-in for the Unity engine: one physics step a frame. The ground is the plane y = 0;
// bodies move by their velocity with no gravity and no collision response; box colliders report
// when they start and stop overlapping.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        Vector3 force;
        public float mass = 1;
        public Vector3 velocity;
        /// <summary>
        /// Radians a second.
        /// </summary>
        public Vector3 angularVelocity;
        public bool isKinematic;
        public Vector3 centerOfMass;

        public void AddForce(Vector3 force)
        {
            this.force += force;
        }

        public Vector3 GetPointVelocity(Vector3 worldPoint)
        {
            return velocity + Vector3.Cross(angularVelocity, worldPoint - transform.TransformPoint(centerOfMass));
        }

        internal void Step()
        {
            if (!isKinematic)
            {
                velocity += force / mass * Time.deltaTime;
                transform.position += velocity * Time.deltaTime;
                float turn = angularVelocity.magnitude * Time.deltaTime * Mathf.Rad2Deg;
                if (turn > 0) transform.rotation = Quaternion.AngleAxis(turn, angularVelocity) * transform.rotation;
            }
            force = Vector3.zero;
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
    }

    /// <summary>
    /// An axis-aligned box around the object's position.
    /// </summary>
    public class BoxCollider : Collider
    {
        public Vector3 size = new Vector3(1, 1, 1);

        internal bool Overlaps(BoxCollider other)
        {
            Vector3 gap = transform.position - other.transform.position;
            Vector3 reach = (size + other.size) / 2;
            // No center offset is applied here, unlike Unity's BoxCollider, whose center property
            // shifts the box.
            return Mathf.Abs(gap.x) <= reach.x && Mathf.Abs(gap.y) <= reach.y && Mathf.Abs(gap.z) <= reach.z;
        }
    }

    public struct JointSpring
    {
        public float spring;
        public float damper;
    }

    public struct WheelFrictionCurve
    {
        public float extremumSlip;
        public float extremumValue;
        public float asymptoteSlip;
        public float asymptoteValue;
        public float stiffness;
    }

    public struct WheelHit
    {
        public Vector3 point;
    }

    /// <summary>
    /// Touches the ground when its centre is within radius + suspensionDistance above it.
    /// </summary>
    public class WheelCollider : Collider
    {
        public float radius;
        public float suspensionDistance;
        public JointSpring suspensionSpring;
        public WheelFrictionCurve forwardFriction;
        public WheelFrictionCurve sidewaysFriction;
        /// <summary>
        /// The suspension spring, both friction curves and brakeTorque are only stored and nothing
        /// here reads them, unlike Unity, where they push, grip and slow the body.
        /// </summary>
        public float brakeTorque;

        public bool isGrounded { get { return transform.position.y <= radius + suspensionDistance; } }

        public bool GetGroundHit(out WheelHit hit)
        {
            Vector3 centre = transform.position;
            hit = new WheelHit { point = new Vector3(centre.x, 0, centre.z) };
            return isGrounded;
        }
    }

    public class CharacterController : Collider
    {
        public bool isGrounded { get { return transform.position.y <= 0; } }

        /// <summary>
        /// This returns nothing here, unlike Unity's Move, which returns CollisionFlags.
        /// </summary>
        public void Move(Vector3 motion)
        {
            Vector3 position = transform.position + motion;
            position.y = Mathf.Max(position.y, 0);
            transform.position = position;
        }
    }

    public class Collision
    {
        public GameObject gameObject { get; private set; }

        public Transform transform { get { return gameObject.transform; } }

        internal Collision(GameObject gameObject)
        {
            this.gameObject = gameObject;
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    public class Camera : Component
    {
        /// <summary>
        /// From the camera's position through the screen point (pixels from the bottom-left), with a
        /// 60-degree field of view.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            float tan = (float)Math.Tan(60 * Mathf.Deg2Rad / 2);
            float aspect = (float)Screen.width / Screen.height;
            Vector3 local = new Vector3((2 * position.x / Screen.width - 1) * tan * aspect, (2 * position.y / Screen.height - 1) * tan, 1);
            return new Ray(transform.position, transform.TransformDirection(local));
        }
    }

    public static class Physics
    {
        static readonly Dictionary<Tuple<BoxCollider, BoxCollider>, bool> contacts = new Dictionary<Tuple<BoxCollider, BoxCollider>, bool>();

        /// <summary>
        /// The value is fixed here, unlike Unity, where scripts can set Physics.gravity.
        /// </summary>
        public static Vector3 gravity { get { return new Vector3(0, -9.81f, 0); } }

        /// <summary>
        /// The ground, on layer 0, is the only thing a ray hits.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            if ((layerMask & 1) == 0 || ray.direction.y >= 0 || ray.origin.y < 0) return false;
            float distance = -ray.origin.y / ray.direction.y;
            if (distance > maxDistance) return false;
            hitInfo.point = ray.origin + ray.direction * distance;
            return true;
        }

        internal static void Reset()
        {
            contacts.Clear();
        }

        internal static void Step()
        {
            List<GameObject> scene = Player.objects.Where(o => o.activeInHierarchy).ToList();
            foreach (Rigidbody body in scene.Select(o => o.GetComponent<Rigidbody>()).Where(b => b != null))
            {
                body.Step();
            }
            BoxCollider[] boxes = scene.SelectMany(o => o.components.OfType<BoxCollider>()).ToArray();
            HashSet<Tuple<BoxCollider, BoxCollider>> touching = new HashSet<Tuple<BoxCollider, BoxCollider>>();
            for (int i = 0; i < boxes.Length; i++)
            {
                for (int j = i + 1; j < boxes.Length; j++)
                {
                    BoxCollider a = boxes[i], b = boxes[j];
                    if (a.gameObject != b.gameObject && (Moves(a) || Moves(b)) && a.Overlaps(b))
                    {
                        touching.Add(Tuple.Create(a, b));
                    }
                }
            }
            foreach (Tuple<BoxCollider, BoxCollider> pair in contacts.Keys.ToList())
            {
                if (touching.Contains(pair)) continue;
                bool trigger = contacts[pair];
                contacts.Remove(pair);
                if (InScene(pair.Item1) && InScene(pair.Item2))
                {
                    Report(pair, trigger ? "OnTriggerExit" : "OnCollisionExit", trigger);
                }
            }
            foreach (Tuple<BoxCollider, BoxCollider> pair in touching)
            {
                if (contacts.ContainsKey(pair)) continue;
                bool trigger = pair.Item1.isTrigger || pair.Item2.isTrigger;
                contacts[pair] = trigger;
                Report(pair, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger);
            }
        }

        static bool InScene(Collider collider)
        {
            return !collider.gameObject.destroyed && collider.gameObject.activeInHierarchy;
        }

        static bool Moves(Collider collider)
        {
            return collider.GetComponent<Rigidbody>() != null || collider.GetComponent<CharacterController>() != null;
        }

        static void Report(Tuple<BoxCollider, BoxCollider> pair, string message, bool trigger)
        {
            BoxCollider a = pair.Item1, b = pair.Item2;
            Player.SendToObject(a.gameObject, message, trigger ? (object)b : new Collision(b.gameObject));
            Player.SendToObject(b.gameObject, message, trigger ? (object)a : new Collision(a.gameObject));
        }
    }
}
