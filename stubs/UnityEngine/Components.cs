// Stand-in for the Unity engine's built-in components, assets, UI buttons, events and scene
// loading. Sounds, particles and animations are not played: each writes a line to the trace.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A named placeholder for a picture.</summary>
    public class Sprite : Object
    {
        public Sprite(string name)
        {
            this.name = name;
        }
    }

    /// <summary>A named placeholder for a sound.</summary>
    public class AudioClip : Object
    {
        public AudioClip(string name)
        {
            this.name = name;
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public Vector2 size = new Vector2(1f, 1f);
        public bool flipY;
        public int sortingOrder;

        public Bounds bounds => Bounds.Of(transform, size);
    }

    public class BoxCollider2D : Behaviour
    {
        public Vector2 size = new Vector2(1f, 1f);

        public Bounds bounds => Bounds.Of(transform, size);
    }

    public class Animator : Behaviour
    {
        public void Play(string stateName)
        {
            Engine.Log("animation " + name + " " + stateName);
        }
    }

    public class ParticleSystem : Component
    {
        public void Play()
        {
            Engine.Log("particles " + name + " play");
        }

        public void Stop()
        {
            Engine.Log("particles " + name + " stop");
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;

        public void Play()
        {
            // With no clip set this throws, unlike Unity, which then plays nothing.
            Engine.Log((loop ? "loop " : "sound ") + clip.name);
        }

        public void Stop()
        {
            // This also throws with no clip set, whereas Unity's Stop does nothing.
            Engine.Log("stop " + clip.name);
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            Engine.Log("sound " + oneShot.name);
        }
    }

    /// <summary>
    /// An orthographic camera five units high each side of its centre, on a 1600 by 1000 screen.
    /// </summary>
    public class Camera : Behaviour
    {
        public static Camera main;
        /// <summary>
        /// The screen size is fixed here, unlike Unity, which uses the real screen.
        /// </summary>
        const float halfHeight = 5f, screenWidth = 1600f, screenHeight = 1000f;
        const float unitsPerPixel = 2f * halfHeight / screenHeight;

        internal override void Added()
        {
            // Each camera added becomes main, the last one winning, unlike Unity, whose main is
            // the first enabled camera tagged MainCamera.
            main = this;
        }

        public Vector3 ScreenToWorldPoint(Vector3 point)
        {
            Vector3 centre = transform.position;
            return new Vector3(centre.x + (point.x - screenWidth / 2) * unitsPerPixel, centre.y + (point.y - screenHeight / 2) * unitsPerPixel, centre.z + point.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 point)
        {
            Vector3 centre = transform.position;
            return new Vector3((point.x - centre.x) / unitsPerPixel + screenWidth / 2, (point.y - centre.y) / unitsPerPixel + screenHeight / 2, point.z - centre.z);
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void Invoke()
        {
            listeners.ForEach(call => call());
        }
    }
}

namespace UnityEngine.UI
{
    public class Button : Behaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>At the next frame every object not kept is destroyed and the scene is built.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.sceneToLoad = sceneBuildIndex;
        }
    }
}
