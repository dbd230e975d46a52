// Stand-in for Unity's scene manager, UI, texts and plain components and assets (Unity is the host, not
// rebuilt here): each keeps its state and draws or plays nothing.
using System;

namespace UnityEngine
{
    public class Camera : Component { }

    public class AudioSource : Component
    {
        public bool isPlaying;
        public void Play() => isPlaying = true;
    }

    public class LineRenderer : Component
    {
        public bool enabled = true;
        readonly Vector3[] positions = new Vector3[2];
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
        public Vector3 GetPosition(int index) => positions[index];
    }

    public class ScriptableObject : Object { }
    public class Texture2D : Object { }
    public class Sprite : Object { }

    public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    public class RequireComponent : Attribute { public RequireComponent(Type requiredComponent) { } }
    public class CreateAssetMenuAttribute : Attribute { public string menuName { get; set; } }
}

namespace UnityEngine.SceneManagement
{
    // Records the scene asked for; the example loads it.
    public static class SceneManager
    {
        public static string requested;
        public static void LoadScene(string sceneName) => requested = sceneName;
    }
}

namespace UnityEngine.UI
{
    public class Button : Component { }
    public class Image : Component { public Sprite sprite; }
}

namespace TMPro
{
    public class TMP_Text : UnityEngine.Component { public string text; }
    public class TextMeshProUGUI : TMP_Text { }
}
