/*
 * Controls the pause, game-over and score menus, raising pointer events whenever a menu appears or
 * the pause menu closes. ToggleMenu flips the shared GlobalVariables.gamePaused flag; the
 * game-over and score paths hide the pause menu and lock it out afterwards.
 */
using UnityEngine;

public class UI_Script : MonoBehaviour
{

    public EnemyManager enemyManager;
    public GameObject pauseMenu;
    public GameObject gameOverMenu;
    public GameObject scoreMenu;
    public PlayerMovement movementScript;

    public bool pausemenuAvailable = true;

    private bool menuVisible;

    public UnityEngine.Events.UnityEvent activatePointer;
    public UnityEngine.Events.UnityEvent deactivatePointer;


    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void ToggleMenu()
    {
        // Once the game-over or score menu has shown, pausing is refused.
        if (!pausemenuAvailable)
            return;
        

        if (!GlobalVariables.gamePaused)
        {
            GlobalVariables.gamePaused = true;
            
            activatePointer.Invoke();
            pauseMenu.SetActive(true);
        } else
        {
            GlobalVariables.gamePaused = false;

            deactivatePointer.Invoke();
            pauseMenu.SetActive(false);
        }


    }

    public void ToggleGameOver()
    {
        // Enemies are cleared before the game-over menu shows.
        enemyManager.DestroyAllEnemies();

        pauseMenu.SetActive(false);
        pausemenuAvailable = false;

        activatePointer.Invoke();
        gameOverMenu.SetActive(true);
    }
    
    public void ShowScore()
    {
        pauseMenu.SetActive(false);
        pausemenuAvailable = false;

        activatePointer.Invoke();
        scoreMenu.SetActive(true);
    }
}
