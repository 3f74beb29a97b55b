// Stand-in for Unity's uGUI (UnityEngine.UI) and the pointer events of UnityEngine.EventSystems:
// images, texts, buttons and grid layouts hold their state and draw nothing; no layout is computed.
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// These types exist so that game code compiles and keeps its settings, with Unity's default
    /// values; PointerEventData carries no position, button or other data, unlike Unity's.
    /// </summary>
    public class UIBehaviour : MonoBehaviour { }

    public class BaseEventData { }

    public class PointerEventData : BaseEventData { }

    public interface IEventSystemHandler { }

    public interface IPointerDownHandler : IEventSystemHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }

    public interface IPointerUpHandler : IEventSystemHandler
    {
        void OnPointerUp(PointerEventData eventData);
    }

    public interface IPointerEnterHandler : IEventSystemHandler
    {
        void OnPointerEnter(PointerEventData eventData);
    }

    public interface IPointerExitHandler : IEventSystemHandler
    {
        void OnPointerExit(PointerEventData eventData);
    }
}

namespace UnityEngine.UI
{
    public class Graphic : UIBehaviour
    {
        [field: SerializeField] public Color color { get; set; } = Color.white;
    }

    public class MaskableGraphic : Graphic { }

    public class Image : MaskableGraphic
    {
        [field: SerializeField] public Sprite sprite { get; set; }
        [field: SerializeField] public float fillAmount { get; set; } = 1f;
    }

    public class RawImage : MaskableGraphic { }

    public class Text : MaskableGraphic
    {
        [field: SerializeField] public string text { get; set; } = "";
        [field: SerializeField] public int fontSize { get; set; } = 14;
        [field: SerializeField] public bool resizeTextForBestFit { get; set; }
    }

    public class Selectable : UIBehaviour
    {
        [field: SerializeField] public bool interactable { get; set; } = true;
    }

    /// <summary>
    /// Unlike Unity's Button, this one has no onClick event.
    /// </summary>
    public class Button : Selectable { }

    public class LayoutGroup : UIBehaviour
    {
        [field: SerializeField] public RectOffset padding { get; set; } = new RectOffset();
    }

    public class GridLayoutGroup : LayoutGroup
    {
        [field: SerializeField] public Vector2 cellSize { get; set; } = new Vector2(100, 100);
        [field: SerializeField] public Vector2 spacing { get; set; }
        [field: SerializeField] public int constraintCount { get; set; } = 2;
    }
}

namespace UnityEngine
{
    [System.Serializable]
    public class RectOffset
    {
        [SerializeField] int m_Left;
        [SerializeField] int m_Right;
        [SerializeField] int m_Top;
        [SerializeField] int m_Bottom;

        public int left { get => m_Left; set => m_Left = value; }
        public int right { get => m_Right; set => m_Right = value; }
        public int top { get => m_Top; set => m_Top = value; }
        public int bottom { get => m_Bottom; set => m_Bottom = value; }
    }
}
