using UnityEngine;

namespace MelvoZa
{
    public class PlatformHidder : MonoBehaviour
    {
        public bool showOnIOS;
        public bool showOnAndroid;
        public bool showOnWebGL;
        
        public void Awake()
        {
            // The flag of the platform built for decides; when it is false the object is destroyed
            // in Awake.
#if UNITY_IOS
            perform( showOnIOS );
#elif UNITY_WEBGL
            perform( showOnWebGL );
#else
            perform( showOnAndroid );
#endif
        }
        
        void perform(bool b)
        {
            if( !b ) Destroy( gameObject );
        }
    }
}
