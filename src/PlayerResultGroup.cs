/*
 * Holds the text fields for a player's index and results.
 */
using UnityEngine;
using TMPro;

public class PlayerResultGroup : MonoBehaviour
{

    public TextMeshProUGUI _pIndex;
    public TextMeshProUGUI _resultsArea;

}
