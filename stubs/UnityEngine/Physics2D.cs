// Stand-in for the engine's 2D physics (Rigidbody2D, colliders, joints, Physics2D): bodies hold what scripts set; nothing moves or collides by itself.
using System;

namespace UnityEngine
{
    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public enum RigidbodyConstraints2D
    {
        None = 0,
        FreezePositionX = 1,
        FreezePositionY = 2,
        FreezePosition = 3,
        FreezeRotation = 4,
        FreezeAll = 7
    }

    public enum CollisionDetectionMode2D
    {
        Discrete,
        Continuous
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float angularVelocity { get; set; }
        public bool isKinematic { get; set; }
        public Vector2 centerOfMass { get; set; }
        public RigidbodyConstraints2D constraints { get; set; }
        public CollisionDetectionMode2D collisionDetectionMode { get; set; }

        public Vector2 position
        {
            get => transform.position;
            set => transform.position = new Vector3(value.x, value.y, transform.position.z);
        }

        public float rotation
        {
            get => transform.eulerAngles.z;
            set => transform.rotation = Quaternion.Euler(0f, 0f, value);
        }

        // Forces are the physics engine's to integrate; the stand-in simulates none, so they change nothing.
        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
        }

        public void AddRelativeForce(Vector2 relativeForce, ForceMode2D mode = ForceMode2D.Force)
        {
        }

        public void AddTorque(float torque, ForceMode2D mode = ForceMode2D.Force)
        {
        }

        public void MovePosition(Vector2 position)
        {
            // Moves the transform at once here; Unity moves the body during the next physics step.
            this.position = position;
        }
    }

    public class PhysicsMaterial2D : Object
    {
        public float friction { get; set; } = 0.4f;
        public float bounciness { get; set; }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public PhysicsMaterial2D sharedMaterial { get; set; }
    }

    public class BoxCollider2D : Collider2D
    {
    }

    public class CircleCollider2D : Collider2D
    {
    }

    public class PolygonCollider2D : Collider2D
    {
    }

    public class CapsuleCollider2D : Collider2D
    {
    }

    public class Collision2D
    {
        public Collision2D(Collider2D collider, Collider2D otherCollider)
        {
            this.collider = collider;
            this.otherCollider = otherCollider;
        }

        public Collider2D collider { get; }
        public Collider2D otherCollider { get; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct JointMotor2D
    {
        public float motorSpeed { get; set; }
    }

    public class Joint2D : Behaviour
    {
        public Rigidbody2D connectedBody { get; set; }
    }

    public class HingeJoint2D : Joint2D
    {
    }

    public class RelativeJoint2D : Joint2D
    {
    }

    public class FixedJoint2D : Joint2D
    {
    }

    public class WheelJoint2D : Joint2D
    {
        public JointMotor2D motor { get; set; }
        public bool useMotor { get; set; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; }
        public float distance { get; }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }

    public struct LayerMask
    {
        private static readonly string[] names =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "groundLogic1", "groundLogic2", "groundLogic3", "groundLogic4", "role1", "role2", "role3", "role4"
        };

        public static int NameToLayer(string layerName)
        {
            return string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName);
        }
    }

    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            // Never hits here, whatever the arguments; Unity casts against the scene's colliders.
            return default;
        }

        // Nothing collides by itself here, so there is nothing to leave out.
        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore = true)
        {
        }
    }

    public static class Physics
    {
        public static void SyncTransforms()
        {
        }
    }
}
