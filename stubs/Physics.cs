// Stand-in for Unity's physics (Unity is the host, not rebuilt here): box colliders centred on their object and
// sized by its scale, trigger messages, rigidbodies, a character controller on a floor at y = 0, raycasts.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Collider : Component
{
    public bool enabled = true, isTrigger;

    internal bool Overlaps(Collider other)
    {
        Vector3 d = transform.position - other.transform.position, size = (transform.localScale + other.transform.localScale) / 2;
        return Math.Abs(d.x) < size.x && Math.Abs(d.y) < size.y && Math.Abs(d.z) < size.z;
    }
}

public class CharacterController : Collider
{
    public bool isGrounded { get; private set; }
    public void Move(Vector3 motion)
    {
        var p = transform.position + motion;
        isGrounded = p.y <= 0;
        if (isGrounded) p.y = 0;
        transform.position = p;
    }
}

public class Rigidbody : Component
{
    public bool useGravity = true;
    public Vector3 velocity;
    Vector3 force;

    // Unity's default force mode: the force acts over the next physics step on a mass of 1.
    public void AddForce(Vector3 f) => force += f;
    internal void Step(float dt)
    {
        velocity += force * dt;
        if (useGravity) velocity.y -= 9.81f * dt;
        force = Vector3.zero;
        var from = transform.position;
        transform.position += velocity * dt;
        // A solid body stops against another solid collider.
        var own = GetComponent<Collider>();
        if (own is { enabled: true, isTrigger: false } && Host.Live<Collider>().Any(c => c.gameObject != gameObject && c.enabled && !c.isTrigger && own.Overlaps(c)))
        {
            transform.position = from;
            velocity = Vector3.zero;
        }
    }
}

public struct RaycastHit
{
    public Transform transform;
    public float distance;
}

public struct LayerMask
{
    public int value;
    public static implicit operator int(LayerMask mask) => mask.value;
    public static implicit operator LayerMask(int value) => new LayerMask { value = value };
}

public static class Physics
{
    static HashSet<(Collider, Collider)> touching = new();

    static Collider[] Colliders() => Host.Live<Collider>().Where(c => c.enabled).ToArray();

    // The nearest collider on the ray within maxDistance whose layer is in the mask.
    public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
    {
        hitInfo = default;
        var dir = direction.normalized;
        foreach (var c in Colliders().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
        {
            // A ray starting inside a box hits it at distance 0 here. Unity's Raycast does not
            // report that collider.
            float near = 0, far = maxDistance;
            for (int i = 0; i < 3; i++)
            {
                // Along an axis that the ray does not cross, the slab is all or nothing (infinities).
                float lo = c.transform.position[i] - c.transform.localScale[i] / 2, hi = lo + c.transform.localScale[i];
                float t1 = (lo - origin[i]) / dir[i], t2 = (hi - origin[i]) / dir[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (near <= far && (hitInfo.transform is null || near < hitInfo.distance))
                hitInfo = new RaycastHit { transform = c.transform, distance = near };
        }
        return hitInfo.transform is not null;
    }

    // One fixed step: bodies move, then the trigger pairs that begin or end are told.
    internal static void Simulate()
    {
        Host.Live<Rigidbody>().ForEach(body => body.Step(Time.fixedDeltaTime));
        var all = Colliders();
        var now = new HashSet<(Collider, Collider)>();
        for (int i = 0; i < all.Length; i++)
            for (int j = i + 1; j < all.Length; j++)
                if ((all[i].isTrigger || all[j].isTrigger) && all[i].Overlaps(all[j])) now.Add((all[i], all[j]));
        foreach (var (a, b) in now.Except(touching)) Tell(a, b, "OnTriggerEnter");
        foreach (var (a, b) in touching.Except(now).Where(p => !p.Item1.dead && !p.Item2.dead)) Tell(a, b, "OnTriggerExit");
        touching = now;
    }

    static void Tell(Collider a, Collider b, string message)
    {
        foreach (var (to, other) in new[] { (a, b), (b, a) })
            to.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(m => Host.Send(m, message, other));
    }
}
