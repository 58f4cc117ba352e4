// Stand-in for UnityEngine's Screen, GUI, Gizmos, TouchScreenKeyboard and the Android Java bridge (Unity is not available here): a low-end Android phone with no Java side; draws nothing.
using System;

namespace UnityEngine
{
    // 854x480 at 240 dpi: the low-end phone that the game's SysInfoManager tells apart.
    public static class Screen
    {
        /// <summary>
        /// Gives back the given value, as nothing is drawn; Unity's returns the value the user
        /// dragged to.
        /// </summary>
        public static int width { get; set; } = 854;     // settable here: the player runs as a bigger device
        public static int height { get; set; } = 480;
        public static float dpi => 240f;
    }

    public static class GUI
    {
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) => value;
        public static void Label(Rect position, string text) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public class TouchScreenKeyboard
    {
        // The keyboard last opened; the player's `type TEXT` command writes its text.
        public static TouchScreenKeyboard visible;

        TouchScreenKeyboard(string text) { this.text = text; }

        public string text { get; set; }

        public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType) =>
            visible = new TouchScreenKeyboard(text);
    }

    public enum TouchScreenKeyboardType { Default, NamePhonePad }

    // No Java side answers: calls do nothing and return default values.
    public class AndroidJavaObject : IDisposable
    {
        public T Call<T>(string methodName, params object[] args) => default(T);
        public void CallStatic(string methodName, params object[] args) { }
        public T GetStatic<T>(string fieldName) => default(T);
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
    }
}
