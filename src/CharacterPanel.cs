/*
 * UI panel for one character, with portrait, direction arrows, a cursor with preset positions and
 * a caption text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CharacterPanel : MonoBehaviour
{

    public Image m_Image;
    public GameObject m_BloodSplat;
    public RectTransform m_Cursor;
    public RectTransform[] m_CursorPositions;
    
    [HideInInspector]
    public int m_CursorSelectionIndex;

    public Image _textBackdrop;
    public Image _portrait;
    public Image[] _arrowsUDLR;

    [HideInInspector]
    public TextMeshProUGUI _textField;

    void Awake()
    {
        // Uses the first TextMeshProUGUI found on the backdrop or its children. It must exist
        // before anything reads _textField.
        _textField = _textBackdrop.GetComponentInChildren<TextMeshProUGUI>();
    }
}
