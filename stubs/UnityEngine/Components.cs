// Stand-in for Unity's built-in components: camera, plain 2D physics, rendering, animation and audio (no device).
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        // The enabled camera tagged MainCamera.
        public static Camera main
        {
            get
            {
                foreach (Camera camera in Engine.Components<Camera>())
                {
                    if (camera.tag == "MainCamera")
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        // An orthographic view of a fixed 1080x1920 pixel screen centred on the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            // Unity derives this scale from the actual screen height rather than a fixed 1920.
            float unitsPerPixel = orthographicSize * 2f / 1920f;
            Vector3 centre = transform.position;
            return new Vector3(centre.x + (position.x - 540f) * unitsPerPixel, centre.y + (position.y - 960f) * unitsPerPixel, centre.z + position.z);
        }
    }

    public enum RigidbodyType2D
    {
        Dynamic,
        Kinematic,
        Static
    }

    public sealed class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType;
        public Vector2 velocity;
        public float angularVelocity;
    }

    public class Collider2D : Behaviour
    {
    }

    // A box of this size around the object's world position.
    public sealed class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public sealed class Collision2D
    {
        public Collider2D collider;
    }

    public sealed class HingeJoint2D : Behaviour
    {
        public Rigidbody2D connectedBody;
    }

    public sealed class Sprite : Object
    {
    }

    public sealed class Material : Object
    {
    }

    public sealed class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Material material;
        public string sortingLayerName = "Default";
    }

    // Records the state played on each layer; animation clips are art, so nothing moves.
    public sealed class Animator : Behaviour
    {
        public float speed = 1f;
        public bool applyRootMotion;
        readonly Dictionary<int, string> states = new Dictionary<int, string>();

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            states[layer < 0 ? 0 : layer] = stateName;
        }

        /// <summary>
        /// Not part of Unity's Animator; it reads back the last state name Play set on a layer.
        /// </summary>
        public string State(int layer = 0)
        {
            return states.TryGetValue(layer, out string state) ? state : null;
        }
    }

    public sealed class AudioClip : Object
    {
        public float length;
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        bool playing;

        /// <summary>
        /// Stays true until Pause, with or without a clip; in Unity it turns false when a
        /// non-looping clip ends.
        /// </summary>
        public bool isPlaying { get { return playing; } }

        public void Play()
        {
            playing = true;
        }

        public void Pause()
        {
            playing = false;
        }

        public void UnPause()
        {
            playing = true;
        }
    }
}
