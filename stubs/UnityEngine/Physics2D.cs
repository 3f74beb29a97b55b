// Stand-in for Unity's 2D physics: nothing is simulated. Rigidbody2D turns forces into velocity
// (Force: /mass*fixedDeltaTime, Impulse: /mass; torque likewise into degrees per second) and velocity
// into the transform's position in the fixed step, with gravity from gravityScale. Contacts come from
// the host (EngineHost.BeginContact/EndContact). Physics2D.OverlapCircleNonAlloc looks at positions.
namespace UnityEngine
{
    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public enum RigidbodyType2D { Dynamic = 0 }

    public enum RigidbodyConstraints2D { None = 0 }

    public class Rigidbody2D : Component
    {
        [field: SerializeField] public float gravityScale { get; set; } = 1f;
        [field: SerializeField] public RigidbodyType2D bodyType { get; set; }
        [field: SerializeField] public RigidbodyConstraints2D constraints { get; set; }
        public Vector2 velocity { get; set; }
        float mass = 1f;
        float angularVelocity;
        bool moving;
        Vector2 moveTarget;

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            velocity += mode == ForceMode2D.Impulse ? force / mass : force / mass * Time.fixedDeltaTime;
        }

        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
            angularVelocity += mode == ForceMode2D.Impulse ? torque / mass : torque / mass * Time.fixedDeltaTime;
        }

        public void MovePosition(Vector2 position)
        {
            moving = true;
            moveTarget = position;
        }

        public void WakeUp() { }

        internal void Step(float dt)
        {
            if (moving)
            {
                moving = false;
                position = moveTarget;
            }
            velocity += Physics2D.gravity * gravityScale * dt;
            transform.position += (Vector3)(velocity * dt);
            if (angularVelocity != 0) transform.rotation = Quaternion.AngleAxis(angularVelocity * dt, Vector3.forward) * transform.rotation;
        }
    }

    public class Collider2D : Behaviour
    {
        [field: SerializeField] public bool isTrigger { get; set; }
    }

    public class BoxCollider2D : Collider2D { }

    public class Effector2D : Behaviour { }

    public class PointEffector2D : Effector2D { }

    // What a behaviour's OnCollisionEnter2D/Exit2D receives: the other object of the contact.
    public class Collision2D
    {
        internal Collision2D(GameObject other, GameObject self)
        {
            gameObject = other;
            var a = self.GetComponent<Rigidbody2D>();
            var b = other.GetComponent<Rigidbody2D>();
            relativeVelocity = (a != null ? a.velocity : Vector2.zero) - (b != null ? b.velocity : Vector2.zero);
        }

        public GameObject gameObject { get; }
        public Transform transform => gameObject.transform;
        public Vector2 relativeVelocity { get; }
    }

    public static class Physics2D
    {
        public static Vector2 gravity => new Vector2(0, -9.81f);

        // Colliders of active objects whose position lies within the radius and whose layer is in the mask.
        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask)
        {
            int count = 0;
            foreach (Collider2D c in Engine.FindAll<Collider2D>())
            {
                if (count >= results.Length) break;
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                if (Vector2.Distance(c.transform.position, point) <= radius) results[count++] = c;
            }
            return count;
        }
    }
}
