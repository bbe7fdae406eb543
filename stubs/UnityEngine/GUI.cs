// A plain stand-in for the Unity engine: the immediate-mode GUI, which writes each call as a line of
// Player.Drawn and answers the host's clicks and keys, and the touch input that the host sets.
using System.Globalization;

namespace UnityEngine
{
    public enum FontStyle
    {
        Normal,
        Bold
    }

    public enum TextAnchor
    {
        UpperLeft,
        MiddleCenter
    }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIContent
    {
        public string text;

        public GUIContent(string text)
        {
            this.text = text;
        }
    }

    public class GUIStyle
    {
        public GUIStyleState normal = new GUIStyleState();
        public FontStyle fontStyle;
        public TextAnchor alignment;
        public int fontSize;
        public Font font;
        public float fixedWidth;
        public float fixedHeight;

        public GUIStyle()
        {
        }

        public GUIStyle(GUIStyle other)
        {
            normal.textColor = other.normal.textColor;
            fontStyle = other.fontStyle;
            alignment = other.alignment;
            fontSize = other.fontSize;
            font = other.font;
            fixedWidth = other.fixedWidth;
            fixedHeight = other.fixedHeight;
        }

        /// <summary>
        /// No font metrics: a character is 0.6 of the font size wide, a line 1.2 of it high.
        /// </summary>
        public Vector2 CalcSize(GUIContent content)
        {
            float size = fontSize == 0 ? 13 : fontSize;
            return new Vector2(0.6f * size * content.text.Length, 1.2f * size);
        }
    }

    public class GUISkin
    {
        public GUIStyle button = new GUIStyle();
        public GUIStyle textField = new GUIStyle();
    }

    public static class GUI
    {
        internal static Vector2? click;
        internal static string keys = string.Empty;
        static Rect? keyboard;

        public static GUISkin skin { get; private set; } = new GUISkin();

        internal static void BeginPass()
        {
            Player.Drawn = new System.Collections.Generic.List<string>();
        }

        internal static void EndPass()
        {
            click = null;
            keys = string.Empty;
        }

        internal static void Reset()
        {
            EndPass();
            keyboard = null;
            skin = new GUISkin();
            Player.Drawn = new System.Collections.Generic.List<string>();
        }

        internal static void Draw(string control, Rect position, object content)
        {
            Player.Drawn.Add(control + " " + position + " " + content);
        }

        /// <summary>
        /// The first control of the pass whose rect holds the click takes it.
        /// </summary>
        static bool Take(Rect position)
        {
            // A button here answers on the pass that sees the host's click, with no separate press
            // and release of the mouse as in Unity.
            if (click == null || !position.Contains(click.Value)) return false;
            click = null;
            return true;
        }

        static string Name(Texture texture)
        {
            return texture != null ? texture.name : string.Empty;
        }

        public static void Label(Rect position, string text, GUIStyle style)
        {
            // The style is ignored here, while Unity draws the text with it.
            Draw("Label", position, text);
        }

        public static void DrawTexture(Rect position, Texture image)
        {
            Draw("Texture", position, Name(image));
        }

        public static bool Button(Rect position, string text, GUIStyle style)
        {
            Draw("Button", position, text);
            return Take(position);
        }

        public static bool Button(Rect position, Texture image, GUIStyle style)
        {
            Draw("Button", position, Name(image));
            return Take(position);
        }

        public static bool RepeatButton(Rect position, Texture image, GUIStyle style)
        {
            // True only on the pass that takes a click, unlike Unity, which returns true on every
            // frame the button is held down.
            Draw("RepeatButton", position, Name(image));
            return Take(position);
        }

        public static string TextField(Rect position, string text)
        {
            if (keyboard.Equals(position))
            {
                foreach (char key in keys)
                {
                    text = key != '\b' ? text + key : text.Length > 0 ? text.Substring(0, text.Length - 1) : text;
                }
                keys = string.Empty;
            }
            Draw("TextField", position, text);
            if (Take(position)) keyboard = position;
            return text;
        }

        public static float VerticalSlider(Rect position, float value, float topValue, float bottomValue, GUIStyle slider, GUIStyle thumb)
        {
            Vector2? point = click;
            // A click puts the thumb's centre on the pointer; the last half-thumb at either end gives that end.
            if (Take(position)) value = topValue + (bottomValue - topValue) * Mathf.Clamp01((point.Value.y - position.y - thumb.fixedHeight / 2) / (position.height - thumb.fixedHeight));
            Draw("VerticalSlider", position, value.ToString("0.##", CultureInfo.InvariantCulture));
            return value;
        }
    }

    /// <summary>
    /// Lays labels out in an area: left to right in a horizontal group, else top to bottom.
    /// </summary>
    public static class GUILayout
    {
        static float x;
        static float y;
        static float left;
        static float rowHeight;
        static bool horizontal;

        /// <summary>
        /// The area's width, height and style are ignored, so labels are not clipped to the area as
        /// they are in Unity.
        /// </summary>
        public static void BeginArea(Rect screenRect, GUIStyle style)
        {
            left = x = screenRect.x;
            y = screenRect.y;
        }

        public static void EndArea() { }

        public static void BeginHorizontal()
        {
            horizontal = true;
            x = left;
            rowHeight = 0;
        }

        public static void EndHorizontal()
        {
            horizontal = false;
            x = left;
            y += rowHeight;
        }

        public static void BeginVertical() { }

        public static void EndVertical() { }

        /// <summary>
        /// Does nothing, unlike Unity, where it takes up the spare space in the group.
        /// </summary>
        public static void FlexibleSpace() { }

        public static void Label(string text, GUIStyle style)
        {
            Vector2 size = style.CalcSize(new GUIContent(text));
            GUI.Draw("Label", new Rect(x, y, size.x, size.y), text);
            if (horizontal)
            {
                x += size.x;
                rowHeight = Mathf.Max(rowHeight, size.y);
            }
            else y += size.y;
        }
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public Vector2 position { get; set; }

        public TouchPhase phase { get; set; }
    }

    /// <summary>
    /// The host sets the touches (screen pixels from the bottom-left) that the next frames see.
    /// </summary>
    public static class Input
    {
        public static Touch[] touches { get; set; } = new Touch[0];

        public static int touchCount { get { return touches.Length; } }
    }
}
