/*
 * Holds an attack's force vector, damage amount and attacking player, all set by the constructor.
 */
using UnityEngine;

public class Attack {
    public Vector3 force;
    public float damage;
    public PlayerController attacker;
    public Attack(Vector3 f, float d, PlayerController pc){
        force = f;
        damage = d;
        attacker = pc;
    }
}
