/*
 * An empty behaviour that Scenes adds to the boss enemy.
 */
using UnityEngine;

public class Boss : MonoBehaviour
{
}
