using UnityEngine;

/// <summary>
/// Shows the pause menu and stops game time, or hides it and restarts time.
/// </summary>
public class PauseMenu : MonoBehaviour
{
    //The menu shown while paused
    public GameObject Menu;

    public void CyclePauseMenu()
    {
        bool paused = !Menu.activeSelf;
        Menu.SetActive(paused);
        Time.timeScale = paused ? 0.0f : 1.0f;
    }
}
