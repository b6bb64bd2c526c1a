/*
 * Runs the car selection screen as a GuiState. An outside controller listens to the public Click
 * and Change events and pushes labels, category focus and button visibility back in through the
 * Set and Show methods. OnInitialize wires every button to those events, builds the embedded
 * upgrade window and relays its OnUpgradeChanged outward as ChangeCarUpgradeEvent. Controller
 * submit, cancel and option inputs raise the same events as the matching buttons. currentCategory
 * is the state the methods share: SetCustomizationCategoryFocus writes it, and the icon and
 * category-stepping helpers read it. The coin label follows Coins.OnCoinsUpdated only between
 * OnActivate and OnDeactivate.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class CarSelectionUI : GuiState
{
    [SerializeField]
    private Button backButton;

    // Customization
    [Header("Customization references")]
    [SerializeField]
    private Text statusLabel;
    [SerializeField]
    private Text carLabel;
    [SerializeField]
    private Text customizationLabel;
    [SerializeField]
    private Button customizationLeftArrow;
    [SerializeField]
    private Button customizationRightArrow;

    // Customization menu
    [Header("Customization menu references")]
    [SerializeField]
    private Button customizationButton;
    [SerializeField]
    private Button upgradeButton;
    [SerializeField]
    private Text customizationInteractionLabel;
    [SerializeField]
    private Transform customizationMenu;
    [SerializeField]
    private CarUpgradeWindowUI upgradeWindow;
    [SerializeField]
    private Transform customizationDrawer;
    [SerializeField]
    private Button customizationWheelsButton;
    [SerializeField]
    private Button customizationSpoilerButton;
    [SerializeField]
    private Button customizationStickerButton;
    [SerializeField]
    private Text customizationWheelsText;
    [SerializeField]
    private Text customizationSpoilerText;
    [SerializeField]
    private Text customizationStickerText;
    
    [SerializeField]
    private RectTransform customizeIcon;
    [SerializeField]
    private RectTransform backIcon;
    [SerializeField]
    private CanvasGroup selectButtonGroup;

	[SerializeField]
	private GameObject coinAmountContainer;
	[SerializeField]
	private Text coinAmountLabel;

    public event Action ClickContinueEvent;
    public event Action ClickBackEvent;
    public event Action ClickCustomizationMenuButtonEvent;
    public event Action ClickUpgradeMenuButtonEvent;
    public event Action<CustomizationCategory> ClickCustomizationButtonEvent;

    /// <summary>
    /// Focused customization category. It is set only by SetCustomizationCategoryFocus and decides
    /// which icon shows and where ChangeCustomizationCategory steps from.
    /// </summary>
    CustomizationCategory currentCategory;

    public event Action<int> ChangeCustomizationEvent;

    /// <summary>
    /// DOKill(true) first completes any shake still running, so the label's scale settles before a
    /// new shake starts. A shake only plays when the name actually changes, so re-setting the same
    /// car stays still.
    /// </summary>
    public void SetCar(string name)
    {
        carLabel.transform.DOKill(true);
        if (carLabel.text != name)
        {
            carLabel.transform.DOShakeScale(0.1f, 0.1f);
        }
        carLabel.text = name;
    }

    public void SetCustomization(string name)
    {
		customizationLabel.text = name;
        // Unlike SetCar, this shakes on every call, even when the name is unchanged.
        customizationLabel.transform.DOKill(true);
        customizationLabel.transform.DOShakeScale(0.1f, 0.1f);
	}

    public void SetCustomizationEnabled(bool enabled)
    {
        customizationLabel.gameObject.SetActive(enabled);
        customizationDrawer.gameObject.SetActive(enabled); 
    }

    /// <summary>
    /// Each category button is toggled, and its label is recoloured by hand: white when enabled, or
    /// the button's own disabledColor when not, so text and button look disabled together.
    /// </summary>
    public void SetCustomizationCategoriesEnabled(bool enableWheels, bool enableSpoiler, bool enableSticker)
    {
        customizationWheelsButton.interactable = enableWheels;
        customizationWheelsText.color = enableWheels ? Color.white : customizationWheelsButton.colors.disabledColor;
        customizationSpoilerButton.interactable = enableSpoiler;
        customizationSpoilerText.color = enableSpoiler ? Color.white : customizationSpoilerButton.colors.disabledColor;
        customizationStickerButton.interactable = enableSticker;
        customizationStickerText.color = enableSticker ? Color.white : customizationStickerButton.colors.disabledColor;
    }

    public void SetCustomizationInteractionLabel(string text)
    {
        customizationInteractionLabel.text = text;
    }

    /// <summary>
    /// Both menu buttons get a short scale punch with vibrato 0. Any earlier shake is completed
    /// first so repeated calls don't stack scale tweens.
    /// </summary>
    public void SetCustomizationAvailable(bool available)
    {
        customizationMenu.gameObject.SetActive(available);

        customizationButton.transform.DOKill(true);
        customizationButton.transform.DOShakeScale(0.1f, 0.2f, 0);

        upgradeButton.transform.DOKill(true);
        upgradeButton.transform.DOShakeScale(0.1f, 0.2f, 0);
    }

    /// <summary>
    /// Completing the tween before toggling keeps a hidden button from being left part-way through
    /// a shake.
    /// </summary>
    public void ShowCustomizationButton(bool show)
    {
        customizationButton.transform.DOKill(true);
        customizationButton.gameObject.SetActive(show);
    }

    public void ShowUpgradeButton(bool show)
    {
        upgradeButton.transform.DOKill(true);
        upgradeButton.gameObject.SetActive(show);
    }

    public void ShowStatusLabel(bool show)
    {
        statusLabel.gameObject.SetActive(show);
    }

    public void ShowCoinAmount(bool show)
    {
		coinAmountContainer.gameObject.SetActive(show);
    }

    public void SetStatusLabel(string text)
    {
        statusLabel.text = text;
    }

    /// <summary>
    /// Only alpha changes. The group's interactable and blocksRaycasts flags are left as they were,
    /// so a hidden group can still take input. UpdateCustomizationButtonIcon also writes this alpha
    /// and overwrites whatever was set here.
    /// </summary>
    public void SetSelectButtonVisible(bool visible)
    {
        selectButtonGroup.alpha = visible ? 1f : 0f;
    }

    public event Action<CarUpgradeData> ChangeCarUpgradeEvent;

    /// <summary>
    /// Stores the category, then moves controller selection to that category's button. Car, and any
    /// value without its own case, goes through SelectElementForControllerInput(false) instead.
    /// </summary>
    public void SetCustomizationCategoryFocus(CustomizationCategory category)
    {
        currentCategory = category;

        switch (category)
        {
            case CustomizationCategory.Car:
            default:
                SelectElementForControllerInput(false);
                break;
            case CustomizationCategory.Wheels:
                customizationWheelsButton.Select();
                break;
            case CustomizationCategory.Spoiler:
                customizationSpoilerButton.Select();
                break;
            case CustomizationCategory.Sticker:
                customizationStickerButton.Select();
                break;
        }

        // This runs last so the icons and the select group's alpha reflect the new category. It
        // overrides an earlier SetSelectButtonVisible call.
        UpdateCustomizationButtonIcon();
    }

    /// <summary>
    /// The customization button and the select group are hidden while the window is open.
    /// HideUpgradeWindow undoes both.
    /// </summary>
    public void ShowUpgradeWindowForCar(string carId)
    {
        customizationButton.gameObject.SetActive(false);
        SetSelectButtonVisible(false);

        upgradeWindow.ShowForCar(carId);
    }

    public void HideUpgradeWindow()
    {
        // Re-enables the customization button no matter what an earlier
        // ShowCustomizationButton(false) set.
        customizationButton.gameObject.SetActive(true);
        SetSelectButtonVisible(true);
        upgradeWindow.Hide();
    }

    protected override void OnInitialize()
    {
        base.OnInitialize();

        backButton.onClick.AddListener(OnClickBackButton);
        customizationButton.onClick.AddListener(OnClickCustomizationMenuButton);
        upgradeButton.onClick.AddListener(OnClickUpgradeMenuButton);
        customizationLeftArrow.onClick.AddListener(OnClickCustomizationArrowLeft);
        customizationRightArrow.onClick.AddListener(OnClickCustomizationArrowRight);
        // These category listeners are lambdas added once and never removed. Each passes its fixed
        // category into ClickCustomizationButtonEvent.
        customizationWheelsButton.onClick.AddListener(() => ClickCustomizationButtonEvent?.Invoke(CustomizationCategory.Wheels));
        customizationSpoilerButton.onClick.AddListener(() => ClickCustomizationButtonEvent?.Invoke(CustomizationCategory.Spoiler));
        customizationStickerButton.onClick.AddListener(() => ClickCustomizationButtonEvent?.Invoke(CustomizationCategory.Sticker));

        UpdateCustomizationButtonIcon();

        // Initialize spawns the upgrade rows, so it has to run before any ShowUpgradeWindowForCar
        // call. Otherwise the window has no items to fill.
        upgradeWindow.Initialize();
        upgradeWindow.OnUpgradeChanged += OnUpgradeChanged;

        // The on-screen back button is hidden on a Nintendo Switch device. There, going back
        // relies on OnCancelInput.
        if (PlatformDependent.NintendoSwitchOnDevice)
        {
            backButton.gameObject.SetActive(false);
        }
        else
        {
            backButton.gameObject.SetActive(true);
        }
    }

    protected override void OnActivate()
    {
        // The label is set instantly on activation, without the scramble tween, before
        // subscribing. Later coin changes arrive through OnCoinsUpdated and animate.
        UpdateCoinInventory(true);
    	Coins.OnCoinsUpdated += OnCoinsUpdated;
	}

	protected override void OnDeactivate()
	{       
		// Unsubscribing here pairs with the += in OnActivate. Without it, each reactivation would
		// add another handler and the label would update while the screen is hidden.
		Coins.OnCoinsUpdated -= OnCoinsUpdated;
	}

	void OnCoinsUpdated()
	{
        UpdateCoinInventory();
    }

    public void UpdateCoinInventory(bool instant = false)
    {
        // Kills any running text tween so two tweens don't write the label at once.
        coinAmountLabel.DOKill();
        if (instant)
        {
          coinAmountLabel.text = NumberFormat.ScoreToString(Coins.Amount);
        } else
        {
            // Scrambles the digits toward the new formatted amount over 0.5 s with an InQuad ease.
            coinAmountLabel.DOText(NumberFormat.ScoreToString(Coins.Amount), 0.5f, false, ScrambleMode.Numerals).SetEase(Ease.InQuad);
        }
    }

    void OnUpgradeChanged(CarUpgradeData upgradeData)
    {
        ChangeCarUpgradeEvent?.Invoke(upgradeData);
    }

    void OnClickBackButton()
    {
        ClickBackEvent?.Invoke();
    }

    void UpdateCustomizationButtonIcon()
    {
        // In the Car category the customize icon and the select group show. In any other category
        // the back icon shows and the select group goes fully transparent.
        backIcon.gameObject.SetActive(currentCategory != CustomizationCategory.Car);
        customizeIcon.gameObject.SetActive(currentCategory == CustomizationCategory.Car);
        selectButtonGroup.alpha = currentCategory == CustomizationCategory.Car ? 1f : 0f;
    }

    /// <summary>
    /// Steps one category back (up) or forward (down) through EnumerableHelper. If that category's
    /// button isn't interactable, it steps once more. Only one step is ever skipped. Car always
    /// counts as non-interactable in CategoryInteractable, so it is passed over.
    /// </summary>
    void ChangeCustomizationCategory(bool up)
    {
        CustomizationCategory newCategory = currentCategory;
        if (up)
        {
            newCategory = EnumerableHelper.Previous(newCategory);

            if (!CategoryInteractable(newCategory))
            {
                newCategory = EnumerableHelper.Previous(newCategory);
            }
        }
        else
        {
            newCategory = EnumerableHelper.Next(newCategory);

            if (!CategoryInteractable(newCategory))
            {
                newCategory = EnumerableHelper.Next(newCategory);
            }
        }

        ClickCustomizationButtonEvent(newCategory);
    }

    /// <summary>
    /// Only the three category buttons report their interactable state. Car and any other value
    /// report false.
    /// </summary>
    bool CategoryInteractable(CustomizationCategory cat)
    {
        switch (cat)
        {
            case CustomizationCategory.Wheels:
                return customizationWheelsButton.interactable;
            case CustomizationCategory.Spoiler:
                return customizationSpoilerButton.interactable;
            case CustomizationCategory.Sticker:
                return customizationStickerButton.interactable;
            default:
                return false;
        }
    }

    protected override void OnSubmitInput()
    {
        ClickContinueEvent?.Invoke();
    }

    protected override void OnCancelInput()
    {
        ClickBackEvent?.Invoke();
    }
    /// <summary>
    /// Option and alternate-option inputs go through the same handlers as the buttons, so their
    /// activeSelf guards also block the shortcuts.
    /// </summary>
    protected override void OnOptionInput()
    {
        OnClickCustomizationMenuButton();
    }

    protected override void OnAlternateOptionInput()
    {
        OnClickUpgradeMenuButton();
    }

    /// <summary>
    /// The arrows raise a step of -1 or +1 for the listener to apply to the current customization.
    /// </summary>
    void OnClickCustomizationArrowLeft()
    {
        ChangeCustomizationEvent?.Invoke(-1);
    }

    void OnClickCustomizationArrowRight()
    {
        ChangeCustomizationEvent?.Invoke(1);
    }

    void OnClickCustomizationMenuButton()
    {
        // The check is needed because the option input calls this even when the button is hidden,
        // for example while the upgrade window is open.
        if (!customizationButton.gameObject.activeSelf)
            return;

		// Clears the UI selection before raising the event, so the next screen starts with nothing
		// selected.
		UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);
       
        ClickCustomizationMenuButtonEvent?.Invoke();
    }

    void OnClickUpgradeMenuButton()
    {
        if (!upgradeButton.gameObject.activeSelf)
            return;
        
		UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(null);

        ClickUpgradeMenuButtonEvent?.Invoke();
    }

    protected override void OnNavigateInput(UnityEngine.EventSystems.MoveDirection direction)
    {
        base.OnNavigateInput(direction);
        // Navigation reaches the upgrade window only while it is open and DetectInput.ShowSelected
        // is set. The base handling runs first either way.
        if(DetectInput.ShowSelected && upgradeWindow.gameObject.activeSelf)
            upgradeWindow.Navigate(direction);
    }
}
