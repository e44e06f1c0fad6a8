/*
 * Starts the primary track listed for a level when it loads. It reacts both to Unity's
 * OnLevelWasLoaded, using the loaded scene name, and to Loader's FakeOnWasLevelLoaded event, using
 * the name that event passes.
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

public class MusicPlayer : MonoBehaviour
{

    [System.Serializable]
    public class MusicItem
    {
        public string level_name;
        public string primary_track;
        public string secondary_track;
    }

    public MusicItem[] m_MusicList;

    string m_LastTrack;
    float m_LastEndPoint;

    // Use this for initialization
    void Start ()
    {
        Loader.FakeOnWasLevelLoaded += FakeOnLevelWasLoaded;
    }

    void OnLevelWasLoaded(int level)
    {
        MusicItem item = GetMusicItemForLevel(Application.loadedLevelName);

        if (item != null)
        {
            AudioController.PlayMusic(item.primary_track);
        }
    }

    void FakeOnLevelWasLoaded(string level)
    {
        MusicItem item = GetMusicItemForLevel(level);

        if (item != null)
        {
            AudioController.PlayMusic(item.primary_track);
        }
    }

    public MusicItem GetMusicItemForLevel(string level_name)
    {
        // Returns the first entry whose level_name matches exactly, or null when none does.
        if (!Utils.IsNullOrEmpty(m_MusicList))
        {
            for (int i = 0; i < m_MusicList.Length; i++)
            {
                // The argument must not be null, since Equals is called on it.
                if (level_name.Equals(m_MusicList[i].level_name))
                {
                    return m_MusicList[i];
                }
            }
        }
        return null;
    }	
}
