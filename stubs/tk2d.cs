// Stand-in for 2D Toolkit (tk2d): the camera, text, sprite, batcher and UI types the game's scripts
// use, with only the members they call. Nothing is drawn.
using System;
using UnityEngine;

public class tk2dCameraSettings
{
    public float orthographicPixelsPerMeter;
}

// One world unit is orthographicPixelsPerMeter screen pixels at zoom 1.
public class tk2dCamera : MonoBehaviour
{
    public tk2dCameraSettings CameraSettings = new tk2dCameraSettings();
    public float ZoomFactor = 1;

    public static tk2dCamera Instance => Camera.main ? Camera.main.GetComponent<tk2dCamera>() : null;
}

public class tk2dTextMesh : MonoBehaviour
{
    public string text;
}

public class tk2dSpriteCollectionData
{
}

public class tk2dBaseSprite : MonoBehaviour
{
    public enum Anchor { MiddleLeft, MiddleCenter }

    public int spriteId;
    public tk2dSpriteCollectionData Collection;
    public Vector3 scale = Vector3.one;
    public Color color = new Color(1, 1, 1, 1);
    public int SortingOrder;
    public BoxCollider boxCollider;
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dTiledSprite : tk2dBaseSprite
{
    public Vector2 dimensions;
    public Anchor anchor;
    public bool CreateBoxCollider;
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
    public Vector2 dimensions;
    public Anchor anchor;
    public bool CreateBoxCollider, BorderOnly;
    public float borderLeft, borderBottom, borderRight, borderTop;
}

public class tk2dClippedSprite : tk2dBaseSprite
{
    public Vector2 clipBottomLeft, clipTopRight;
    public bool CreateBoxCollider;
}

// A copy of one sprite's data, kept by a static sprite batcher.
public class tk2dBatchedSprite
{
    public enum Type { EmptyGameObject, Sprite, TiledSprite, SlicedSprite, ClippedSprite }

    [Flags]
    public enum Flags { None = 0, Sprite_CreateBoxCollider = 1, SlicedSprite_BorderOnly = 2 }

    public Type type;
    public Flags flags;
    public int spriteId, renderLayer;
    public tk2dSpriteCollectionData spriteCollection;
    public Vector3 baseScale, position;
    public Quaternion rotation;
    public Matrix4x4 relativeMatrix;
    public Color color;
    public Vector2 Dimensions, SlicedSpriteBorderBottomLeft, SlicedSpriteBorderTopRight, ClippedSpriteRegionBottomLeft, ClippedSpriteRegionTopRight;
    public tk2dBaseSprite.Anchor anchor;
    public float BoxColliderOffsetZ, BoxColliderExtentZ;

    public void SetFlag(Flags flag, bool on) => flags = on ? flags | flag : flags & ~flag;
}

// Keeps the batched sprites; Build would draw them as one mesh, and nothing is drawn here.
public class tk2dStaticSpriteBatcher : MonoBehaviour
{
    public tk2dBatchedSprite[] batchedSprites;

    public void Build()
    {
    }
}

// A button: a click raises OnClick and sends the button's message to its target object.
public class tk2dUIItem : MonoBehaviour
{
    public GameObject sendMessageTarget;
    public string SendMessageOnClickMethodName;

    public event Action OnClick;

    // The host's click; a disabled or hidden button takes none.
    public void SimulateClick()
    {
        if (!enabled || !gameObject.activeInHierarchy) return;
        OnClick?.Invoke();
        if (sendMessageTarget && !string.IsNullOrEmpty(SendMessageOnClickMethodName)) sendMessageTarget.SendMessage(SendMessageOnClickMethodName);
    }
}

public class tk2dUIBaseItemControl : MonoBehaviour
{
    public tk2dUIItem uiItem;
}

// A click on its item flips IsOn and sends its message to its target object.
public class tk2dUIToggleButton : tk2dUIBaseItemControl
{
    public bool IsOn;
    public GameObject sendMessageTarget;
    public string SendMessageOnToggleMethodName;

    void OnEnable()
    {
        if (uiItem) uiItem.OnClick += Toggle;
    }

    void OnDisable()
    {
        if (uiItem) uiItem.OnClick -= Toggle;
    }

    void Toggle()
    {
        IsOn = !IsOn;
        if (sendMessageTarget) sendMessageTarget.SendMessage(SendMessageOnToggleMethodName);
    }
}

// Plays the UI's sounds; made on first use when the scene has none.
public class tk2dUIAudioManager : MonoBehaviour
{
    static tk2dUIAudioManager instance;

    public static tk2dUIAudioManager Instance
    {
        get
        {
            if (!instance) instance = new GameObject("tk2dUIAudioManager").AddComponent<tk2dUIAudioManager>();
            return instance;
        }
    }

    public void Play(AudioClip clip) => Engine.Sounds.Add(clip.name);
}
