// Stand-in for Unity UI Extensions' UnityEngine.UI.Extensions.HorizontalScrollSnap: a paged scroll
// view that tracks its current page over ChildObjects. Nothing scrolls or draws; the page changes at
// once.
using System;

namespace UnityEngine.UI.Extensions
{
    public class HorizontalScrollSnap : MonoBehaviour
    {
        public GameObject[] ChildObjects = new GameObject[0];
        public int StartingScreen;
        public bool JumpOnEnable;
        public GameObject PrevButton;
        public GameObject NextButton;
        public int _currentPage;

        /// <summary>Raised with the new page each time the current page changes (Unity's is a
        /// UnityEvent&lt;int&gt; of the same name; the scene builder adds listeners here).</summary>
        public Action<int> OnSelectionPageChangedEvent;

        private void Awake()
        {
            if (StartingScreen >= 0 && StartingScreen < ChildObjects.Length)
                _currentPage = StartingScreen;
        }

        private void OnEnable()
        {
            if (JumpOnEnable)
                GoToScreen(StartingScreen);
        }

        /// <summary>Moves to that page if it exists; out of range does nothing.</summary>
        public void GoToScreen(int screenIndex)
        {
            if (screenIndex < 0 || screenIndex >= ChildObjects.Length || screenIndex == _currentPage)
                return;
            _currentPage = screenIndex;
            OnSelectionPageChangedEvent?.Invoke(screenIndex);
        }

        /// <summary>A page forward (the Next button's press).</summary>
        public void NextScreen()
        {
            GoToScreen(_currentPage + 1);
        }

        /// <summary>A page back (the Prev button's press).</summary>
        public void PreviousScreen()
        {
            GoToScreen(_currentPage - 1);
        }
    }
}
