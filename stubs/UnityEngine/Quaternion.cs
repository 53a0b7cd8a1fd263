// Stand-in for the Unity engine, not part of the game: a rotation, kept as its Euler angles.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Quaternion
    {
        public Vector3 eulerAngles;

        public static Quaternion identity
        {
            get { return new Quaternion(); }
        }

        public static Quaternion Euler(Vector3 euler)
        {
            return new Quaternion { eulerAngles = new Vector3(euler.x % 360, euler.y % 360, euler.z % 360) };
        }
    }
}
