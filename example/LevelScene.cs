// Scenes 2..6 "level 1".."level 5" (to be filled).
namespace RyanaHost
{
    public static class LevelScene
    {
        public static void Build(int level) { Kit.Go("Main Camera", null, "MainCamera").Add<UnityEngine.Camera>(); }
    }
    public static class LevelAssets
    {
        public static void Register() { }
    }
}
