/*
 * Drives the main menu. On Start it switches the shared music source to the menu track, shows the
 * point total and slides in either the start or the continue button bar, depending on
 * GlobalControl.control.firstGameEver. ResumeGame reloads saved data and opens the saved level.
 * StartNewGame opens Level0 directly on a first game, or asks for confirmation through the reset
 * window, whose Yes clears saved data first. appeared records whether the options bar is showing,
 * so other actions can close it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Localization;


public class MenuScreen : MonoBehaviour {
    [SerializeField]
    private GameObject resetWindow;
    private Animator resetWindowAnim;

    [SerializeField]
    private GameObject optionsBar;
    private Animator optionsBarAnim;

    /// <summary>
    /// True while the options bar is open; Options toggles it, and StartNewGame and Shop close it.
    /// </summary>
    public bool appeared;

    public GameObject buttonsBarStart;
    public GameObject buttonsBarContinue;
    private Animator buttonsBarStartAnim;
    private Animator buttonsBarContinueAnim;

    private int startingHealthPoints;
    private int startingGun;

    public GameObject shopBar;

    private int yourPointsCount;
    public Text yourPointCountText;


    // Use this for initialization
    void Start ()
    {

        SoundManager.instance.menuMusicSource.Stop();
        SoundManager.instance.menuMusicSource.clip = SoundManager.instance.menuMusicTrack;
        SoundManager.instance.menuMusicSource.Play();
        yourPointCountText.text = GlobalControl.control.xPoints.ToString();

        buttonsBarContinue.SetActive(true);
        buttonsBarStart.SetActive(true);
        resetWindow.SetActive(false);
        // Restores normal time, because the WaitForSeconds coroutines below count scaled time and
        // would stall at 0.
        Time.timeScale = 1f;

        optionsBarAnim = optionsBar.GetComponent<Animator>();
        buttonsBarStartAnim = buttonsBarStart.GetComponent<Animator>();
        buttonsBarContinueAnim = buttonsBarContinue.GetComponent<Animator>();
        resetWindowAnim = resetWindow.GetComponent<Animator>();
        // A first game shows the start bar; a returning player sees the continue bar.
        if (GlobalControl.control.firstGameEver)
        {
            StartCoroutine(WaitToActivate());
        }
        else
        {
            StartCoroutine(WaitToActivate2());
        }
        appeared = false;

        if (shopBar != null)
        {
            shopBar.SetActive(true);
        }
    }
	
	void Update () {
        yourPointCountText.text = GlobalControl.control.xPoints.ToString();
    }

    public void ResumeGame() {
        Time.timeScale = 1f;
        // Both save sets are loaded before opening savedLevel, the scene name stored by
        // LevelManager.Start.
        GlobalControl.control.Load();
        GlobalControl.control.LoadPointsAndGameSettings();
        SceneManager.LoadScene(GlobalControl.control.savedLevel);
    }
    public void Options() {
        if (appeared)
        {
            optionsBarAnim.Play("OptionsMenuDisappear");
            appeared = false;
        }
        else
        {
            optionsBarAnim.Play("OptionsMenuAppear");
            appeared = true;
        }
    }
    //quit application
    public void ExitGame() {
        Application.Quit();
    }

    //start a new game or continue
    public void StartNewGame()
    {
        // For a returning player, the continue bar slides up and the reset window slides down to
        // ask for confirmation instead of starting at once.
        if (!GlobalControl.control.firstGameEver)
        {
            buttonsBarContinueAnim.Play("PauseBtnMoveUp");
            resetWindow.SetActive(true);
            resetWindowAnim.Play("PauseBtnMoveDown");
            if (appeared)
            {
                optionsBarAnim.Play("OptionsMenuDisappear");
                appeared = false;
            }
            Time.timeScale = 1f;
        }
        else
        {
            Time.timeScale = 1f;
            // LoadScene finishes on the next frame, so the flag below is still cleared during this
            // call.
            SceneManager.LoadScene("Level0");
            GlobalControl.control.firstGameEver = false;
        }
             
    }

    //reset all of the stats saved
     
     public void Yes()
    {
        StartCoroutine(YesPressed());
    }
    /// <summary>
    /// After 0.5 s the saved stats are reset and Level0 starts like a first game.
    /// </summary>
    IEnumerator YesPressed()
    {
        yield return new WaitForSeconds(0.5f);
        GlobalControl.control.ResetSaved();
        Time.timeScale = 1f;
        SceneManager.LoadScene("Level0");
        GlobalControl.control.firstGameEver = false;
    }

    /// <summary>
    /// Slides the reset window back up and brings the continue bar down again.
    /// </summary>
    public void No()
    {
        Time.timeScale = 1f;
        resetWindowAnim.Play("PauseBtnMoveUp");
        buttonsBarContinueAnim.Play("PauseBtnMoveDown");

    }

    IEnumerator WaitToActivate()
    {
        yield return new WaitForSeconds(0.25f);
        buttonsBarStartAnim.Play("PauseBtnMoveDown");
    }
    IEnumerator WaitToActivate2()
    {
        yield return new WaitForSeconds(0.25f);
        buttonsBarContinueAnim.Play("PauseBtnMoveDown");
    }
    /// <summary>
    /// Hides the options description and slides up whichever bar firstGameEver selects; the shop
    /// bar slides down, closing options if open, only when shopBar is assigned.
    /// </summary>
    public void Shop()
    {
        optionsBar.GetComponent<Options>().buttonDescription.SetActive(false);
        if (!GlobalControl.control.firstGameEver)
            buttonsBarContinue.GetComponent<Animator>().Play("PauseBtnMoveUp");
        else
            buttonsBarStart.GetComponent<Animator>().Play("PauseBtnMoveUp");
        if (shopBar != null)
        {
            shopBar.GetComponent<Animator>().Play("PauseBtnMoveDown");
            if (appeared)
            {
                optionsBarAnim.Play("OptionsMenuDisappear");
                appeared = false;
            }
        }
    }
    /// <summary>
    /// Reverses Shop: the selected button bar slides back down and the shop bar slides up.
    /// </summary>
    public void BackFromShop()
    {
        if (!GlobalControl.control.firstGameEver)
            buttonsBarContinue.GetComponent<Animator>().Play("PauseBtnMoveDown");
        else
            buttonsBarStart.GetComponent<Animator>().Play("PauseBtnMoveDown");

        if (shopBar != null)
        {
            shopBar.GetComponent<Animator>().Play("PauseBtnMoveUp");
        }
    }
}
