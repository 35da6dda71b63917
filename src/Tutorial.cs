/*
 * Shows a tutorial overlay once, two seconds into the scene at build index 2. Update counts down
 * scaled time, then startTutorial hides the play controls, shows the tutorial buttons, blurs the
 * camera and freezes time. TutorialHolder undoes these steps when the tutorial ends.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Tutorial : MonoBehaviour
{
    public GameObject tutorialHolder;
    private bool tutorialPlayed;
    public GameObject pauseButton;
    public GameObject fireButton;
    public GameObject joystickButton;
    public GameObject shieldButton;
    public GameObject inventoryButton;
    public GameObject tutorialButtons;
    public Animator buttonsTop;
    public float timeLeft = 2.0f;

    // Start is called before the first frame update
    void Start()
    {
       tutorialHolder.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (SceneManager.GetActiveScene().buildIndex == 2) //im ersten level wird das tutorial geskriptet
        {
            // Uses scaled time, so the countdown stops while the game is paused.
            timeLeft -= Time.deltaTime;

            // The flag keeps the tutorial from starting again on later frames once the timer is
            // below zero.
            if (timeLeft < 0 && tutorialPlayed == false)
            {
                startTutorial();
                tutorialPlayed = true;
            }
        }
    }

    void startTutorial()
    {
        buttonsTop.Play("InGamBtnTopMoveUp");
        pauseButton.SetActive(false);
        fireButton.SetActive(false);
        joystickButton.SetActive(false);
        shieldButton.SetActive(false);
        inventoryButton.SetActive(false);
        tutorialButtons.SetActive(true);
        // Freezing time pauses gameplay while the overlay is shown.
        Time.timeScale = 0f;
        tutorialHolder.SetActive(true);
        Camera.main.gameObject.GetComponent<Animator>().Play("CameraBlurOn");
    }
}
