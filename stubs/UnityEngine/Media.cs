// Stand-in for what Unity draws and plays (no renderer, no sound): renderers, materials, the
// animator, cameras, shader globals, curves and audio keep their values; a clip that starts prints
// a sound line, and a source plays until its clip's length has passed.
using System.Collections.Generic;

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length;
    }

    public class AudioSource : Component
    {
        public AudioClip clip;
        float _end;

        /// <summary>
        /// isPlaying here is just a timer that ends once the clip's length has passed, unlike
        /// Unity, where a looping source stays playing.
        /// </summary>
        public bool isPlaying => Time.time < _end;

        public void Play()
        {
            _end = Time.time + clip.length;
            Engine.Emit($"sound {clip.name} {name}");
        }

        public void Stop() => _end = 0;

        public void PlayOneShot(AudioClip clip, float volumeScale = 1) => Engine.Emit($"sound {clip.name} {name}");

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position) => Engine.Emit($"sound {clip.name} point");
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public void SetColor(string name, Color value) => _values[name] = value;
        public void SetFloat(string name, float value) => _values[name] = value;
        public void EnableKeyword(string keyword) => _values[keyword] = true;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material _material;

        public Material material => _material ??= new Material();
    }

    public class SpriteRenderer : Renderer
    {
        public bool flipX;
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Animator : Component
    {
        readonly Dictionary<string, bool> _parameters = new Dictionary<string, bool>();

        public void SetBool(string name, bool value) => _parameters[name] = value;
        /// <summary>
        /// A trigger set here stays true until it is overwritten, unlike Unity, where a transition
        /// that fires on a trigger resets it.
        /// </summary>
        public void SetTrigger(string name) => _parameters[name] = true;
        public bool GetBool(string name) => _parameters.TryGetValue(name, out bool value) && value;
    }

    // An orthographic camera of size 5 over a square view.
    public class Camera : Component
    {
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var d = position - transform.position;
            return new Vector3(0.5f + d.x / 10, 0.5f + d.y / 10, d.z);
        }
    }

    public static class Shader
    {
        public static readonly Dictionary<string, object> globals = new Dictionary<string, object>();

        public static void SetGlobalVector(string name, Vector2 value) => globals[name] = value;
        public static void SetGlobalFloat(string name, float value) => globals[name] = value;
    }

    public class AnimationCurve
    {
        float _timeStart, _valueStart, _timeEnd, _valueEnd;

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) =>
            new AnimationCurve { _timeStart = timeStart, _valueStart = valueStart, _timeEnd = timeEnd, _valueEnd = valueEnd };

        public float Evaluate(float time) =>
            _valueStart + (_valueEnd - _valueStart) * Mathf.Clamp((time - _timeStart) / (_timeEnd - _timeStart), 0, 1);
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}
