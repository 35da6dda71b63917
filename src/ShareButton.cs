/*
 * Shares a screenshot of the current screen through the NativeShare library. Start finds the pause
 * screen and hides its logo. The share coroutine hides the pause overlay's images and text but
 * shows the logo, lets time run, waits for the frame to finish, and then captures it. It then
 * writes a PNG to the temporary cache, hands the file to the share sheet, pauses time again, and
 * puts the overlay back.
 */
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class ShareButton : MonoBehaviour 
{
    private PauseScreen pauseScreen;

    private void Start()
    {
         pauseScreen = FindObjectOfType<PauseScreen>();
         //den ailmentLogo in schwarzem screen beim share verstecken
          if(pauseScreen)
          {
              pauseScreen.ailmentLogo.GetComponent<Image>().enabled = false;
          }
    }
    public void ClickShare()
    {
        Camera.main.gameObject.GetComponent<Animator>().Play("CameraBlurIdleOff");
        StartCoroutine(TakeSSAndShare());
    }
 
    private IEnumerator TakeSSAndShare()
    {
        if(pauseScreen)
          {
              foreach(Image image in pauseScreen.blackScreen.GetComponentsInChildren<Image>())
              {
                  image.enabled = false;
              }
              //ailmentlogo im screenshot sichtbar machen
              pauseScreen.ailmentLogo.GetComponent<Image>().enabled = true;
              foreach(Text text in pauseScreen.blackScreen.GetComponentsInChildren<Text>())
              {
                  text.enabled = false;
              }
          }
        // Time is running only while the capture happens; it is set back to zero after Share so
        // the game stays paused.
        Time.timeScale = 1f;
        // ReadPixels reads what has been rendered, so the capture must wait until this frame has
        // rendered with the overlay changes above.
        yield return new WaitForEndOfFrame();
 
        Texture2D ss = new Texture2D( Screen.width, Screen.height, TextureFormat.RGB24, false );
        ss.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
        ss.Apply();
 
        // The same file name is used each time, so each share overwrites the last screenshot.
        string filePath = Path.Combine( Application.temporaryCachePath, "Ailment_screenshot.png" );
        File.WriteAllBytes( filePath, ss.EncodeToPNG() );
 
        // To avoid memory leaks
        Destroy(ss);
 
        new NativeShare().AddFile( filePath )
            .SetSubject( "Ailment - pixelart action" ).SetText( "This game is insane!\nCheck it out now on https://play.google.com/store/apps/details?id=com.ZenveRia.Ailment!" )
            .Share();
            Time.timeScale = 0f;
            
        // Reverses the earlier overlay changes, leaving the logo hidden again as Start set it.
        if(pauseScreen)
          {
              foreach(Image image in pauseScreen.blackScreen.GetComponentsInChildren<Image>())
              {
                  image.enabled = true;
              }
              //den ailmentLogo in schwarzem screen beim share verstecken
              pauseScreen.ailmentLogo.GetComponent<Image>().enabled = false;
              foreach(Text text in pauseScreen.blackScreen.GetComponentsInChildren<Text>())
              {
                  text.enabled = true;
              }
          }
    }
}
