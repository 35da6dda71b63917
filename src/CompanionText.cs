/*
 * Holds the Text that shows a companion's line.
 */
using UnityEngine;
using UnityEngine.UI;

public class CompanionText : MonoBehaviour
{
    public Text textComponent;
}
