/*
 * Holds the logo and the black backdrop of the pause screen.
 */
using UnityEngine;

public class PauseScreen : MonoBehaviour
{
    public GameObject ailmentLogo;
    public GameObject blackScreen;
}
