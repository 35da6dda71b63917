/*
 * Per-enemy state; CompanionAttackController skips an enemy once isDead is set.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public int healthPoints;
    public bool invincible;
    public bool isDead;
}
