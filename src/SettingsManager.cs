/*
 * Animates the settings panel in when it is enabled and out on Hide, by setting the animator's
 * "Show" bool. GoToMenu hides the BG and returns the status to the main menu.
 */
using UnityEngine;

public class SettingsManager : MonoBehaviour
{
    public Animator animator;
    public GameObject BG;

	private void Awake()
	{
        BG.SetActive(false);
    }

	private void OnEnable()
	{
        animator.SetBool("Show", true);
    }

	public void Hide()
	{
        animator.SetBool("Show", false);
    }

    public void GoToMenu()
	{
        BG.SetActive(false);
        GameManager.Instance.status = GameStatus.MainMenu;
    }
}
