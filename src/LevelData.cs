/*
 * Asset data listing levels, each with a scene name and three sprites.
 */
using UnityEngine;

[System.Serializable]
public class LevelSet
{
    public string name;
    public string levelName;
    public Sprite previewImage;
    public Sprite selectionImage;
    public Sprite selectedImage;
}

public class LevelData : ScriptableObject
{
    public LevelSet[] levels;
}
