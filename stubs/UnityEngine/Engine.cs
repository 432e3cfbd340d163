// Stand-in for the Unity engine (not the engine itself): the frame loop, the scene registry and
// the hooks the start program uses to play the engine's part (building scenes, feeding input,
// reading back what was drawn).
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class Engine
    {
        private static readonly List<GameObject> sceneObjects = new List<GameObject>();
        private static readonly List<GameObject> prefabs = new List<GameObject>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static readonly List<Object> pendingDestroys = new List<Object>();
        internal static readonly List<string> soundsPlayed = new List<string>();
        internal static bool buildingPrefabs;
        internal static bool loadingScene;
        internal static int pendingLevel = -1;
        private static GameObject hovered;

        /// <summary>Builds scene n, as the engine loads it from its scene file.</summary>
        public static Action<int> SceneBuilder;

        public static bool QuitRequested { get; internal set; }

        /// <summary>Objects made while this is set are prefabs: not in the scene, not updated.</summary>
        public static bool BuildingPrefabs { get { return buildingPrefabs; } set { buildingPrefabs = value; } }

        internal static void Register(GameObject gameObject)
        {
            (gameObject.isPrefab ? prefabs : sceneObjects).Add(gameObject);
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (GameObject gameObject in sceneObjects.ToArray())
                if (!gameObject.destroyed) yield return gameObject;
        }

        public static GameObject FindPrefab(string name)
        {
            return prefabs.Find(p => p.name == name && p.transform.parent == null);
        }

        /// <summary>Copies the object and its children with every component and its public fields.</summary>
        internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation, Action<GameObject> beforeAwake)
        {
            List<Component> made = new List<Component>();
            bool wasBuilding = buildingPrefabs;
            buildingPrefabs = false;
            GameObject copy = CloneTree(original, null, made);
            buildingPrefabs = wasBuilding;
            copy.name = original.name + "(Clone)";
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            if (beforeAwake != null) beforeAwake(copy);
            foreach (Component component in made) Awake(component);
            return copy;
        }

        private static GameObject CloneTree(GameObject original, Transform parent, List<Component> made)
        {
            GameObject copy = new GameObject(original.name);
            copy.layer = original.layer;
            copy.transform.localScale = original.transform.localScale;
            if (parent != null)
            {
                copy.transform.parent = parent;
                copy.transform.position = parent.position + parent.rotation * Vector3.Scale(parent.lossyScale,
                    Quaternion.Inverse(original.transform.parent.rotation) * (original.transform.position - original.transform.parent.position));
            }
            foreach (Component component in original.components)
            {
                if (component is Transform || component.destroyed) continue;
                Component twin = copy.NewComponent(component.GetType());
                foreach (FieldInfo field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    field.SetValue(twin, field.GetValue(component));
                twin.CopyFrom(component);
                made.Add(twin);
            }
            foreach (Transform child in original.transform.children.ToArray())
                CloneTree(child.gameObject, copy.transform, made);
            return copy;
        }

        internal static void Awake(Component component)
        {
            MonoBehaviour behaviour = component as MonoBehaviour;
            if (behaviour == null || behaviour.awoken) return;
            behaviour.awoken = true;
            Call(behaviour, "Awake");
        }

        /// <summary>
        /// Calls a script method by name. An exception is printed to standard error and the frame
        /// goes on, as the engine logs it. Returns false when the script has no such method.
        /// </summary>
        internal static bool Call(Component target, string methodName, params object[] args)
        {
            MethodInfo method = FindMethod(target.GetType(), methodName, args.Length);
            if (method == null) return false;
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Console.Error.WriteLine(target.GetType().Name + "." + methodName + ": " + e.InnerException);
            }
            return true;
        }

        internal static MethodInfo FindMethod(Type type, string methodName, int argumentCount)
        {
            string key = type.FullName + "." + methodName + "/" + argumentCount;
            MethodInfo found;
            if (methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                    if (method.Name == methodName && method.GetParameters().Length == argumentCount) { found = method; break; }
            }
            methods[key] = found;
            return found;
        }

        private static List<MonoBehaviour> Behaviours(bool onlyStarted)
        {
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject gameObject in SceneObjects())
                foreach (Component component in gameObject.components.ToArray())
                {
                    MonoBehaviour behaviour = component as MonoBehaviour;
                    if (behaviour != null && !behaviour.destroyed && (!onlyStarted || (behaviour.started && behaviour.enabled)))
                        behaviours.Add(behaviour);
                }
            return behaviours;
        }

        /// <summary>Sends a message to every script of every object in the scene.</summary>
        internal static void Broadcast(string methodName, params object[] args)
        {
            foreach (MonoBehaviour behaviour in Behaviours(false))
                if (!behaviour.destroyed) Call(behaviour, methodName, args);
        }

        /// <summary>
        /// One frame: received network calls, pending Start, FixedUpdate, Update, time-driven engine
        /// parts, mouse-over, OnGUI with this frame's input, then destroys and a pending level load.
        /// </summary>
        public static void Frame()
        {
            soundsPlayed.Clear();
            Network.Poll();

            List<MonoBehaviour> toStart;
            while ((toStart = Behaviours(false).FindAll(b => !b.started && b.enabled)).Count > 0)
            {
                foreach (MonoBehaviour behaviour in toStart)
                {
                    behaviour.started = true;
                    if (!behaviour.destroyed) Call(behaviour, "Start");
                }
            }

            // FixedUpdate runs exactly once here, just before Update. In Unity it follows a fixed
            // time step and may run zero or several times in one frame.
            foreach (MonoBehaviour behaviour in Behaviours(true)) if (!behaviour.destroyed) Call(behaviour, "FixedUpdate");
            foreach (MonoBehaviour behaviour in Behaviours(true)) if (!behaviour.destroyed && behaviour.enabled) Call(behaviour, "Update");

            foreach (GameObject gameObject in SceneObjects())
                foreach (Component component in gameObject.components.ToArray())
                    component.Tick(Time.deltaTime);

            MouseOver();

            // OnGUI gets one call per script per frame here. Unity calls it once for each GUI
            // event, such as layout, repaint and each input event, so one frame may run it several
            // times.
            GUI.BeginFrame();
            foreach (MonoBehaviour behaviour in Behaviours(true))
            {
                if (behaviour.destroyed || !behaviour.enabled) continue;
                GUI.BeforeScript();
                Call(behaviour, "OnGUI");
            }
            GUI.EndFrame();

            DestroyPending();
            if (pendingLevel >= 0)
            {
                int level = pendingLevel;
                pendingLevel = -1;
                LoadLevel(level);
            }
            Input.EndFrame();
        }

        /// <summary>
        /// Only OnMouseEnter and OnMouseExit are sent here. Unity also sends OnMouseOver on every
        /// frame the pointer stays on a collider, and OnMouseDown and OnMouseUp on clicks.
        /// </summary>
        private static void MouseOver()
        {
            GameObject under = null;
            Camera camera = Camera.main;
            RaycastHit hit;
            if (camera != null && Physics.Raycast(camera.ScreenPointToRay(Input.mousePosition), out hit, 1000f, ~0))
                under = hit.collider.gameObject;
            if (under == hovered) return;
            if (hovered != null) hovered.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
            hovered = under;
            if (under != null) under.SendMessage("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
        }

        private static void DestroyPending()
        {
            Object[] targets = pendingDestroys.ToArray();
            pendingDestroys.Clear();
            foreach (Object target in targets)
            {
                GameObject gameObject = target as GameObject;
                if ((object)gameObject != null) DestroyTree(gameObject);
                else
                {
                    Component component = (Component)target;
                    component.destroyed = true;
                    component.gameObject.components.Remove(component);
                }
            }
        }

        /// <summary>
        /// Destroyed objects and their components are only flagged and unlinked here, and no
        /// OnDisable or OnDestroy is sent to their scripts, unlike in Unity.
        /// </summary>
        internal static void DestroyTree(GameObject gameObject)
        {
            foreach (Transform child in gameObject.transform.children.ToArray()) DestroyTree(child.gameObject);
            gameObject.destroyed = true;
            foreach (Component component in gameObject.components) component.destroyed = true;
            if (gameObject.transform.parent != null) gameObject.transform.parent.children.Remove(gameObject.transform);
            sceneObjects.Remove(gameObject);
        }

        /// <summary>
        /// Destroys every object not kept by DontDestroyOnLoad and builds scene n: as from a scene
        /// file, every object and field is made first, then Awake runs on each in order.
        /// </summary>
        public static void LoadLevel(int level)
        {
            DestroyPending();
            foreach (GameObject gameObject in sceneObjects.ToArray())
                if (!gameObject.destroyed && !gameObject.transform.root.gameObject.keptOnLoad) DestroyTree(gameObject);
            prefabs.Clear();
            hovered = null;
            NetworkView.sceneViewCounter = 0;
            Application.loadedLevel = level;
            loadingScene = true;
            try
            {
                if (SceneBuilder != null) SceneBuilder(level);
            }
            finally
            {
                loadingScene = false;
            }
            foreach (MonoBehaviour behaviour in Behaviours(false)) Awake(behaviour);
        }

        /// <summary>Start-program input for the next frame; x and y are screen pixels, origin top left.</summary>
        public static void MoveMouse(float x, float y) { Input.mousePosition = new Vector3(x, Screen.height - y, 0); }

        public static void Click(float x, float y)
        {
            MoveMouse(x, y);
            Input.Press(0);
            Input.Release(0);
        }

        public static void PressButton(int button, float x, float y) { MoveMouse(x, y); Input.Press(button); }
        public static void ReleaseButton(int button) { Input.Release(button); }
        public static void PressKey(string keyName) { Input.keysDown.Add(Input.ParseKey(keyName)); }
        public static void Type(string text) { Input.typed += text; }

        /// <summary>What the last frame drew: GUI items, visible objects with renderers, sounds.</summary>
        public static string DescribeScreen()
        {
            StringBuilder text = new StringBuilder();
            GUI.Describe(text);
            Camera camera = Camera.main;
            if (camera != null)
            {
                foreach (GameObject gameObject in SceneObjects())
                {
                    Renderer renderer = gameObject.GetComponent<Renderer>();
                    if (renderer == null || !renderer.enabled || renderer.material.color.a <= 0) continue;
                    Vector3 point = camera.WorldToScreenPoint(gameObject.transform.position);
                    if (point.z <= 0 || point.x < 0 || point.x > Screen.width || point.y < 0 || point.y > Screen.height) continue;
                    TextMesh textMesh = gameObject.GetComponent<TextMesh>();
                    string label = textMesh != null ? "text \"" + textMesh.text + "\"" : "object " + gameObject.transform.root.gameObject.name;
                    text.AppendLine(string.Format("{0} at ({1:0}, {2:0})", label, point.x, Screen.height - point.y));
                }
            }
            foreach (string sound in soundsPlayed) text.AppendLine("sound " + sound);
            return text.ToString();
        }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at one sixtieth of a second for every frame. Unity's deltaTime is a read-only
        /// property that gives the measured length of the last frame.
        /// </summary>
        public static readonly float deltaTime = 1f / 60f;
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }
    }

    public static class Application
    {
        public static int loadedLevel;

        /// <summary>Happens at the end of the frame.</summary>
        public static void LoadLevel(int index) { Engine.pendingLevel = index; }

        /// <summary>
        /// Only sets a flag for the start program to read. Unity's Quit shuts down the player, and
        /// it is ignored in the editor.
        /// </summary>
        public static void Quit() { Engine.QuitRequested = true; }
    }

    public static class Screen
    {
        /// <summary>
        /// Plain fields that start at 1280 by 720 and that any code can write. In Unity, width and
        /// height are read-only properties that give the real screen or window size.
        /// </summary>
        public static int width = 1280;
        public static int height = 720;

        /// <summary>
        /// The fullscreen argument is ignored here, while Unity also switches to or from
        /// fullscreen.
        /// </summary>
        public static void SetResolution(int newWidth, int newHeight, bool fullscreen)
        {
            width = newWidth;
            height = newHeight;
        }
    }
}
