// Stand-in for UnityEngine.UI, UnityEngine.Events and UnityEngine.EventSystems: the widgets keep
// their state (texts, sprites, colours, interactable), events call their listeners, and the
// host's "click" (or a pointer going down on an object and up again) sends pointer events to the
// handlers of the object it names, as the event system does.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }
    public class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
        public Camera worldCamera { get; set; }
        public int sortingOrder { get; set; }
        public string sortingLayerName { get; set; }
        public float planeDistance { get; set; } = 100;
        public bool overrideSorting { get; set; }
        public float scaleFactor { get; set; } = 1;
        public AdditionalCanvasShaderChannels additionalShaderChannels { get; set; }
    }
    [Flags] public enum AdditionalCanvasShaderChannels { None = 0, TexCoord1 = 1, Normal = 8, Tangent = 16 }
    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase { }

    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> mListeners = new List<UnityAction>();
        public void AddListener(UnityAction a) => mListeners.Add(a);
        public void RemoveListener(UnityAction a) => mListeners.Remove(a);
        public void RemoveAllListeners() => mListeners.Clear();
        public void Invoke() { foreach (var a in mListeners.ToList()) a(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> mListeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> a) => mListeners.Add(a);
        public void RemoveListener(UnityAction<T0> a) => mListeners.Remove(a);
        public void RemoveAllListeners() => mListeners.Clear();
        public void Invoke(T0 arg) { foreach (var a in mListeners.ToList()) a(arg); }
    }
}

namespace UnityEngine.EventSystems
{
    public enum PointerEventDataButton { Left }
    public class BaseEventData { }
    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem system) { }
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public Vector2 pressPosition { get; set; }
        public GameObject pointerPress { get; set; }
        public GameObject pointerEnter { get; set; }
        public int pointerId { get; set; }
        public int clickCount { get; set; } = 1;
    }
    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData e); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData e); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData e); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData e); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData e); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData e); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData e); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData e); }

    public class UIBehaviour : MonoBehaviour { }
    public class EventSystem : UIBehaviour
    {
        public static EventSystem current { get; set; }
        /// <summary>
        /// Always false in this stub; Unity raycasts the pointer against the UI and reports whether
        /// it is over an object.
        /// </summary>
        public bool IsPointerOverGameObject() => false;

        /// <summary>
        /// A tap on an object, as the event system sends it: down, up and click, each to the
        /// handlers of the nearest object (itself or a parent) that has one.
        /// </summary>
        public static bool Click(GameObject target)
        {
            if (target == null || !target.activeInHierarchy) return false;
            var data = new PointerEventData(current) { position = target.transform.position, pointerPress = target };
            bool handled = Send<IPointerDownHandler>(target, h => h.OnPointerDown(data));
            handled |= Send<IPointerUpHandler>(target, h => h.OnPointerUp(data));
            handled |= Send<IPointerClickHandler>(target, h => h.OnPointerClick(data));
            return handled;
        }

        static GameObject sPressed;

        /// <summary>The pointer goes down on an object at a screen position (pixels): its handler hears OnPointerDown.</summary>
        public static bool Down(GameObject target, Vector2 at)
        {
            Input.Press(at);
            sPressed = target;
            var data = new PointerEventData(current) { position = at, pressPosition = at, pointerPress = target };
            return Send<IPointerDownHandler>(target, h => h.OnPointerDown(data));
        }

        /// <summary>The pointer goes up at a screen position: the object it went down on hears OnPointerUp.</summary>
        public static bool Up(Vector2 at)
        {
            Input.Move(at);
            Input.Release();
            var target = sPressed;
            sPressed = null;
            var data = new PointerEventData(current) { position = at, pointerPress = target };
            return target != null && Send<IPointerUpHandler>(target, h => h.OnPointerUp(data));
        }

        static bool Send<T>(GameObject target, Action<T> call)
        {
            for (var t = target.transform; t != null; t = t.parent)
            {
                var handlers = t.gameObject.GetComponents<T>().Where(h => (h as Behaviour)?.isActiveAndEnabled ?? true).ToList();
                if (handlers.Count == 0) continue;
                foreach (var h in handlers)
                    try { call(h); } catch (Exception e) { Debug.LogException(e); }
                return true;
            }
            return false;
        }
    }
    public class PhysicsRaycaster : UIBehaviour { public LayerMask eventMask { get; set; } }
    public class Physics2DRaycaster : PhysicsRaycaster { }
}

namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
        /// <summary>
        /// GetMask gives 0, an empty mask, for any names here; Unity sets the bit of each named
        /// layer.
        /// </summary>
        public static int GetMask(params string[] names) => 0;
        /// <summary>
        /// Only "UI" maps to layer 5 here, and any other name gives 0, the Default layer. Unity
        /// returns each defined layer's own index and -1 for an unknown name.
        /// </summary>
        public static int NameToLayer(string name) => name == "UI" ? 5 : 0;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        Material mMaterial;
        /// <summary>As in Unity, a graphic without its own material has the default one.</summary>
        public Material material { get => mMaterial ?? (mMaterial = new Material((Shader)null)); set => mMaterial = value; }
        public RectTransform rectTransform => transform as RectTransform;
        public Canvas canvas => GetComponentInParent<Canvas>();
        /// <summary>
        /// SetNativeSize does nothing here; Unity resizes the graphic to the native size of its
        /// sprite or texture.
        /// </summary>
        public void SetNativeSize() { }
        public void SetAllDirty() { }
    }
    public class MaskableGraphic : Graphic { public bool maskable { get; set; } = true; }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public enum FillMethod { Horizontal, Vertical, Radial90, Radial180, Radial360 }
        public Sprite sprite { get; set; }
        /// <summary>
        /// overrideSprite is the same property as sprite here, so setting it replaces sprite. In
        /// Unity it is a separate sprite shown in place of sprite, which it leaves unchanged, and a
        /// null override falls back to sprite.
        /// </summary>
        public Sprite overrideSprite { get => sprite; set => sprite = value; }
        public Type type { get; set; }
        public bool preserveAspect { get; set; }
        public float fillAmount { get; set; } = 1;
        public FillMethod fillMethod { get; set; }
        public override string ToString() => "image=" + (sprite?.name ?? "none");
    }

    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0, 0, 1, 1);
    }

    public enum HorizontalWrapMode { Wrap, Overflow }
    public enum VerticalWrapMode { Truncate, Overflow }

    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
        public int fontSize { get; set; } = 14;
        public FontStyle fontStyle { get; set; }
        public TextAnchor alignment { get; set; }
        public float lineSpacing { get; set; } = 1;
        public bool supportRichText { get; set; } = true;
        public bool resizeTextForBestFit { get; set; }
        public int resizeTextMinSize { get; set; } = 10;
        public int resizeTextMaxSize { get; set; } = 40;
        public HorizontalWrapMode horizontalOverflow { get; set; }
        public VerticalWrapMode verticalOverflow { get; set; }
        /// <summary>
        /// Width is estimated as half the font size per character, and height as 1.2 times the font
        /// size whatever the line count. For example, "Play" at size 14 gives 4 × 14 × 0.5 = 28.
        /// Unity measures the laid-out text with its font.
        /// </summary>
        public float preferredWidth => text.Length * fontSize * 0.5f;
        public float preferredHeight => fontSize * 1.2f;
        public override string ToString() => "text=\"" + text + "\"";
    }

    public class Shadow : Behaviour
    {
        public Vector2 effectDistance { get; set; }
        public Color effectColor { get; set; }
    }
    public class Outline : Shadow { }

    public struct SpriteState
    {
        public Sprite highlightedSprite { get; set; }
        public Sprite pressedSprite { get; set; }
        public Sprite disabledSprite { get; set; }
    }
    public struct ColorBlock
    {
        public Color normalColor { get; set; }
        public Color highlightedColor { get; set; }
        public Color pressedColor { get; set; }
        public Color disabledColor { get; set; }
        public float colorMultiplier { get; set; }
        public float fadeDuration { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        public enum Transition { None, ColorTint, SpriteSwap, Animation }
        public bool interactable { get; set; } = true;
        public Transition transition { get; set; } = Transition.ColorTint;
        public SpriteState spriteState { get; set; }
        public ColorBlock colors { get; set; }
        public Graphic targetGraphic { get; set; }
        public Image image { get => targetGraphic as Image ?? GetComponent<Image>(); set => targetGraphic = value; }
        /// <summary>
        /// This checks only the flag and the component's active state. Unity also treats a
        /// selectable as not interactable when a parent CanvasGroup has interactable set to false.
        /// </summary>
        public bool IsInteractable() => interactable && isActiveAndEnabled;
        public virtual void Select() { }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        public class ButtonClickedEvent : Events.UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        public void OnPointerClick(PointerEventData e) { if (IsInteractable()) onClick.Invoke(); }
        public override string ToString() => interactable ? "button enabled" : "button disabled";
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        public class ToggleEvent : Events.UnityEvent<bool> { }
        bool mIsOn;
        public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
        public Graphic graphic { get; set; }
        public bool isOn { get => mIsOn; set { if (mIsOn == value) return; mIsOn = value; onValueChanged.Invoke(value); } }
        public void OnPointerClick(PointerEventData e) { if (IsInteractable()) isOn = !isOn; }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : Events.UnityEvent<string> { }
        public class SubmitEvent : Events.UnityEvent<string> { }
        string mText = "";
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
        public int characterLimit { get; set; }
        public Text textComponent { get; set; }
        /// <summary>Setting the text, by code or by typing, calls onValueChanged when it changes.</summary>
        public string text
        {
            get => mText;
            set
            {
                value = value ?? "";
                if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
                if (mText == value) return;
                mText = value;
                if (textComponent != null) textComponent.text = value;
                onValueChanged.Invoke(value);
            }
        }
        public override string ToString() => "input=\"" + mText + "\"";
    }

    public class ScrollRect : UIBehaviour
    {
        public RectTransform content { get; set; }
        public RectTransform viewport { get; set; }
        public bool horizontal { get; set; }
        public bool vertical { get; set; } = true;
        public Vector2 normalizedPosition { get; set; }
        public float verticalNormalizedPosition { get; set; }
        public float horizontalNormalizedPosition { get; set; }
    }

    public class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();
        public TextAnchor childAlignment { get; set; }
    }
    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
        public enum Corner { UpperLeft, UpperRight, LowerLeft, LowerRight }
        public enum Axis { Horizontal, Vertical }
        public Vector2 cellSize { get; set; }
        public Vector2 spacing { get; set; }
        public Constraint constraint { get; set; }
        public int constraintCount { get; set; }
        public Corner startCorner { get; set; }
        public Axis startAxis { get; set; }

        /// <summary>Lays the active RectTransform children out in cells from the start corner along the start axis, as the layout pass does.</summary>
        void LateUpdate()
        {
            var cells = transform.Cast<Transform>().OfType<RectTransform>().Where(c => c.gameObject.activeSelf).ToList();
            if (cells.Count == 0) return;
            var size = ((RectTransform)transform).rect.size;
            int FitIn(float room, float cell, float gap) => Math.Max(1, Mathf.FloorToInt((room + gap + 0.001f) / (cell + gap)));
            int columns, rows;
            if (constraint == Constraint.Flexible && startAxis == Axis.Vertical)
            {
                rows = FitIn(size.y - padding.top - padding.bottom, cellSize.y, spacing.y);
                columns = Mathf.CeilToInt(cells.Count / (float)rows);
            }
            else
            {
                columns = constraint == Constraint.FixedColumnCount ? constraintCount
                    : constraint == Constraint.FixedRowCount ? Mathf.CeilToInt(cells.Count / (float)constraintCount)
                    : FitIn(size.x - padding.left - padding.right, cellSize.x, spacing.x);
                rows = Mathf.CeilToInt(cells.Count / (float)columns);
            }
            for (int i = 0; i < cells.Count; i++)
            {
                int column = startAxis == Axis.Horizontal ? i % columns : i / rows, row = startAxis == Axis.Horizontal ? i / columns : i % rows;
                if (startCorner == Corner.UpperRight || startCorner == Corner.LowerRight) column = columns - 1 - column;
                if (startCorner == Corner.LowerLeft || startCorner == Corner.LowerRight) row = rows - 1 - row;
                cells[i].anchorMin = cells[i].anchorMax = new Vector2(0, 1);
                cells[i].sizeDelta = cellSize;
                cells[i].anchoredPosition = new Vector2(padding.left + column * (cellSize.x + spacing.x) + cellSize.x * cells[i].pivot.x,
                    -(padding.top + row * (cellSize.y + spacing.y) + cellSize.y * (1 - cells[i].pivot.y)));
            }
        }
    }
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode { ConstantPixelSize, ScaleWithScreenSize }
        public enum ScreenMatchMode { MatchWidthOrHeight, Expand, Shrink }
        public ScaleMode uiScaleMode { get; set; }
        public Vector2 referenceResolution { get; set; }
        public ScreenMatchMode screenMatchMode { get; set; }
        public float matchWidthOrHeight { get; set; }
        public float referencePixelsPerUnit { get; set; } = 100;
    }
    public class GraphicRaycaster : UIBehaviour
    {
        public enum BlockingObjects { None, TwoD, ThreeD, All }
        public bool ignoreReversedGraphics { get; set; } = true;
        public BlockingObjects blockingObjects { get; set; }
    }
}

namespace UnityEngine
{
    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
        public RectOffset(int left, int right, int top, int bottom) { this.left = left; this.right = right; this.top = top; this.bottom = bottom; }
    }
}
