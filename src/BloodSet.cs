/*
 * Serializable set of blood sprites: a name, straight pieces and corner pieces.
 */
using UnityEngine;

[System.Serializable]
public class BloodSet
{
    public string name;
    public Sprite[] straight;
    public Sprite[] corner;
}
