/*
 * Plays the menu track on the shared music source and opens the MainMenu scene 42 seconds later
 * through Invoke, which finds LoadLeve1 by name.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadMainMenu : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

        SoundManager.instance.menuMusicSource.Stop();
        SoundManager.instance.menuMusicSource.clip = SoundManager.instance.menuMusicTrack;
        SoundManager.instance.menuMusicSource.Play();
        Invoke("LoadLeve1", 42f);
    }

    public void LoadLeve1()
    {
        SceneManager.LoadScene("MainMenu");
    }
}
