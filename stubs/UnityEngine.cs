// Stand-in for the Unity engine, a whole engine that is not rebuilt here: the scene with its
// objects and components, the frame loop, maths, time, prefs, resources, audio, rendering and
// particles, with only the members that the game, its example and its tests call. Nothing is
// drawn and nothing sounds; the state that the scripts set is kept for them to read back.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

/// <summary>
/// The engine's player loop: Step runs one frame, NewScene empties the scene and sets time back
/// to zero, as a scene load does.
/// </summary>
public static class FrameLoop {

    private static readonly string[] MESSAGES = { "Awake", "Start", "Update" };

    internal static readonly List<GameObject> scene = new List<GameObject>();
    internal static readonly List<GameObject> destroyed = new List<GameObject>();

    /// <summary>
    /// Behaviours that have not started get Awake, then Start, before every started one gets
    /// Update; each pass works on the scene as it stood when the pass began.
    /// </summary>
    public static void Step(float deltaTime) {
        Time.deltaTime = deltaTime;
        Time.time += deltaTime;
        // Awake waits for the next Step here and arrives together with Start, whereas Unity sends
        // Awake as soon as an active object or component is created.
        for (int stage = 0; stage < MESSAGES.Length; stage++) {
            foreach (GameObject go in scene.ToArray()) {
                foreach (MonoBehaviour behaviour in go.components.OfType<MonoBehaviour>().ToArray()) {
                    if (!go.activeInHierarchy || behaviour.stage != stage) {
                        continue;
                    }
                    behaviour.stage = Math.Min(stage + 1, MESSAGES.Length - 1);
                    MethodInfo method = behaviour.GetType().GetMethod(MESSAGES[stage],
                        BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                    method?.Invoke(behaviour, null);
                }
            }
        }
        destroyed.ForEach(Remove);
        destroyed.Clear();
    }

    public static void NewScene() {
        scene.Clear();
        destroyed.Clear();
        Time.time = 0f;
        Time.deltaTime = 0f;
    }

    private static void Remove(GameObject go) {
        scene.Remove(go);
        for (int i = 0; i < go.transform.childCount; i++) {
            Remove(go.transform.GetChild(i).gameObject);
        }
    }
}

public class Object {

    public string name;

    public static T FindObjectOfType<T>() where T : Object {
        return FindObjectsOfType<T>().FirstOrDefault();
    }

    public static T[] FindObjectsOfType<T>() where T : Object {
        return FrameLoop.scene.Where(go => go.activeInHierarchy).SelectMany(go => go.components).OfType<T>().ToArray();
    }

    public static void Destroy(Object obj) {
        // Only a GameObject can be passed: a component fails the cast and throws
        // InvalidCastException, whereas Unity's Destroy removes just that component.
        FrameLoop.destroyed.Add((GameObject)obj);
    }

    /// <summary>
    /// Copies the original's GameObject with its children and components, public fields
    /// included, and returns the copy active in the scene.
    /// </summary>
    public static T Instantiate<T>(T original) where T : Object {
        // Unlike Unity, the copy keeps the source's name without "(Clone)" and is made active even
        // when the original is inactive. Only public fields are copied, and they are copied as
        // they stand, so a field pointing into the original still points there and not at the
        // copy.
        GameObject source = original as GameObject ?? ((Component)(Object)original).gameObject;
        GameObject copy = Copy(source);
        copy.SetActive(true);
        return original is GameObject ? (T)(Object)copy : (T)(Object)copy.GetComponent(original.GetType());
    }

    private static GameObject Copy(GameObject source) {
        GameObject copy = new GameObject(source.name);
        copy.SetActive(source.activeSelf);
        foreach (Component component in source.components) {
            Component clone = component.GetType() == typeof(Transform) ? copy.transform : copy.AddComponent(component.GetType());
            foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) {
                field.SetValue(clone, field.GetValue(component));
            }
        }
        for (int i = 0; i < source.transform.childCount; i++) {
            Copy(source.transform.GetChild(i).gameObject).transform.SetParent(copy.transform);
        }
        return copy;
    }
}

public class GameObject : Object {

    internal readonly List<Component> components = new List<Component>();

    public Transform transform { get; private set; }

    public bool activeSelf { get; private set; } = true;

    public GameObject(string name) {
        this.name = name;
        AddComponent<Transform>();
        FrameLoop.scene.Add(this);
    }

    public bool activeInHierarchy {
        get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
    }

    public void SetActive(bool value) {
        activeSelf = value;
    }

    public T AddComponent<T>() where T : Component {
        return (T)AddComponent(typeof(T));
    }

    /// <summary>
    /// A Transform, such as a RectTransform, takes the place of the one the object had.
    /// </summary>
    internal Component AddComponent(Type type) {
        Component component = (Component)Activator.CreateInstance(type, true);
        component.gameObject = this;
        if (component is Transform newTransform) {
            components.Remove(transform);
            transform = newTransform;
        }
        components.Add(component);
        return component;
    }

    public T GetComponent<T>() {
        return components.OfType<T>().FirstOrDefault();
    }

    internal Component GetComponent(Type type) {
        return components.FirstOrDefault(type.IsInstanceOfType);
    }
}

public class Component : Object {

    public GameObject gameObject { get; internal set; }

    public Transform transform {
        get { return gameObject.transform; }
    }

    public T GetComponent<T>() {
        return gameObject.GetComponent<T>();
    }

    public T GetComponentInChildren<T>() {
        // Inactive objects are searched too; by default Unity's GetComponentInChildren skips
        // components on inactive objects.
        T found = GetComponent<T>();
        for (int i = 0; found == null && i < transform.childCount; i++) {
            found = transform.GetChild(i).GetComponentInChildren<T>();
        }
        return found;
    }
}

public class MonoBehaviour : Component {
    internal int stage;
}

public class Transform : Component {

    /// <summary>
    /// This is a plain world position with no link to the parent, so moving a parent leaves its
    /// children where they are. In Unity the children would move with it.
    /// </summary>
    public Vector3 position;
    public Quaternion rotation = Quaternion.identity;

    internal Transform parent;
    private readonly List<Transform> children = new List<Transform>();

    public int childCount {
        get { return children.Count; }
    }

    public Transform GetChild(int index) {
        return children[index];
    }

    public void SetParent(Transform newParent) {
        parent?.children.Remove(this);
        parent = newParent;
        newParent?.children.Add(this);
    }

    /// <summary>
    /// Turns by the given degrees about the object's own axes.
    /// </summary>
    public void Rotate(float xAngle, float yAngle, float zAngle) {
        rotation = rotation * Quaternion.Euler(xAngle, yAngle, zAngle);
    }
}

public class RectTransform : Transform {
    public Vector2 anchoredPosition { get; set; }
    public Rect rect;
}

public struct Rect {

    public float x, y, width, height;

    public Rect(float x, float y, float width, float height) {
        this.x = x;
        this.y = y;
        this.width = width;
        this.height = height;
    }
}

public struct Vector2 {

    public float x, y;

    public Vector2(float x, float y) {
        this.x = x;
        this.y = y;
    }

    public static Vector2 zero {
        get { return new Vector2(0f, 0f); }
    }

    public static Vector2 operator +(Vector2 a, Vector2 b) {
        return new Vector2(a.x + b.x, a.y + b.y);
    }

    public static Vector2 operator -(Vector2 a, Vector2 b) {
        return new Vector2(a.x - b.x, a.y - b.y);
    }

    public static Vector2 operator *(Vector2 a, float d) {
        return new Vector2(a.x * d, a.y * d);
    }
}

public struct Vector3 {

    public float x, y, z;

    public Vector3(float x, float y, float z) {
        this.x = x;
        this.y = y;
        this.z = z;
    }

    public static Vector3 up {
        get { return new Vector3(0f, 1f, 0f); }
    }

    public static Vector3 down {
        get { return new Vector3(0f, -1f, 0f); }
    }

    public static Vector3 right {
        get { return new Vector3(1f, 0f, 0f); }
    }

    public float magnitude {
        get { return Mathf.Sqrt(x * x + y * y + z * z); }
    }

    public static Vector3 operator +(Vector3 a, Vector3 b) {
        return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    }

    public static Vector3 operator -(Vector3 a, Vector3 b) {
        return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
    }

    public static Vector3 operator *(Vector3 a, float d) {
        return new Vector3(a.x * d, a.y * d, a.z * d);
    }

    public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta) {
        Vector3 toTarget = target - current;
        float distance = toTarget.magnitude;
        if (distance <= maxDistanceDelta || distance == 0f) {
            return target;
        }
        return current + toTarget * (maxDistanceDelta / distance);
    }
}

public struct Quaternion {

    public float x, y, z, w;

    public Quaternion(float x, float y, float z, float w) {
        this.x = x;
        this.y = y;
        this.z = z;
        this.w = w;
    }

    public static Quaternion identity {
        get { return new Quaternion(0f, 0f, 0f, 1f); }
    }

    /// <summary>
    /// Degrees about z, then x, then y.
    /// </summary>
    public static Quaternion Euler(float x, float y, float z) {
        return AngleAxis(y, 0f, 1f, 0f) * AngleAxis(x, 1f, 0f, 0f) * AngleAxis(z, 0f, 0f, 1f);
    }

    private static Quaternion AngleAxis(float degrees, float axisX, float axisY, float axisZ) {
        double half = degrees * Math.PI / 360.0;
        float sin = (float)Math.Sin(half);
        return new Quaternion(axisX * sin, axisY * sin, axisZ * sin, (float)Math.Cos(half));
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) {
        return new Quaternion(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
    }
}

public struct Color {

    public float r, g, b, a;

    public Color(float r, float g, float b, float a = 1f) {
        this.r = r;
        this.g = g;
        this.b = b;
        this.a = a;
    }

    public static Color Lerp(Color from, Color to, float t) {
        t = Mathf.Clamp(t, 0f, 1f);
        return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
    }
}

public static class Mathf {

    public static float Repeat(float t, float length) {
        return Clamp(t - (float)Math.Floor(t / length) * length, 0f, length);
    }

    public static float Max(float a, float b) {
        return Math.Max(a, b);
    }

    public static float Min(float a, float b) {
        return Math.Min(a, b);
    }

    public static float Clamp(float value, float min, float max) {
        return Math.Clamp(value, min, max);
    }

    public static float Sqrt(float f) {
        return (float)Math.Sqrt(f);
    }

    public static int FloorToInt(float f) {
        return (int)Math.Floor(f);
    }

    public static int RoundToInt(float f) {
        return (int)Math.Round(f);
    }
}

public static class Time {
    public static float time { get; internal set; }
    public static float deltaTime { get; internal set; }
}

public static class Random {

    private static readonly System.Random random = new System.Random();

    public static float Range(float min, float max) {
        return min + (float)random.NextDouble() * (max - min);
    }

    /// <summary>
    /// max is excluded.
    /// </summary>
    public static int Range(int min, int max) {
        return random.Next(min, max);
    }

    public static Vector3 insideUnitSphere {
        get {
            Vector3 point;
            do {
                point = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
            } while (point.magnitude > 1f);
            return point;
        }
    }
}

public static class Debug {
    public static void Log(object message) {
        Console.WriteLine(message);
    }
}

/// <summary>
/// Kept in a file beside the program, so that the values outlive a restart.
/// </summary>
public static class PlayerPrefs {

    private static readonly string FILE = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

    private static Dictionary<string, int> prefs;

    private static Dictionary<string, int> Prefs {
        get {
            return prefs ??= File.Exists(FILE)
                ? File.ReadAllLines(FILE).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]))
                : new Dictionary<string, int>();
        }
    }

    public static int GetInt(string key) {
        return Prefs.TryGetValue(key, out int value) ? value : 0;
    }

    public static void SetInt(string key, int value) {
        Prefs[key] = value;
        // Every call rewrites the whole file, whereas Unity keeps changes in memory until Save or
        // quit.
        File.WriteAllLines(FILE, Prefs.Select(pair => pair.Key + "=" + pair.Value));
    }

    public static void DeleteAll() {
        Prefs.Clear();
        File.Delete(FILE);
    }
}

/// <summary>
/// Loads the file at a path, whatever its extension, under the Resources folder beside the
/// program: a PNG as a Sprite, anything else as an AudioClip, named after the file.
/// </summary>
public static class Resources {

    public static Object Load(string path) {
        return Load(path, typeof(Object));
    }

    public static Object Load(string path, Type systemTypeInstance) {
        string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
        string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
        if (file == null) {
            return null;
        }
        Object asset = Path.GetExtension(file) == ".png" ? new Sprite() : new AudioClip();
        asset.name = Path.GetFileName(path);
        return systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
    }
}

public class AudioClip : Object {
}

public class Sprite : Object {
}

public class AudioSource : Component {

    public AudioClip clip;
    public float volume = 1f;

    public bool isPlaying { get; private set; }

    public void Play() {
        // isPlaying stays true for good, even with no clip; in Unity it turns false when the clip
        // ends.
        isPlaying = true;
    }
}

public static class AudioListener {
    public static float volume = 1f;
}

public class Camera : Component {
    public static Camera main {
        // This returns the first active Camera whatever its tag, whereas Unity's Camera.main looks
        // for a camera tagged MainCamera.
        get { return Object.FindObjectOfType<Camera>(); }
    }
}

public class Renderer : Component {

    private Material ownMaterial;

    public Material material {
        get { return ownMaterial ??= new Material(); }
    }
}

public class Material : Object {

    private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

    public Color color {
        get { return GetColor("_Color"); }
        set { SetColor("_Color", value); }
    }

    public void SetColor(string propertyName, Color value) {
        colors[propertyName] = value;
    }

    public Color GetColor(string propertyName) {
        return colors.TryGetValue(propertyName, out Color value) ? value : default(Color);
    }
}

public class ParticleSystem : Component {

    public float startDelay;

    public bool isPlaying { get; private set; }

    public int particleCount { get; private set; }

    public void Play() {
        isPlaying = true;
    }

    public void Stop() {
        isPlaying = false;
    }

    public void Emit(int count) {
        // particleCount only grows here; in Unity it counts live particles, which die off over
        // time.
        particleCount += count;
    }
}
