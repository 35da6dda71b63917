/*
 * Holds the description object on the options bar.
 */
using UnityEngine;

public class Options : MonoBehaviour
{
    public GameObject buttonDescription;
}
