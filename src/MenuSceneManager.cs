/*
 * Menu entry points that start a level by list index or by reference, clearing the menu UI
 * reference first.
 */
using UnityEngine;

public class MenuSceneManager : MonoBehaviour
{
    public void StartLevel(int i)
    {
        StartLevel(GameManager.Instance.levelManager.levels[i]);
    }

    public void StartLevel(Level l)
    {
        GameManager.Instance.menusUiManager = null;
        GameManager.Instance.levelManager.StartLevel(l);
    }
}
