// Stand-in for the game engine's media components, as plain holders of state: Camera, Animator,
// AudioSource and AudioClip, Renderer and Material, Sprite and TextMesh. Nothing is drawn or heard.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60;

        public static Camera main => Object.FindObjectOfType<Camera>();
    }

    public class Animator : Behaviour
    {
        /// <summary>The names of the layers, set up with the model.</summary>
        public List<string> layers = new List<string>();
        [System.NonSerialized] readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        [System.NonSerialized] readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        [System.NonSerialized] readonly Dictionary<int, float> weights = new Dictionary<int, float>();

        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool v) && v;
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float v) ? v : 0;
        public int layerCount => layers.Count;
        public string GetLayerName(int index) => layers[index];
        public void SetLayerWeight(int index, float weight) => weights[index] = weight;
        public float GetLayerWeight(int index) => weights.TryGetValue(index, out float w) ? w : index == 0 ? 1 : 0;
    }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public AudioClip(string name, float length)
        {
            this.name = name;
            this.length = length;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool loop;
        public bool isPlaying { get; private set; }

        /// <summary>The clips played once on this source, the latest last.</summary>
        public List<AudioClip> played { get; } = new List<AudioClip>();

        public void Play() => isPlaying = clip != null;
        public void PlayOneShot(AudioClip oneShot) => played.Add(oneShot);
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public Material(string name) { this.name = name; }
        public void SetTextureOffset(string textureName, Vector2 offset) => offsets[textureName] = offset;
        public Vector2 GetTextureOffset(string textureName) => offsets.TryGetValue(textureName, out Vector2 v) ? v : Vector2.zero;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material[] materials = new Material[0];
        public Material material { get => materials.FirstOrDefault(); set => materials = new[] { value }; }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class TextMesh : Component
    {
        public string text = "";
    }
}
