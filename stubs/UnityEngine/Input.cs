// Stand-in for the Unity engine (UnityEngine, 3.x era API), not the engine itself: a touch
// screen device of 2048x1536 pixels with one finger that the host presses, moves and lifts; the
// mouse mirrors it. The camera maps one world unit to one pixel, centred on its x and y.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; internal set; }
        public TouchPhase phase { get; internal set; }
    }

    public static class Input
    {
        private static readonly Queue<Touch> _queued = new Queue<Touch>();
        private static Touch[] _touches = new Touch[0];
        private static bool _down;
        private static Vector2 _last;

        /// <summary>The finger touches the screen at x, y (pixels from the bottom left) in the next frame.</summary>
        public static void Press(float x, float y) { _queued.Enqueue(new Touch { position = new Vector2(x, y), phase = TouchPhase.Began }); }

        /// <summary>The finger moves to x, y in the next queued frame.</summary>
        public static void Move(float x, float y) { _queued.Enqueue(new Touch { position = new Vector2(x, y), phase = TouchPhase.Moved }); }

        /// <summary>The finger leaves the screen in the next queued frame.</summary>
        public static void Release() { _queued.Enqueue(new Touch { position = _queued.Count > 0 ? Last(_queued).position : _last, phase = TouchPhase.Ended }); }

        public static bool pending { get { return _queued.Count > 0; } }

        private static Touch Last(Queue<Touch> queue) { Touch t = default(Touch); foreach (Touch q in queue) t = q; return t; }

        internal static void Clear()
        {
            _queued.Clear();
            _touches = new Touch[0];
            _down = false;
            _last = Vector2.zero;
        }

        internal static void NextFrame()
        {
            if (_queued.Count > 0)
            {
                Touch t = _queued.Dequeue();
                _touches = new[] { t };
                _down = t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled;
                _last = t.position;
            }
            else _touches = _down ? new[] { new Touch { position = _last, phase = TouchPhase.Stationary } } : new Touch[0];
        }

        internal static bool Began(out Touch touch)
        {
            touch = _touches.Length > 0 ? _touches[0] : default(Touch);
            return _touches.Length > 0 && touch.phase == TouchPhase.Began;
        }

        private static bool Phase(TouchPhase phase) { return _touches.Length > 0 && _touches[0].phase == phase; }

        public static Touch[] touches { get { return (Touch[])_touches.Clone(); } }
        public static int touchCount { get { return _touches.Length; } }
        public static Vector3 mousePosition { get { return _last; } }

        public static bool GetMouseButton(int button) { return button == 0 && _touches.Length > 0 && _down; }
        public static bool GetButton(string buttonName) { return buttonName == "Fire1" && GetMouseButton(0); }
        public static bool GetButtonDown(string buttonName) { return buttonName == "Fire1" && Phase(TouchPhase.Began); }
        public static bool GetButtonUp(string buttonName) { return buttonName == "Fire1" && Phase(TouchPhase.Ended); }
    }

    public static class Screen
    {
        public static int width { get { return 2048; } }
        public static int height { get { return 1536; } }
    }

    public class Camera : Behaviour
    {
        /// <summary>The enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in Host.SceneObjects())
                {
                    Camera c = go.active && go.tag == "MainCamera" ? go.camera : null;
                    if (c && c.enabled) return c;
                }
                return null;
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 eye = transform.position;
            return new Vector3(eye.x + position.x - Screen.width / 2f, eye.y + position.y - Screen.height / 2f, eye.z + position.z);
        }

        public Ray ScreenPointToRay(Vector3 position) { return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0)), Vector3.forward); }
    }
}
