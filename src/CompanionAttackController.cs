using UnityEngine;

/// <summary>
/// A companion's attack. An enemy is around while a living Target is within 8 units of the companion.
/// </summary>
public class CompanionAttackController : MonoBehaviour {

    public bool IsEnemyAround
    {
        get
        {
            foreach (Target target in FindObjectsOfType<Target>())
            {
                Enemy enemy = target.GetComponent<Enemy>();
                if (Vector3.Distance(transform.position, target.transform.position) <= 8 && (enemy == null || !enemy.isDead))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
