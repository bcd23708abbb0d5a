// Stand-in for the Unity engine's built-in components (Unity is a host and is not rebuilt here):
// plain state for animation and sound, sphere colliders, and bodies and agents that move.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        // The current state's name; the host sets it, as the clips would.
        public string state = "Grounded";
        // Every trigger set, in order.
        public readonly List<string> triggers = new List<string>();
        readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public void SetBool(string name, bool value) => values[name] = value ? 1 : 0;
        public bool GetBool(string name) => GetFloat(name) != 0;
        public void SetFloat(string name, float value) => values[name] = value;
        public float GetFloat(string name) => values.TryGetValue(name, out float value) ? value : 0;
        public void SetTrigger(string name) => triggers.Add(name);
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(state);
    }

    public struct AnimatorStateInfo
    {
        readonly string name;
        public AnimatorStateInfo(string name) { this.name = name; }
        public bool IsName(string name) => this.name == name;
    }

    public class RuntimeAnimatorController : Object { }

    public class AudioClip : Object { }

    // Records what it is asked to play; it makes no sound.
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool isPlaying;
        public readonly List<AudioClip> oneShots = new List<AudioClip>();

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
        public void PlayOneShot(AudioClip clip) => oneShots.Add(clip);
    }

    // Walks straight to its destination at speed, facing its way, until within stoppingDistance.
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        public float stoppingDistance;
        Vector3? destination;

        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        public float remainingDistance => destination == null ? 0 : Vector3.Distance(transform.position, destination.Value);

        internal override void Step(float deltaTime)
        {
            if (remainingDistance <= stoppingDistance)
                return;
            Vector3 way = destination.Value;
            transform.position = Vector3.MoveTowards(transform.position, way, speed * deltaTime);
            way.y = transform.position.y;
            transform.LookAt(way);
        }
    }

    // Every collider is a sphere of radius, scaled by its object's x scale.
    public class Collider : Component
    {
        public bool enabled = true;
        public float radius = 0.5f;
        internal float size => radius * transform.localScale.x;
    }

    public class BoxCollider : Collider { }

    public class CapsuleCollider : Collider { }

    public class Rigidbody : Component
    {
        public Vector3 velocity;

        internal override void Step(float deltaTime) => transform.position += velocity * deltaTime;
    }

    public class Camera : Behaviour { }

    public class Canvas : Behaviour { }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color;
    }
}
