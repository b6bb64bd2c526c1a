/*
 * Holds one CarUpgradeItemUI row per CarUpgradeType and applies purchases and level changes to the
 * data those rows hold. Initialize clones the template once per enum value, with placeholder data.
 * ShowForCar then swaps in the car's data from PlayerData and selects the first row. The clicks
 * and navigation that rows and the selection screen pass in change the data, refresh every row,
 * and report the change through OnUpgradeChanged.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CarUpgradeWindowUI : MonoBehaviour
{
    [SerializeField]
    private CarUpgradeItemUI carUpgradeItemTemplate;

    private List<CarUpgradeItemUI> upgradeItems = new List<CarUpgradeItemUI>();

    public Action<CarUpgradeData> OnUpgradeChanged;

    public void Initialize()
    {
        // Rows are cloned while the template is still active, so the clones start active. The
        // template itself is hidden afterward.
        Array upgrades = Enum.GetValues(typeof(CarUpgradeType));
        foreach (CarUpgradeType type in upgrades)
        {
            SpawnUpgradeItem(type);
        }

        carUpgradeItemTemplate.gameObject.SetActive(false);
    }

    public void ShowForCar(string carId)
    {
        CarUpgradeData[] carUpgradeData = PlayerData.GetCarUpgrades(carId);
        foreach (CarUpgradeData data in carUpgradeData)
        {
            foreach (CarUpgradeItemUI item in upgradeItems)
            {
                // Rows are matched to the car's data by Type. A row whose type has no entry keeps
                // whatever data it held before.
                if (item.Data.Type == data.Type)
                {
                    item.UpdateItem(data, false);
                }
            }
        }

        gameObject.SetActive(true);

        for (int i = 0; i < upgradeItems.Count; i++)
        {
            // Opening the window always focuses the first row and unfocuses the rest.
            upgradeItems[i].SetSelected(i == 0);
        }
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    private void SpawnUpgradeItem(CarUpgradeType type)
    {
        CarUpgradeItemUI item = GameObject.Instantiate(carUpgradeItemTemplate, carUpgradeItemTemplate.transform.parent);
        item.Setup(new CarUpgradeData(type), OnUpgradeClicked, OnDowngradeClicked, OnUpgradeSelected);
        upgradeItems.Add(item);
    }

    void OnUpgradeSelected(CarUpgradeData data)
    {
        UpdateSelectedItem(data);
    }

    /// <summary>
    /// Rows are compared to the given data with ==, so this depends on callbacks passing back the
    /// same Data the row holds.
    /// </summary>
    void UpdateSelectedItem(CarUpgradeData data)
    {
        for (int i = 0; i < upgradeItems.Count; i++)
        {
            upgradeItems[i].SetSelected(upgradeItems[i].Data == data);
        }
    }

    /// <summary>
    /// Every row is redrawn, not just the changed one, because spending coins can change which
    /// other prices are affordable and need to turn red. Only the changed row flashes.
    /// </summary>
    void UpdateItem(CarUpgradeData data, bool withFlash)
    {
        for (int i = 0; i < upgradeItems.Count; i++)
        {
            if (upgradeItems[i].Data == data)
            {
                upgradeItems[i].UpdateItem(data, withFlash);
            }
            else
            {
                upgradeItems[i].UpdateItem(upgradeItems[i].Data, false);
            }
        }
    }

    void OnUpgradeClicked(CarUpgradeData data)
    {
		bool upgradeChanged = false;
		// A purchase costs coins and happens only if Coins.HasEnough passes. Other upgrades apply
		// at once. If there isn't enough money, nothing changes, but the rows still refresh
		// without a flash.
		if (data.NextUpgradeIsPurchase())
		{
			int price = data.UpgradePrice();
			if(Coins.HasEnough(price))
			{
				Coins.Remove(price);
			    data.Upgrade();
				upgradeChanged = true;
			}
			else
			{
				//we don't have enough money to buy the locked upgrade.
			}
		}
		else
		{
			data.Upgrade();
			upgradeChanged = true;
		}

		UpdateSelectedItem(data);
        UpdateItem(data, upgradeChanged);

		// The upgrade sound and the change event fire only when the level actually moved.
		if(upgradeChanged)
		{
			Audio.Instance.PlayFMOD("UI/Upgrade");
			OnUpgradeChanged?.Invoke(data);
		}
    }

    void OnDowngradeClicked(CarUpgradeData data)
    {
        // No limit is checked here. The caller's downgrade button guard is what prevents going
        // below the minimum.
        data.Downgrade();
        UpdateSelectedItem(data);
        UpdateItem(data, true);
		Audio.Instance.PlayFMOD("UI/Upgrade");
		OnUpgradeChanged?.Invoke(data);
    }

    public void Navigate(MoveDirection direction)
    {
        if (direction == MoveDirection.Up || direction == MoveDirection.Down)
        {
            // Up moves to the previous row and down to the next. The index is clamped rather than
            // wrapped. For example, with three rows and row 2 focused, Down gives 3, which is
            // clamped back to 2. If no row is focused, the first row is focused whatever the
            // direction.
            int directionMult = 0;
            if (direction == MoveDirection.Up)
            {
                directionMult = -1;
            }
            else if (direction == MoveDirection.Down)
            {
                directionMult = 1;
            }

            int index = upgradeItems.FindIndex(x => x.Selected);
            if (index == -1)
            {
                UpdateSelectedItem(upgradeItems[0].Data);
            } 
            else
            {
                index += directionMult;

                index = Mathf.Clamp(index, 0, upgradeItems.Count - 1);

                UpdateSelectedItem(upgradeItems[index].Data);
            }
        } 
        else if (direction == MoveDirection.Left || direction == MoveDirection.Right)
        {
            // Right upgrades and left downgrades the focused row, through the row's own guarded
            // handlers. Nothing happens if no row is focused.
            CarUpgradeItemUI selectedItem = upgradeItems.Find(x => x.Selected);

            if (selectedItem != null)
            {
                if (direction == MoveDirection.Right)
                {
                    selectedItem.OnUpgradeClicked();
                }
                else if (direction == MoveDirection.Left)
                {
                    selectedItem.OnDowngradeClicked();
                }
            }
        }
    }
}
