using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One row of the cheat list: the cheat, its code and whether it is on.
/// </summary>
public class CodeItemUI : MonoBehaviour
{
    [SerializeField]
    private Text nameLabel;
    [SerializeField]
    private Text codeLabel;
    [SerializeField]
    private GameObject activeMark;

    public CheatType Cheat { get; private set; }

    public void Setup(CheatType cheat, string code)
    {
        Cheat = cheat;
        nameLabel.text = cheat.ToString();
        codeLabel.text = code;
    }

    /// <summary>
    /// Shows whether the cheat is on; the row itself stays visible.
    /// </summary>
    public void SetActive(bool active)
    {
        activeMark.SetActive(active);
    }
}
