// Stand-in for the Unity engine (not the engine itself): immediate-mode GUI in screen pixels,
// origin top left. Nothing is rendered: what each frame draws is kept so the start program can
// print it, and buttons, grids and text fields answer this frame's click and typing.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public enum ScaleMode { StretchToFill, ScaleAndCrop, ScaleToFit }

    public class GUIStyleState
    {
        public Texture2D background;
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public GUIStyleState hover = new GUIStyleState();
        public float fixedWidth;
        public float fixedHeight;
        public int fontSize;
        public FontStyle fontStyle;

        public static GUIStyle none { get { return new GUIStyle(); } }
    }

    public static class GUI
    {
        private class Drawn
        {
            public string Kind;
            public string Text;
            public Rect Area;
            public float Alpha;
        }

        private static List<Drawn> drawing = new List<Drawn>();
        private static List<Drawn> lastFrame = new List<Drawn>();
        private static readonly Stack<Vector2> offsets = new Stack<Vector2>();
        private static readonly Stack<Rect> clips = new Stack<Rect>();
        private static Vector2 offset;
        private static Rect clip;
        private static bool clickPending;
        private static Vector2 clickPoint;
        private static bool clickTookFocus;
        private static string typing;
        private static string nextControlName;
        private static string focusedName;
        private static Rect? focusedArea;

        public static Color color = Color.white;
        /// <summary>
        /// Stored but never read here, so it changes nothing. In Unity, a lower depth draws that
        /// script's GUI on top of the others.
        /// </summary>
        public static int depth;

        internal static void BeginFrame()
        {
            drawing = new List<Drawn>();
            clickPending = Input.GetMouseButtonUp(0);
            clickPoint = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
            clickTookFocus = false;
            typing = Input.typed;
        }

        /// <summary>Each script's OnGUI starts untinted at the screen's origin, as in the engine.</summary>
        internal static void BeforeScript()
        {
            color = Color.white;
            offset = Vector2.zero;
            offsets.Clear();
            clips.Clear();
            clip = new Rect(0, 0, Screen.width, Screen.height);
        }

        internal static void EndFrame()
        {
            if (clickPending && !clickTookFocus && Input.GetMouseButtonUp(0)) focusedArea = null;
            lastFrame = drawing;
        }

        private static Rect Absolute(Rect rect) { return new Rect(rect.x + offset.x, rect.y + offset.y, rect.width, rect.height); }

        private static bool Visible(Rect area)
        {
            return area.xMax > clip.xMin && area.xMin < clip.xMax && area.yMax > clip.yMin && area.yMin < clip.yMax;
        }

        private static Rect Record(string kind, string text, Rect rect)
        {
            Rect area = Absolute(rect);
            if (Visible(area)) drawing.Add(new Drawn { Kind = kind, Text = text, Area = area, Alpha = color.a });
            return area;
        }

        private static bool TakeClick(Rect area)
        {
            if (!clickPending || !Visible(area) || !area.Contains(clickPoint) || !clip.Contains(clickPoint)) return false;
            clickPending = false;
            return true;
        }

        private static string Name(Texture texture) { return texture == null ? "(none)" : texture.name; }

        public static void Label(Rect position, string text) { Record("label", text, position); }
        /// <summary>
        /// The style is ignored, as in every overload here that takes a GUIStyle or ScaleMode.
        /// Unity sizes and draws the control by it.
        /// </summary>
        public static void Label(Rect position, string text, GUIStyle style) { Record("label", text, position); }
        public static void Label(Rect position, Texture image) { Record("texture", Name(image), position); }
        public static void Box(Rect position, string text) { Record("box", text, position); }

        public static void DrawTexture(Rect position, Texture image)
        {
            if (image != null) Record("texture", image.name, position);
        }

        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { DrawTexture(position, image); }

        public static bool Button(Rect position, string text) { return TakeClick(Record("button", text, position)); }
        public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, text); }
        public static bool Button(Rect position, Texture image) { return TakeClick(Record("button", "[" + Name(image) + "]", position)); }
        public static bool Button(Rect position, Texture image, GUIStyle style) { return Button(position, image); }

        public static int SelectionGrid(Rect position, int selected, string[] texts, int xCount)
        {
            int rows = (texts.Length + xCount - 1) / xCount;
            float cellWidth = position.width / xCount;
            float cellHeight = rows > 0 ? position.height / rows : 0;
            for (int i = 0; i < texts.Length; i++)
            {
                Rect cell = new Rect(position.x + (i % xCount) * cellWidth, position.y + (i / xCount) * cellHeight, cellWidth, cellHeight);
                string text = i == selected ? texts[i] + " (selected)" : texts[i];
                if (TakeClick(Record("button", text, cell))) selected = i;
            }
            return selected;
        }

        public static void SetNextControlName(string name) { nextControlName = name; }
        public static void FocusControl(string name) { focusedName = name; }

        /// <summary>Takes this frame's typed characters while it has focus ('\b' rubs one out).</summary>
        public static string TextField(Rect position, string text)
        {
            string controlName = nextControlName;
            nextControlName = null;
            Rect area = Absolute(position);
            if (TakeClick(area))
            {
                focusedArea = area;
                focusedName = controlName;
                clickTookFocus = true;
            }
            bool focused = (controlName != null && controlName == focusedName) ||
                (focusedArea.HasValue && focusedArea.Value.x == area.x && focusedArea.Value.y == area.y);
            if (focused && !string.IsNullOrEmpty(typing))
            {
                foreach (char c in typing)
                    text = c == '\b' ? (text.Length > 0 ? text.Substring(0, text.Length - 1) : text) : text + c;
                typing = string.Empty;
            }
            Record(focused ? "field*" : "field", text, position);
            return text;
        }

        public static string TextField(Rect position, string text, GUIStyle style) { return TextField(position, text); }

        public delegate void WindowFunction(int id);

        /// <summary>Draws the window's contents with the window's corner as their origin.</summary>
        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text)
        {
            Rect area = Record("window", text, clientRect);
            Push(new Vector2(area.x, area.y), area);
            func(id);
            Pop();
            // Returns clientRect unchanged, because the window never moves here. Unity's Window
            // returns the rect where the user dragged it.
            return clientRect;
        }

        public static Rect Window(int id, Rect clientRect, WindowFunction func, string text, GUIStyle style)
        {
            return Window(id, clientRect, func, text);
        }

        /// <summary>
        /// Empty here, so windows cannot be dragged. Unity lets the user drag the window by this
        /// area.
        /// </summary>
        public static void DragWindow(Rect position) { }

        /// <summary>
        /// viewRect is ignored and scrollPosition comes back unchanged, because no scroll bar or
        /// wheel is handled. Unity returns the position as the user scrolled it.
        /// </summary>
        public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
        {
            Rect area = Absolute(position);
            Push(new Vector2(area.x - scrollPosition.x, area.y - scrollPosition.y), area);
            return scrollPosition;
        }

        public static void EndScrollView() { Pop(); }

        private static void Push(Vector2 newOffset, Rect area)
        {
            offsets.Push(offset);
            clips.Push(clip);
            offset = newOffset;
            float x = Math.Max(clip.xMin, area.xMin), y = Math.Max(clip.yMin, area.yMin);
            clip = new Rect(x, y, Math.Max(0, Math.Min(clip.xMax, area.xMax) - x), Math.Max(0, Math.Min(clip.yMax, area.yMax) - y));
        }

        private static void Pop()
        {
            offset = offsets.Pop();
            clip = clips.Pop();
        }

        /// <summary>One line an item; a run of the same texture drawn many times is one line.</summary>
        internal static void Describe(StringBuilder text)
        {
            for (int i = 0; i < lastFrame.Count; i++)
            {
                Drawn item = lastFrame[i];
                if (item.Alpha <= 0) continue;
                int repeats = 1;
                while (i + repeats < lastFrame.Count && lastFrame[i + repeats].Kind == item.Kind && lastFrame[i + repeats].Text == item.Text &&
                       lastFrame[i + repeats].Area.width == item.Area.width && lastFrame[i + repeats].Alpha == item.Alpha) repeats++;
                string line = item.Kind == "texture" ? "texture " + item.Text : item.Kind + " \"" + item.Text + "\"";
                line += " " + item.Area;
                if (item.Alpha < 1) line += string.Format(" alpha {0:0.00}", item.Alpha);
                if (repeats > 1) line += " x" + repeats;
                text.AppendLine(line);
                i += repeats - 1;
            }
        }
    }
}
