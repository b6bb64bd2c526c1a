using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Texts of the first-run introduction: the current step's instruction and the stunt being done.
/// </summary>
public class IntroductionUI : GuiState
{
    [SerializeField]
    private Text introductionText;
    [SerializeField]
    private Text stuntText;

    /// <summary>
    /// Takes a localization key; action names in the text become the current platform's buttons.
    /// </summary>
    public void SetIntroductionText(string key)
    {
        string text = Localization.Instance.LocalizationModel.GetText(key);
        introductionText.text = Localization.Instance.ReplaceActionsWithButtons(text);
        introductionText.transform.DOKill(true);
        introductionText.transform.DOPunchScale(Vector3.one * 0.1f, 0.3f, 10, 1);
    }

    public void ResetIntroductionText()
    {
        introductionText.text = string.Empty;
        stuntText.text = string.Empty;
    }

    public void SetStuntText(string text)
    {
        stuntText.text = text;
    }
}
