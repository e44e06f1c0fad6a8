/*
 * Serializable data for light groups: each group lists its lights and whether it is lit, and each
 * light keeps its object and its recorded full radius.
 */
using UnityEngine;
using System.Collections.Generic;


[System.Serializable]
public class LightsLayout
{
    public List<LightInstance> _Lights;
    public bool _IsShining;
}

[System.Serializable]
public class LightInstance
{
    public GameObject _light;
    float light_radius;

    public float LightRadius
    {
        get
        {
            return light_radius;
        }

        set
        {
            light_radius = value;
        }
    }
}
