// Scene 1 "menu" (to be filled).
namespace RyanaHost
{
    public static class MenuScene
    {
        public static void Build() { Kit.Go("Main Camera", null, "MainCamera").Add<UnityEngine.Camera>(); }
    }
}
