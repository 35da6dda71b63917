using UnityEngine;

/// <summary>
/// The player's attack. An enemy is around while any Target is within reach of the player.
/// </summary>
public class AttackController : MonoBehaviour {

    public bool IsEnemyAround
    {
        get
        {
            foreach (Target target in FindObjectsOfType<Target>())
            {
                if (target.isTarget)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
