/*
 * Passes damage from a collider to the first damageable component found on it and reports whether
 * one took it; the debug overload logs first.
 */
using UnityEngine;

public class ExplosionDoDamage
{
    public bool SendDamage(Collider collider, float damage)
    {
        if (collider == null)
            return false;

        // Order matters: a collider carrying several of these components is damaged only through
        // the first match.
        if (collider.TryGetComponent(out PlayerMovementInitial player))
        {
            player.DoDamage(damage);
            return true;
        }
        else if (collider.TryGetComponent(out ObjectHealth objectHealth))
        {
            objectHealth.DoDamage(damage);
            return true;
        }
        else if (collider.TryGetComponent(out EnemyBehaviour enemyBehaviour))
        {
            enemyBehaviour.DoDamage(damage);
            return true;
        }
        else
            return false;
    }

    public bool SendDamage(Collider collider, float damage, bool debug)
    {
        // The same three lookups run up front so nothing is logged for colliders that would take
        // no damage.
        if (collider == null ||
            (!collider.TryGetComponent(out PlayerMovementInitial player) &&
            !collider.TryGetComponent(out ObjectHealth objectHealth) &&
            !collider.TryGetComponent(out EnemyBehaviour enemyBehaviour)))
            return false;

        Debug.Log("Collider: " + collider.name + "\tDamage: " + damage);
        return SendDamage(collider, damage);
    }
}
