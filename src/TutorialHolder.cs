/*
 * Ends the tutorial started by Tutorial, and pauses or resumes its animator. finishTutorial reads
 * the button references from the parent Tutorial, turns the controls back on, and restores time.
 * It then hides this object.
 */
using UnityEngine;

public class TutorialHolder : MonoBehaviour
{
    Animator tutorialAnimator;
    public Animator buttonsTop;

    // Start is called before the first frame update
    void Start()
    {
        tutorialAnimator = GetComponent<Animator>();
    }
    /// <summary>
    /// Reverses each step of startTutorial, so both methods must change the same set of objects.
    /// </summary>
    public void finishTutorial()
    {
        GetComponentInParent<Tutorial>().pauseButton.SetActive(true);
        GetComponentInParent<Tutorial>().shieldButton.SetActive(true);
        GetComponentInParent<Tutorial>().inventoryButton.SetActive(true);
        GetComponentInParent<Tutorial>().fireButton.SetActive(true);
        GetComponentInParent<Tutorial>().joystickButton.SetActive(true);
        GetComponentInParent<Tutorial>().tutorialButtons.SetActive(false);
        buttonsTop.Play("InGamBtnTopMoveDown");
        Time.timeScale = 1f;
        Camera.main.gameObject.GetComponent<Animator>().Play("CameraBlurOff");
        gameObject.SetActive(false);
    }

    /// <summary>
    /// A speed of zero freezes the animator on its current frame; resumeAnimation sets normal speed
    /// again.
    /// </summary>
    public void pauseAnimation()
    {
        tutorialAnimator.speed = 0;
    }

     public void resumeAnimation()
    {
        tutorialAnimator.speed = 1f;
    }
}
