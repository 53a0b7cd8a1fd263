// Stand-in for the Unity engine, not part of the game: sprites, materials, sound, physics bodies
// and animators, as far as the scripts use them; nothing is drawn or heard.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();

        public Vector2 GetTextureOffset(string name)
        {
            return offsets.GetValueOrDefault(name);
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            offsets[name] = value;
        }
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public Sprite sprite;
        public Material sharedMaterial;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        /// <summary>
        /// There is no sound device: the clip's name is logged.
        /// </summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            if (clip != null)
            {
                Debug.Log("Playing " + clip.name);
            }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 position
        {
            get { return transform.position; }
            set { transform.position = value; }
        }

        public void MovePosition(Vector3 position)
        {
            transform.position = position;
        }
    }

    public struct AnimatorStateInfo
    {
    }

    public class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    /// <summary>
    /// Has one state, entered on its first frame, which calls the behaviours it holds.
    /// </summary>
    public class Animator : Behaviour
    {
        public List<StateMachineBehaviour> behaviours;
        readonly HashSet<string> triggers = new HashSet<string>();

        public void SetTrigger(string name)
        {
            triggers.Add(name);
        }

        public bool GetBool(string name)
        {
            return triggers.Contains(name);
        }

        void Start()
        {
            foreach (StateMachineBehaviour behaviour in behaviours)
            {
                behaviour.OnStateEnter(this, new AnimatorStateInfo(), 0);
            }
        }
    }
}
