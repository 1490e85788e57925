using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Pause, resume and scene loading handlers, meant to be wired to UI buttons.
/// </summary>
public class MenuButtonFunctions : MonoBehaviour
{
    [SerializeField] private string scene = "";
    [SerializeField] private GameObject pauseMenu;
    private bool isPaused;

    public bool IsPaused { get { return isPaused; } }


    private void Awake()
    {
        //check if we are in the main menu
        bool isMainMenu = SceneManager.GetActiveScene().name == "000 MainMenu";
    }

    public void Resume()            //unpause the game
    {  
        // Restores time before hiding the menu so gameplay resumes on the same frame.
        Time.timeScale = 1;
        ResetPause();

        pauseMenu.SetActive(false);
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    /// <summary>
    /// Toggles: a second call resumes through Resume, which also relocks the cursor.
    /// </summary>
    public void OnPause()           //pause the game
    {
        // Set true even when toggling off. Resume then clears it again.
        isPaused = true;
        //check if pauseMenu is active
        bool show = pauseMenu.activeSelf;
        //set it to the opposite
        pauseMenu.SetActive(!show);

        if (!show)
        {
            // A time scale of 0 freezes deltaTime-driven movement and timers while the menu is
            // shown.
            Time.timeScale = 0;
            Cursor.lockState = CursorLockMode.None;
            Cursor.visible = true;
        }
        else
        {
            Resume();
        }

    }


    private void ResetPause()
    {
        isPaused = false;
    }

    public void LoadScene()         //used to load a specific scene, either using Inspector, or manual entry
    {
        SceneManager.LoadSceneAsync(scene);
    }

    public void LoadScene(string x) //used to load a specific scene by a custom parameter, such as aanother script
    {
        SceneManager.LoadSceneAsync(x);
    }

    public void Restart()           //restarts the scene
    {
        // The reload is async, so Resume runs first and time is unfrozen before the new scene
        // arrives.
        SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex);
        Resume();
    }

    public void QuitToMenu()        //quit game, time scale reset
    {
        // Time scale must be reset here, since the loaded menu scene would otherwise start frozen.
        Time.timeScale = 1;
        SceneManager.LoadSceneAsync("000 MainMenu");
    }

    public void QuitGame()          //quit game outright
    {
        Application.Quit();
    }
}
