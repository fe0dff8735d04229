// Stand-in for the Unity engine's physics (UnityEngine): bodies, colliders, joints and ray casts,
// with only the members the game's scripts call. Nothing is simulated: bodies stay where the
// scripts or the host put them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64,
        FreezeAll = 126
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity, centerOfMass;
        public RigidbodyConstraints constraints;
        public float drag;
    }

    public class PhysicMaterial : Object
    {
        public PhysicMaterial(string name) { this.name = name; }
    }

    public abstract class Collider : Component
    {
        public bool isTrigger;

        // Whether a point in the collider's own space lies within radius of it, seen along z.
        internal abstract bool Near(Vector3 p, float radius);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        public PhysicMaterial material;

        internal override bool Near(Vector3 p, float radius) =>
            Math.Abs(p.x - center.x) <= size.x / 2 + radius && Math.Abs(p.y - center.y) <= size.y / 2 + radius;
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override bool Near(Vector3 p, float r) =>
            Vector2.Distance(new Vector2(p.x, p.y), new Vector2(center.x, center.y)) <= radius + r;
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public static class LayerMask
    {
        static readonly List<string> names = new List<string> { "Default" };

        // A name not met before takes the next free layer.
        public static int NameToLayer(string name)
        {
            if (!names.Contains(name)) names.Add(name);
            return names.IndexOf(name);
        }
    }

    public static class Physics
    {
        public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask) => Cast(ray, 0, layerMask);
        public static RaycastHit[] SphereCastAll(Ray ray, float radius) => Cast(ray, radius, ~0);

        // The ray runs along z, so a collider is hit where the ray's x,y fall on it.
        static RaycastHit[] Cast(Ray ray, float radius, int layerMask) => Engine.Active()
            .Where(go => (layerMask & 1 << go.layer) != 0)
            .SelectMany(go => go.components.OfType<Collider>())
            .Where(c => c.Near(c.transform.InverseTransformPoint(new Vector3(ray.origin.x, ray.origin.y, c.transform.position.z)), radius))
            .Select(c => new RaycastHit { collider = c }).ToArray();
    }

    public struct JointMotor
    {
        public float targetVelocity, force;
    }

    public struct SoftJointLimit
    {
        public float limit;
    }

    public enum ConfigurableJointMotion { Locked, Limited, Free }

    public class Joint : Component
    {
        Rigidbody body;
        Vector3 anchorPoint;
        public Vector3 connectedAnchor, axis;
        public bool autoConfigureConnectedAnchor = true;
        public float breakForce = float.PositiveInfinity;

        // Setting either one has the connected anchor worked out at the end of the frame.
        public Rigidbody connectedBody
        {
            get => body;
            set { body = value; Engine.joints.Add(this); }
        }

        public Vector3 anchor
        {
            get => anchorPoint;
            set { anchorPoint = value; Engine.joints.Add(this); }
        }

        // The anchor's place in the connected body's space, or in the world when there is none.
        internal void ConfigureConnectedAnchor()
        {
            if (!autoConfigureConnectedAnchor) return;
            Vector3 p = transform.TransformPoint(anchor);
            connectedAnchor = body ? body.transform.InverseTransformPoint(p) : p;
        }
    }

    public class HingeJoint : Joint
    {
        public JointMotor motor;
        public bool useMotor;
    }

    public class ConfigurableJoint : Joint
    {
        public Vector3 secondaryAxis;
        public ConfigurableJointMotion xMotion, yMotion, zMotion, angularXMotion, angularYMotion, angularZMotion;
        public SoftJointLimit linearLimit;
    }
}
