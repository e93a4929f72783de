// Stand-in for the 3D engine (UnityEngine): only the members the scripts call, and Engine.Frame,
// which plays the engine's frame loop. No rendering, audio, animation or physics.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine;

public class SerializeField : Attribute { }

public class Object
{
    /// <summary>
    /// This is only a null test; in Unity a destroyed object also converts to false.
    /// </summary>
    public static implicit operator bool(Object o) => o is not null;
    public static T FindObjectOfType<T>() => Engine.Active.OfType<T>().FirstOrDefault();
}

public class GameObject : Object
{
    internal readonly List<Component> components = new();
    public string name;
    public string tag = "Untagged";
    public Transform transform { get; }
    public bool activeSelf { get; private set; } = true;

    public GameObject(string name)
    {
        this.name = name;
        transform = AddComponent<Transform>();
        Engine.Scene.Add(this);
    }

    // Awake, then OnEnable while active.
    public T AddComponent<T>() where T : Component, new()
    {
        var c = new T { gameObject = this };
        components.Add(c);
        if (c is MonoBehaviour)
        {
            Engine.Call(c, "Awake");
            if (activeSelf) Engine.Call(c, "OnEnable");
        }
        return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

    public void SetActive(bool value)
    {
        if (value == activeSelf) return;
        activeSelf = value;
        // Only this object's own scripts are called; in Unity, deactivating an object also
        // disables the scripts on its children.
        foreach (var c in components.OfType<MonoBehaviour>().ToList()) Engine.Call(c, value ? "OnEnable" : "OnDisable");
    }

    /// <summary>
    /// A tag that is not defined gives an empty array here, unlike Unity, which throws.
    /// </summary>
    public static GameObject[] FindGameObjectsWithTag(string tag) =>
        Engine.Scene.Where(g => g.activeSelf && g.tag == tag).ToArray();
}

public class Component : Object
{
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
    /// <summary>
    /// Components on inactive children are included here; Unity's default leaves them out.
    /// </summary>
    public T[] GetComponentsInChildren<T>() => Tree(transform).SelectMany(t => t.gameObject.components).OfType<T>().ToArray();
    static IEnumerable<Transform> Tree(Transform t) => t.children.SelectMany(Tree).Prepend(t);
}

// World space only: a parent does not move its children.
public class Transform : Component
{
    internal readonly List<Transform> children = new();
    public Vector3 position;
    public Quaternion rotation = Quaternion.identity;
    public Transform parent { get; private set; }
    public Vector3 eulerAngles => rotation.eulerAngles;

    public void SetParent(Transform p)
    {
        parent?.children.Remove(this);
        parent = p;
        p?.children.Add(this);
    }

    public void LookAt(Vector3 point) => rotation = Quaternion.LookRotation(point - position);
    public void LookAt(Transform t) => LookAt(t.position);
}

public class Behaviour : Component { }

public class MonoBehaviour : Behaviour
{
    class Routine { public string name; public IEnumerator it; public float wait, rate; }
    readonly List<Routine> routines = new(), invokes = new();
    internal bool started;

    // Runs to the first yield now; a WaitForSeconds holds it for that much frame time.
    public void StartCoroutine(string methodName, object value)
    {
        var r = new Routine { name = methodName, it = (IEnumerator)Engine.Call(this, methodName, value) };
        routines.Add(r);
        Step(r);
    }

    public void StopCoroutine(string methodName) => routines.RemoveAll(r => r.name == methodName);

    public void InvokeRepeating(string methodName, float time, float repeatRate) =>
        invokes.Add(new Routine { name = methodName, wait = time, rate = repeatRate });

    void Step(Routine r)
    {
        if (r.it.MoveNext()) r.wait = (r.it.Current as WaitForSeconds)?.seconds ?? 0;
        else routines.Remove(r);
    }

    internal void Tick(float dt)
    {
        foreach (var r in routines.ToList()) if ((r.wait -= dt) <= 0) Step(r);
        foreach (var i in invokes.ToList()) if ((i.wait -= dt) <= 0) { i.wait += i.rate; Engine.Call(this, i.name); }
    }
}

// The scene's objects, and one frame over the scripts of the active ones.
public static class Engine
{
    public static readonly List<GameObject> Scene = new();
    internal static IEnumerable<Component> Active => Scene.Where(g => g.activeSelf).SelectMany(g => g.components);

    internal static object Call(object o, string name, params object[] args) =>
        o.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(o, args);

    public static void Frame(float dt)
    {
        Time.deltaTime = dt;
        var scripts = Active.OfType<MonoBehaviour>().ToList();
        foreach (var s in scripts.Where(s => !s.started))
        {
            s.started = true;
            Call(s, "Start");
        }
        foreach (var callback in new[] { "FixedUpdate", "Update", "LateUpdate" })
            foreach (var s in scripts) Call(s, callback);
        // Coroutines resume here after LateUpdate; in Unity they resume after Update, before
        // LateUpdate.
        foreach (var s in scripts) s.Tick(dt);
    }
}

public static class Time
{
    public static float deltaTime { get; internal set; }
}

public struct Vector3
{
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 forward => new(0, 0, 1);
    public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
    public static Vector3 operator *(Vector3 a, float d) => new(a.x * d, a.y * d, a.z * d);
    public static float Distance(Vector3 a, Vector3 b) => N.Vector3.Distance(new(a.x, a.y, a.z), new(b.x, b.y, b.z));

    public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
    {
        float d = Distance(current, target);
        return d <= maxDistanceDelta || d == 0 ? target : current + (target - current) * (maxDistanceDelta / d);
    }

    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
}

// Degrees, applied z, x, then y: System.Numerics' roll, pitch, yaw.
public struct Quaternion
{
    N.Quaternion q;
    Quaternion(N.Quaternion q) { this.q = q; }
    public static Quaternion identity => new(N.Quaternion.Identity);

    public static Quaternion Euler(float x, float y, float z) =>
        new Quaternion(N.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad));

    public static Vector3 operator *(Quaternion a, Vector3 v)
    {
        var r = N.Vector3.Transform(new N.Vector3(v.x, v.y, v.z), a.q);
        return new(r.X, r.Y, r.Z);
    }

    public static Quaternion LookRotation(Vector3 f) =>
        Euler(Deg(Math.Atan2(-f.y, Math.Sqrt(f.x * f.x + f.z * f.z))), Deg(Math.Atan2(f.x, f.z)), 0);

    public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => new(N.Quaternion.Lerp(a.q, b.q, Mathf.Clamp01(t)));

    public Vector3 eulerAngles
    {
        get
        {
            Vector3 f = this * Vector3.forward, r = this * new Vector3(1, 0, 0), u = this * new Vector3(0, 1, 0);
            return new(Deg(Math.Asin(Math.Clamp(-f.y, -1, 1))), Deg(Math.Atan2(f.x, f.z)), Deg(Math.Atan2(r.y, u.y)));
        }
    }

    static float Deg(double rad) => (float)(rad / Mathf.Deg2Rad % 360 + 360) % 360;
}

public static class Mathf
{
    public const float Deg2Rad = (float)(Math.PI / 180);
    public static float Clamp01(float t) => Math.Clamp(t, 0, 1);
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);

    // The short way across 360.
    public static float LerpAngle(float a, float b, float t)
    {
        float delta = ((b - a) % 360 + 360) % 360;
        return Lerp(a, a + (delta > 180 ? delta - 360 : delta), t);
    }
}

public class AudioSource : Behaviour
{
    public float volume = 1;
    public bool isPlaying;
    public void Play() => isPlaying = true;
}

public class Animator : Behaviour
{
    readonly Dictionary<string, float> floats = new();
    public float GetFloat(string name) => floats.GetValueOrDefault(name);
    public void SetFloat(string name, float value) => floats[name] = value;
}

public struct AnimatorStateInfo { }

public class StateMachineBehaviour : Object
{
    public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
}

public class Terrain : Component { }
public class MeshRenderer : Component { }

public class WaitForSeconds
{
    internal readonly float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
}
