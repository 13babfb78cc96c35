// Stand-in for the game engine's other parts (animation, audio, rendering, UI, events, scenes,
// navigation, saved settings, XR input): plain, written from what src/ calls. Nothing renders or
// animates; the host calls by name what a clip would call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    public abstract class PropertyAttribute : Attribute { }
    public class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) { } }
    public class ScriptableObject : Object { }
    public class StateMachineBehaviour : ScriptableObject { }
    public class Texture2D : Object { }
    public enum HumanBodyBones { Head }

    /// <summary>Keeps its parameters and the last state played; triggers read as bools.</summary>
    public class Animator : Behaviour
    {
        [NonSerialized] readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        [NonSerialized] public string state;
        [NonSerialized] public float lookAtWeight;

        public void SetFloat(string name, float value) => parameters[name] = value;
        public float GetFloat(string name) => parameters.TryGetValue(name, out object v) ? (float)v : 0f;
        public void SetInteger(string name, int value) => parameters[name] = value;
        public int GetInteger(string name) => parameters.TryGetValue(name, out object v) ? (int)v : 0;
        public void SetBool(string name, bool value) => parameters[name] = value;
        public bool GetBool(string name) => parameters.TryGetValue(name, out object v) && (bool)v;
        /// <summary>
        /// A trigger is stored as true and never cleared in this stub, unlike Unity, where the
        /// transition that uses a trigger consumes it.
        /// </summary>
        public void SetTrigger(string name) => parameters[name] = true;
        public void Play(string stateName) => state = stateName;
        /// <summary>
        /// Any bone gives the animator's own transform in this stub, unlike Unity, which gives that
        /// bone's transform in a humanoid rig.
        /// </summary>
        public Transform GetBoneTransform(HumanBodyBones bone) => transform;
        /// <summary>
        /// Only the overall weight is kept, and the body weight, head weight and look-at position
        /// are dropped, unlike Unity, which feeds them all to inverse kinematics.
        /// </summary>
        public void SetLookAtWeight(float weight, float bodyWeight, float headWeight) => lookAtWeight = weight;
        public void SetLookAtPosition(Vector3 position) { }
    }

    public class AudioClip : Object
    {
        public float length;
        /// <summary>
        /// Makes a clip with no sample data; channels and stream are ignored, and only the length
        /// is set, as samples over frequency.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
            => new AudioClip { name = name, length = lengthSamples / (float)frequency };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1f;
        [NonSerialized] public bool isPlaying;
        [NonSerialized] double playedAt;

        public void Play()
        {
            isPlaying = clip != null;
            playedAt = StandIn.now;
        }

        public void Stop() => isPlaying = false;

        internal void Tick()
        {
            if (isPlaying && !loop && StandIn.now - playedAt >= clip.length - 1e-6) isPlaying = false;
        }
    }

    public class Material : Object
    {
        readonly HashSet<string> keywords = new HashSet<string>();
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            keywords.UnionWith(source.keywords);
            foreach (var pair in source.floats) floats[pair.Key] = pair.Value;
        }

        public void EnableKeyword(string keyword) => keywords.Add(keyword);
        public void DisableKeyword(string keyword) => keywords.Remove(keyword);
        public bool IsKeywordEnabled(string keyword) => keywords.Contains(keyword);
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0f;
    }

    public class MaterialPropertyBlock
    {
        internal readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
        public void SetColor(string name, Color value) => colors[name] = value;
        public Color GetColor(string name) => colors.TryGetValue(name, out Color c) ? c : default;
    }

    public class Renderer : Behaviour
    {
        public Material sharedMaterial;
        [NonSerialized] Material instance;
        [NonSerialized] readonly MaterialPropertyBlock block = new MaterialPropertyBlock();

        // A copy made for this renderer on first use.
        public Material material
        {
            // The copy keeps the source's name, unlike Unity, whose per-renderer material instance
            // gets " (Instance)" added to its name.
            get => instance ?? (instance = sharedMaterial == null ? new Material() : new Material(sharedMaterial));
            set => sharedMaterial = instance = value;
        }

        public void GetPropertyBlock(MaterialPropertyBlock properties)
        {
            properties.colors.Clear();
            foreach (var pair in block.colors) properties.colors[pair.Key] = pair.Value;
        }

        public void SetPropertyBlock(MaterialPropertyBlock properties)
        {
            block.colors.Clear();
            foreach (var pair in properties.colors) block.colors[pair.Key] = pair.Value;
        }
    }

    public class SkinnedMeshRenderer : Renderer { }
    public class ParticleSystemRenderer : Renderer { }

    public class LineRenderer : Renderer
    {
        public Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class ParticleSystem : Component
    {
        public MainModule main = new MainModule { duration = 1f, startLifetime = new MinMaxCurve { constant = 1f } };
        [NonSerialized] public int emitted;
        /// <summary>
        /// Emit only counts particles; nothing is spawned, moved or timed out in this stub, unlike
        /// Unity's particle system.
        /// </summary>
        public void Emit(int count) => emitted += count;

        public struct MainModule
        {
            public float duration;
            public MinMaxCurve startLifetime;
        }

        public struct MinMaxCurve
        {
            public float constant;
        }
    }

    public class Camera : Behaviour
    {
        public static Camera main => StandIn.SceneObjects().Where(o => o.tag == "MainCamera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    /// <summary>
    /// Holds integers in memory for this run only, unlike Unity, which stores preferences on disk
    /// between sessions.
    /// </summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();
        public static int GetInt(string key, int defaultValue = 0) => ints.TryGetValue(key, out int v) ? v : defaultValue;
        public static void SetInt(string key, int value) => ints[key] = value;
        public static void DeleteAll() => ints.Clear();
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
        float fill = 1f;
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }
}

namespace TMPro
{
    public class TextMeshPro : UnityEngine.Behaviour
    {
        public string text;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] internal List<Delegate> calls = new List<Delegate>();

        // Listeners whose target lies inside a cloned hierarchy are rebound to the clone.
        internal UnityEventBase CloneWith(Dictionary<Object, Object> map)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType());
            foreach (Delegate call in calls)
                copy.calls.Add(call.Target is Object target && map.TryGetValue(target, out Object clone)
                    ? Delegate.CreateDelegate(call.GetType(), clone, call.Method) : call);
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke()
        {
            foreach (UnityAction call in calls.ToList()) call();
        }
    }

    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in calls.ToList()) call(arg0);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static Scene active;
        static readonly List<AsyncOperation> loading = new List<AsyncOperation>();

        /// <summary>Raised when a scene has loaded; the host builds the scene here.</summary>
        public static event Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;

        /// <summary>A scene that was asked for is activated once no load holds its activation back.</summary>
        internal static bool Activating => loading.All(operation => operation.allowSceneActivation);

        /// <summary>
        /// Only records the scene name for the host; the operation finishes when the host calls
        /// Loaded, which always reports Single mode.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            StandIn.sceneToLoad = sceneName;
            var operation = new AsyncOperation();
            loading.Add(operation);
            return operation;
        }

        internal static void Loaded(string sceneName)
        {
            active = new Scene { name = sceneName };
            foreach (AsyncOperation operation in loading) operation.isDone = true;
            loading.Clear();
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            active = default;
            loading.Clear();
            sceneLoaded = null;
        }
    }
}

namespace UnityEngine.AI
{
    /// <summary>Moves straight toward its destination at speed, on a flat floor, while enabled and not stopped.</summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, acceleration = 8f;
        public bool isStopped;
        [NonSerialized] public Vector3 velocity;
        [NonSerialized] Vector3? destination;

        public float remainingDistance => destination.HasValue ? ToGo().magnitude : float.PositiveInfinity;

        // A flat floor: the agent keeps its own height, as it stays on its NavMesh.
        Vector3 ToGo() => new Vector3(destination.Value.x - transform.position.x, 0, destination.Value.z - transform.position.z);

        /// <summary>
        /// Always reports success and plans no path; Move ignores acceleration and goes straight at
        /// the destination, unlike Unity's agent, which steers along a computed NavMesh path.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        internal void Move(float dt)
        {
            velocity = Vector3.zero;
            if (isStopped || !destination.HasValue) return;
            Vector3 toGo = ToGo();
            float distance = toGo.magnitude, step = speed * dt;
            if (distance <= step) { transform.position += toGo; return; }
            velocity = toGo / distance * speed;
            transform.position += toGo / distance * step;
        }
    }

    public class NavMeshObstacle : Behaviour { }
}

namespace UnityEngine.XR
{
    public enum XRNode { LeftEye, RightEye, CenterEye, Head, LeftHand, RightHand }

    public struct InputFeatureUsage<T>
    {
        public string name;
    }

    public static class CommonUsages
    {
        public static readonly InputFeatureUsage<bool> triggerButton = new InputFeatureUsage<bool> { name = "TriggerButton" };
        public static readonly InputFeatureUsage<bool> gripButton = new InputFeatureUsage<bool> { name = "GripButton" };
        public static readonly InputFeatureUsage<bool> secondaryButton = new InputFeatureUsage<bool> { name = "SecondaryButton" };
        public static readonly InputFeatureUsage<float> trigger = new InputFeatureUsage<float> { name = "Trigger" };
    }

    /// <summary>A stand-in controller that the host connects at a node and presses.</summary>
    public class XRController
    {
        public bool triggerButton, gripButton, secondaryButton;
        public float trigger;
    }

    public struct InputDevice
    {
        internal XRController controller;
        public bool isValid => controller != null && InputDevices.controllers.ContainsValue(controller);

        public bool TryGetFeatureValue(InputFeatureUsage<bool> usage, out bool value)
        {
            // Any bool usage other than the trigger or grip button reads the secondary button in
            // this stub.
            value = isValid && (usage.name == "TriggerButton" ? controller.triggerButton
                : usage.name == "GripButton" ? controller.gripButton : controller.secondaryButton);
            return isValid;
        }

        public bool TryGetFeatureValue(InputFeatureUsage<float> usage, out float value)
        {
            value = isValid ? controller.trigger : 0f;
            return isValid;
        }
    }

    public static class InputDevices
    {
        internal static readonly Dictionary<XRNode, XRController> controllers = new Dictionary<XRNode, XRController>();

        public static XRController Connect(XRNode node) => controllers[node] = new XRController();

        public static void GetDevicesAtXRNode(XRNode node, List<InputDevice> inputDevices)
        {
            inputDevices.Clear();
            if (controllers.TryGetValue(node, out XRController controller)) inputDevices.Add(new InputDevice { controller = controller });
        }
    }
}
