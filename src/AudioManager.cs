using UnityEngine;


/// <summary>
/// Has no behaviour; adding it to a scene changes nothing.
/// </summary>
public class AudioManager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
