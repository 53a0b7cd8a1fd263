// Stand-in for the Unity engine, not part of the game: game time, advanced by Engine.Step.
namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }

        public static float deltaTime
        {
            get { return 1f / 60f; }
        }

        public static float fixedDeltaTime
        {
            get { return 0.02f; }
        }
    }
}
