using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Spin to win: a spin costs Coins.SPIN_PRICE (too few coins only flashes the balance) and, after
/// the wheel turns, wins a spinner car, a customization not won yet, or coins, by the chances in
/// Coins. Leaving goes to the garage when a car waits there, else to the menu.
/// </summary>
public class SpinState : State
{
    [SerializeField] private SpinUI spinUI;
    [SerializeField] private Car car;
    [SerializeField] private float spinDuration = 3f;

    protected override void OnActivate()
    {
        spinUI.OnStartSpinTap += OnStartSpin;
        spinUI.OnExitSpinTap += OnExit;
        spinUI.SetActive(true);
        spinUI.UpdateSpinPrice(true);
    }

    protected override void OnDeactivate()
    {
        StopAllCoroutines();
        spinUI.OnStartSpinTap -= OnStartSpin;
        spinUI.OnExitSpinTap -= OnExit;
        spinUI.SetActive(false);
    }

    private void OnStartSpin(float force)
    {
        if (!Coins.HasEnough(Coins.SPIN_PRICE))
        {
            spinUI.FlashCoinAmount();
            return;
        }
        Coins.Remove(Coins.SPIN_PRICE);
        spinUI.SetSpinStarted();
        StartCoroutine(Spin(force));
    }

    // The spin value turns the wheel at most a second longer: a swipe gives its length in pixels,
    // the button a value from -1 to 1.
    private IEnumerator Spin(float force)
    {
        yield return new WaitForSeconds(spinDuration + Mathf.Clamp01(Mathf.Abs(force)));
        spinUI.SetSpinFinished(WinPrize());
        PlayerData.ForceWrite();
    }

    // With nothing left to win in the drawn kind, the spin pays coins.
    private string WinPrize()
    {
        float roll = Random.value;
        if (roll < Coins.SPIN_CAR_CHANCE)
        {
            foreach (CarData data in car.Cars)
            {
                if (data.Type == CarType.Spinner && car.GetCarStatus(data) == CarStatus.UNAVAILABLE)
                {
                    car.WinCar(data);
                    return data.Name;
                }
            }
        }
        else if (roll < Coins.SPIN_CAR_CHANCE + Coins.SPIN_CUSTOMIZATION_CHANCE)
        {
            List<KeyValuePair<CustomizationCategory, CarCustomizationDataObject>> left = new List<KeyValuePair<CustomizationCategory, CarCustomizationDataObject>>();
            foreach (CustomizationCategory category in new[] { CustomizationCategory.Wheels, CustomizationCategory.Spoiler, CustomizationCategory.Sticker })
            {
                foreach (CarCustomizationDataObject customization in car.GetCustomizations(category))
                {
                    if (!PlayerData.IsCustomizationWon(category, customization))
                    {
                        left.Add(new KeyValuePair<CustomizationCategory, CarCustomizationDataObject>(category, customization));
                    }
                }
            }
            if (left.Count > 0)
            {
                KeyValuePair<CustomizationCategory, CarCustomizationDataObject> won = left[Random.Range(0, left.Count)];
                PlayerData.SetCustomizationWon(won.Key, won.Value, true);
                return won.Value.Id;
            }
        }
        float tier = Random.value;
        int coins = Coins.GetSpinCoinAmount(tier < Coins.SPIN_COINS_HIGH_CHANCE ? SpinnerCoinAmount.High : tier < Coins.SPIN_COINS_MEDIUM_CHANCE ? SpinnerCoinAmount.Medium : SpinnerCoinAmount.Low);
        Coins.Add(coins);
        return "+" + NumberFormat.ScoreToString(coins);
    }

    private void OnExit()
    {
        if (car.AnyUnlockable())
        {
            stateMachine.GotoState<CarSelectionState>();
        }
        else
        {
            stateMachine.GotoState<MenuState>();
        }
    }
}
