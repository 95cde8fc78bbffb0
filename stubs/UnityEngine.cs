// Stand-in for the Unity engine, not the engine: only the members that src/, its missing classes
// and the example call. Host.Frame runs the scripts of every active object frame by frame.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public static class Host
{
    // Asked at the end of a frame to build the scene that SceneManager.LoadScene named.
    public static System.Action<string> BuildScene;
    internal static double now;
    internal static string sceneToLoad;
    internal static List<GameObject> objects = new();
    internal static List<(MonoBehaviour owner, IEnumerator body, double due)> routines = new();
    internal static Dictionary<GameObject, double> destroys = new();
    private static HashSet<(Collider2D, Collider2D)> touching = new();

    public static void Frame(float seconds)
    {
        Time.deltaTime = seconds;
        now += seconds;
        foreach (MonoBehaviour script in Scripts().Where(s => !s.started))
        {
            script.started = true;
            Send(script, "Start");
        }
        foreach (MonoBehaviour script in Scripts()) Send(script, "Update");
        foreach (MonoBehaviour script in Scripts()) Send(script, "LateUpdate");
        Touch();
        // Routines end only when their object is removed, not when it is deactivated, unlike
        // Unity.
        routines.RemoveAll(r => !objects.Contains(r.owner.gameObject));
        foreach (var routine in routines.Where(r => r.due <= now).ToArray())
        {
            routines.Remove(routine);
            routine.owner.StartCoroutine(routine.body);
        }
        foreach (GameObject gone in destroys.Where(d => d.Value <= now).Select(d => d.Key).ToArray())
        {
            gone.transform.SetParent(null);
            Remove(gone);
        }
        Input.wasHeld = Input.held;
        if (sceneToLoad == null) return;
        string scene = sceneToLoad;
        sceneToLoad = null;
        objects.Clear();
        BuildScene(scene);
    }

    internal static GameObject[] Live() => objects.Where(o => o.live).ToArray();

    private static MonoBehaviour[] Scripts() => Object.FindObjectsOfType<MonoBehaviour>();

    internal static void Send(object target, string message, params object[] args)
    {
        MethodInfo method = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
    }

    private static void Touch()
    {
        // OnTriggerEnter2D goes to both sides when a trigger starts to overlap, and again only after they part.
        Collider2D[] colliders = Object.FindObjectsOfType<Collider2D>();
        var overlaps = new HashSet<(Collider2D, Collider2D)>();
        for (int i = 0; i < colliders.Length; i++)
        {
            for (int j = i + 1; j < colliders.Length; j++)
            {
                Collider2D a = colliders[i], b = colliders[j];
                // No Rigidbody2D is needed for a trigger message in this stub, unlike Unity, where
                // one side must have one.
                if (!(a.isTrigger || b.isTrigger) || !a.Overlaps(b)) continue;
                overlaps.Add((a, b));
                if (touching.Contains((a, b))) continue;
                foreach (var (self, other) in new[] { (a, b), (b, a) })
                {
                    foreach (MonoBehaviour script in self.gameObject.parts.OfType<MonoBehaviour>().ToArray()) Send(script, "OnTriggerEnter2D", other);
                }
            }
        }
        touching = overlaps;
    }

    private static void Remove(GameObject gone)
    {
        objects.Remove(gone);
        destroys.Remove(gone);
        foreach (Transform child in gone.transform.children) Remove(child.gameObject);
    }
}

public class Object
{
    public string name;

    public static GameObject Instantiate(GameObject original)
    {
        // The copy keeps the original's name, unlike Unity, which appends (Clone).
        GameObject copy = new GameObject(original.name) { tag = original.tag, active = original.active };
        copy.transform.localPosition = original.transform.position;
        copy.transform.localScale = original.transform.localScale;
        foreach (Component part in original.parts.Skip(1)) copy.Add(part.Clone());
        foreach (Transform child in original.transform.children.ToArray()) Instantiate(child.gameObject).transform.SetParent(copy.transform);
        return copy;
    }

    /// <summary>
    /// Only a GameObject can be destroyed here; a component throws InvalidCastException, unlike
    /// Unity, which removes just that component.
    /// </summary>
    public static void Destroy(Object obj, float t = 0) => Host.destroys[(GameObject)obj] = Host.now + t;

    public static T[] FindObjectsOfType<T>() where T : Object => Host.Live().SelectMany(o => o.parts.OfType<T>()).ToArray();
}

public class GameObject : Object
{
    public string tag;
    public Transform transform;
    internal bool active = true;
    internal List<Component> parts = new();

    public GameObject(string name)
    {
        this.name = name;
        Host.objects.Add(this);
        transform = AddComponent<Transform>();
    }

    internal bool live => active && (transform.parent == null || transform.parent.gameObject.live);

    public void SetActive(bool value) => active = value;

    public T GetComponent<T>() => parts.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

    internal Component Add(Component part)
    {
        part.gameObject = this;
        parts.Add(part);
        // Awake runs even on an inactive object, unlike Unity, which waits until it is activated.
        Host.Send(part, "Awake");
        return part;
    }

    public static GameObject Find(string name) => Host.Live().FirstOrDefault(o => o.name == name);

    public static GameObject FindGameObjectWithTag(string tag) => Host.Live().FirstOrDefault(o => o.tag == tag);
}

public class Component : Object
{
    public GameObject gameObject;
    internal bool started;
    public Transform transform => gameObject.transform;
    public new string name => gameObject.name;

    public T GetComponent<T>() => gameObject.GetComponent<T>();

    internal Component Clone()
    {
        Component part = (Component)MemberwiseClone();
        part.started = false;
        return part;
    }
}

public class MonoBehaviour : Component
{
    // Runs the routine to its first yield; Host.Frame resumes it once its WaitForSeconds is over.
    public void StartCoroutine(IEnumerator routine)
    {
        // A yield other than WaitForSeconds is due at once, so a routine started in Update resumes
        // in the same frame, unlike Unity, which waits a frame.
        if (routine.MoveNext()) Host.routines.Add((this, routine, Host.now + (routine.Current is WaitForSeconds wait ? wait.seconds : 0)));
    }
}

public class Transform : Component
{
    public Vector3 localPosition;
    public Vector3 localScale = Vector3.one;
    internal List<Transform> children = new();
    public Transform parent { get; private set; }
    public int childCount => children.Count;

    public Vector3 position
    {
        // Parent scale and rotation are ignored, and world position is the plain sum of local
        // offsets, unlike Unity.
        get { return parent == null ? localPosition : parent.position + localPosition; }
        set { localPosition = parent == null ? value : value - parent.position; }
    }

    public Transform GetChild(int index) => children[index];

    /// <summary>
    /// Only position is kept; localScale is left as it was, unlike Unity, which adjusts it to keep
    /// the world scale.
    /// </summary>
    public void SetParent(Transform newParent)
    {
        Vector3 world = position;
        parent?.children.Remove(this);
        parent = newParent;
        newParent?.children.Add(this);
        position = world;
    }
}

public class Camera : Component
{
    /// <summary>
    /// Returns the first camera found, without Unity's check for the MainCamera tag.
    /// </summary>
    public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault();

    // An 800 x 600 screen, 100 pixels to a world unit, centred on the camera.
    public Vector3 ScreenToWorldPoint(Vector3 p) => transform.position + new Vector3((p.x - 400) / 100, (p.y - 300) / 100, p.z);
}

public struct ContactFilter2D
{
    public bool useTriggers;
}

public class Collider2D : Component
{
    public bool isTrigger;

    public int OverlapCollider(ContactFilter2D contactFilter, Collider2D[] results)
    {
        int count = 0;
        foreach (Collider2D other in FindObjectsOfType<Collider2D>())
        {
            if (count < results.Length && other != this && (contactFilter.useTriggers || !other.isTrigger) && Overlaps(other)) results[count++] = other;
        }
        return count;
    }

    internal bool Overlaps(Collider2D other)
    {
        Vector3 apart = other.transform.position - transform.position;
        return new Vector3(apart.x, apart.y, 0).magnitude < Reach() + other.Reach();
    }

    private float Reach() => ((CircleCollider2D)this).radius * transform.localScale.x;
}

public class CircleCollider2D : Collider2D
{
    public float radius = 0.5f;
}

public class Animator : Component
{
    private HashSet<string> on = new();

    public void SetBool(string name, bool value) => _ = value ? on.Add(name) : on.Remove(name);

    public bool GetBool(string name) => on.Contains(name);
}

public class Animation : Component
{
    public bool isPlaying;

    public void Play() => isPlaying = true;
}

public class AudioLowPassFilter : Component
{
    public float cutoffFrequency = 5000;
}

public class WaitForSeconds
{
    internal float seconds;

    public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public static class Input
{
    // Set by the host: where the mouse is, in pixels, and whether its left button is held.
    public static Vector3 mousePosition;
    public static bool held;
    internal static bool wasHeld;

    /// <summary>
    /// Only the left button is modelled; any other button reads as never held.
    /// </summary>
    public static bool GetMouseButton(int button) => button == 0 && held;

    public static bool GetMouseButtonDown(int button) => GetMouseButton(button) && !wasHeld;
}

public static class Time
{
    public static float deltaTime;
}

public static class Debug
{
    public static void Log(object message) => System.Console.WriteLine(message);
}

public static class Random
{
    private static System.Random source = new();
    public static float value => (float)source.NextDouble();

    public static int Range(int min, int max) => source.Next(min, max);
}

public static class Mathf
{
    public const float PI = System.MathF.PI, Rad2Deg = 180 / PI;

    public static float Atan2(float y, float x) => System.MathF.Atan2(y, x);

    public static float Clamp(float value, float min, float max) => System.Math.Clamp(value, min, max);

    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);

    public static float MoveTowards(float current, float target, float maxDelta) => current + Clamp(target - current, -maxDelta, maxDelta);
}

public struct Vector2
{
    public float x, y;

    public Vector2(float x, float y) => (this.x, this.y) = (x, y);

    public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);

    public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);

    public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
}

public struct Vector3
{
    public static readonly Vector3 zero = new Vector3(0, 0, 0), one = new Vector3(1, 1, 1);
    public float x, y, z;

    public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

    public float magnitude => System.MathF.Sqrt(x * x + y * y + z * z);

    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

    public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;

    public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

    public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime, float maxSpeed)
    {
        // A critically damped spring solved over the frame, its step held to maxSpeed.
        float dt = Time.deltaTime, omega = 2 / smoothTime, decay = System.MathF.Exp(-omega * dt);
        Vector3 offset = current - target, pull = (currentVelocity + offset * omega) * dt;
        Vector3 step = target + (offset + pull) * decay - current;
        currentVelocity = (currentVelocity - pull * omega) * decay;
        if (step.magnitude > maxSpeed * dt)
        {
            step = step * (maxSpeed * dt / step.magnitude);
            currentVelocity = step * (1 / dt);
        }
        return current + step;
    }
}
