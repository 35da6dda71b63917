using UnityEngine;

public class Target : MonoBehaviour
{
    [HideInInspector]
    public bool isTarget;
    PlayerController player;
    Enemy currentEnemy;

    // Start is called before the first frame update
    void Start()
    {
        player = FindObjectOfType<PlayerController>();
        currentEnemy = this.GetComponent<Enemy>();
    }

    // Update is called once per frame
    void Update()
    {
        // An object within 8 world units of the player, measured in 3D, counts as a target.
        if(Vector3.Distance(player.transform.position,transform.position) <= 8)
        {
            isTarget = true;
        }
        else
        {
            isTarget = false;
        }
        // Checked after the distance test, so a dead enemy is never a target.
        if(currentEnemy != null)
        {
            if(currentEnemy.isDead == true)
            {
                isTarget = false;
            }
        }
    }
}
