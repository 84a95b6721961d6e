// The host's commands: wait, tap, call, touch, drag, key, add, show.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
    static class Commands
    {
        /// <summary>
        /// w[0] picks the command and the words after it are its arguments, read by position; most
        /// commands end by advancing the engine a frame so their effect has run before the next
        /// line.
        /// </summary>
        public static void Run(string[] w)
        {
            switch (w[0])
            {
                case "wait":
                    Engine.RunFor(Number(w[1]));
                    break;
                case "tap":
                    // tap and call act only on an object that is both found and active in the
                    // hierarchy; Find and Live print the reason when they refuse.
                    if (Find(w[1]) is GameObject tapped && Live(tapped, w[1]))
                        Act(() => Tap(tapped, w[1]));
                    break;
                case "call":
                    if (Find(w[1]) is GameObject target && Live(target, w[1]))
                        Act(() => Call(target, w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null));
                    break;
                case "touch":
                    // Any phase word other than down, move or up throws with the usage text.
                    var phase = w[1] == "down" ? TouchPhase.Began : w[1] == "move" ? TouchPhase.Moved : w[1] == "up" ? TouchPhase.Ended
                        : throw new ArgumentException("touch down|move|up X Y");
                    Touch(phase, Number(w[2]), Number(w[3]));
                    break;
                case "drag":
                    // The word count must be odd and at least five: "drag" plus two or more X Y
                    // pairs. For "drag 0 0 10 10", Began goes at (0,0), Moved at (10,10) and Ended
                    // at (10,10), so the last point is both moved to and released on.
                    if (w.Length < 5 || w.Length % 2 == 0)
                        throw new ArgumentException("drag X1 Y1 X2 Y2 ...");
                    Touch(TouchPhase.Began, Number(w[1]), Number(w[2]));
                    for (int i = 3; i < w.Length; i += 2)
                        Touch(TouchPhase.Moved, Number(w[i]), Number(w[i + 1]));
                    Touch(TouchPhase.Ended, Number(w[w.Length - 2]), Number(w[w.Length - 1]));
                    break;
                case "key":
                    // The key name is matched to KeyCode ignoring case, so "space" and "Space"
                    // both work; an unknown name throws.
                    Input.PressKey(Enum.Parse<KeyCode>(w[1], true));
                    Engine.Frame();
                    break;
                case "add":
                    if (Find(w[1]) is GameObject parent)
                    {
                        var type = Scene.Need(w[2]);
                        if (type == null)
                            break;
                        // When Scene.Need gives no type, nothing is added; otherwise the add is
                        // bracketed by BeginLoad and EndLoad before a frame runs.
                        Engine.BeginLoad();
                        Scene.Add(parent.transform, type);
                        Engine.EndLoad();
                        Engine.Frame();
                    }
                    break;
                case "show":
                    // With a path, only that subtree is printed; without one, every root object is
                    // printed.
                    if (w.Length > 1)
                    {
                        if (Find(w[1]) is GameObject shown)
                            Show(shown.transform, 0);
                    }
                    else
                        foreach (var root in Roots())
                            Show(root.transform, 0);
                    break;
                default:
                    Console.WriteLine("unknown command " + w[0]);
                    break;
            }
        }

        /// <summary>
        /// Parsing uses the invariant culture, so "1.5" reads the same under any locale; text that
        /// is not a number throws.
        /// </summary>
        static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

        static void Act(Action action)
        {
            // The action runs on the engine's loop rather than directly here, and then one frame
            // is advanced.
            Engine.RunOnLoop(action);
            Engine.Frame();
        }

        static void Touch(TouchPhase phase, float x, float y)
        {
            Input.SetPointer(phase, new Vector2(x, y));
            Engine.Frame();
        }

        static GameObject[] Roots()
        {
            return Engine.RootObjects();
        }

        /// <summary>A slash path of names from a root object; "name#n" is the n-th (from 0) of same-named siblings.</summary>
        static GameObject Find(string path)
        {
            // Each part of the path is matched among the current level's transforms. For
            // "Canvas/Tile#2", the first root named Canvas is taken, then the third child named
            // Tile. A '#' at the very start, or a suffix that is not all digits, leaves the part
            // as a literal name.
            Transform found = null;
            var level = Engine.RootObjects().Select(g => g.transform).ToList();
            foreach (var part in path.Split('/'))
            {
                var hash = part.LastIndexOf('#');
                int index = hash > 0 && int.TryParse(part.Substring(hash + 1), out var n) ? n : 0;
                var name = hash > 0 && part.Substring(hash + 1).All(char.IsDigit) ? part.Substring(0, hash) : part;
                found = level.Where(t => t.name == name).Skip(index).FirstOrDefault();
                if (found == null)
                {
                    Console.WriteLine("no object at " + path);
                    return null;
                }
                // Enumerating a Transform yields its direct children, so each part goes down
                // exactly one level.
                level = found.Cast<Transform>().ToList();
            }
            return found.gameObject;
        }

        /// <summary>
        /// Produces the same "name#n" form that Find reads, so a label printed by show can be
        /// pasted into a path. The first of the same-named siblings gets the plain name, and the
        /// third gets "name#2".
        /// </summary>
        static string Label(Transform t)
        {
            var siblings = t.parent == null ? Engine.RootObjects().Select(g => g.transform).ToList() : t.parent.Cast<Transform>().ToList();
            var index = siblings.Where(s => s.name == t.name).ToList().IndexOf(t);
            return index > 0 ? t.name + "#" + index : t.name;
        }

        static bool Live(GameObject go, string path)
        {
            if (!go.activeInHierarchy)
                Console.WriteLine("not active: " + path);
            return go.activeInHierarchy;
        }

        static void Tap(GameObject go, string path)
        {
            // The first parameterless public Press method found on a MonoBehaviour wins; after
            // that, a Button's onClick is invoked or a Toggle's isOn is flipped, matched by type
            // name alone.
            foreach (var c in go.GetComponents<MonoBehaviour>())
                if (c.GetType().GetMethod("Press", Type.EmptyTypes) is MethodInfo press)
                {
                    Invoke(press, c, null);
                    return;
                }
            foreach (var c in go.GetComponents<Component>())
            {
                if (c.GetType().Name == "Button")
                {
                    var onClick = Member(c, "onClick");
                    Invoke(onClick.GetType().GetMethod("Invoke", Type.EmptyTypes), onClick, null);
                    return;
                }
                if (c.GetType().Name == "Toggle")
                {
                    var isOn = c.GetType().GetProperty("isOn");
                    isOn.SetValue(c, !(bool)isOn.GetValue(c));
                    return;
                }
            }
            Console.WriteLine("nothing to tap at " + path);
        }

        static void Call(GameObject go, string method, string arg)
        {
            // Every public instance method with this name on every component is tried in turn; the
            // first whose leading non-delegate parameters all convert from the words is invoked.
            foreach (var c in go.GetComponents<Component>())
                foreach (var m in c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public).Where(m => m.Name == method))
                {
                    // Trailing callbacks (a harness's onResult/onError) are passed as null.
                    var ps = m.GetParameters().TakeWhile(p => !typeof(Delegate).IsAssignableFrom(p.ParameterType)).ToArray();
                    // A method with one parameter gets the whole rest of the line, so a string
                    // with spaces stays whole; with more parameters, "3 4" splits into two words.
                    var words = arg == null ? new string[0] : ps.Length > 1 ? arg.Split(' ') : new[] { arg };
                    var values = new object[m.GetParameters().Length];
                    // Delegate parameters must all come after the others, and their slots in
                    // values stay null; the count check runs first, so words[i] stays in range
                    // during conversion.
                    if (words.Length == ps.Length && m.GetParameters().Skip(ps.Length).All(p => typeof(Delegate).IsAssignableFrom(p.ParameterType)) && ps.Select((p, i) => Convert(words[i], p.ParameterType, out values[i])).All(ok => ok))
                    {
                        Invoke(m, c, values);
                        return;
                    }
                }
            Console.WriteLine("no method " + method + (arg == null ? "()" : "(" + arg + ")") + " at " + go.name);
        }

        /// <summary>
        /// Only string, int, float and bool are supported; any other parameter type fails, so that
        /// method overload is skipped.
        /// </summary>
        static bool Convert(string s, Type t, out object value)
        {
            value = null;
            if (t == typeof(string))
                value = s;
            else if (t == typeof(int) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i))
                value = i;
            else if (t == typeof(float) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var f))
                value = f;
            else if (t == typeof(bool) && bool.TryParse(s, out var b))
                value = b;
            return value != null;
        }

        static void Invoke(MethodInfo m, object target, object[] args)
        {
            try
            {
                m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                // Reflection wraps whatever the invoked method throws, so the inner exception is
                // logged instead, and the host carries on.
                Debug.LogException(e.InnerException ?? e);
            }
        }

        static object Member(object o, string name)
        {
            var t = o.GetType();
            // A property is tried first and then a field; the result is null when the type has
            // neither.
            return t.GetProperty(name)?.GetValue(o) ?? t.GetField(name)?.GetValue(o);
        }

        static void Show(Transform t, int depth)
        {
            // An inactive object is skipped together with all of its children.
            if (!t.gameObject.activeInHierarchy)
                return;
            var p = t.position;
            // Each line is indented two spaces per depth and shows the label with the world x and
            // y to at most two decimals, plus any text, toggle state or non-zero TypeChar letter.
            var line = new string(' ', depth * 2) + Label(t) + string.Format(CultureInfo.InvariantCulture, " ({0:0.##}, {1:0.##})", p.x, p.y);
            foreach (var c in t.GetComponents<Component>())
            {
                var n = c.GetType().Name;
                if (n == "Text" || n == "TextMesh")
                    line += " \"" + Member(c, "text") + "\"";
                if (n == "Toggle")
                    line += true.Equals(Member(c, "isOn")) ? " on" : " off";
                if (Member(c, "TypeChar") is char letter && letter != '\0')
                    line += " [" + letter + "]";
            }
            Console.WriteLine(line);
            foreach (Transform child in t)
                Show(child, depth + 1);
        }
    }
}
