// Stand-ins for the Unity modules and packages that the scripts call and no registry here serves:
// UnityEvent, UI, SceneManager, the Input System, VideoPlayer, TextMeshPro, DOTween and
// Unity.Mathematics. Written from the scripts' calls, not the packages' code.
using System;
using System.Collections.Generic;
using DG.Tweening.Core.Easing;
using UnityEngine;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private UnityAction calls;

        public void AddListener(UnityAction call) => calls += call;
        public void Invoke() => calls?.Invoke();
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color = Color.white;
    }

    public class Slider : Behaviour
    {
        public float value;
    }

    public class Button : Behaviour
    {
        public bool interactable = true;
        public Events.UnityEvent onClick;
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// The host registers how each scene is built; a load takes place at the end of the frame.
    /// </summary>
    public static class SceneManager
    {
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static string current { get; private set; }
        private static string next;

        public static void LoadScene(string sceneName) => next = sceneName;

        internal static void Load()
        {
            if (next == null) return;
            current = next;
            next = null;
            PlayerLoop.Unload();
            Debug.Log("scene: " + current);
            scenes[current]();
        }
    }
}

namespace UnityEngine.InputSystem
{
    public class Mouse
    {
        public static Mouse current { get; } = new Mouse();
        public Vector2Control position { get; } = new Vector2Control();
    }

    /// <summary>
    /// The host sets value.
    /// </summary>
    public class Vector2Control
    {
        public Vector2 value;

        public Vector2 ReadValue() => value;
    }

    public class InputAction
    {
        private int pressedFrame = -1;

        /// <summary>
        /// The host presses it for the next frame.
        /// </summary>
        public void Press() => pressedFrame = Time.frameCount + 1;
        public bool WasPressedThisFrame() => pressedFrame == Time.frameCount;
    }

    public class InputActionReference : Object
    {
        public InputAction action = new InputAction();
    }
}

namespace UnityEngine.Video
{
    /// <summary>
    /// Plays from its start with game time; at its length it stops and raises loopPointReached.
    /// </summary>
    public class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public event EventHandler loopPointReached;
        public double length;
        private double time;
        private bool playing = true;

        public void Stop() { playing = false; time = 0; }

        private void Update()
        {
            if (!playing || (time += Time.deltaTime) < length - 1e-6) return;
            playing = false;
            loopPointReached?.Invoke(this);
        }
    }
}

namespace TMPro
{
    public class TMP_Text : Behaviour
    {
        public string text = "";
    }
}

namespace DG.Tweening
{
    public enum Ease { OutQuad, InOutSine }
    public enum LoopType { Yoyo }

    /// <summary>
    /// Sets its value each frame along the ease; it ends after its duration unless it loops.
    /// </summary>
    public class Tween
    {
        internal Action<float> apply;
        internal float duration;
        private float elapsed;
        private Ease ease = Ease.OutQuad;
        private int loops = 1;
        private bool yoyo;

        public Tween SetEase(Ease ease) { this.ease = ease; return this; }
        public Tween SetLoops(int loops, LoopType loopType) { this.loops = loops; yoyo = loopType == LoopType.Yoyo; return this; }

        internal bool Step(float deltaTime)
        {
            elapsed += deltaTime;
            bool done = loops != -1 && elapsed >= duration * loops - 1e-6f;
            float t = done ? 1 : elapsed % duration / duration;
            if (!done && yoyo && (int)(elapsed / duration) % 2 == 1) t = 1 - t;
            apply(EaseManager.Evaluate(ease, t));
            return done;
        }
    }

    public static class DOTween
    {
        private static List<Tween> tweens = new List<Tween>();

        public static Tween To(Func<float> getter, Action<float> setter, float endValue, float duration)
        {
            float start = getter();
            return Add(new Tween { duration = duration, apply = t => setter(start + (endValue - start) * t) });
        }

        internal static Tween Add(Tween tween) { tweens.Add(tween); return tween; }
        internal static void Update(float deltaTime) => tweens.RemoveAll(t => t.Step(deltaTime));
        internal static void Clear() => tweens.Clear();
    }

    public static class ShortcutExtensions
    {
        public static Tween DOMove(this Transform target, Vector3 endValue, float duration)
        {
            var start = target.position;
            return DOTween.Add(new Tween { duration = duration, apply = t => target.position = start + (endValue - start) * t });
        }
    }
}

namespace DG.Tweening.Core.Easing
{
    public static class EaseManager
    {
        public static float Evaluate(Ease ease, float t) => ease == Ease.InOutSine ? (1 - (float)Math.Cos(Math.PI * t)) / 2 : t * (2 - t);
    }
}

namespace Unity.Mathematics
{
    public static class math
    {
        public static float max(float x, float y) => Math.Max(x, y);
    }
}
