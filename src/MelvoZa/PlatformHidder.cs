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
            // Only showOnAndroid decides, on every platform. When it is false the object is
            // destroyed in Awake.
            perform( showOnAndroid );
        }
        
        void perform(bool b)
        {
            if( !b ) Destroy( gameObject );
        }
    }
}
