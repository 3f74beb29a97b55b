/*
 * Serializable holder for a scene name, hidden in the inspector, that converts implicitly to that
 * string wherever a scene name is expected.
 */
using UnityEngine;

[System.Serializable]
public class SceneField : ISerializationCallbackReceiver {
    [SerializeField][HideInInspector]
    private string sceneName = string.Empty;
    
    public static implicit operator string(SceneField sceneField)
    {
        return sceneField.sceneName;
    }
    
    public void OnBeforeSerialize() {}
    public void OnAfterDeserialize() {}
}
