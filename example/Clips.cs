using CnControls;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The menu's arena unlock clip, an engine asset like the scenes: once ArenaState enables the
    /// animator on ArenaLocked, the clip plays for its length and ends with ArenaLocked hidden and
    /// ArenaUnlocked shown.
    /// </summary>
    public class ArenaUnlockClip : MonoBehaviour
    {
        public Animator animator;
        public GameObject unlockedButton;
        public float length = 1f;
        float played;

        void Update()
        {
            if (!animator.enabled) return;
            played += Time.deltaTime;
            if (played < length) return;
            unlockedButton.SetActive(true);
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The finger on the on-screen joystick: it leaves with the joystick when its scene is unloaded,
    /// and the held axes go back to rest.
    /// </summary>
    public class JoystickFinger : MonoBehaviour
    {
        void OnDestroy()
        {
            CnInputManager.SetAxis("Horizontal", 0);
            CnInputManager.SetAxis("Vertical", 0);
        }
    }
}
