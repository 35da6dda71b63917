/*
 * Runs one gameplay level scene. On Start it saves this scene as the level to resume, switches the
 * menu music to the ambient clip, finds the player with its attack and text components, the
 * enemies and the companion controller, and turns on unlocked companions. It then lets LevelSetup
 * set the localized level title and roll non-boss enemy health from the build index. Each frame,
 * Update copies GlobalControl state into the HUD: points, health, the shield button, the gun shop
 * button and the minimap, which closes while an enemy is reported nearby. UI buttons call the
 * public methods, and GlobalControl.control and SoundManager.instance are shared state read and
 * written throughout.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LevelManager : MonoBehaviour {

    /// <summary>
    /// The top and bottom in-game button bars slide in 0.7 s after Start and again on Resume.
    /// </summary>
    [SerializeField]
    public Animator topAnim;
    [SerializeField]
    public Animator bottomAnim;
    /// <summary>
    /// Update rewrites this every frame from GlobalControl.control.xPoints, so changes made
    /// elsewhere show within one frame.
    /// </summary>
    public Text pointsText;
    /// <summary>
    /// Hidden at the end of Start, once the level has been set up.
    /// </summary>
    public GameObject loadingScreen;
   

    [SerializeField]
    private GameObject levelStartPoint;

    private PlayerController player;
    /// <summary>
    /// Shows the localized level title from Start until WaitToDeactivate hides it 7 seconds later;
    /// LevelSetup fills its Text component.
    /// </summary>
    [SerializeField]
    private GameObject levelName;
    public Animator gunDescriptionPanelAnim;

    /// <summary>
    /// Shows current and maximum health every frame, turning red below 40.
    /// </summary>
    public Text healthText;
    public GameObject canvas;

    /// <summary>
    /// Plays MinimapClose while a watched attack controller reports an enemy around, and
    /// MinimapPopUp otherwise, re-evaluated every frame.
    /// </summary>
    [SerializeField]
    private Animator minimap;

    /// <summary>
    /// Found among the player's children in Start; Update reads its IsEnemyAround flag every frame.
    /// </summary>
    private AttackController attackController;
    /// <summary>
    /// Null when the scene has none, which makes Update use its player-only minimap branch.
    /// </summary>
    private CompanionAttackController companionAttackController;

    /// <summary>
    /// Its GameObject is active only while GlobalControl.control.weaponryOn is set.
    /// </summary>
    [SerializeField]
    private Animator gunShopAnim;

    /// <summary>
    /// Indexed in step with GlobalControl.control.companionsAvailable: each true flag activates the
    /// companion at the same index.
    /// </summary>
    public GameObject[] companions;

    [HideInInspector]
    public int whichCompanion;
    /// <summary>
    /// Its image is enabled at the end of Start and again by Resume.
    /// </summary>
    [SerializeField]
    public GameObject joystick;
    /// <summary>
    /// Hidden in Start and by Resume.
    /// </summary>
    [SerializeField]
    private GameObject resume;
    public Animator blackScreen;
    /// <summary>
    /// Its Button is interactable only while GlobalControl.control.shieldButtonOn is true, checked
    /// every frame.
    /// </summary>
    public GameObject shield;
    /// <summary>
    /// Build index of the active scene, set in Start; it selects the LevelSetup case.
    /// </summary>
    public int sceneID;
    /// <summary>
    /// Set once the gun shop sound has played; nothing in this class clears it, so the sound plays
    /// at most once per level load.
    /// </summary>
    private bool played;

    public AudioClip gunShopSound;
    

    /// <summary>
    /// Enemies present in the scene when Start runs; only these get their health rolled.
    /// </summary>
    private Enemy[] enemies;
    /// <summary>
    /// Played when the shield is pressed while the player is already invincible.
    /// </summary>
    public AudioClip shieldIsActiveAlready;
    public GameObject gunInventoryButton;
    /// <summary>
    /// Hidden in Start and by SkipPlayerText; Update shows it and moves it over whichever speech
    /// text is visible.
    /// </summary>
    public GameObject textSkipButton;
    private PlayerText playerText;
    /// <summary>
    /// Filled in Start; Update and SkipPlayerText skip entries whose objects have been destroyed.
    /// </summary>
    private CompanionText[] companionTexts;
    public GameObject healthBar;

    private string myString;
    /// <summary>
    /// Update copies this to Application.targetFrameRate whenever the two differ, so from the first
    /// frame on it replaces the 30 set in Start.
    /// </summary>
    public int targetFrameRate = 30;

    /// <summary>
    /// Activates the canvas in Awake, before any Start method in the scene runs.
    /// </summary>
    private void Awake () {
        canvas.SetActive(true);
    }
    private void Start () {

        // Sets the language once per run, before LevelSetup reads CurrentLanguageStrings for the
        // title; LocalizeBase.Start checks the same flag, so whichever runs first does it.
        if (!Localization.Locale.currentLanguageHasBeenSet)
        {
            Localization.Locale.currentLanguageHasBeenSet = true;
            Localization.LocalizeBase.SetCurrentLanguage(Localization.Locale.PlayerLanguage);
        }

        textSkipButton.SetActive(false);
        // Storing the scene name lets MenuScreen.ResumeGame reopen this level by name.
        Scene scene = SceneManager.GetActiveScene();
        GlobalControl.control.savedLevel = scene.name;
        GlobalControl.control.Save();
        GlobalControl.control.SavePointsAndGameSettings();
        // The source is switched to the ambient clip only if the menu track is still playing;
        // otherwise it is left as it is.
        if (SoundManager.instance.menuMusicSource.isPlaying)
        {
            SoundManager.instance.menuMusicSource.Stop();
            SoundManager.instance.menuMusicSource.clip = SoundManager.instance.ambientSound;
            SoundManager.instance.menuMusicSource.Play();
        }
        GlobalControl.control.appLaunches += 1;

        Application.targetFrameRate = 30;
        // With vSync off, Unity honours Application.targetFrameRate.
        QualitySettings.vSyncCount = 0;

        blackScreen.Play("BlackScrFadeOut");
        canvas.SetActive(true);
        // WaitToActivate slides in the button bars after 0.7 s while the black screen fades out.
        StartCoroutine(WaitToActivate());
        // Requires a PlayerController in the scene, since the following lines dereference it.
        player = FindObjectOfType<PlayerController>();
        levelStartPoint.transform.position = player.transform.position;
        player.transform.position = levelStartPoint.transform.position;
        levelName.gameObject.SetActive(true);
        StartCoroutine(WaitToDeactivate());
        playerText = player.GetComponentInChildren<PlayerText>();
        // sceneID and enemies must be set before LevelSetup runs, because it switches on the first
        // and loops over the second.
        sceneID = SceneManager.GetActiveScene().buildIndex;
        attackController = player.GetComponentInChildren<AttackController>();
        enemies = FindObjectsOfType<Enemy>();
        // May be null; Update checks for that to choose its minimap branch.
        companionAttackController = FindObjectOfType<CompanionAttackController>();
        // Runs before the CompanionText search below, so texts on companions activated here are
        // found, because FindObjectsOfType returns only active objects.
        AcivateCompanions(whichCompanion);
        resume.SetActive(false);

        LevelSetup();

        loadingScreen.SetActive(false);
        joystick.GetComponent<Image>().enabled = true;
        for (int i = 0; i < companions.Length; i++)
        {
           companionTexts = FindObjectsOfType<CompanionText>();
        }
	}

    /// <summary>
    /// Maps the build index to a title key and enemy health: index 2 uses levelname1, and each
    /// index n up to 18 uses levelname(n-1). Non-boss enemies get Random.Range(min, max), whose
    /// integer maximum is exclusive, so at index 2 normal mode rolls 10 or 11 and hardcore rolls 20
    /// to 24. Ranges rise with the index, and any index outside 2 to 18 leaves both title and
    /// health unchanged.
    /// </summary>
    public void LevelSetup()
    {
        
        switch (sceneID)
        {
            
            case 2:
                // Replace turns the two-character sequence backslash-n in the string table into a
                // real line break.
                levelName.GetComponent<Text>().text = Localization.Locale.CurrentLanguageStrings["levelname1"].Replace("\\n", "" + '\n');

                foreach (Enemy enemy in enemies)
                {
                    // Enemies that carry a Boss component keep the health they already have.
                    if (enemy.GetComponent<Boss>() == null)
                    {
                        if (!GlobalControl.control.hardcoreON)
                        {
                            enemy.healthPoints = Random.Range(10, 12);
                        }
                        else
                        {
                            enemy.healthPoints = Random.Range(20, 25);
                        }
                    }
                }
                break;
                
            case 3:
                levelName.GetComponent<Text>().text = Localization.Locale.CurrentLanguageStrings["levelname2"].Replace("\\n", "" + '\n');

                
                foreach (Enemy enemy in enemies)
                {
                    if (enemy.GetComponent<Boss>() == null)
                    {
                        if (!GlobalControl.control.hardcoreON)
                        {
                            enemy.healthPoints = Random.Range(13, 18);
                        }
                        else
                        {
                            enemy.healthPoints = Random.Range(25, 33);
                        }
                    }
                }
                break;
                
            case 4:
                levelName.GetComponent<Text>().text = Localization.Locale.CurrentLanguageStrings["levelname3"].Replace("\\n", "" + '\n');

                foreach (Enemy enemy in enemies)
                {
                    if (enemy.GetComponent<Boss>() == null)
                    {
                        if (!GlobalControl.control.hardcoreON)
                        {
                            enemy.healthPoints = Random.Range(17, 24);
                        }
                        else
                        {
                            enemy.healthPoints = Random.Range(27, 42);
                        }
                    }
                }
                break;

            case 5:
                levelName.GetComponent<Text>().text = Localization.Locale.CurrentLanguageStrings["levelname4"].Replace("\\n", "" + '\n');

                foreach (Enemy enemy in enemies)
                {
                    if (enemy.GetComponent<Boss>() == null)
                    {
                        if (!GlobalControl.control.hardcoreON)
                        {
                            enemy.healthPoints = Random.Range(20, 30);
                        }
                        else
                        {
                            enemy.healthPoints = Random.Range(30, 45);
                        }
                    }
                }
                break;

            case 6:
                levelName.GetComponent<Text>().text = Localization.Locale.CurrentLanguageStrings["levelname5"].Replace("\\n", "" + '\n');

                foreach (Enemy enemy in enemies)
                {
                    if (enemy.GetComponent<Boss>() == null)
                    {
                        if (!GlobalControl.control.hardcoreON)
                        {
                            enemy.healthPoints = Random.Range(25, 39);
                        }
                        else
                        {
                            enemy.healthPoints = Random.Range(35, 49);
                        }
                    }
                }
                break;

            case 7:
                levelName.GetComponent<Text>().text = Localization.Locale.CurrentLanguageStrings["levelname6"].Replace("\\n", "" + '\n');

                foreach (Enemy enemy in enemies)
                {
                    if (enemy.GetComponent<Boss>() == null)
                    {
                        if (!GlobalControl.control.hardcoreON)
                        {
                            enemy.healthPoints = Random.Range(29, 42);
                        }
                        else
                        {
                            enemy.healthPoints = Random.Range(39, 52);
                        }
                    }
                }
                break;

            case 8:
                levelName.GetComponent<Text>().text = Localization.Locale.CurrentLanguageStrings["levelname7"].Replace("\\n", "" + '\n');

                foreach (Enemy enemy in enemies)
                {
                    if (enemy.GetComponent<Boss>() == null)
                    {
                        if (!GlobalControl.control.hardcoreON)
                        {
                            enemy.healthPoints = Random.Range(30, 46);
                        }
                        else
                        {
                            enemy.healthPoints = Random.Range(40, 56);
                        }
                    }
                }
                break;

            case 9:
                levelName.GetComponent<Text>().text = Localization.Locale.CurrentLanguageStrings["levelname8"].Replace("\\n", "" + '\n');

                foreach (Enemy enemy in enemies)
                {
                    if (enemy.GetComponent<Boss>() == null)
                    {
                        if (!GlobalControl.control.hardcoreON)
                        {
                            enemy.healthPoints = Random.Range(33, 50);
                        }
                        else
                        {
                            enemy.healthPoints = Random.Range(43, 60);
                        }
                    }
                }

                break;

            case 10:
                levelName.GetComponent<Text>().text = Localization.Locale.CurrentLanguageStrings["levelname9"].Replace("\\n", "" + '\n');

                foreach (Enemy enemy in enemies)
                {
                    if (enemy.GetComponent<Boss>() == null)
                    {
                        if (!GlobalControl.control.hardcoreON)
                        {
                            enemy.healthPoints = Random.Range(40, 55);
                        }
                        else
                        {
                            enemy.healthPoints = Random.Range(50, 65);
                        }
                    }
                }
                break;

            case 11:
                levelName.GetComponent<Text>().text = Localization.Locale.CurrentLanguageStrings["levelname10"].Replace("\\n", "" + '\n');

                foreach (Enemy enemy in enemies)
                {
                    if (enemy.GetComponent<Boss>() == null)
                    {
                        if (!GlobalControl.control.hardcoreON)
                        {
                            enemy.healthPoints = Random.Range(40, 60);
                        }
                        else
                        {
                            enemy.healthPoints = Random.Range(50, 70);
                        }
                    }
                }
                break;

            case 12:
                levelName.GetComponent<Text>().text = Localization.Locale.CurrentLanguageStrings["levelname11"].Replace("\\n", "" + '\n');

                foreach (Enemy enemy in enemies)
                {
                    if (enemy.GetComponent<Boss>() == null)
                    {
                        if (!GlobalControl.control.hardcoreON)
                        {
                            enemy.healthPoints = Random.Range(41, 65);
                        }
                        else
                        {
                            enemy.healthPoints = Random.Range(51, 75);
                        }
                    }
                }
                break;

            case 13:
                levelName.GetComponent<Text>().text = Localization.Locale.CurrentLanguageStrings["levelname12"].Replace("\\n", "" + '\n');

                foreach (Enemy enemy in enemies)
                {
                    if (enemy.GetComponent<Boss>() == null)
                    {
                        if (!GlobalControl.control.hardcoreON)
                        {
                            enemy.healthPoints = Random.Range(50, 75);
                        }
                        else
                        {
                            enemy.healthPoints = Random.Range(60, 85);
                        }
                    }
                }
                break;

            case 14:
                levelName.GetComponent<Text>().text = Localization.Locale.CurrentLanguageStrings["levelname13"].Replace("\\n", "" + '\n');

                foreach (Enemy enemy in enemies)
                {
                    if (enemy.GetComponent<Boss>() == null)
                    {
                        if (!GlobalControl.control.hardcoreON)
                        {
                            enemy.healthPoints = Random.Range(60, 75);
                        }
                        else
                        {
                            enemy.healthPoints = Random.Range(67, 88);
                        }
                    }
                }
                break;

            case 15:
                levelName.GetComponent<Text>().text = Localization.Locale.CurrentLanguageStrings["levelname14"].Replace("\\n", "" + '\n');

                foreach (Enemy enemy in enemies)
                {
                    if (enemy.GetComponent<Boss>() == null)
                    {
                        if (!GlobalControl.control.hardcoreON)
                        {
                            enemy.healthPoints = Random.Range(62, 80);
                        }
                        else
                        {
                            enemy.healthPoints = Random.Range(68, 90);
                        }
                    }
                }
                break;

            case 16:
                levelName.GetComponent<Text>().text = Localization.Locale.CurrentLanguageStrings["levelname15"].Replace("\\n", "" + '\n');

                foreach (Enemy enemy in enemies)
                {
                    if (enemy.GetComponent<Boss>() == null)
                    {
                        if (!GlobalControl.control.hardcoreON)
                        {
                            enemy.healthPoints = Random.Range(65, 85);
                        }
                        else
                        {
                            enemy.healthPoints = Random.Range(75, 95);
                        }
                    }
                }
                break;

            case 17:
                levelName.GetComponent<Text>().text = Localization.Locale.CurrentLanguageStrings["levelname16"].Replace("\\n", "" + '\n');

                foreach (Enemy enemy in enemies)
                {
                    if (enemy.GetComponent<Boss>() == null)
                    {
                        if (!GlobalControl.control.hardcoreON)
                        {
                            enemy.healthPoints = Random.Range(68, 90);
                        }
                        else
                        {
                            enemy.healthPoints = Random.Range(80, 100);
                        }
                    }
                }
                break;

            // Last mapped index: normal rolls 78 to 95, hardcore 90 to 109.
            case 18:
                levelName.GetComponent<Text>().text = Localization.Locale.CurrentLanguageStrings["levelname17"].Replace("\\n", "" + '\n');

                foreach (Enemy enemy in enemies)
                {
                    if (enemy.GetComponent<Boss>() == null)
                    {
                        if (!GlobalControl.control.hardcoreON)
                        {
                            enemy.healthPoints = Random.Range(78, 96);
                        }
                        else
                        {
                            enemy.healthPoints = Random.Range(90, 110);
                        }
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Activates companions[i] for every i whose availability flag is true, so several companions
    /// can be active at once; companions needs at least as many entries as companionsAvailable, or
    /// indexing fails.
    /// </summary>
    public void AcivateCompanions(int whichCompanion)
    {
        for (int i = 0; i < GlobalControl.control.companionsAvailable.Length; i++)
        {
            if (GlobalControl.control.companionsAvailable[i])
            {
                whichCompanion = i;
                companions[whichCompanion].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Only sets the saved flag; the companion appears when AcivateCompanions next runs in a
    /// level's Start.
    /// </summary>
    public void SetCompanion(int whichCompanion)
    {
        GlobalControl.control.companionsAvailable[whichCompanion] = true;
    }
    /// <summary>
    /// Only clears the saved flag; a companion that is already active stays active.
    /// </summary>
    public void DeleteCompanion(int whichCompanion)
    {
        GlobalControl.control.companionsAvailable[whichCompanion] = false;
    }

    /// <summary>
    /// The first press makes the player invincible and clears shieldButtonOn, which Update turns
    /// into a non-interactable shield button; a press while already invincible only plays a sound.
    /// </summary>
    public void AcivateShield()
    {
        if (!GlobalControl.control.playerInvincibleOn)
        {
            GlobalControl.control.playerInvincibleOn = true;
            GlobalControl.control.shieldButtonOn = false;
        }
        else
            SoundManager.instance.RandomizeSfx(shieldIsActiveAlready);
    }
    

    IEnumerator WaitToActivate()
    {
        // WaitForSeconds counts scaled time, so it stalls while Time.timeScale is 0.
        yield return new WaitForSeconds(0.7f);
        topAnim.Play("InGamBtnTopMoveDown");
        bottomAnim.Play("InGamBtnBottomMoveUp");
    }

    /// <summary>
    /// Adds to the global total and refreshes the label at once; a negative value subtracts.
    /// </summary>
    public void AddPoints(int pointsToAdd)
    {
        GlobalControl.control.xPoints += pointsToAdd;
        pointsText.text = GlobalControl.control.xPoints.ToString();
    }

    /// <summary>
    /// Only raises the global kill counter; no HUD element shows it here.
    /// </summary>
    public void AddDeadBody(int killedEnemyToAdd)
    {
        GlobalControl.control.killedEnemies += killedEnemyToAdd;
    }

    IEnumerator WaitToDeactivate()
    {
        yield return new WaitForSeconds(7);
        levelName.gameObject.SetActive(false);
    }
    private void Update()
    {
        // playerText is dereferenced without a null check, so the player needs a PlayerText child.
        if (playerText.textComponent.enabled)
        {
            textSkipButton.SetActive(true);

            // Translate the word position into a Camera/screen position
            Vector3 screenpos = Camera.main.WorldToScreenPoint(playerText.transform.GetChild(0).transform.position);

            // Apply those coordinates to the UI object, then take it from there...
            textSkipButton.transform.position = screenpos;
        }
        // Runs after the player check, so if several texts are visible, the last visible companion
        // text decides where the skip button ends up; nothing in Update hides the button again.
        foreach(CompanionText companionText in companionTexts)
        {
            if (companionText!= null)
            {
                if (companionText.textComponent.enabled)
                {
                    textSkipButton.SetActive(true);

                    // Translate the word position into a Camera/screen position
                    Vector3 screenpos = Camera.main.WorldToScreenPoint(companionText.transform.GetChild(0).transform.position);

                    // Apply those coordinates to the UI object, then take it from there...
                    textSkipButton.transform.position = screenpos;
                }
            }
        }

        // Mirrors the shared shieldButtonOn flag that AcivateShield clears.
        if (GlobalControl.control.shieldButtonOn)
            shield.GetComponent<Button>().interactable = true;
        else
            shield.GetComponent<Button>().interactable = false;

        if (targetFrameRate != Application.targetFrameRate)
        {
            Application.targetFrameRate = targetFrameRate;
        }
       
        // The gun shop button exists only while weaponry is on, and its sound plays the first time
        // that is seen.
        if (GlobalControl.control.weaponryOn)
        {
            gunShopAnim.gameObject.SetActive(true);
            if (!played)
            {
                SoundManager.instance.RandomizeSfx(gunShopSound);
                played = true;
            }
        }
        else
        {
            gunShopAnim.gameObject.SetActive(false);
        }
        pointsText.text = GlobalControl.control.xPoints.ToString();
           

        // For example, 35/100 shows in red, while 40/100 shows in the Color32 tint (191, 214, 110,
        // alpha 213).
        healthText.text = GlobalControl.control.healthPoints.ToString() + "/" + GlobalControl.control.maxHealthPoints.ToString();
        if (GlobalControl.control.healthPoints < 40)
        {
            healthText.color = Color.red;
        }
        else
            healthText.color = new Color32(191,214,110,213);
            
        // With a companion controller, the minimap closes if either the player's controller or an
        // active companion's controller reports an enemy.
        if (companionAttackController != null)
        {
            //minimapping
            if (attackController.IsEnemyAround || (companionAttackController.gameObject.activeSelf && companionAttackController.IsEnemyAround))
            {
                minimap.Play("MinimapClose");
                if (GlobalControl.control.weaponryOn)
                {
                    gunShopAnim.Play("GunShopButtonHide");    
                }
            }
            else if ((!attackController.IsEnemyAround) || (companionAttackController.gameObject.activeSelf && !companionAttackController.IsEnemyAround))
            {
                minimap.Play("MinimapPopUp");
                if (GlobalControl.control.weaponryOn)
                {
                    gunShopAnim.Play("GunShopButtonShow");    
                }
            }
        }
        else
        {
            //minimapping
            if (attackController.IsEnemyAround)
            {
                minimap.Play("MinimapClose");
                if (gunShopAnim.gameObject.activeSelf)
                {
                    gunShopAnim.Play("GunShopButtonHide");
                }
            }
            else
            {
                minimap.Play("MinimapPopUp");
                if (gunShopAnim.gameObject.activeSelf)
                {
                    gunShopAnim.Play("GunShopButtonShow");
                }
            }
        }
	}

    /// <summary>
    /// Sets playerFinishedTalking and hides the player's and companions' speech texts; companion
    /// texts are hidden only when playerText exists, and the skip button is hidden in every case.
    /// </summary>
    public void SkipPlayerText()
    {
        if (playerText != null)
        {
            playerText.playerFinishedTalking = true;
            if (playerText.textComponent.enabled)
            {
                
                playerText.textComponent.enabled = false;
            }
            foreach (CompanionText companionText in companionTexts)
            {
                if (companionText != null)
                {
                    if (companionText.textComponent.enabled)
                    {
                        companionText.textComponent.enabled = false;
                     
                    }
                }
            }
        }
        textSkipButton.SetActive(false);
    }
    /// <summary>
    /// Restores normal time, slides the button bars back in, re-enables the joystick at anchored
    /// position (176, 140) and hides the resume button.
    /// </summary>
    public void Resume()
    {
        Time.timeScale = 1;
        topAnim.Play("InGamBtnTopMoveDown");
        bottomAnim.Play("InGamBtnBottomMoveUp");
        joystick.GetComponent<Image>().enabled = true;
        joystick.GetComponent<RectTransform>().anchoredPosition = new Vector3(176f, 140f, 0f);
        resume.SetActive(false);
    }
}
