/*
 * Runs the cheat-code entry screen as a GuiState. OnInitialize builds a twelve-key keypad and a
 * list row for each code in Cheat.AllCodes. Digit keys append to the pending numbers string, and
 * Enter hands that string to OnCheatEntered and clears it. Reset raises OnResetCheats. Outside
 * code applies the result and calls the Update and Flash methods to refresh list state and give
 * feedback. The back button's listener exists only between OnActivate and OnDeactivate.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using System.Collections.Generic;

public class CheatUI : GuiState
{
    public Action OnBackTapped;
    public Action<string> OnCheatEntered;
    public Action OnResetCheats;

    [SerializeField]
    private Button backButton;
    [SerializeField]
    private Image buttonBackground;

    [SerializeField]
    private Text confirmLabel;
    [SerializeField]
    private CanvasGroup confirmLabelCanvasgroup;

    [SerializeField]
    private GameObject cheatListContainer;
    [SerializeField]
    private GameObject noHighscoresInfo;
    
    [SerializeField]
    private CodeItemUI codeItemTemplate;
    [SerializeField]
    private GameObject buttonTemplate;

    /// <summary>
    /// Digits typed since activation or the last Enter. This string is what OnCheatEntered
    /// receives.
    /// </summary>
    string numbers = string.Empty;
    GameObject enterButton;

    List<CodeItemUI> cheatItems = new List<CodeItemUI>();

    protected override void OnInitialize()
    {
        // Clones are appended under the template's parent in loop order, so the keypad reads 1–9,
        // R, 0, E. Indices 0–8 map to digits 1–9, index 9 is reset, index 10 is 0, and index 11 is
        // Enter.
        for (int i = 0; i <= 11; i++)
        {
            var parent = buttonTemplate.transform.parent;
            GameObject instantiated = Instantiate(buttonTemplate, parent);
            Button button = instantiated.GetComponent<Button>();
            Text label = instantiated.GetComponentInChildren<Text>();

            // 1 - 9
            if (i >= 0 && i <= 8)
            {
                // A fresh local is declared on each pass so each lambda captures its own digit.
                // Capturing the shared loop variable i would leave every button using its final
                // value.
                int number = i + 1;
                label.text = number.ToString();
                button.onClick.AddListener(() => OnNumberPressed(number));
            }
            else if (i == 9)
            {
                // R
                label.text = "R";
                button.onClick.AddListener(() => OnResetPressed());
            }
            else if (i == 10)
            {
                // 0
                label.text = "0";
                button.onClick.AddListener(() => OnNumberPressed(0));
            }
            else if (i == 11)
            {
                // E
                label.text = "E";
                button.onClick.AddListener(() => OnEnterPressed());
                // The Enter key is what SelectElementForControllerInput can focus for controller
                // users.
                selectOnControllerInput = instantiated;
            }

        }

        buttonTemplate.SetActive(false);

        foreach (CheatData cheat in Cheat.AllCodes)
        {
            CodeItemUI item = Instantiate(codeItemTemplate, codeItemTemplate.transform.parent);
            item.Setup(cheat.Type, cheat.Code.ToString());
            item.SetActive(Cheat.IsActive(cheat.Type));
            cheatItems.Add(item);
        }

        codeItemTemplate.gameObject.SetActive(false);

        // The cheat list starts hidden. UpdateCheatList shows it only while the ShowCheatMenu
        // cheat is active.
        cheatListContainer.gameObject.SetActive(false);

        confirmLabelCanvasgroup.alpha = 0f;
    }

    public void UpdateCheats()
    {
        foreach (CodeItemUI item in cheatItems)
        {
            item.SetActive(Cheat.IsActive(item.Cheat));
        }
    }

    public void UpdateCheatList()
    {
        cheatListContainer.gameObject.SetActive(Cheat.IsActive(CheatType.ShowCheatMenu));
    }

    public void UpdateHighscoreInfo()
    {
        // The highscore notice shows whenever any cheat is active.
        noHighscoresInfo.SetActive(Cheat.AnyCheatActive());
    }

    protected override void OnActivate()
    {
        // Pending digits are cleared on each activation, so a half-typed code doesn't carry over.
        // The back listener added here is removed in OnDeactivate to keep it from stacking.
        numbers = string.Empty;
        backButton.onClick.AddListener(OnBackButton);

        UpdateCheatList();
        UpdateHighscoreInfo();
        
        // HasSeenCheats is set only on free-to-play builds where cheats were bought.
        if (PlatformDependent.FreeToPlay && PlayerData.BoughtCheats)
        {
            PlayerData.HasSeenCheats = true;
        }
    }

    protected override void OnDeactivate()
    {
        ResetButtonBackground();
        backButton.onClick.RemoveListener(OnBackButton);
    }

    protected override void OnCancelInput()
    {
        OnBackButton();
    }

    private void ResetButtonBackground()
    {
        // Killing without completing the tween and then forcing black keeps a running flash from
        // ending on a different colour.
        buttonBackground.DOKill(false);
        buttonBackground.color = Color.black;
    }

    public void FlashCheatName(string name)
    {
        // Any earlier fade is completed first. The label then appears at full alpha, stays 3 s,
        // and fades out over 1 s.
        confirmLabelCanvasgroup.DOKill(true);
        confirmLabel.text = name;
        confirmLabelCanvasgroup.DOFade(1f, 0f);
        confirmLabelCanvasgroup.DOFade(0f, 1f).SetDelay(3f);
    }

    public void FlashButtonBackground()
    {
        buttonBackground.DOKill(false);
        // The background jumps to white and fades back to black over 0.3 s.
        buttonBackground.color = Color.white;
        buttonBackground.DOColor(Color.black, 0.3f);
    }

    void OnNumberPressed(int number)
    {
        Audio.PlayButtonSound();
        numbers += number.ToString();
    }

    void OnResetPressed()
    {
        Audio.PlayButtonSound();
        OnResetCheats?.Invoke();
    }

    void OnEnterPressed()
    {
        Audio.PlayButtonSound();
        // The typed string is passed unchanged, even when empty, and cleared right after, whatever
        // the listener decides.
        OnCheatEntered?.Invoke(numbers); 
        numbers = string.Empty;
    }

    void OnBackButton()
    {
        Audio.PlayButtonSound();
        OnBackTapped?.Invoke();
    }
}
