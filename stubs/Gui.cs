// Stand-in for the Unity engine: immediate-mode GUI, input, and the application's calls.
using System;

namespace UnityEngine
{
    public class GUIStyle
    {
        public int fontSize;
    }

    public static class GUI
    {
        public static Color color = Color.white;

        /// <summary>True in the frame the pointer is released, when it was pressed and released inside the button as drawn; the first such button of a pass takes the click.</summary>
        public static bool Button(Rect position, string text, GUIStyle style)
        {
            var r = Engine.Draw("Button", text, position);
            if (Engine.clickTaken || !Engine.released || !r.Contains(Engine.pressAt) || !r.Contains(Engine.pointer)) return false;
            return Engine.clickTaken = true;
        }
        public static void Label(Rect position, string text) => Engine.Draw("Label", text, position);
        public static void Label(Rect position, string text, GUIStyle style) => Engine.Draw("Label", text, position);
        public static void Box(Rect position, string text, GUIStyle style) => Engine.Draw("Box", text, position);
        public static void DrawTexture(Rect position, Texture image) => Engine.Draw("Texture", "", position);
    }

    public static class GUIUtility
    {
        // The GUI's turn for the rest of the pass: screen = (a b; c d) gui + (tx, ty).
        internal static float a, b, c, d, tx, ty;
        internal static void Reset() { a = d = 1; b = c = tx = ty = 0; }
        internal static Vector2 Apply(float x, float y) => new Vector2(a * x + b * y + tx, c * x + d * y + ty);

        public static void RotateAroundPivot(float angle, Vector2 pivot)
        {
            double r = angle * Math.PI / 180;
            float cs = (float)Math.Cos(r), sn = (float)Math.Sin(r);
            (a, b, c, d) = (cs * a - sn * c, cs * b - sn * d, sn * a + cs * c, sn * b + cs * d);
            float x = tx - pivot.x, y = ty - pivot.y;
            (tx, ty) = (cs * x - sn * y + pivot.x, sn * x + cs * y + pivot.y);
        }
    }

    public enum KeyCode { Escape }

    public struct Touch
    {
        public Vector2 position;
    }

    public static class Input
    {
        /// <summary>Screen pixels, y up.</summary>
        public static Vector3 mousePosition => new Vector3(Engine.pointer.x, Screen.height - Engine.pointer.y, 0);
        public static bool GetMouseButton(int button) => button == 0 && Engine.down;
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => throw new ArgumentOutOfRangeException(nameof(index));
        public static bool GetKeyDown(KeyCode key) => Engine.escape;
    }

    public static class Application
    {
        /// <summary>Clears the scene at the end of the frame and builds scene i again.</summary>
        public static void LoadLevel(int index) => Engine.load = index;
        public static void Quit() => Engine.quit = true;
        /// <summary>Prints the address; opens nothing.</summary>
        public static void OpenURL(string url) => Console.WriteLine("open " + url);
    }
}
