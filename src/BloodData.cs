/*
 * Asset that holds an array of blood sprite sets.
 */
using UnityEngine;

public class BloodData : ScriptableObject 
{
    public BloodSet[] bloodSets;
}
