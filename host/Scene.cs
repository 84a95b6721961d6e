// The game's two scenes as Unity would load them: objects, components and every serialized reference
// set before any Awake. Component types come by name from the Game assembly.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// Builds the scene in code: LoadGame makes GameRoot, then one object per name in GameObjects,
    /// and Fill walks each component's serialized fields, making children, prefabs, placeholder
    /// assets and default values so that no reference is left empty. The tables below steer that
    /// walk by key. A key is the declaring type's name plus the field name ("GridView.tilePrefab"),
    /// or, for Extras, also a bare type name. sceneLevel holds the managers already built, so every
    /// field of their type points at the same instance.
    /// </summary>
    static class Scene
    {
        /// <summary>The game scene's objects under GameRoot: the views the contexts bind, then the managers.
        /// GameView comes last: its mediator starts the preload, whose events (PREBUILD_PACK_MENU...) the
        /// other mediators must be registered to hear.</summary>
        static readonly string[] GameObjects =
        {
            "SoundsManagerView", "ClueGridView", "ClueMeterView", "TopBarView", "WordCountPopupView",
            "GridView", "LevelMenuView", "PackMenuView", "OverlayView", "TutorialView", "WordListView",
            "AnalyticsManagerView", "PurchasesView", "SettingsView", "MultiplayerView", "NotificationManager",
            "MOTDView", "GamePoolManager", "GameView",
        };

        /// <summary>Prefab fields (what the code passes to Instantiate): the components and tag its clones need.</summary>
        static readonly Dictionary<string, (string[] components, string tag)> Prefabs = new Dictionary<string, (string[], string)>
        {
            // Keys match Key(field); MakePrefab puts the listed components on a detached object
            // with this tag, instead of building a child under the view.
            ["GridView.tilePrefab"] = (new[] { "GridTileView" }, "Tile"),
            ["GameView.gridTilePrefab"] = (new[] { "GridTileView" }, "Tile"),
            ["GameView.clueTilePrefab"] = (new[] { "ClueTileView" }, "ClueTile"),
            ["WordListGridRowView.tileGO"] = (new[] { "ClueTileView" }, "ClueTile"),
            ["LevelMenuView.levelItemPrefab"] = (new[] { "LevelMenuGridItemView" }, "LevelItem"),
            ["LevelMenutest.levelItemPrefab"] = (new[] { "LevelMenuGridItemView" }, "LevelItem"),
            ["LevelMenuGridItemView.tilePrefab"] = (new[] { "Image" }, "LevelItemGrid"),
            ["WordListView.listItemPrefab"] = (new[] { "Text" }, "WordListItemGrid"),
            ["PackMenuView.menuItemPrefab"] = (new[] { "PackMenuItemView" }, "Untagged"),
            ["PackMenuView.confetti"] = (new[] { "ParticleSystem" }, "Untagged"),
            ["TutorialView.dialogueGO"] = (new[] { "DialogueView" }, "Untagged"),
            ["QAToolView.levelItemPrefab"] = (new[] { "DataManagerItem" }, "Untagged"),
        };

        /// <summary>Components the code reads with GetComponent from an object besides the one a field names.</summary>
        static readonly Dictionary<string, string[]> Extras = new Dictionary<string, string[]>
        {
            ["SettingsView"] = new[] { "Animator" },
            ["PackMenuView"] = new[] { "Animator" },
            ["WordListView"] = new[] { "Animator" },
            ["OverlayBg"] = new[] { "Animator" },
            ["ToggleButtonView"] = new[] { "Button" },
            ["RateGameView"] = new[] { "Animator" },
            ["GenericOverlayPromptView"] = new[] { "Animator" },
            ["GenericOverlayWarnView"] = new[] { "Animator" },
            ["MultiplayerView.growl"] = new[] { "Animator" },
            ["WordCountPopupView.topBarDiamonds"] = new[] { "Image" },
            ["TopBarView.replay_diamonds"] = new[] { "Image" },
            ["ClueTileView.tileBg"] = new[] { "SpriteRenderer" },
            ["MOTDView.motd"] = new[] { "AspectRatioFitter" },
            ["SorterTest.tiles"] = new[] { "TileSorter" },
            ["TestClueMeter"] = new[] { "ClueMeterView" },
        };

        /// <summary>Arrays the code indexes past their first element (three stars, three diamonds), and
        /// text arrays the scene fills (each element holds its own name).</summary>
        static readonly Dictionary<string, int> ArraySizes = new Dictionary<string, int>
        {
            ["SoundsManagerView.detectiveMessages"] = 1,
            ["SoundsManagerView.starEarned"] = 3,
            ["WordCountPopupView.stars"] = 3,
            ["WordCountPopupView.diamonds"] = 3,
            ["WordCountPopupView.topBarStars"] = 3,
            ["WordCountPopupView.topBarDiamonds"] = 3,
            ["LevelMenuGridItemView.stars"] = 3,
            ["TopBarView.replay_stars"] = 3,
            ["TopBarView.replay_diamonds"] = 3,
        };

        /// <summary>Strings set in the scene, by object and field: the keys the settings toggles keep their state under.</summary>
        static readonly Dictionary<string, string> Strings = new Dictionary<string, string>
        {
            ["musicToggle.DATA_KEY"] = "MUTE_MUSIC",
            ["sfxToggle.DATA_KEY"] = "MUTE_SFX",
        };

        /// <summary>Where the scene puts objects away from the centre: the game's back button sits in the top
        /// corner, clear of the grid (GameViewMediator presses it on a touch released near it).</summary>
        static readonly Dictionary<string, Vector3> Positions = new Dictionary<string, Vector3>
        {
            ["GameView.backButton"] = new Vector3(-2.5f, 4.5f, 0),
        };

        /// <summary>Objects the scene holds hidden until the code shows them: the challenge screens, the result pop-up, the message of
        /// the day, the tutorial's pop-ups, the QA tool's overlay and the main menu's daily puzzle button.</summary>
        static readonly HashSet<string> Hidden = new HashSet<string>
        {
            "MultiplayerScreenView.viewGameObject", "MultiplayerView.growl", "MOTDView.viewObjectContainer", "TutorialView.tutorialPopups",
            "QAToolView.overlay", "MainMenu.dailyPuzzleButton",
        };

        /// <summary>Containers the code shows, hides or destroys as the whole screen: the view's other fields (but for those held
        /// hidden themselves) are built inside them.</summary>
        static readonly HashSet<string> Containers = new HashSet<string> { "MultiplayerScreenView.viewGameObject", "MOTDView.viewObjectContainer", "QAToolView.container" };

        /// <summary>Fields the scene sets to the screen of the view that holds their component: a menu's transitions slide the
        /// view's viewGameObject, whose position its mediator reads (x == 0 is on screen).</summary>
        static readonly Dictionary<string, string> Screens = new Dictionary<string, string> { ["MenuTransitions.menu"] = "viewGameObject" };

        /// <summary>
        /// FindType searches only the assembly that declares UnityEngine.Object, so every type
        /// named in these tables has to be found there.
        /// </summary>
        static readonly Assembly game = typeof(UnityEngine.Object).Assembly;
        /// <summary>
        /// Components made for names in GameObjects, whether by the loop in LoadGame or by Make
        /// when a field reached them first; Make hands these out again instead of building a second
        /// one.
        /// </summary>
        static readonly List<Component> sceneLevel = new List<Component>();

        public static GameObject LoadGame()
        {
            // Cleared on each load so a new scene never hands out a component from an earlier one.
            sceneLevel.Clear();
            var root = Root();
            foreach (var name in GameObjects)
            {
                // A missing type gives null and is skipped, so it costs one printed line rather
                // than the whole load.
                var type = Need(name);
                // Skipped when a component of this type or a subclass already exists: a field
                // filled earlier may have made it under its view, and that one stands as the
                // scene's.
                if (type != null && !sceneLevel.Any(type.IsInstanceOfType))
                    Add(root.transform, type);
            }
            return root;
        }

        /// <summary>The QA tool's scene: the game's, with the tool over it.</summary>
        public static void LoadQATool()
        {
            var root = LoadGame();
            var qa = Add(root.transform, Need("obnorix.qatool.QAToolRoot"), "QATool");
            // The QA view goes under QATool when QAToolRoot was found, else straight under
            // GameRoot.
            Add(qa != null ? qa.transform : root.transform, Need("obnorix.qatool.QAToolView"), "QAToolView");
        }

        static GameObject Root()
        {
            var root = new GameObject("GameRoot");
            var type = Need("obnorix.gamescene.GameRoot");
            // GameRoot is not in GameObjects, so its own type goes on the chain; a field of that
            // type then gets null from Make rather than a second GameRoot.
            if (type != null)
                Fill(root.AddComponent(type), new List<Type> { type });
            return root;
        }

        /// <summary>A new object under parent holding a component of the type, its fields filled; null if the type is missing.</summary>
        public static Component Add(Transform parent, Type type, string name = null)
        {
            if (type == null)
                return null;
            // Named after the type unless a name is given, which is how LoadQATool names the
            // QAToolRoot object "QATool".
            var go = new GameObject(name ?? type.Name);
            go.transform.SetParent(parent, false);
            // Extras keyed by the type name go on before the component itself, so SettingsView's
            // object, for one, already carries its Animator.
            AddExtras(go, type.Name);
            var c = go.AddComponent(type);
            // Only names in GameObjects are registered; later fields of this type share this
            // instance.
            if (GameObjects.Contains(type.Name))
                sceneLevel.Add(c);
            Fill(c, new List<Type> { type });
            return c;
        }

        /// <summary>FindType, printing "missing type NAME" when the Game assembly lacks it.</summary>
        public static Type Need(string name)
        {
            var type = FindType(name);
            if (type == null)
                Console.WriteLine("missing type " + name);
            return type;
        }

        static Type FindType(string name)
        {
            // Only Component types are candidates, and an exact full name wins, so a namespaced
            // name like "obnorix.qatool.QAToolView" resolves directly.
            var types = game.GetTypes().Where(t => typeof(Component).IsAssignableFrom(t));
            // A bare name such as "Text" falls back to a simple-name match; when several types
            // share it, one outside UnityEngine namespaces sorts first (key 0 before 1), so a game
            // class wins over an engine class of the same name.
            return types.FirstOrDefault(t => t.FullName == name)
                ?? types.Where(t => t.Name == name).OrderBy(t => t.Namespace != null && t.Namespace.StartsWith("UnityEngine") ? 1 : 0).FirstOrDefault();
        }

        static void AddExtras(GameObject go, string key)
        {
            // Keys are either a type name (from Add, MakePrefab and Make) or a field key (from
            // Make), so one table serves both.
            if (!Extras.TryGetValue(key, out var extras))
                return;
            foreach (var name in extras)
            {
                var type = Need(name);
                // A component already present is not added twice, which matters because Make calls
                // this once by field key and once by type name; extras are filled with an empty
                // chain.
                if (type != null && go.GetComponent(type) == null)
                    Fill(go.AddComponent(type), new List<Type>());
            }
        }

        /// <summary>An engine component's null asset references (a SpriteRenderer's sprite...) get placeholders.</summary>
        static void FillAssets(Component c)
        {
            // Only public, settable, non-indexed properties whose type is an asset and whose value
            // reads null get one, named after the property; Asset may return null, leaving the
            // property so.
            foreach (var p in c.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public))
                if (IsAsset(p.PropertyType) && p.CanWrite && p.GetIndexParameters().Length == 0 && p.GetValue(c) == null)
                    p.SetValue(c, Asset(p.PropertyType, p.Name));
            foreach (var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
                if (IsAsset(f.FieldType) && f.GetValue(c) == null)
                    f.SetValue(c, Asset(f.FieldType, f.Name));
        }

        static bool IsAsset(Type t)
        {
            // Assets are engine objects that are neither components nor GameObjects, such as a
            // Sprite or Material; they are made standalone, not placed in the hierarchy.
            return typeof(UnityEngine.Object).IsAssignableFrom(t) && !typeof(Component).IsAssignableFrom(t) && t != typeof(GameObject);
        }

        static bool Serialized(FieldInfo f)
        {
            // A field is filled only if it is an instance field that is not readonly, not
            // [NonSerialized] and not [HideInInspector], and is public or marked [SerializeField];
            // any other field keeps what its initializer set.
            return !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && !f.IsDefined(typeof(HideInInspector), true)
                && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));
        }

        /// <summary>
        /// Namespaces starting with UnityEngine or strange count as library code. Their components
        /// only get FillAssets, FillFields stops climbing base types there, nested classes from
        /// them are not built, and Make never shares such a component from sceneLevel.
        /// </summary>
        static bool EngineType(Type t) { return t.Namespace != null && (t.Namespace.StartsWith("UnityEngine") || t.Namespace.StartsWith("strange")); }

        static bool UnitySerializable(Type t)
        {
            // && binds before ||, so a [Serializable] type passes only if it is also non-generic,
            // not a delegate and not enumerable; primitives, enums, strings and engine objects
            // pass outright.
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(UnityEngine.Object).IsAssignableFrom(t)
                || t.IsSerializable && !t.IsGenericType && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t);
        }

        static void Fill(Component c, List<Type> chain)
        {
            if (EngineType(c.GetType()))
                FillAssets(c);
            else
                FillFields(c, c.gameObject, chain);
        }

        static void FillFields(object target, GameObject owner, List<Type> chain)
        {
            var fields = new List<FieldInfo>();
            // Climbs from the component's own type through its base types until an engine type
            // such as MonoBehaviour, or object, is reached. DeclaredOnly lists each field once and
            // includes private [SerializeField] fields of base classes.
            for (var type = target.GetType(); type != null && !EngineType(type) && type != typeof(object); type = type.BaseType)
                fields.AddRange(type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly).Where(Serialized));
            // Only the first field whose key is in Containers counts; it is filled before the
            // others so its object exists when they are placed.
            var container = fields.FirstOrDefault(f => Containers.Contains(Key(f)));
            if (container != null)
                FillField(target, container, owner, chain);
            // If the container is not a GameObject field, the as cast gives null and every field
            // stays under owner.
            var inside = container?.GetValue(target) as GameObject;
            foreach (var f in fields.Where(f => f != container))
                FillField(target, f, inside != null && !Hidden.Contains(Key(f)) ? inside : owner, chain);
            // Runs after every field is set. For each field holding a component, that component's
            // public fields keyed in Screens get the transform of this target's field with the
            // listed name. For example, a view whose field holds a MenuTransitions gets its menu
            // set to the view's own viewGameObject transform.
            foreach (var f in fields)
                if (f.GetValue(target) is Component c)
                    foreach (var g in c.GetType().GetFields())
                        if (Screens.TryGetValue(Key(g), out var screen) && fields.FirstOrDefault(s => s.Name == screen)?.GetValue(target) is GameObject go)
                            g.SetValue(c, go.transform);
        }

        /// <summary>
        /// Keyed by the declaring type, so an inherited field is looked up under its base class's
        /// name, not the subclass's.
        /// </summary>
        static string Key(FieldInfo f) { return f.DeclaringType.Name + "." + f.Name; }

        static void FillField(object target, FieldInfo f, GameObject owner, List<Type> chain)
        {
            var t = f.FieldType;
            var value = f.GetValue(target);
            var key = Key(f);
            // Screen fields are left for the pass at the end of FillFields, so no stray child is
            // made for them here.
            if (Screens.ContainsKey(key))
                return;
            if (typeof(UnityEngine.Object).IsAssignableFrom(t))
            {
                // Relies on UnityEngine.Object's conversion to bool, so a reference that is
                // already set is kept.
                if (!(value as UnityEngine.Object))
                    f.SetValue(target, Make(t, key, f.Name, owner, chain));
            }
            else if (t.IsArray && t.GetArrayRank() == 1)
            {
                var element = t.GetElementType();
                // && binds before ||. An array that already has elements is kept, and so is any
                // array of non-serializable elements; a null or empty one is rebuilt.
                if (value != null && ((Array)value).Length > 0 || !UnitySerializable(element))
                    return;
                // The size comes from ArraySizes, else 1 for engine-object elements and 0
                // otherwise. For example, WordCountPopupView.stars gets three elements named
                // stars[0] to stars[2], and an unlisted int array gets none.
                int n = ArraySizes.TryGetValue(key, out var size) ? size : typeof(UnityEngine.Object).IsAssignableFrom(element) ? 1 : 0;
                var array = Array.CreateInstance(element, n);
                // String elements hold their own name as text (detectiveMessages[0]); other
                // elements go through Make with the field's key, so under a prefab key every
                // element becomes its own prefab.
                for (int i = 0; i < n; i++)
                    array.SetValue(element == typeof(string) ? f.Name + "[" + i + "]" : Make(element, key, f.Name + "[" + i + "]", owner, chain), i);
                f.SetValue(target, array);
            }
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var element = t.GetGenericArguments()[0];
                // Unlike an array, an existing list is kept even when empty; only a null one is
                // replaced.
                if (value != null || !UnitySerializable(element))
                    return;
                var list = (IList)Activator.CreateInstance(t);
                // A list gets one element only when its element type is an engine object; lists of
                // anything else start empty.
                if (typeof(UnityEngine.Object).IsAssignableFrom(element))
                    list.Add(Make(element, key, f.Name + "[0]", owner, chain));
                f.SetValue(target, list);
            }
            else if (t == typeof(string))
            {
                // Keyed by the owner object's name, not its type. The object Make names
                // musicToggle after its field gets DATA_KEY "MUTE_MUSIC"; any other null string
                // becomes empty.
                if (value == null)
                    f.SetValue(target, Strings.TryGetValue(owner.name + "." + f.Name, out var text) ? text : "");
            }
            else if (t.IsClass && !t.IsAbstract && !EngineType(t) && UnitySerializable(t) && !chain.Contains(t) && t.GetConstructor(Type.EmptyTypes) != null)
            {
                // A plain serializable class with a parameterless constructor is made if null and
                // filled either way; its objects are built under the same owner.
                if (value == null)
                    f.SetValue(target, value = Activator.CreateInstance(t));
                // The type stays on the chain only while its own fields are filled. A class
                // holding a field of its own type has that field skipped instead of recursing
                // forever, while sibling fields of the same type are each still built.
                chain.Add(t);
                FillFields(value, owner, chain);
                chain.Remove(t);
            }
        }

        static object Make(Type t, string key, string name, GameObject owner, List<Type> chain)
        {
            // Prefab keys win over the field type, so even a GameObject field named there gets a
            // detached prefab rather than a child.
            if (Prefabs.TryGetValue(key, out var prefab))
                return MakePrefab(t, name, prefab.components, prefab.tag, chain);
            // GameObject and Transform fields become an empty child named after the field or
            // element. It gets extras by field key and is active unless its key is in Hidden.
            if (t == typeof(GameObject) || typeof(Transform).IsAssignableFrom(t))
            {
                var go = Child(owner, name);
                AddExtras(go, key);
                go.SetActive(!Hidden.Contains(key));
                return t == typeof(GameObject) ? (object)go : go.transform;
            }
            if (typeof(Component).IsAssignableFrom(t))
            {
                // Game components already made at scene level are handed out again, matched with
                // IsInstanceOfType so a subclass counts; engine components such as an Animator are
                // always made fresh.
                var existing = EngineType(t) ? null : sceneLevel.FirstOrDefault(t.IsInstanceOfType);
                if (existing != null)
                    return existing;
                // An abstract type cannot be added, and a type already being filled higher on the
                // chain would recurse, so in both cases the field stays null.
                if (t.IsAbstract || chain.Contains(t))
                    return null;
                var go = Child(owner, name);
                // Positions is keyed by field: GameView.backButton is placed at (-2.5, 4.5) in its
                // owner's local space.
                if (Positions.TryGetValue(key, out var position))
                    go.transform.localPosition = position;
                // Extras come both by field key and by type name; AddExtras skips any component
                // already on the object.
                AddExtras(go, key);
                AddExtras(go, t.Name);
                go.SetActive(!Hidden.Contains(key));
                // GetComponent comes first because an extra added just above may be of this very
                // type.
                var c = go.GetComponent(t) ?? go.AddComponent(t);
                if (GameObjects.Contains(t.Name))
                    sceneLevel.Add(c);
                // Pushed while its fields are filled, so a field pointing back at this type (when
                // it is not shared from scene level) gets null.
                chain.Add(t);
                Fill(c, chain);
                chain.Remove(t);
                return c;
            }
            // Anything else deriving from UnityEngine.Object, such as a Sprite field, gets a
            // placeholder asset named after the field.
            return Asset(t, name);
        }

        static object Asset(Type t, string name)
        {
            // Needs a parameterless constructor, public or not; without one, or for an abstract
            // type, the field stays null.
            if (t.IsAbstract || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null)
                return null;
            var asset = (UnityEngine.Object)Activator.CreateInstance(t, true);
            asset.name = name;
            return asset;
        }

        static GameObject Child(GameObject owner, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(owner.transform, false);
            return go;
        }

        static object MakePrefab(Type t, string name, string[] components, string tag, List<Type> chain)
        {
            // Stands alone rather than under owner, and is flagged through Engine.MarkPrefab.
            var go = new GameObject(name) { tag = tag };
            Engine.MarkPrefab(go);
            foreach (var componentName in components)
            {
                var type = Need(componentName);
                if (type == null)
                    continue;
                AddExtras(go, type.Name);
                var c = go.GetComponent(type) ?? go.AddComponent(type);
                // A component type already on the chain is still added, but its fields are left
                // unfilled, which stops a prefab that holds its own type from building itself
                // again.
                if (!chain.Contains(type))
                {
                    chain.Add(type);
                    Fill(c, chain);
                    chain.Remove(type);
                }
            }
            // A GameObject field gets the object, and a component field gets that object's
            // component of the field type, null if none of the listed components is one; any other
            // field type gets null.
            return t == typeof(GameObject) ? go : typeof(Component).IsAssignableFrom(t) ? (object)go.GetComponent(t) : null;
        }
    }
}
