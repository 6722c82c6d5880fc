// Stand-in for the Unity engine's built-in components (UnityEngine): camera, renderers, 2D trigger
// physics, audio source and canvas parts. Nothing is drawn or heard; their state is kept.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 3.6f;

        /// <summary>
        /// The first active camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
                {
                    Camera camera = go.GetComponent<Camera>();
                    if (camera && camera.enabled) return camera;
                }
                return null;
            }
        }

        float halfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

        /// <summary>
        /// Treats every camera as orthographic and unrotated, whereas Unity also applies the
        /// camera's rotation and a perspective projection.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            Vector3 center = transform.position;
            return new Vector3(center.x + (position.x / Screen.width * 2f - 1f) * halfWidth,
                center.y + (position.y / Screen.height * 2f - 1f) * orthographicSize, center.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 center = transform.position;
            return new Vector3(((position.x - center.x) / halfWidth + 1f) / 2f * Screen.width,
                ((position.y - center.y) / orthographicSize + 1f) / 2f * Screen.height, position.z - center.z);
        }
    }

    public class Renderer : Component
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class SkinnedMeshRenderer : Renderer { }

    /// <summary>
    /// The gravity and kinematic settings are only kept here; no body falls or moves, unlike Unity,
    /// whose physics moves the object.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public float angularDrag;
        public float gravityScale = 1f;
        public bool isKinematic;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        internal virtual Rect bounds { get { return new Rect(); } }

        internal Rigidbody2D body
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody2D body = t.GetComponent<Rigidbody2D>();
                    if (body) return body;
                }
                return null;
            }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;

        /// <summary>
        /// The box in world space, scaled by the transform.
        /// </summary>
        internal override Rect bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                Vector3 center = transform.position + Vector3.Scale(scale, offset);
                float width = size.x * System.Math.Abs(scale.x), height = size.y * System.Math.Abs(scale.y);
                return new Rect(center.x - width / 2f, center.y - height / 2f, width, height);
            }
        }
    }

    /// <summary>
    /// OnTriggerEnter2D goes to both objects when two boxes begin to overlap, one of them a trigger
    /// and at least one with a Rigidbody2D.
    /// </summary>
    public static class Physics2D
    {
        /// <summary>
        /// Only OnTriggerEnter2D is sent here, while Unity also sends OnTriggerStay2D and
        /// OnTriggerExit2D and skips pairs whose layers do not collide.
        /// </summary>
        static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

        internal static void step()
        {
            List<Collider2D> colliders = new List<Collider2D>(Object.FindObjectsOfType<Collider2D>());
            colliders.RemoveAll(c => !c.enabled);
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider2D a = colliders[i], b = colliders[j];
                    Rigidbody2D bodyA = a.body, bodyB = b.body;
                    if (!(a.isTrigger || b.isTrigger) || (!bodyA && !bodyB) || bodyA == bodyB || !overlap(a.bounds, b.bounds)) continue;
                    now.Add((a, b));
                    if (touching.Contains((a, b))) continue;
                    enter(a, b);
                    enter(b, a);
                }
            }
            touching = now;
        }

        static bool overlap(Rect a, Rect b)
        {
            return a.x < b.x + b.width && b.x < a.x + a.width && a.y < b.y + b.height && b.y < a.y + a.height;
        }

        static void enter(Collider2D self, Collider2D other)
        {
            if (!self.gameObject.activeInHierarchy) return;
            foreach (MonoBehaviour script in self.GetComponents<MonoBehaviour>()) Engine.Send(script, "OnTriggerEnter2D", other);
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        bool playing;
        float startTime;

        public bool isPlaying { get { return playing && enabled && clip && (loop || Time.unscaledTime - startTime < clip.length); } }

        public void Play()
        {
            playing = true;
            startTime = Time.unscaledTime;
        }

        public void Stop() { playing = false; }

        /// <summary>
        /// Pausing keeps no playback position here: paused time still counts toward the clip's end
        /// after UnPause, while Unity resumes from the paused sample.
        /// </summary>
        public void Pause() { playing = false; }

        public void UnPause() { playing = true; }
    }

    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        public float alpha = 1f;
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public interface ICanvasRaycastFilter
    {
        bool IsRaycastLocationValid(Vector2 screenPoint, Camera eventCamera);
    }
}
