/*
 * Holds the Text of the player's line and whether the player has finished talking.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerText : MonoBehaviour
{
    public Text textComponent;
    public bool playerFinishedTalking;
}
