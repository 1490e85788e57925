/*
 * Groups the FMOD event references for player sounds so they can be assigned together in the
 * Inspector as one serialized block.
 */
using UnityEngine;
using FMODUnity;

[System.Serializable]
class PlayerSoundEvents
{
    [SerializeField] public EventReference movement;

    [SerializeField] public EventReference boost;

    [SerializeField] public EventReference playerHit;

    [SerializeField] public EventReference playerDeath;

    [Space(10)]
    [SerializeField] public EventReference healthCritical;

    [SerializeField] public EventReference incomingWarning;
}
