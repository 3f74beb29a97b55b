/*
 * Contract for items box selection can mark, with selected and preSelected flags plus a Transform.
 */
namespace UnityEngine.UI.Extensions
{
    public interface IBoxSelectable
    {
        bool selected { get; set; }

        bool preSelected { get; set; }

        Transform transform { get; }

    }
}
