// The player's side: typed commands turned into clicks, taps, drags, keys and time, each answered
// with what it changed on screen.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using AppodealAds.Unity.Api;
using Facebook.Unity;
using Facebook.Unity.Example;
using InGame;
using InGame.Monkey;
using InGame.RoomLevel;
using InGame.Tutorial;
using UI.PopUps;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Host
{
    public class Commands
    {
        public readonly Scene Scene;

        public bool Quit { get; private set; }

        public Commands(Scene scene)
        {
            Scene = scene;
        }

        /// <summary>
        /// Runs one command line and returns what it printed: the game's log lines, then the full
        /// screen (show, objects) or the screen lines that changed.
        /// </summary>
        public string Run(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
            {
                return "";
            }
            string[] words = line.Split(' ', 2);
            string verb = words[0].ToLowerInvariant(), arg = words.Length > 1 ? words[1].Trim() : "";
            TextWriter console = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            string result;
            try
            {
                if (verb == "show")
                {
                    result = string.Join("\n", ScreenLines()) + "\n";
                }
                else if (verb == "objects")
                {
                    result = string.Join("\n", ActiveObjects().Select(o => o.label + Place(o.go))) + "\n";
                }
                else
                {
                    List<string> before = ScreenLines();
                    result = Do(verb, arg) + Diff(before, ScreenLines());
                }
            }
            catch (Exception e)
            {
                result = "error: " + e.Message + "\n";
            }
            finally
            {
                Console.SetOut(console);
            }
            return log + result;
        }

        string Do(string verb, string arg)
        {
            switch (verb)
            {
                case "click":
                    return Click(arg);
                case "tap":
                    EngineLoop.MouseDown(Find(arg));
                    EngineLoop.Step();
                    return "";
                case "touch":
                    Touch(arg);
                    return "";
                case "drag":
                    string[] names = arg.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
                    if (names.Length < 2)
                    {
                        throw new ArgumentException("drag NAME TO");
                    }
                    Drag(names[0], names[1]);
                    return "";
                case "key":
                    Input.PressKey(Enum.Parse<KeyCode>(arg, true));
                    EngineLoop.Step();
                    return "";
                case "type":
                    string[] field = arg.Split(' ', 2);
                    GUILayout.Type(field[0], field.Length > 1 ? field[1] : "");
                    EngineLoop.Step();
                    return "";
                case "wait":
                    EngineLoop.Advance(float.Parse(arg, CultureInfo.InvariantCulture));
                    return "";
                case "pause":
                case "resume":
                    EngineLoop.SendToAll("OnApplicationPause", verb == "pause");
                    return "";
                case "quit":
                    // A phone pauses an app before it closes it.
                    EngineLoop.SendToAll("OnApplicationPause", true);
                    EngineLoop.SendToAll("OnApplicationQuit");
                    Quit = true;
                    return "";
                case "network":
                    if (arg != "on" && arg != "off")
                    {
                        throw new ArgumentException("network on|off");
                    }
                    // Offline, no ad is loaded and the Graph API fails.
                    Appodeal.SetLoadedForTests(arg == "on");
                    FB.FailApiForTests(arg == "off");
                    return "network " + arg + "\n";
                default:
                    return "unknown command: " + verb + " (show, objects, click, tap, touch, drag, key, type, wait, pause, resume, quit, network)\n";
            }
        }

        // A uGUI button on screen by object name, or else a button of the IMGUI menu on screen by its label.
        string Click(string name)
        {
            Button button = ActiveObjects().Where(o => (o.go.name == name || o.label == name) && OnScreen(o.go)).Select(o => o.go.GetComponent<Button>()).FirstOrDefault(b => b != null);
            if (button == null)
            {
                GUILayout.Press(name);
                EngineLoop.Step();
                // No menu button of that label took the press.
                if (GUILayout.Release(name))
                {
                    throw new ArgumentException("no button " + name + " on screen");
                }
                return "pressed menu button " + name + "\n";
            }
            if (!button.interactable)
            {
                return name + " is not interactable\n";
            }
            button.onClick.Invoke();
            EngineLoop.Step();
            return "";
        }

        // Inside the view: a scene object where the camera looks, the canvas's (pixels about its
        // centre) anywhere on the screen.
        static bool OnScreen(GameObject go)
        {
            Vector3 p = go.transform.position;
            if (go.transform is RectTransform)
            {
                return Math.Abs(p.x) <= Screen.width / 2f && Math.Abs(p.y) <= Screen.height / 2f;
            }
            Vector3 view = Camera.main.WorldToViewportPoint(p);
            return view.x >= 0 && view.x <= 1 && view.y >= 0 && view.y <= 1;
        }

        // Where the object is, and a sprite's sort order.
        static string Place(GameObject go)
        {
            Vector3 p = go.transform.position;
            SpriteRenderer sprite = go.GetComponent<SpriteRenderer>();
            return string.Format(CultureInfo.InvariantCulture, " at ({0:0.##}, {1:0.##})", p.x, p.y) + (sprite != null ? " order " + sprite.sortingOrder : "");
        }

        // A finger down on a visible spot of the object and up again a frame later: a short tap.
        void Touch(string name)
        {
            GameObject go = Find(name);
            Vector2 spot = Grip(go) ?? throw new ArgumentException(name + " is covered by other objects");
            var touch = new Touch { fingerId = 0, position = spot, deltaTime = EngineLoop.FrameStep, phase = TouchPhase.Began };
            Input.SetTouch(touch);
            EngineLoop.Step();
            touch.phase = TouchPhase.Ended;
            Input.SetTouch(touch);
            EngineLoop.Step();
            Input.ClearTouches();
            EngineLoop.Step();
        }

        // One finger from a visible spot of the object to the other's place, over a second of frames.
        // The object is the first of its name that no other box covers, unless NAME#k picks one.
        void Drag(string from, string to)
        {
            GameObject source = null;
            Vector2? grip = null;
            foreach (GameObject candidate in Matches(from, null, out int k).Skip(k - 1))
            {
                source = candidate;
                grip = Grip(candidate);
                if (grip != null || k > 1)
                {
                    break;
                }
            }
            if (grip == null)
            {
                throw new ArgumentException(source == null ? "no " + from + " on screen" : from + " is covered by other objects");
            }
            Vector2 start = grip.Value;
            GameObject target = Find(to, source);
            Vector2 end = Camera.main.WorldToScreenPoint(target.transform.position);
            var touch = new Touch { fingerId = 0, position = start, deltaTime = EngineLoop.FrameStep, phase = TouchPhase.Began };
            Input.SetTouch(touch);
            EngineLoop.Step();
            // Objects lying on each other: the finger goes out and back, as a drag must move.
            Vector2 via = Vector2.Distance(start, end) < 40 ? start + new Vector2(100, 0) : Vector2.Lerp(start, end, 0.5f);
            const int moves = 20;
            for (int i = 1; i <= moves; i++)
            {
                float f = i / (float)moves;
                // The finger follows the target while it wanders.
                if (target.activeInHierarchy)
                {
                    end = Camera.main.WorldToScreenPoint(target.transform.position);
                }
                Vector2 position = f < 0.5f ? Vector2.Lerp(start, via, f * 2) : Vector2.Lerp(via, end, f * 2 - 1);
                touch.deltaPosition = position - touch.position;
                touch.position = position;
                touch.phase = i < moves ? TouchPhase.Moved : TouchPhase.Ended;
                Input.SetTouch(touch);
                EngineLoop.Step();
            }
            Input.ClearTouches();
            EngineLoop.Step();
        }

        /// <summary>
        /// An active object by name or alias (Monkey_Room0_3 is a monkey of order 3 in room 0,
        /// Container_Room0 a baby container); NAME#2 is the second such object.
        /// </summary>
        GameObject Find(string name, GameObject other = null)
        {
            GameObject[] found = Matches(name, other, out int k);
            if (found.Length < k)
            {
                throw new ArgumentException("no " + name + " on screen");
            }
            return found[k - 1];
        }

        GameObject[] Matches(string name, GameObject other, out int k)
        {
            int hash = name.LastIndexOf('#');
            if (hash <= 0 || !int.TryParse(name.Substring(hash + 1), out k) || k < 1)
            {
                k = 1;
                hash = name.Length;
            }
            string plain = name.Substring(0, hash);
            return ActiveObjects().Where(o => (o.go.name == plain || o.alias == plain) && o.go != other).Select(o => o.go).ToArray();
        }

        // Where a finger lands on the object: the centre of its box, or else a spot no box added
        // later covers (a touch goes to the last one added).
        static Vector2? Grip(GameObject go)
        {
            BoxCollider2D box = go.GetComponent<BoxCollider2D>();
            if (box == null)
            {
                return Camera.main.WorldToScreenPoint(go.transform.position);
            }
            Bounds b = box.bounds;
            float[] offsets = { 0, -0.4f, 0.4f };
            foreach (float dx in offsets)
            {
                foreach (float dy in offsets)
                {
                    Vector2 spot = new Vector2(b.center.x + dx * b.size.x, b.center.y + dy * b.size.y);
                    if (Physics2D.Raycast(spot, Vector2.zero).collider == box)
                    {
                        return Camera.main.WorldToScreenPoint(spot);
                    }
                }
            }
            return null;
        }

        List<(GameObject go, string alias, string label)> ActiveObjects()
        {
            var list = new List<(GameObject, string, string)>();
            var seen = new Dictionary<string, int>();
            foreach (Transform t in Object.FindObjectsOfType<Transform>())
            {
                GameObject go = t.gameObject;
                seen[go.name] = seen.TryGetValue(go.name, out int n) ? n + 1 : 1;
                string label = seen[go.name] > 1 ? go.name + "#" + seen[go.name] : go.name;
                string alias = Alias(go);
                list.Add((go, alias, alias == null ? label : label + " = " + alias));
            }
            return list;
        }

        static string Alias(GameObject go)
        {
            MonkeyBehaviour monkey = go.GetComponent<MonkeyBehaviour>();
            if (monkey != null && monkey.order > 0)
            {
                return "Monkey_Room" + RoomOf(go) + "_" + monkey.order;
            }
            return go.GetComponent<BabyMonkeyContainerBehaviour>() != null ? "Container_Room" + RoomOf(go) : null;
        }

        // The room whose centre is nearest along x: rooms sit in a row.
        static int RoomOf(GameObject go)
        {
            List<Room> rooms = RoomsManager.Instance.availableRooms;
            return rooms.OrderBy(r => Math.Abs(r.transform.position.x - go.transform.position.x)).First().index;
        }

        /// <summary>
        /// The screen as lines: balances, rooms, tutorial, open pop-ups, buttons, every active text, the
        /// colours set on texts, the images' sprites, then animation states, sounds playing and the IMGUI
        /// menu's last answer.
        /// </summary>
        List<string> ScreenLines()
        {
            GameManager game = GameManager.Instance;
            RoomsManager rooms = RoomsManager.Instance;
            TutorialManager tutorial = TutorialManager.Instance;
            var lines = new List<string>
            {
                "coins: " + game.currentCoins,
                "diamonds: " + game.currentDiamonds,
                "room: " + (rooms.currentRoom ? rooms.currentRoom.index.ToString() : "none"),
            };
            foreach (Room room in rooms.availableRooms)
            {
                string monkeys = string.Join(", ", room.monkeyReferences.Select(r => "order " + r.monkey.order + " x" + r.amount));
                lines.Add("room " + room.index + " monkeys: " + (monkeys.Length > 0 ? monkeys : "none")
                    + (room.containerReference.Count > 0 ? "; containers " + room.containerReference.Count : "")
                    + (room.referencedPlanet.isUnlocked ? "; planet unlocked" : ""));
            }
            lines.Add(tutorial.IsPlaying
                ? "tutorial: part " + tutorial.partIndex + " step " + tutorial.stepIndex + " playing"
                : "tutorial: " + (tutorial.finishedTutorialIndex < 0 ? "none finished" : "part " + tutorial.finishedTutorialIndex + " finished"));
            var popUps = Object.FindObjectsOfType<PopUpBehaviour>().Where(p => p.isShowing).Select(p => p.name)
                .Concat(Object.FindObjectsOfType<GenericPopUpHandler>().Where(h => h.planetObject.activeSelf).Select(h => h.planetObject.name))
                .Concat(Object.FindObjectsOfType<FlyingMonkeyPopUp>().Where(f => f.animationParent.activeSelf).Select(f => f.animationParent.name));
            lines.Add("popups: " + (popUps.Any() ? string.Join(", ", popUps) : "none"));
            lines.AddRange(Object.FindObjectsOfType<Button>().Select(b => "button " + b.name + ": " + (b.interactable ? "on" : "off")));
            Text[] texts = Object.FindObjectsOfType<Text>();
            lines.AddRange(texts.Select(t => t.name + ": " + t.text));
            lines.AddRange(texts.Where(t => t.colorSet).Select(t => "colour " + t.name + ": " + t.color));
            lines.AddRange(Object.FindObjectsOfType<Image>().Where(i => i.sprite != null).Select(i => "image " + i.name + ": " + i.sprite.name));
            lines.AddRange(Object.FindObjectsOfType<Animator>().Where(a => a.CurrentState != null).Select(a => "animation " + a.name + ": " + a.CurrentState));
            lines.AddRange(Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying).Select(s => "sound " + s.name + ": " + s.clip.name + (s.mute ? " (muted)" : "")));
            lines.AddRange(Object.FindObjectsOfType<MenuBase>().Where(m => m.LastResponse != null).Select(m => m.name + ": " + m.LastResponse));
            return lines;
        }

        // The lines that are new, and the keys of lines that went without a replacement.
        static string Diff(List<string> before, List<string> after)
        {
            var gone = new List<string>(before);
            List<string> added = after.Where(line => !gone.Remove(line)).ToList();
            var text = new StringBuilder();
            foreach (string line in added)
            {
                text.AppendLine(line);
            }
            foreach (string line in gone.Where(g => !added.Any(a => Key(a) == Key(g))))
            {
                text.AppendLine(Key(line) + ": (gone)");
            }
            return text.Length > 0 ? text.ToString() : "(no change)\n";
        }

        static string Key(string line)
        {
            int colon = line.IndexOf(": ", StringComparison.Ordinal);
            return colon < 0 ? line : line.Substring(0, colon);
        }
    }
}
