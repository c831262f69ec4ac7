// What `show` prints: the scene, the active texts, buttons, toggles, bars, panels and images of
// the UI, and the tagged world objects in the camera's view relative to the player.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RyanaHost
{
    public static class ScreenText
    {
        /// <summary>
        /// Builds the slash path from the root down, in the same form that Commands.Find accepts.
        /// </summary>
        public static string PathOf(Transform t) { return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name; }

        /// <summary>
        /// Prints at most two decimals, drops trailing zeros and uses a dot: 1.5 prints 1.5, 2.0
        /// prints 2 and 0.333 prints 0.33.
        /// </summary>
        static string F(float v) { return v.ToString("0.##", CultureInfo.InvariantCulture); }

        public static string Show()
        {
            StringBuilder sb = new StringBuilder();
            Transform[] all = UnityEngine.Object.FindObjectsOfType<Transform>();
            sb.AppendLine("scene: " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + "  time: " + F(Time.time) + (Time.timeScale == 0 ? " (paused)" : ""));
            // Newlines inside a text are escaped, so each entry stays on one output line.
            foreach (Text t in all.Select(x => x.GetComponent<Text>()).Where(x => x != null && x.enabled && x.text != ""))
                sb.AppendLine("text " + PathOf(t.transform) + ": " + t.text.Replace("\n", "\\n"));
            GameObject selected = EventSystem.current != null ? EventSystem.current.currentSelectedGameObject : null;
            foreach (Button b in all.Select(x => x.GetComponent<Button>()).Where(x => x != null && x.enabled))
                sb.AppendLine("button " + PathOf(b.transform) + (b.interactable ? "" : " (disabled)") + (b.gameObject == selected ? " (selected)" : ""));
            foreach (Toggle t in all.Select(x => x.GetComponent<Toggle>()).Where(x => x != null && x.enabled))
                sb.AppendLine("toggle " + PathOf(t.transform) + ": " + (t.isOn ? "on" : "off") + (t.gameObject == selected ? " (selected)" : ""));
            foreach (Scrollbar s in all.Select(x => x.GetComponent<Scrollbar>()).Where(x => x != null))
                sb.AppendLine("scrollbar " + PathOf(s.transform) + ": " + F(s.value));
            // A bar's fill is read from its x scale; for example, a bar scaled to 0.25 prints
            // 0.25.
            foreach (BarController bar in all.Select(x => x.GetComponent<BarController>()).Where(x => x != null))
                sb.AppendLine("bar " + PathOf(bar.transform) + ": " + F(bar.transform.localScale.x));
            // Panels are picked by their name prefix alone; no component or enabled check is made
            // for them here.
            foreach (Transform p in all.Where(x => x.name.StartsWith("Panel") || x.name.StartsWith("Dlg") || x.name.StartsWith("UIIcon")))
                sb.AppendLine("panel " + PathOf(p));
            // overrideSprite is preferred over sprite, and the alpha is printed only when it is
            // below 1.
            foreach (Image i in all.Select(x => x.GetComponent<Image>()).Where(x => x != null && x.enabled && (x.overrideSprite ?? x.sprite) != null))
                sb.AppendLine("image " + PathOf(i.transform) + ": " + (i.overrideSprite ?? i.sprite).name + (i.color.a < 1 ? " alpha " + F(i.color.a) : ""));
            GameObject player = GameObject.FindWithTag("Player");
            Camera cam = Camera.main;
            if (player != null && cam != null)
            {
                Vector3 pp = player.transform.position, cp = cam.transform.position;
                // The view is an orthographic box: its half height is orthographicSize and its
                // half width scales that by the screen aspect. For example, size 5 on a 1920×1080
                // screen gives halfW 5 × 1920 / 1080 ≈ 8.89.
                float halfW = cam.orthographicSize * UnityEngine.Screen.width / UnityEngine.Screen.height;
                sb.AppendLine("player at " + F(pp.x) + ", " + F(pp.y));
                // UI objects (RectTransforms) and the untagged, camera, player and game-controller
                // tags are left out.
                foreach (Transform t in all.Where(x => x.tag != "Untagged" && x.tag != "MainCamera" && x.tag != "Player" && x.tag != "GameController" && !(x is RectTransform)))
                {
                    Vector3 p = t.position;
                    // An object counts as in view when its position lies inside the box, and its
                    // size is not considered. Positions print relative to the player, so "at 3, 0"
                    // means three units to the player's right.
                    if (Math.Abs(p.x - cp.x) <= halfW && Math.Abs(p.y - cp.y) <= cam.orthographicSize)
                        sb.AppendLine("world " + t.tag + " " + t.name + " at " + F(p.x - pp.x) + ", " + F(p.y - pp.y));
                }
            }
            return sb.ToString();
        }
    }
}
