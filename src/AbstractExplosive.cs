/*
 * Base for objects that react to a bomb's explosion damage.
 */
using UnityEngine;

public abstract class AbstractExplosive : MonoBehaviour
{
    public abstract void TakeExplosionDamage(Vector2 direction, int damage, BombScript explosionSource);
}
