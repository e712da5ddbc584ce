// Stand-in for Unity's built-in components and assets (Camera, Canvas, CanvasGroup, Animator, AudioSource, Sprite, AudioClip): plain holders.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { public Sprite() { } }

    public class AudioClip : Object { public AudioClip() { } }

    public class RuntimeAnimatorController : Object { }

    /// <summary>Cameras map world to screen by one fixed rule: screen = world x 100 + (540, 1170).</summary>
    public class Camera : Behaviour
    {
        internal const float Scale = 100f, ScreenCenterX = 540f, ScreenCenterY = 1170f;

        /// <summary>The first active, enabled camera whose object is tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (var b in EngineHost.behaviours)
                    if (b is Camera c && !c.destroyed && c.isActiveAndEnabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public Vector3 WorldToScreenPoint(Vector3 p) => new Vector3(p.x * Scale + ScreenCenterX, p.y * Scale + ScreenCenterY, p.z);
        public Vector3 ScreenToWorldPoint(Vector3 p) => new Vector3((p.x - ScreenCenterX) / Scale, (p.y - ScreenCenterY) / Scale, p.z);
    }

    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

    public class Canvas : Behaviour
    {
        [SerializeField] RenderMode m_RenderMode;
        [SerializeField] Camera m_Camera;
        [SerializeField] float m_PlaneDistance = 100f;
        public RenderMode renderMode { get => m_RenderMode; set => m_RenderMode = value; }
        public Camera worldCamera { get => m_Camera; set => m_Camera = value; }
        public float planeDistance { get => m_PlaneDistance; set => m_PlaneDistance = value; }
    }

    public class CanvasGroup : Behaviour
    {
        [SerializeField] float m_Alpha = 1f;
        public float alpha { get => m_Alpha; set => m_Alpha = Mathf.Clamp01(value); }
    }

    public struct AnimatorStateInfo
    {
        public float normalizedTime { get; internal set; }
        /// <summary>
        /// Always false here, as there is no controller; in Unity it compares the layer's current
        /// state with the given name.
        /// </summary>
        public bool IsName(string name) => false;
    }

    /// <summary>No controller: bool parameters only (Instantiate copies them, standing in for the controller's defaults).</summary>
    public class Animator : Behaviour
    {
        internal Dictionary<int, bool> bools = new Dictionary<int, bool>();
        [SerializeField] RuntimeAnimatorController m_Controller;

        public RuntimeAnimatorController runtimeAnimatorController { get => m_Controller; set => m_Controller = value; }

        /// <summary>
        /// The ids this gives differ from Unity's, so an id taken from a real player will not match
        /// here; get ids from this method.
        /// </summary>
        public static int StringToHash(string name)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char ch in name ?? "") h = (h ^ ch) * 16777619;
                return h;
            }
        }

        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => bools.TryGetValue(id, out var v) && v;
        public void SetBool(string name, bool value) => SetBool(StringToHash(name), value);
        public void SetBool(int id, bool value) => bools[id] = value;
        /// <summary>
        /// With no controller there are no states: HasState is always false, and the state info
        /// always reports normalizedTime 1, as if each state had played through once; Unity reads
        /// both from the running controller.
        /// </summary>
        public bool HasState(int layerIndex, int stateID) => false;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { normalizedTime = 1f };
    }

    /// <summary>No sound: isPlaying follows Play / Stop; on enable it plays its clip when playOnAwake (the default).</summary>
    public class AudioSource : Behaviour
    {
        [SerializeField] AudioClip m_Clip;
        [SerializeField] bool m_Mute;
        [SerializeField] bool m_PlayOnAwake = true;

        public AudioClip clip { get => m_Clip; set => m_Clip = value; }
        public bool mute { get => m_Mute; set => m_Mute = value; }
        public bool playOnAwake { get => m_PlayOnAwake; set => m_PlayOnAwake = value; }
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = m_Clip != null;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f) { }

        internal override void OnEnabled()
        {
            if (m_PlayOnAwake) Play();
        }

        internal override void OnDisabled() => isPlaying = false;
    }
}
