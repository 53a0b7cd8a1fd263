// Stand-in for the Unity engine, not part of the game: position, rotation and the hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        internal Transform()
        {
        }

        /// <summary>
        /// Each position stands alone here: children don't move with their parent, unlike Unity,
        /// where a child follows its parent's moves.
        /// </summary>
        public Vector3 position { get; set; }

        public Quaternion rotation { get; set; }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public void SetParent(Transform newParent)
        {
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            Engine.Refresh(gameObject);
        }

        public void Rotate(float x, float y, float z)
        {
            rotation = Quaternion.Euler(rotation.eulerAngles + new Vector3(x, y, z));
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }
}
