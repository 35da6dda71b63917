using UnityEngine;

/// <summary>
/// The player. Its shield is switched on while the player is invincible; the shield hides itself when it breaks.
/// </summary>
public class PlayerController : MonoBehaviour {

    public GameObject shield;

    void Update () {
        if (GlobalControl.control.playerInvincibleOn && !shield.activeSelf)
        {
            shield.SetActive(true);
        }
    }
}
