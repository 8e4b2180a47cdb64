// A stand-in for the Unity engine: the built-in components that the game's scripts use. There is
// no renderer, no sound output and no physics solver: a body moves by its velocity under gravity,
// and contacts are reported by the host (Engine.Contact).
namespace UnityEngine
{
    public class Camera : Component
    {
        public float orthographicSize = 5;
        public float aspect = 1;

        // Viewport (0, 0) is the lower left corner of the orthographic view, (1, 1) the upper right.
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 centre = transform.position;
            return new Vector3(centre.x + (position.x * 2 - 1) * orthographicSize * aspect,
                centre.y + (position.y * 2 - 1) * orthographicSize, centre.z + position.z);
        }
    }

    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic,
        Static
    }

    public class Rigidbody2D : Component
    {
        RigidbodyType2D type;

        Vector2 velocity;
        float angularVelocity;

        // A static body stops: switching to Static and back clears its motion.
        public RigidbodyType2D bodyType
        {
            get => type;
            set
            {
                type = value;
                if (value == RigidbodyType2D.Static)
                {
                    velocity = new Vector2(0, 0);
                    angularVelocity = 0;
                }
            }
        }

        // A force or torque acts for one physics step of 0.02 s.
        public void AddForce(Vector2 force) => velocity = velocity + force * 0.02f;

        public void AddTorque(float torque) => angularVelocity += torque * 0.02f;

        internal void Step(float deltaTime)
        {
            velocity.y -= 9.81f * deltaTime;
            transform.position = transform.position + (Vector3)(velocity * deltaTime);
            transform.Rotate(0, 0, angularVelocity * deltaTime);
        }
    }

    public class Collider2D : Component
    {
        public bool isTrigger;

        // The collider's extent, given by the scene; its bounds are centred on its object.
        public Vector2 size = new Vector2(1, 1);

        public Bounds bounds => new Bounds(transform.position, size);
    }

    public class PolygonCollider2D : Collider2D
    {
    }

    public class Collision2D
    {
        public Collision2D(GameObject other)
        {
            gameObject = other;
        }

        public GameObject gameObject { get; }
    }

    public class Sprite : Object
    {
        public Rect rect;
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class AudioSource : Component
    {
        // How often Play was called: there is no sound output.
        public int timesPlayed;

        public void Play() => timesPlayed++;
    }
}
