// A plain stand-in of the Unity engine, written from the game's callers: not Unity itself.
// Nothing is drawn, played or simulated: components keep what the scripts set on them for the host to show.
namespace UnityEngine
{
    public class Camera : Component
    {
        public static Camera main { get; } = new Camera();
        /// <summary>Screen and world are one to one.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
    }

    public class LineRenderer : Component
    {
        Vector3 start, end;
        public bool enabled = true;
        public void SetPosition(int index, Vector3 position) { if (index == 0) { start = position; } else { end = position; } }
        public Vector3 GetPosition(int index) { return index == 0 ? start : end; }
    }

    public class ParticleSystem : Component
    {
        public Color startColor;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class SpriteRenderer : Component
    {
        public Color color;
    }

    public class MeshRenderer : Component
    {
        public int sortingOrder;
    }

    /// <summary>No animation is played, so its parameters are not kept.</summary>
    public class Animator : Component
    {
        public void SetInteger(string name, int value) { }
    }

    public enum ForceMode2D { Force, Impulse }

    /// <summary>No physics is simulated: a force only adds to the velocity.</summary>
    public class Rigidbody2D : Component
    {
        public Vector3 velocity;
        public void AddForce(Vector3 force, ForceMode2D mode) { velocity += mode == ForceMode2D.Impulse ? force : force * Time.deltaTime; }
    }

    public class AudioClip : Object { }

    /// <summary>Prints the name of the clip it plays.</summary>
    public class AudioSource : Component
    {
        public AudioClip clip;
        public bool loop;
        public void Play() { Debug.Log("sound: " + clip.name + (loop ? " (loop)" : "")); }
        public void PlayOneShot(AudioClip clip) { Debug.Log("sound: " + clip.name); }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}
