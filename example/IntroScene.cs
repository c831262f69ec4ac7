// Scene 0 "intro": the game manager proxy, the two logos and the loading panel.
using UnityEngine;
using static RyanaHost.Kit;

namespace RyanaHost
{
    public static class IntroScene
    {
        public static void Build()
        {
            Go("Main Camera", null, "MainCamera").Add<Camera>();
            Go("TPGameManagerProxy").Add<TPGameManagerProxy>();
            GameObject canvas = Ui("Canvas", null);
            canvas.Add<UnityEngine.UI.Canvas>();
            GameObject logo1 = Image(canvas.transform, "InitialLogo", "LogoCompany").gameObject;
            GameObject logo2 = Image(canvas.transform, "SecondLogo", "LogoRyana").gameObject;
            GameObject loading = Ui("Panel Loading", logo2.transform).Inactive();
            GameObject bar = Image(loading.transform, "Loading Bar").gameObject;
            canvas.Add<InitialLogoController>(c =>
            {
                c.InitialLogo = logo1; c.DurationIntialLogo = 2f;
                c.SecondLogo = logo2; c.DurationSecondLogo = 2f;
            });
            // El cargador empieza con el segundo logo: enseña la barra y carga el menú
            logo2.Add<SceneLoader>(s => { Set(s, "scene", 1); s.PanelLoading = loading; s.LoadingBar = bar; });
        }
    }
}
