/*
 * Watches an ObjectHealth on the same object, or an EnemyBehaviour if there is none, and sets off
 * one area blast when its health or armour drops to zero or below. The blast plays an optional
 * particle effect, collects up to 30 colliders on the layer mask within range, and sends each one
 * damage scaled by the falloff curve. The detonated flag allows one blast per death and rearms
 * once health rises above zero again, as after a respawn.
 */
using UnityEngine;

public class DetonateOnDeath : MonoBehaviour
{
    [SerializeField] private float detonationDamage;
    [SerializeField] private float detonationRange;
    [SerializeField] private AnimationCurve detonationDamageFalloff;
    [SerializeField] private LayerMask layerMask;
    [SerializeField] private ParticleSystem detonationParticle;

    ExplosionDoDamage edd = new ExplosionDoDamage();
    private Collider[] colliders = new Collider[30];
    private EnemyBehaviour nmeh;
    private ObjectHealth objh;
    private bool detonated;

    private void Start()
    {
        TryGetComponent(out nmeh);
        TryGetComponent(out objh);
    }

    private void Update()
    {
        // ObjectHealth takes priority, and armour points are read only when no ObjectHealth was
        // found in Start.
        if (objh != null)
        {
            if (objh.Health <= 0 && !detonated) Detonation();
            if (detonated && objh.Health > 0) detonated = false;
        }
        else if (nmeh != null)
        {
            if (nmeh.armourPoints <= 0 && !detonated) Detonation();
            if (detonated && nmeh.armourPoints > 0) detonated = false;
        }
    }

    /// <summary>
    /// splashFalloff.Evaluate(0) = instant damage
    /// splashFalloff.Evaluate(1) = 0 damage
    /// splashFalloff.Evaluate(0.5) = half damage
    ///
    /// detonationRange: radius of sphere cast
    /// </summary>
    private void Detonation()
    {
        // This is set first so the next frame's Update sees it and does not blast again while
        // health stays at or below zero.
        detonated = true;

        if (detonationParticle != null)
        {
            detonationParticle.Play();
        }

        int hitColliders = Physics.OverlapSphereNonAlloc(transform.position, detonationRange, colliders, layerMask);
        if (hitColliders > 0)
        {
            for (int i = 0; i < hitColliders; i++)
            {
                float distance = Vector3.Distance(transform.position, colliders[i].transform.position);
                // The curve input is distance over range, so 3 units away with range 6 gives
                // Evaluate(0.5); at a curve value of 0.5 and damage 100 this sends 50, and the int
                // cast drops fractions, so 49.9 becomes 49.
                int damageCalc = (int)(detonationDamage * detonationDamageFalloff.Evaluate(distance / detonationRange));
                edd.SendDamage(colliders[i], damageCalc);
            }
        }
    }
}
