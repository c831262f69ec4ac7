// The host: does the Unity player's part for the game. It registers the scenes and the assets
// that Resources.Load asks for, loads scene 0, runs the player loop and reads one command a line
// from standard input (see README.md).
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RyanaHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            // Set before anything else runs, so every later parse and format, in the host and in
            // the game, uses a dot as the decimal separator whatever the machine's locale is.
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            // Each option takes the argument after it, and an option given last with no value is
            // ignored. A seed that is not an integer makes int.Parse throw before anything is
            // built.
            int iPrefs = Array.IndexOf(args, "--prefs");
            if (iPrefs >= 0 && iPrefs + 1 < args.Length) PlayerPrefs.UseFile(args[iPrefs + 1]);
            int iSeed = Array.IndexOf(args, "--seed");
            if (iSeed >= 0 && iSeed + 1 < args.Length) UnityEngine.Random.InitState(int.Parse(args[iSeed + 1]));

            // Assets are registered before any scene, so scene 0's build can already load them
            // through Resources.
            Assets.Register();
            Engine.RegisterScene(0, "intro", IntroScene.Build);
            Engine.RegisterScene(1, "menu", MenuScene.Build);
            // Build indices 2 to 6 become "level 1" to "level 5". The copy into level gives each
            // lambda its own 0-based index; capturing i directly would give every level the loop's
            // final value, 5.
            for (int i = 0; i < 5; i++) { int level = i; Engine.RegisterScene(2 + i, "level " + (i + 1), () => LevelScene.Build(level)); }
            // The first Step runs Start and the first Update on the intro's behaviours before any
            // command is read.
            Engine.LoadSceneNow(0);
            Engine.Step();

            string line;
            // The loop ends on end of input, on the quit command, or when the game asks to quit
            // during a step; the prefs are saved after the loop in each of these cases.
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                // Anything after # is dropped, so "wait 1 # menu" runs "wait 1", and blank or
                // comment-only lines are skipped.
                line = line.Split('#')[0].Trim();
                if (line.Length == 0) continue;
                if (line == "quit") break;
                // A failing command prints its message after "! " and the session goes on with the
                // next line.
                try { Commands.Run(line); }
                catch (Exception e) { Console.WriteLine("! " + e.Message); }
            }
            PlayerPrefs.Save();
            return 0;
        }
    }

    /// <summary>The typed commands.</summary>
    public static class Commands
    {
        public static void Run(string line)
        {
            // The verb is the text before the first space and rest is everything after it,
            // trimmed; for example "axis Horizontal -1" gives the verb axis and the rest
            // "Horizontal -1".
            string verb = line.Split(' ')[0];
            string rest = line.Substring(verb.Length).Trim();
            // Behaviours created since the last frame get their Start before a UI command reaches
            // them, as they would in the player before any input arrives.
            if (verb == "click" || verb == "toggle" || verb == "hover") Engine.StartPending();
            switch (verb)
            {
                case "wait": Wait(float.Parse(rest, CultureInfo.InvariantCulture)); break;
                case "press": Input.SetPressed(rest, true); break;
                case "release": Input.SetPressed(rest, false); break;
                // The input is held down for exactly one Step and then released.
                case "tap": Input.SetPressed(rest, true); Engine.Step(); Input.SetPressed(rest, false); break;
                case "axis":
                    // The value is the last word, so an axis name may contain spaces. A rest with
                    // no space gives cut -1, and Substring then throws, which Main prints.
                    int cut = rest.LastIndexOf(' ');
                    Input.SetAxis(rest.Substring(0, cut), float.Parse(rest.Substring(cut + 1), CultureInfo.InvariantCulture));
                    break;
                case "joystick": Input.SetJoystickNames(rest == "on" ? new[] { "Controller (Xbox 360 For Windows)" } : new string[0]); break;
                case "click":
                    Button button = Find(rest).GetComponent<Button>();
                    if (button == null) throw new Exception("no button at " + rest);
                    // The button must be active in the hierarchy, enabled and interactable, as a
                    // real click needs; otherwise the command fails and onClick is not invoked.
                    if (!button.gameObject.activeInHierarchy || !button.enabled || !button.interactable) throw new Exception("button not clickable: " + rest);
                    button.onClick.Invoke();
                    break;
                case "toggle":
                    Toggle toggle = Find(rest).GetComponent<Toggle>();
                    if (toggle == null || !toggle.gameObject.activeInHierarchy || !toggle.interactable) throw new Exception("no active toggle at " + rest);
                    toggle.isOn = !toggle.isOn;
                    break;
                case "hover":
                    // The last word chooses enter or exit, and any word other than "on" counts as
                    // exit. The path is the text before that word, and every component on the
                    // object that handles the event gets a fresh PointerEventData.
                    bool on = rest.EndsWith(" on");
                    GameObject target = Find(rest.Substring(0, rest.LastIndexOf(' ')));
                    foreach (Component c in target.GetComponents<Component>())
                    {
                        if (on && c is IPointerEnterHandler enter) enter.OnPointerEnter(new PointerEventData(EventSystem.current));
                        if (!on && c is IPointerExitHandler exit) exit.OnPointerExit(new PointerEventData(EventSystem.current));
                    }
                    break;
                case "show": Console.Write(ScreenText.Show()); break;
                default: throw new Exception("unknown command: " + line);
            }
        }

        static void Wait(float seconds)
        {
            // Seconds become whole frames of Engine.FrameTime, rounded, with at least one. For
            // example, "wait 0.5" gives 0.5 × 60 = 30 Steps, and "wait 0" still gives 1; stepping
            // stops early if the game quits.
            int frames = Math.Max(1, (int)Math.Round(seconds / Engine.FrameTime));
            for (int i = 0; i < frames && !Engine.QuitRequested; i++) Engine.Step();
        }

        /// <summary>An object by its full path from a root of the scene, active or not.</summary>
        public static GameObject Find(string path)
        {
            string[] parts = path.Split('/');
            // Candidate roots come from every Transform found plus the active scene's root list.
            // The first root whose name matches the first segment and that also holds the rest of
            // the path wins, so a same-named root without that child does not stop the search.
            foreach (GameObject root in UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.root.gameObject).Distinct().Concat(Roots()))
            {
                if (root.name != parts[0]) continue;
                // Transform.Find takes the remaining segments as one slash path below the root;
                // for example "Canvas/Panel Loading/Loading Bar" looks for "Panel Loading/Loading
                // Bar" under Canvas.
                Transform t = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts.Skip(1)));
                if (t != null) return t.gameObject;
            }
            throw new Exception("nothing at " + path);
        }

        static GameObject[] Roots() { return UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects(); }
    }
}
