/*
 * Tracks a tug-of-war over groups of dynamic lights, where each LightsLayout entry is one group.
 * m_ActiveLights says how many groups, counted from index 0, are lit. ShowLightProgression moves
 * that count up on a light capture or down on a dark one, tweening the affected group's radii with
 * DOTween. Passing beyond the last group or below zero ends a multiplayer match, or resets the
 * board in other modes. Start must record each light's full radius before any group is hidden,
 * because hiding sets radii to 0 and later reveals tween back to the recorded value.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using DG.Tweening;
using TMPro;

public class LightProgression : MonoBehaviour
{
    public float m_LightExpandDuration;
    public GameObject m_LightPrefab;
    public int m_StartingLightCount = 0;
    [HideInInspector]
    public List<LightsLayout> m_Layouts;
    private GameObject[] m_LightSpawnPoints;
    List<GameObject> m_Lights = new List<GameObject>();
    int m_TotalLights;
    int m_ActiveLights;
    
    public static int m_CurrentLevel = 0;
    int m_ControllingTeam = -1;
    bool m_PerfectVictory;

    public int ActiveLights
    {
        get
        {
            return m_ActiveLights;
        }
    }

// Use this for initialization
void Start ()
    {

        // Record each light's editor radius now, because SetupStartingLights next collapses radii
        // to 0 and this value becomes the only record of the full size.
        for (int i = 0; i < m_Layouts.Count; i++)
        {
            for (int j = 0; j < m_Layouts[i]._Lights.Count; j++)
            {
                DynamicLight t_dynamicLight = m_Layouts[i]._Lights[j]._light.GetComponent<DynamicLight>();
                m_Layouts[i]._Lights[j].LightRadius = t_dynamicLight.lightRadius;
            }
        }
        m_ActiveLights = m_StartingLightCount;
        SetupStartingLights();
    }

    void GenerateLights(int _level)
    {
        LightsLayout layout = m_Layouts[_level];

        for (int i = 0; i < layout._Lights.Count; i++)
        {
            LightInstance ls = layout._Lights[i];
            GameObject curr_light = (GameObject)Instantiate(m_LightPrefab, ls._light.transform.position, Quaternion.identity);
            m_Lights.Add(curr_light);
        }
    }

    public void SetupStartingLights()
    {
        // All groups are first hidden instantly, then the first m_StartingLightCount are shown
        // instantly, and perfect-victory tracking restarts.
        m_ActiveLights = m_StartingLightCount;
        for (int i = 0; i < m_Layouts.Count; i++)
        {
            ShowLightGroup(false, i, true);
        }
        ShowLightGroups(m_StartingLightCount);
        m_PerfectVictory = true;
        m_ControllingTeam = -1;
    }

    public void RandomProgression()
    {
        // Random.Range with ints excludes the max, so the result runs from 0 to m_Layouts.Count
        // inclusive: anything from all dark to all lit.
        int t_count = Random.Range(0, m_Layouts.Count + 1);
        ShowLightGroups(t_count, true);
    }


    void ShowLightGroups(int count, bool tween_both_ways = false)
    {
        for (int i = 0; i < m_Layouts.Count; i++)
        {
            // Groups below count end lit and the rest dark; only groups whose state differs are
            // tweened, instantly unless tween_both_ways is set.
            if (i < count)
            {
                if (!IsLightShining(i))
                    ShowLightGroup(true, i, !tween_both_ways);
            }
            else
            {
                if (IsLightShining(i))
                    ShowLightGroup(false, i, !tween_both_ways);
            }
        }
    }

    public void RandomLights()
    {

        System.Random random = new System.Random();

        HashSet<int> lights_to_switch_on = new HashSet<int>();

        // Loops until enough distinct indices exist, at most one per group; random.Next excludes
        // its max, so every group can be picked.
        while (lights_to_switch_on.Count < Mathf.Min(m_StartingLightCount, m_Layouts.Count))
        {
            lights_to_switch_on.Add(random.Next(0,m_Layouts.Count));
        }

        int[] a = new int[lights_to_switch_on.Count];
        lights_to_switch_on.CopyTo(a);

        // Sorting lets one pointer walk the chosen indices alongside the groups; e.g. 4 groups
        // with picks {3,1} give [1,3], lighting groups 1 and 3 and darkening 0 and 2.
        System.Array.Sort<int>(a);

        int array_index = 0;
        for (int i = 0; i < m_Layouts.Count; i++)
        {
            if (array_index <= a.Length-1 &&  a[array_index] == i)
            {

                if (!IsLightShining(i))
                    ShowLightGroup(true, i, false);

                array_index++;
            }
            else
            {
                if (IsLightShining(i))
                    ShowLightGroup(false, i, false);
            }
          
        }

    }

    public void ShowLightGroup(bool _show, int _index, bool _instant)
    {
        // The flag is set at once, before the tweens finish, so IsLightShining reports the target
        // state.
        m_Layouts[_index]._IsShining = _show;
        for (int i = 0; i < m_Layouts[_index]._Lights.Count; i++)
        {
            TweenLight(m_Layouts[_index]._Lights[i]._light.GetComponent<DynamicLight>(), m_Layouts[_index]._Lights[i].LightRadius, _show ? 1 : -1, _instant);
        }
    }
    
    public bool IsLightShining(int _index)
    {
        return m_Layouts[_index]._IsShining;
    }

    public void TweenLight(DynamicLight _light, float end_radius, int tween_dir, bool _instant )
    {
        float start_radius = 0.0f;
        float e = end_radius;
        float t = m_LightExpandDuration;

        // Direction 1 grows from 0 to end_radius, 0 tweens from the current radius to end_radius,
        // and any other value shrinks from end_radius to 0; e.g. with radius 5 and duration 0.5,
        // -1 sets 5 and then tweens to 0 over 0.5 seconds.
        switch (tween_dir)
        {
            case 0:
                break;
            case 1:
                _light.lightRadius = start_radius;
                break;
            default:
                _light.lightRadius = e;
                end_radius = start_radius;
                break;
        }

        if (_instant)
        {
            t = 0.0f;
        }

        DOTween.To(() => _light.lightRadius, x => _light.lightRadius = x, end_radius, t);

    }




    public void ShowLight(int index, bool show, int tween_direction)
    {
        LightsLayout layout = m_Layouts[m_CurrentLevel];

        // The index is checked against the lights made by GenerateLights, while the radius comes
        // from the layout for the static m_CurrentLevel.
        if (index <= m_Lights.Count - 1 && index >= 0)
        {
            float radius = layout._Lights[index].LightRadius;
            DynamicLight light = m_Lights[index].GetComponent<DynamicLight>();
            TweenLight(light, radius, tween_direction, false);
        }
    }

    void DoPerfectGameCheck(PlayerSetup.ETEAM team)
    {
        // Awards the trophy to each human player on the winning team only if no capture ever went
        // in the other team's direction.
        if(m_PerfectVictory)
        {
            List<PlayerController> players = Game.inst.GetAllPlayers();
            foreach (PlayerController player in players)
            {
                if (player.m_Team == team && !player.m_IsAI)
                {
                    TrophyManager.AwardTrophy(TrophyManager.Trophy.NoLoseCapture, player.playerIndex);
                }
            }
        }
    }

    public void ShowLightProgression(bool show, bool is_ai)
    {
        // Light captures count as team 0 and dark ones as team 1; the first capture sets the
        // controlling side, and any later capture for the other side spoils the perfect victory.
        if (m_ControllingTeam == -1)
        {
            m_ControllingTeam = show ? 0 : 1;
        }
        else
        {
            if (m_ControllingTeam != (show ? 0 : 1))
                m_PerfectVictory = false;
        }

        if (show)
        {
            m_ActiveLights++;
            // Groups are indexed 0 to Count-1, so a count of Count+1 means a capture after every
            // group was lit; e.g. with 3 groups, going from 3 to 4 ends the round, while going
            // from 1 to 2 lights group 1.
            if (m_ActiveLights >= m_Layouts.Count + 1)
            {
                if (Game.inst.GameMode == Game.GameModes.MULTIPLAYER)
                {
                    DoPerfectGameCheck(PlayerSetup.ETEAM.LIGHT);
                    Game.inst.ShowEndGraphic(PlayerSetup.ETEAM.LIGHT);
                }
                else
                {
                    m_ActiveLights = m_StartingLightCount;
                    if (!is_ai)
                        Game.inst.IncreaseChallengeCounter(Game.EChallengeTypes.CAPTURE_X_FLAGS);
                    SetupStartingLights();
                }
            }
            else 
            {
                ShowLightGroup(show, m_ActiveLights - 1, false);
                if (!is_ai)
                    Game.inst.IncreaseChallengeCounter(Game.EChallengeTypes.CAPTURE_X_FLAGS);
            }
        }
        else
        {
            m_ActiveLights--;
            // Going down, the group at the new count is darkened; e.g. going from 2 to 1 hides
            // group 1, and dropping below 0 means dark wins.
            if (m_ActiveLights < 0)
            {
                if (Game.inst.GameMode == Game.GameModes.MULTIPLAYER)
                {
                    DoPerfectGameCheck(PlayerSetup.ETEAM.DARK);
                    Game.inst.ShowEndGraphic(PlayerSetup.ETEAM.DARK);
                }
                else
                {
                    m_ActiveLights = m_StartingLightCount;
                    if (!is_ai)
                        Game.inst.IncreaseChallengeCounter(Game.EChallengeTypes.CAPTURE_X_FLAGS);
                    SetupStartingLights();
                }
            }
            else
            {
                ShowLightGroup(show, m_ActiveLights, false);
                if (!is_ai)
                    Game.inst.IncreaseChallengeCounter(Game.EChallengeTypes.CAPTURE_X_FLAGS);
            }
        }
    }

    public int TotalLights()
    {
        // Matches the Count+1 threshold at which ShowLightProgression ends the round.
        return m_Layouts.Count + 1;
    }

    public void ResetLevel()
    {
        // Reloads the current scene after 2 seconds of scaled time through the Wait coroutine.
        DelayAction(2.0f, () => {
            Application.LoadLevel(Application.loadedLevel);
        });
    }
    
    private void DelayAction(float _delay, System.Action act)
    {
        StartCoroutine(Wait(_delay, () => {
            act();
        }));
    }

    private IEnumerator Wait(float _seconds, System.Action operation)
    {
        yield return new WaitForSeconds(_seconds);

        operation();
    }

}
