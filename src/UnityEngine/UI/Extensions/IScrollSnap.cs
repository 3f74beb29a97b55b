/*
 * Internal contract for paged scroll views: change page, query the current page, start a screen
 * change and toggle lerping.
 */
namespace UnityEngine.UI.Extensions
{
    interface IScrollSnap
    {
        void ChangePage(int page);

        void SetLerp(bool value);

        int CurrentPage();

        void StartScreenChange();
    }
}
