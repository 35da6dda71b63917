/*
 * A shot's kind and damage; Program's shoot command sets both fields on a new bullet, and
 * HitPoints reads hitPoints back.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    public enum BulletType
    {
        normal, sinBullet, shotgunBullet, railgunBullet, flameBullet, beamBullet, rocket, guidedRocket, flacBulletPiece,
        engineerBossBullet, enemyBeamBullet, enemyGuidedRocket, chemistryBossBullet
    }

    public BulletType bulletType;
    public int hitPoints;

    public int HitPoints
    {
        get { return hitPoints; }
    }
}
