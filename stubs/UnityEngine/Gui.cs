// Part of the engine stand-in: screen-space GUI textures and texts; nothing is drawn.
namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum TextAlignment { Left, Center, Right }
    public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

    public class GUITexture : Behaviour
    {
        public Texture texture;
        public Rect pixelInset;
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public bool HitTest(Vector3 point) => enabled && pixelInset.Contains(point);
    }

    public class GUIText : Behaviour
    {
        public string text = "";
        public Font font;
        public int fontSize;
        public FontStyle fontStyle;
        public TextAnchor anchor;
        public TextAlignment alignment;
        public Color color = new Color(1, 1, 1);
        public Vector2 pixelOffset;
        public float lineSpacing = 1;

        // About half the font size a character wide, the font size a line high, placed by the anchor
        // around the object's viewport position plus pixelOffset.
        public Rect GetScreenRect()
        {
            var lines = (text ?? "").Split('\n');
            int longest = 0;
            foreach (var l in lines) longest = Mathf.Max(longest, l.Length);
            float w = longest * fontSize * 0.5f, h = lines.Length * fontSize;
            var p = transform.position;
            int a = (int)anchor;
            return new Rect(p.x * Screen.width + pixelOffset.x - w * (a % 3) / 2,
                p.y * Screen.height + pixelOffset.y - h * (2 - a / 3) / 2, w, h);
        }
    }
}
