/*
 * Hosts one device. Start brings the engine up on the device's data folder, points PhotonNetwork
 * at the shared cloud, installs Scene.Build as the scene builder, loads scene 0 and runs one
 * frame, then hands back Command as the device's only entry. Command splits each line on spaces
 * and turns the first word into a frame, a click, typed text, key, mouse or axis input, or a
 * printout of the screen, flushing the log after each. Click, type and show all find UI by
 * scanning active objects through Active and Matches.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// One device, loaded in its own context: starts the engine on its data folder and the given
    /// cloud, builds the scene, and turns commands into frames, input and clicks, or prints the screen.
    /// </summary>
    public static class Device
    {
        /// <summary>
        /// Init runs first, so the print callback and data folder are set before the scene is built
        /// and its first frame runs.
        /// </summary>
        public static Func<string, bool> Start(PhotonCloud.Cloud cloud, string dataDirectory, int number, Action<string> print)
        {
            Engine.Init(dataDirectory, print, number);
            PhotonNetwork.Server = cloud;
            Engine.SceneBuilder = Scene.Build;
            Engine.LoadScene(0);
            Engine.Frame();
            return Command;
        }

        /// <summary>Runs one command; false once the game has quit.</summary>
        static bool Command(string line)
        {
            // Arguments are read by index, so a type, key, mouse, mousebutton or axis command that
            // lacks one throws instead of printing a message.
            string[] words = line.Split(' ');
            // Everything from the third word on, spaces kept: "type NameInput Ann Lee" gives "Ann
            // Lee", and "key Space down" gives "down".
            string rest = words.Length > 2 ? string.Join(" ", words.Skip(2)) : string.Empty;
            switch (words[0])
            {
                case "frame":
                    Engine.Frame();
                    break;
                case "click":
                    Click(string.Join(" ", words.Skip(1)));
                    break;
                case "type":
                    Text text = Active<Text>().FirstOrDefault(t => Matches(t.gameObject, words[1]));
                    if (text != null)
                    {
                        text.text = rest;
                    }
                    else
                    {
                        Engine.Print("no such text: " + words[1]);
                    }
                    break;
                case "key":
                    // Key names parse regardless of case, so "key space down" presses Space; any
                    // last word but "down" releases it, and an unknown key name throws.
                    Engine.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), words[1], true), rest == "down");
                    break;
                case "mouse":
                    Engine.SetMousePosition(new Vector3(Number(words[1]), Number(words[2]), 0));
                    break;
                case "mousebutton":
                    Engine.SetMouseButton(int.Parse(words[1]), rest == "down");
                    break;
                case "axis":
                    Engine.SetAxis(words[1], Number(words[2]));
                    break;
                case "show":
                    Show();
                    break;
                default:
                    Engine.Print("unknown command: " + line);
                    break;
            }
            Engine.FlushLog();
            // False tells the driver the game asked to quit, after which this device is sent
            // nothing more.
            return !Engine.QuitRequested;
        }

        static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

        static T[] Active<T>()
        {
            // Only objects active in the hierarchy count; one object may give several components,
            // in the order of Engine.Objects.
            return Engine.Objects.Where(go => go.activeInHierarchy).SelectMany(go => go.GetComponents<T>()).ToArray();
        }

        /// <summary>
        /// A name with a parent prefix, as Label prints it, is compared with the end of
        /// Engine.PathOf, which picks out one of several objects sharing a name.
        /// </summary>
        static bool Matches(GameObject go, string name) { return go.name == name || Engine.PathOf(go).EndsWith("/" + name); }

        static void Click(string name)
        {
            // Only interactable buttons are found, while toggles match in any state; when both
            // match, the button wins and a toggle is clicked by flipping isOn.
            Button button = Active<Button>().FirstOrDefault(b => b.interactable && Matches(b.gameObject, name));
            Toggle toggle = Active<Toggle>().FirstOrDefault(t => Matches(t.gameObject, name));
            if (button != null)
            {
                button.onClick.Invoke();
            }
            else if (toggle != null)
            {
                toggle.isOn = !toggle.isOn;
            }
            else
            {
                Engine.Print("no such button: " + name);
            }
        }

        /// <summary>The screen, then each active text, button and toggle, then the tagged world objects in view.</summary>
        static void Show()
        {
            // The screen is the main menu's gameState, reached through MultiplayerManager; "none"
            // when that object or its menu is missing.
            GameObject manager = GameObject.Find("MultiplayerManager");
            MainMenu menu = manager != null ? manager.GetComponent<MultiplayerManager>().GetMainMenu : null;
            Engine.Print("screen: " + (menu != null ? menu.gameState.ToString() : "none"));
            // Disabled and empty texts are skipped, and newlines print as a backslash and n so
            // each text stays on one line.
            Text[] texts = Active<Text>().Where(t => t.enabled && t.text != string.Empty).ToArray();
            foreach (Text text in texts)
            {
                Engine.Print(Label(text, texts) + ": " + text.text.Replace("\n", "\\n"));
            }
            Behaviour[] buttons = Active<Behaviour>().Where(b => b is Button || b is Toggle).ToArray();
            foreach (Behaviour b in buttons)
            {
                Button button = b as Button;
                Toggle toggle = b as Toggle;
                Engine.Print("button " + Label(b, buttons) + (button != null && !button.interactable ? " (disabled)" : "") + (toggle != null && toggle.isOn ? " (on)" : ""));
            }
            Camera camera = Camera.main;
            foreach (GameObject go in Engine.Objects.Where(o => o.activeInHierarchy && o.tag != "Untagged" && o.tag != "MainCamera" && o.GetComponent<RectTransform>() == null))
            {
                Vector3 p = go.transform.position, s = camera.WorldToScreenPoint(p);
                if (s.x >= 0 && s.x <= Screen.width && s.y >= 0 && s.y <= Screen.height)
                {
                    Engine.Print(go.tag + " " + go.name + " at (" + Math.Round(p.x) + ", " + Math.Round(p.y) + ") screen (" + Math.Round(s.x) + ", " + Math.Round(s.y) + ")");
                }
            }
        }

        /// <summary>The object's name, or parent/name where other shown objects share it.</summary>
        static string Label(Component c, Component[] shown)
        {
            // Sharing is judged within the list given, texts against texts and buttons against
            // buttons: shown Kills texts under Bar1 and Bar2 print as Bar1/Kills and Bar2/Kills, a
            // lone one as Kills.
            bool shared = shown.Count(o => o.gameObject.name == c.gameObject.name) > 1;
            return shared && c.transform.parent != null ? c.transform.parent.name + "/" + c.gameObject.name : c.gameObject.name;
        }
    }
}
