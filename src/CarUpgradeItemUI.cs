/*
 * Draws one upgrade row and reports its clicks. Setup stores the row's data and three callbacks
 * once. UpdateItem renders the label, price and level bars from a CarUpgradeData. SetSelected
 * switches the upgrade, downgrade and select buttons between the focused and unfocused layouts.
 * Each click passes the row's current Data back through the matching callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CarUpgradeItemUI : MonoBehaviour
{
    [SerializeField]
    private Text label;
    [SerializeField]
    private Image background;
    [SerializeField]
    private Button upgradeButton;
    [SerializeField]
    private Button downgradeButton;
    [SerializeField]
    private Button selectButton;
    [SerializeField]
    private CanvasGroup priceLabelCanvasGroup;
    [SerializeField]
    private Text priceLabel;
    [SerializeField]
    private Image[] bars;
    [SerializeField]
    private Image flashImage;
    [SerializeField]
    private Color ItemSelectedColor;
    [SerializeField]
    private Color ItemDeselectedColor;
    [SerializeField]
    private Color ActiveColor;
    [SerializeField]
    private Color InactiveColor;
    [SerializeField]
    private Color DisabledColor;

    /// <summary>
    /// Callbacks given by the owning window. They receive Data, which is the object the window
    /// later compares rows against.
    /// </summary>
    private Action<CarUpgradeData> onUpgrade;
    private Action<CarUpgradeData> onDowngrade;
    private Action<CarUpgradeData> onSelect;

    public CarUpgradeData Data { get; private set; }

    public bool Selected { get; private set; }

    public void Setup(CarUpgradeData data, Action<CarUpgradeData> onUpgrade, Action<CarUpgradeData> onDowngrade, Action<CarUpgradeData> onSelect)
    {
        Data = data;
        this.onUpgrade = onUpgrade;
        this.onDowngrade = onDowngrade;
        this.onSelect = onSelect;
    }

    public void UpdateItem(CarUpgradeData data, bool withFlash)
    {
        Data = data;
        // The localization key is built from the upgrade type's integer value appended to a fixed
        // prefix.
        label.text = Localization.Instance.LocalizationModel.GetText("carselect-upgrade-" + (int)data.Type);
        priceLabel.text = NumberFormat.ScoreToString(data.UpgradePrice());
        // The price turns red when the player can't afford it, so a coin change elsewhere only
        // shows after this runs again.
        priceLabel.color = Coins.HasEnough(data.UpgradePrice()) ? Color.white : Color.red;

        // Bar number i+1 is Active up to Current, Inactive up to Unlocked, and Disabled beyond
        // that. For example, with Current 2, Unlocked 4 and five bars, the result is Active,
        // Active, Inactive, Inactive, Disabled.
        for (int i = 0; i < bars.Length; i++)
        {
            int barNr = i + 1;

            if (barNr <= data.Current)
            {
                bars[i].color = ActiveColor;
            }
            else if (barNr <= data.Unlocked)
            {
                bars[i].color = InactiveColor;
            }
            else
            {
                bars[i].color = DisabledColor;
            }
        }

        if (withFlash)
        {
            Flash();
        }
    }

    public void SetSelected(bool selected)
    {
        if (selected)
        {
            // The button sound plays only when moving from unselected to selected. Selected is
            // assigned afterward so this test still sees the old value.
            if (!Selected)
            {
                Audio.PlayButtonSound();
            }
            // The price shows only when the next step is a purchase. Upgrade and downgrade stay
            // usable only while the level is below its max or above its min.
            priceLabelCanvasGroup.alpha = Data.NextUpgradeIsPurchase() ? 1f : 0f;
            upgradeButton.interactable = !Data.AtMax();
            downgradeButton.interactable = !Data.AtMin();
            selectButton.gameObject.SetActive(false);
        }
        else
        {
            priceLabelCanvasGroup.alpha = 0f;
            upgradeButton.interactable = false;
            downgradeButton.interactable = false;
            selectButton.gameObject.SetActive(true);
        }

        Selected = selected;
        
        background.color = selected ? ItemSelectedColor : ItemDeselectedColor;
    }

    void Awake()
    {
        upgradeButton.onClick.AddListener(OnUpgradeClicked);
        downgradeButton.onClick.AddListener(OnDowngradeClicked);
        selectButton.onClick.AddListener(OnSelectClicked);
    }

    void OnSelectClicked()
    {
        onSelect?.Invoke(Data);
    }

    /// <summary>
    /// These are public so keyboard navigation can trigger them. The interactable check makes
    /// navigation obey the same limits as clicks: unselected rows, or rows at max or min, do
    /// nothing.
    /// </summary>
    public void OnUpgradeClicked()
    {
        if (!upgradeButton.interactable)
            return;

        onUpgrade?.Invoke(Data);
    }

    public void OnDowngradeClicked()
    {
        if (!downgradeButton.interactable)
            return;

        onDowngrade?.Invoke(Data);
    }

    void Flash(float intensity = 0.5f)
    {
        flashImage.DOKill();
        // A zero-length fade sets alpha to 0.5 at once. The next tween then fades it to 0 over
        // 0.25 s.
        flashImage.DOFade(0.5f, 0f);
        flashImage.DOFade(0f, 0.25f).SetEase(Ease.InSine);
    }
}
