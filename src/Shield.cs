/*
 * Models a breakable shield that soaks up bullets hitting an enemy or the player. OnTriggerEnter2D
 * sorts an incoming bullet by tag and type, and for most types passes its damage to ShieldHit and
 * spawns a floating damage number. ShieldHit lowers the health pool. When a hit would empty the
 * pool, it plays the break animation and lifts invincibility from the owner. It then starts
 * DisableShield, which turns the shield object off and refills the pool so the next activation
 * starts full.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Shield : MonoBehaviour
{
    public int healthPoints;
    /// <summary>
    /// Copy of the editor-set health, taken in Start, used to refill the shield after it breaks.
    /// </summary>
    int startHealthPoints;
    private Animator anim;
    public GameObject hitPoint;

    private int hitRoll;

    // Use this for initialization
    private void Start()
    {
        anim = GetComponentInChildren<Animator>();
        startHealthPoints = healthPoints;
    }

    /// <summary>
    /// A hit only lowers health if some would remain; a hit that reaches zero or below breaks the
    /// shield and leaves healthPoints unchanged. For example, with 10 health a hit of 4 leaves 6,
    /// and a later hit of 6 gives 0, which breaks it.
    /// </summary>
    public void ShieldHit(int hitPoints)
    {
        if (healthPoints - hitPoints > 0)
        {
            healthPoints -= hitPoints;
        }
        else
        {
            anim.Play("ShieldDestroy");
            // The shield may belong to an enemy or to the player; each owner has its own
            // invincibility flag, which is cleared on break.
            if (GetComponentInParent<Enemy>() != null)
            {
                GetComponentInParent<Enemy>().invincible = false;
            }
            if (GetComponentInParent<PlayerController>() != null)
            {
                GlobalControl.control.playerInvincibleOn = false;
            }
            // Started by name, so it runs on this component.
            StartCoroutine("DisableShield");
        }
    }

    /// <summary>
    /// Player bullets and enemy bullets are checked one after the other. Each branch either deals
    /// damage and shows a popup, deals damage on a chance, or absorbs the bullet without damage.
    /// </summary>
    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.tag == "Bullet")
        {
            Bullet bullet = other.gameObject.GetComponent<Bullet>();

            // Ordinary player shots always deal their damage and are consumed.
            if ((bullet.bulletType == Bullet.BulletType.normal) || (bullet.bulletType == Bullet.BulletType.sinBullet) || 
            (bullet.bulletType == Bullet.BulletType.shotgunBullet))
            {
                ShieldHit(bullet.HitPoints);
                GameObject normHP = Instantiate(hitPoint, transform.position, transform.rotation);
                normHP.GetComponentInChildren<TextMesh>().text = "-" + bullet.hitPoints.ToString();
                Destroy(other.gameObject);
            }

            else if (bullet.bulletType == Bullet.BulletType.railgunBullet || bullet.bulletType == Bullet.BulletType.flameBullet)
            {
                // The integer Range excludes its upper bound, giving 1 to 9, so only a roll of 2
                // lets damage through: a one in nine chance. The bullet is destroyed either way.
                hitRoll = Random.Range(1, 10);
                if (hitRoll == 2)
                {
                    ShieldHit(bullet.HitPoints);
                    GameObject normHP = Instantiate(hitPoint, transform.position, transform.rotation);
                    normHP.GetComponentInChildren<TextMesh>().text = "-" + bullet.hitPoints.ToString();
                }

                Destroy(other.gameObject);
            }

            else if (bullet.bulletType == Bullet.BulletType.beamBullet)
            {
                ShieldHit(bullet.HitPoints);
                GameObject normHP = Instantiate(hitPoint, transform.position, transform.rotation);
                normHP.GetComponentInChildren<TextMesh>().text = "-" + bullet.hitPoints.ToString();
                // Beams are not destroyed; turning off their collider stops the same beam from
                // hitting the shield again.
                bullet.GetComponent<Collider2D>().enabled = false;
            }

            else if (bullet.bulletType == Bullet.BulletType.rocket || bullet.bulletType == Bullet.BulletType.guidedRocket)
            {
                // Rockets are absorbed with no damage to the shield.
                Destroy(other.gameObject);
            }

            else if (bullet.bulletType == Bullet.BulletType.flacBulletPiece)
            {
                ShieldHit(bullet.HitPoints);
                GameObject normHP = Instantiate(hitPoint, transform.position, transform.rotation);
                normHP.GetComponentInChildren<TextMesh>().text = "-" + bullet.hitPoints.ToString();
                Destroy(other.gameObject);
            }
        }

        // Enemy shots, for a shield held by the player; most types deal full damage, and the
        // railgun, engineer-boss and flame types get through only on the one in nine roll.
        if (other.tag == "EnemyBullet")
        {
            Bullet bullet = other.gameObject.GetComponent<Bullet>();
            if (bullet.bulletType == Bullet.BulletType.normal)
            {
                ShieldHit(bullet.HitPoints);
                GameObject normHP = Instantiate(hitPoint, transform.position, transform.rotation);
                normHP.GetComponentInChildren<TextMesh>().text = "-" + bullet.hitPoints.ToString();
                Destroy(other.gameObject);
            }

            else if (bullet.bulletType == Bullet.BulletType.shotgunBullet)
            {
                ShieldHit(bullet.HitPoints);
                GameObject normHP = Instantiate(hitPoint, transform.position, transform.rotation);
                normHP.GetComponentInChildren<TextMesh>().text = "-" + bullet.hitPoints.ToString();
                Destroy(other.gameObject);
                Destroy(other.gameObject);
            }

            else if(bullet.bulletType == Bullet.BulletType.railgunBullet)
            {
                hitRoll = Random.Range(1, 10);
                if (hitRoll == 2)
                {
                    ShieldHit(bullet.HitPoints);
                    GameObject normHP = Instantiate(hitPoint, transform.position, transform.rotation);
                    normHP.GetComponentInChildren<TextMesh>().text = "-" + bullet.hitPoints.ToString();
                }

                Destroy(other.gameObject);
            }

            else if(bullet.bulletType == Bullet.BulletType.engineerBossBullet)
            {
                hitRoll = Random.Range(1, 10);
                if (hitRoll == 2)
                {
                    ShieldHit(bullet.HitPoints);
                    GameObject normHP = Instantiate(hitPoint, transform.position, transform.rotation);
                    normHP.GetComponentInChildren<TextMesh>().text = "-" + bullet.hitPoints.ToString();
                }

                Destroy(other.gameObject);
            }

            else if (bullet.bulletType == Bullet.BulletType.railgunBullet || bullet.bulletType == Bullet.BulletType.flameBullet)
            {
                hitRoll = Random.Range(1, 10);
                if (hitRoll == 2)
                {
                    ShieldHit(bullet.HitPoints);
                    GameObject normHP = Instantiate(hitPoint, transform.position, transform.rotation);
                    normHP.GetComponentInChildren<TextMesh>().text = "-" + bullet.hitPoints.ToString();
                }

                Destroy(other.gameObject);
            }

            else if (bullet.bulletType == Bullet.BulletType.enemyBeamBullet)
            {
                ShieldHit(bullet.HitPoints);
                GameObject normHP = Instantiate(hitPoint, transform.position, transform.rotation);
                normHP.GetComponentInChildren<TextMesh>().text = "-" + bullet.hitPoints.ToString();
                bullet.GetComponent<Collider2D>().enabled = false;
            }

            else if (bullet.bulletType == Bullet.BulletType.enemyGuidedRocket)
            {
                ShieldHit(bullet.HitPoints);
                GameObject normHP = Instantiate(hitPoint, transform.position, transform.rotation);
                normHP.GetComponentInChildren<TextMesh>().text = "-" + bullet.hitPoints.ToString();
                Destroy(other.gameObject);
            }

            else if (bullet.bulletType == Bullet.BulletType.chemistryBossBullet)
            {
                ShieldHit(bullet.HitPoints);
                GameObject normHP = Instantiate(hitPoint, transform.position, transform.rotation);
                normHP.GetComponentInChildren<TextMesh>().text = "-" + bullet.hitPoints.ToString();
                Destroy(other.gameObject);
            }
        }
    }

    /// <summary>
    /// Waits half a second of scaled game time so the break animation can play, then hides the
    /// shield and refills its health.
    /// </summary>
    public IEnumerator DisableShield()
    {
        yield return new WaitForSeconds(0.5f);
        gameObject.SetActive(false);
        healthPoints = startHealthPoints;
    }
}
