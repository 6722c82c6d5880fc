// Helpers of the start for making scene objects and prefab templates in code, as the editor would.
using SmoothMoves;
using UnityEngine;
using UnityEngine.UI;

static class Build
{
    public static GameObject Object(string name, Transform parent = null, float x = 0f, float y = 0f, float z = 0f)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent;
        go.transform.localPosition = new Vector3(x, y, z);
        return go;
    }

    public static RectTransform Rect(string name, Transform parent)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        go.transform.parent = parent;
        return (RectTransform)go.transform;
    }

    /// <summary>
    /// A text; with a key, DMText fills it in the current language.
    /// </summary>
    public static Text Label(string name, Transform parent, string key = null)
    {
        Text label = Rect(name, parent).gameObject.AddComponent<Text>();
        if (key != null) label.gameObject.AddComponent<DMText>().Key = key;
        return label;
    }

    public static Image Image(string name, Transform parent)
    {
        return Rect(name, parent).gameObject.AddComponent<Image>();
    }

    /// <summary>
    /// A button whose onClick calls the target's method, as set up in the inspector, with its
    /// caption on the same object.
    /// </summary>
    public static Button Button(string name, Transform parent, Object target, string method, object argument = null, string key = null)
    {
        Button button = Label(name, parent, key).gameObject.AddComponent<Button>();
        button.onClick.AddPersistentListener(target, method, argument);
        return button;
    }

    /// <summary>
    /// Bone animation clips; the looping ones go first.
    /// </summary>
    public static BoneAnimation Bones(GameObject go, int loops, params string[] clips)
    {
        BoneAnimation bones = go.AddComponent<BoneAnimation>();
        bones.mAnimationStates = new AnimationStateSM[clips.Length];
        for (int i = 0; i < clips.Length; i++)
            bones.mAnimationStates[i] = new AnimationStateSM { name = clips[i], loop = i < loops };
        return bones;
    }

    public static BoxCollider2D Trigger(GameObject go, float width, float height)
    {
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.offset = new Vector2(0f, 0.2f);
        box.size = new Vector2(width, height);
        return box;
    }
}
