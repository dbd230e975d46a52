// Stand-in for Unity (the host, not rebuilt here): objects, components, messages, coroutines, time, input,
// and Host, the frame loop that the example runs in Unity's place.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

/// <summary>
/// Stands in for Unity's objects, components, coroutines, input and frame loop, where each
/// Host.Step runs Awake, Start, fixed steps, Update, coroutines and due destructions in that order.
/// </summary>
public class Object
{
    internal bool dead;
    public string name;

    // A destroyed object equals null, as in Unity.
    public static bool operator ==(Object a, Object b) => a is null || a.dead ? b is null || b.dead : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);

    /// <summary>
    /// Unity names the copy after the original with "(Clone)" added, while this stub keeps the name
    /// unchanged.
    /// </summary>
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) => original.Copy(null, position, rotation);
    public static GameObject Instantiate(GameObject original, Transform parent) =>
        original.Copy(parent, original.transform.localPosition, original.transform.localRotation);
    public static void Destroy(GameObject obj, float t = 0) => Host.doomed.Add((obj, Host.now + t));
    public static T FindObjectOfType<T>() where T : Component => Host.Live<T>().FirstOrDefault();
}

public class GameObject : Object
{
    public string tag = "Untagged";
    public int layer;
    public bool activeSelf = true;
    internal readonly List<Component> components = new();

    public GameObject(string name) : this(name, true) { }
    internal GameObject(string name, bool inScene)
    {
        this.name = name;
        AddComponent<Transform>();
        if (inScene) Host.objects.Add(this);
    }
    public Transform transform => (Transform)components[0];
    public bool activeInHierarchy => activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
    public void SetActive(bool value) => activeSelf = value;
    public bool CompareTag(string t) => tag == t;
    public T AddComponent<T>() where T : Component, new()
    {
        var c = new T { gameObject = this };
        components.Add(c);
        return c;
    }
    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public static GameObject[] FindGameObjectsWithTag(string tag) => Host.objects.Where(o => o.tag == tag && o.activeInHierarchy).ToArray();

    // A copy in the scene, its fields that pointed into the original pointing into the copy; it wakes at once.
    internal GameObject Copy(Transform parent, Vector3 localPosition, Quaternion localRotation)
    {
        var copy = new GameObject(name, false) { tag = tag, layer = layer, activeSelf = activeSelf };
        var map = new Dictionary<object, object> { [this] = copy, [transform] = copy.transform };
        // Only this object's own components are copied, not its child objects, which Unity's
        // Instantiate copies too; fields holding lists or arrays stay shared with the original,
        // since each component is a shallow MemberwiseClone.
        foreach (var c in components.Skip(1)) copy.components.Add((Component)(map[c] = c.Clone(copy)));
        foreach (var c in copy.components.Skip(1))
            for (var t = c.GetType(); t != typeof(Component); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (f.GetValue(c) is Object v && map.TryGetValue(v, out var mine)) f.SetValue(c, mine);
        copy.transform.SetParent(parent);
        (copy.transform.localPosition, copy.transform.localRotation, copy.transform.localScale) = (localPosition, localRotation, transform.localScale);
        Host.objects.Add(copy);
        copy.components.OfType<MonoBehaviour>().ToList().ForEach(Host.Awake);
        return copy;
    }
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T GetComponentInChildren<T>() where T : class =>
        GetComponent<T>() ?? transform.children.Select(c => c.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
    public bool CompareTag(string tag) => gameObject.CompareTag(tag);
    internal Component Clone(GameObject owner)
    {
        var c = (Component)MemberwiseClone();
        c.gameObject = owner;
        return c;
    }
}

// Position and rotation are kept relative to the parent, so a child follows it.
public class Transform : Component
{
    public Vector3 localPosition, localScale = Vector3.one;
    public Quaternion localRotation = Quaternion.identity;
    internal readonly List<Transform> children = new();
    public Transform parent { get; private set; }

    // The local position and rotation stay as they are.
    public void SetParent(Transform p)
    {
        parent?.children.Remove(this);
        (parent = p)?.children.Add(this);
    }
    public Vector3 position
    {
        // Parent scale is ignored here, unlike Unity, where a scaled parent stretches the world
        // positions of its children.
        get => parent is null ? localPosition : parent.position + parent.rotation * localPosition;
        set => localPosition = parent is null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
    }
    public Quaternion rotation
    {
        get => parent is null ? localRotation : parent.rotation * localRotation;
        set => localRotation = parent is null ? value : Quaternion.Inverse(parent.rotation) * value;
    }
    public void Rotate(Vector3 eulers) => localRotation *= Quaternion.Euler(eulers.x, eulers.y, eulers.z);
    public void LookAt(Vector3 worldPosition)
    {
        var d = (worldPosition - position).normalized;
        if (d.magnitude > 0) rotation = Quaternion.Euler(-MathF.Asin(d.y) * 180 / MathF.PI, MathF.Atan2(d.x, d.z) * 180 / MathF.PI, 0);
    }
    public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
}

public class MonoBehaviour : Component
{
    internal bool awoken, started;
    public Coroutine StartCoroutine(IEnumerator routine)
    {
        var c = new Coroutine { owner = this, routine = routine };
        c.Advance();
        Host.coroutines.Add(c);
        return c;
    }
    public void StopCoroutine(Coroutine routine) => routine?.done = true;
    public static void print(object message) => Console.Error.WriteLine(message);
}

// Runs to its next yield: null waits a frame, WaitForSeconds waits game time.
public class Coroutine
{
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal bool done;
    internal int frame;
    internal double resumeAt;

    internal void Advance()
    {
        try { done = !routine.MoveNext(); }
        catch (Exception e) { Console.Error.WriteLine(e); done = true; }
        frame = Host.frame;
        // Any yielded value other than WaitForSeconds waits one frame here, whereas Unity waits
        // for a yielded Coroutine to finish.
        resumeAt = Host.now + ((routine.Current as WaitForSeconds)?.seconds ?? 0);
    }
}

public class WaitForSeconds
{
    internal readonly float seconds;
    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public static class Time { public static float deltaTime, fixedDeltaTime = 0.02f; }

public enum KeyCode { Space = 32 }

// Answers from the state that the example sets.
public static class Input
{
    public static readonly Dictionary<string, float> axes = new();
    public static readonly HashSet<string> buttons = new();
    public static readonly HashSet<int> mouseButtons = new();
    public static readonly HashSet<KeyCode> keysDown = new();
    public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
    public static bool GetButton(string buttonName) => buttons.Contains(buttonName);
    public static bool GetMouseButton(int button) => mouseButtons.Contains(button);
    /// <summary>
    /// A key in keysDown reads as pressed on every frame until it is removed, while Unity's
    /// GetKeyDown is true only on the frame of the press.
    /// </summary>
    public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
}

public enum CursorLockMode { None, Locked }
public static class Cursor { public static CursorLockMode lockState; public static bool visible = true; }

// The host's part: the objects of the scene that stands, and the frame loop as Unity runs it.
public static class Host
{
    public static readonly List<GameObject> objects = new();
    internal static readonly List<Coroutine> coroutines = new();
    internal static readonly List<(GameObject obj, double at)> doomed = new();
    internal static int frame;
    internal static double now, fixedTime;

    // An object that stays out of the scene, to be instantiated.
    public static GameObject Prefab(string name) => new GameObject(name, false);

    public static void Clear()
    {
        objects.ToList().ForEach(Kill);
        coroutines.Clear();
        doomed.Clear();
    }

    public static void Step(float dt)
    {
        frame++;
        now += dt;
        Time.deltaTime = dt;
        Live<MonoBehaviour>().ForEach(Awake);
        foreach (var b in Live<MonoBehaviour>().Where(b => !b.started))
        {
            b.started = true;
            Send(b, "Start");
        }
        for (fixedTime += dt; fixedTime > Time.fixedDeltaTime - 1e-6; fixedTime -= Time.fixedDeltaTime)
        {
            Live<MonoBehaviour>().ForEach(b => Send(b, "FixedUpdate"));
            Physics.Simulate();
        }
        Live<MonoBehaviour>().ForEach(b => Send(b, "Update"));
        foreach (var c in coroutines.ToList().Where(c => !c.done && !c.owner.dead && c.owner.gameObject.activeInHierarchy))
            if (c.frame < frame && now > c.resumeAt - 1e-6) c.Advance();
        coroutines.RemoveAll(c => c.done || c.owner.dead);
        foreach (var d in doomed.ToList().Where(d => now > d.at - 1e-6))
        {
            doomed.Remove(d);
            Kill(d.obj);
        }
    }

    // The components of type T on the active objects of the scene.
    internal static List<T> Live<T>() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToList();

    internal static void Awake(MonoBehaviour b)
    {
        if (b.awoken || !b.gameObject.activeInHierarchy) return;
        b.awoken = true;
        Send(b, "Awake");
    }

    // A message by name to a behaviour of a live, active object; an exception is logged, as Unity does.
    internal static void Send(MonoBehaviour b, string message, object arg = null)
    {
        if (b.dead || !b.gameObject.activeInHierarchy) return;
        var m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        try { m?.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg }); }
        catch (TargetInvocationException e) { Console.Error.WriteLine(e.InnerException); }
    }

    static void Kill(GameObject obj)
    {
        // No OnDestroy message is sent here, unlike Unity.
        obj.dead = true;
        obj.components.ForEach(c => c.dead = true);
        obj.transform.children.ForEach(t => Kill(t.gameObject));
        objects.Remove(obj);
    }
}
