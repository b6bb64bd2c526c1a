using System.Collections.Generic;
using Rewired;
using UnityEngine;

/// <summary>
/// The garage and the cars on the track: which cars are owned (saved per car id through
/// PlayerData), winning cars by score or by events, customizations, and spawning one car with its
/// camera per player.
/// </summary>
public class Car : Singleton<Car>
{
    [SerializeField]
    private CarData[] cars;
    [SerializeField]
    private CameraController cameraPrefab;
    [SerializeField]
    private Transform[] spawnPoints;
    [SerializeField]
    private Transform menuStandingPoint;
    [SerializeField]
    private bool verticalSplit;
    [SerializeField]
    private Tutorial tutorial;
    [SerializeField]
    private CarCustomizationDataObject[] wheels;
    [SerializeField]
    private CarCustomizationDataObject[] spoilers;
    [SerializeField]
    private CarCustomizationDataObject[] stickers;

    private readonly List<VehicleParent> vehicles = new List<VehicleParent>();
    // Car index per player beyond player 0; -1 means the selected car.
    private readonly int[] playerCars = { -1, -1, -1, -1 };
    private MenuCar menuCar;

    public IList<CarData> Cars
    {
        get { return cars; }
    }

    public int CarCount
    {
        get { return cars.Length; }
    }

    public int ActiveCarCount
    {
        get { return vehicles.Count; }
    }

    public bool Singleplayer
    {
        get { return vehicles.Count <= 1; }
    }

    public MenuCar MenuCar
    {
        get { return menuCar; }
    }

    public int UnlockedCarCount
    {
        get
        {
            int count = 0;
            foreach (CarData car in cars)
            {
                if (GetCarStatus(car) != CarStatus.UNAVAILABLE)
                {
                    count++;
                }
            }
            return count;
        }
    }

    /// <summary>
    /// Player 0's car, saved by id.
    /// </summary>
    public int SelectedCarIndex
    {
        get
        {
            int index = GetCarIndex(PlayerData.GetString(PlayerData.Keys.SELECTED_CAR, cars[0].Id));
            return index < 0 ? 0 : index;
        }
        set
        {
            PlayerData.SetString(PlayerData.Keys.SELECTED_CAR, cars[value].Id);
        }
    }

    public int GetCarIndex(string id)
    {
        for (int i = 0; i < cars.Length; i++)
        {
            if (cars[i].Id == id)
            {
                return i;
            }
        }
        return -1;
    }

    public string CarName(int carIndex)
    {
        return cars[carIndex].Name;
    }

    public CarStatus GetCarStatus(CarData car)
    {
        return car.AvailableFromStart ? CarStatus.AVAILABLE : PlayerData.GetCarStatus(car.Id);
    }

    public bool IsCarAvailable(string id)
    {
        return GetCarStatus(cars[GetCarIndex(id)]) != CarStatus.UNAVAILABLE;
    }

    public void WinCarById(string id)
    {
        WinCar(cars[GetCarIndex(id)]);
    }

    /// <summary>
    /// A won car waits as unlockable until the garage reveals it (SetCarAvailable).
    /// </summary>
    public void WinCar(CarData car)
    {
        if (GetCarStatus(car) == CarStatus.UNAVAILABLE)
        {
            PlayerData.SetCarStatus(car.Id, CarStatus.UNLOCKABLE);
        }
    }

    public void SetCarAvailable(CarData car)
    {
        PlayerData.SetCarStatus(car.Id, CarStatus.AVAILABLE);
    }

    public CarData FirstUnavailableCar()
    {
        foreach (CarData car in cars)
        {
            if (GetCarStatus(car) == CarStatus.UNAVAILABLE)
            {
                return car;
            }
        }
        return null;
    }

    public void UnlockCars(CarType type)
    {
        foreach (CarData car in cars)
        {
            if (type == CarType.All || car.Type == type)
            {
                SetCarAvailable(car);
            }
        }
    }

    public bool AnyUnlockable()
    {
        foreach (CarData car in cars)
        {
            if (GetCarStatus(car) == CarStatus.UNLOCKABLE)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The next car won by score, in list order; null when all are won.
    /// </summary>
    public CarData NextCarToWin()
    {
        foreach (CarData car in cars)
        {
            if (car.ScoreToWin > 0 && GetCarStatus(car) == CarStatus.UNAVAILABLE)
            {
                return car;
            }
        }
        return null;
    }

    /// <summary>
    /// Wins the next score car when the points reach its score; what is beyond it, or all the
    /// points when they fall short, is kept in PlayerData.LeftOverPoints for the next run.
    /// </summary>
    public bool WinNextCarIfScoreIsHighEnough(float points)
    {
        CarData next = NextCarToWin();
        if (next == null)
        {
            PlayerData.LeftOverPoints = 0;
            return false;
        }
        if (points >= next.ScoreToWin)
        {
            WinCar(next);
            PlayerData.LeftOverPoints = (int)(points - next.ScoreToWin);
            return true;
        }
        PlayerData.LeftOverPoints = (int)points;
        return false;
    }

    public void CheckSingleRunScoreCars(float score)
    {
        foreach (CarData car in cars)
        {
            if (car.SingleRunScore > 0 && score >= car.SingleRunScore)
            {
                WinCar(car);
            }
        }
    }

    public CarCustomizationDataObject[] GetCustomizations(CustomizationCategory category)
    {
        switch (category)
        {
            case CustomizationCategory.Wheels:
                return wheels;
            case CustomizationCategory.Spoiler:
                return spoilers;
            case CustomizationCategory.Sticker:
                return stickers;
            default:
                return new CarCustomizationDataObject[0];
        }
    }

    public void UnlockAllCustomizationInCategory(CustomizationCategory category)
    {
        foreach (CarCustomizationDataObject customization in GetCustomizations(category))
        {
            PlayerData.SetCustomizationWon(category, customization, true);
        }
    }

    /// <summary>
    /// The customization id a car wears in a category; empty for none.
    /// </summary>
    public string GetCustomization(string carId, CustomizationCategory category)
    {
        return PlayerData.GetString(PlayerData.Keys.CAR_CUSTOMIZATION_PREFIX + carId + category, string.Empty);
    }

    public void SetCustomization(string carId, CustomizationCategory category, string customizationId)
    {
        PlayerData.SetString(PlayerData.Keys.CAR_CUSTOMIZATION_PREFIX + carId + category, customizationId);
    }

    /// <summary>
    /// Gives every car a random won customization in each category.
    /// </summary>
    public void RandomizeAllCustomizations()
    {
        CustomizationCategory[] categories = { CustomizationCategory.Wheels, CustomizationCategory.Spoiler, CustomizationCategory.Sticker };
        foreach (CarData car in cars)
        {
            foreach (CustomizationCategory category in categories)
            {
                List<CarCustomizationDataObject> won = new List<CarCustomizationDataObject>();
                foreach (CarCustomizationDataObject customization in GetCustomizations(category))
                {
                    if (PlayerData.IsCustomizationWon(category, customization))
                    {
                        won.Add(customization);
                    }
                }
                if (won.Count > 0)
                {
                    SetCustomization(car.Id, category, won[Random.Range(0, won.Count)].Id);
                }
            }
        }
    }

    public int GetCarIndexForPlayer(int player)
    {
        return player == 0 || playerCars[player] < 0 ? SelectedCarIndex : playerCars[player];
    }

    public void SetCarIndexForPlayer(int player, int carIndex)
    {
        if (player == 0)
        {
            SelectedCarIndex = carIndex;
        }
        else
        {
            playerCars[player] = carIndex;
        }
    }

    public VehicleParent GetVehicleParent(int index)
    {
        return vehicles[index];
    }

    public int GetVehicleIndex(VehicleParent vehicleParent)
    {
        return vehicles.IndexOf(vehicleParent);
    }

    /// <summary>
    /// Spawns the player's car at its spawn point with a camera of its own, bound to the player's
    /// input. Players spawn in order 0, 1, ...
    /// </summary>
    public void SpawnCar(int player)
    {
        vehicles.Add(CreateVehicle(player, spawnPoints[player].position, spawnPoints[player].rotation));
    }

    private VehicleParent CreateVehicle(int player, Vector3 position, Quaternion rotation)
    {
        CarData data = cars[GetCarIndexForPlayer(player)];
        VehicleParent vp = Instantiate(data.Prefab, position, rotation);
        CarUpgradeData[] upgrades = PlayerData.GetCarUpgrades(data.Id);
        vp.GetComponent<Motor>().power = Upgraded(upgrades, CarUpgradeType.EnginePower, CarConfigurationType.EnginePower, false);
        vp.GetComponent<Motor>().boostBurnRate = Upgraded(upgrades, CarUpgradeType.Boost, CarConfigurationType.BoostBurnRate, true);
        vp.GetComponent<FlipControl>().flipPower = Upgraded(upgrades, CarUpgradeType.FlipPower, CarConfigurationType.FlipPower, false);
        vp.gameObject.SetActive(true);
        vp.CarName = data.Name;
        vp.CarInput.Initialize(player);
        vp.CameraController = Instantiate(cameraPrefab);
        vp.CameraController.gameObject.SetActive(true);
        vp.CameraController.Initialize(vp, player);
        if (player == 0 && tutorial != null)
        {
            tutorial.Init(vp);
            vp.StuntDetect.Tutorial = tutorial;
        }
        return vp;
    }

    /// <summary>
    /// An upgrade's setting over its ConfigData range, level 0 at one end and MaxLevel at the other:
    /// a setting that is better low (falling) starts at the top.
    /// </summary>
    private static float Upgraded(CarUpgradeData[] upgrades, CarUpgradeType type, CarConfigurationType setting, bool falling)
    {
        Vector2 range = ConfigData.GetMinMax(setting);
        float level = (float)System.Array.Find(upgrades, u => u.Type == type).Current / CarUpgradeData.MaxLevel;
        return Mathf.Lerp(range.x, range.y, falling ? 1f - level : level);
    }

    public void RemoveVehicles()
    {
        foreach (VehicleParent vp in vehicles)
        {
            Destroy(vp.CameraController.gameObject);
            Destroy(vp.gameObject);
        }
        vehicles.Clear();
    }

    public void RespawnCar(int index)
    {
        vehicles[index].VehicleDebug.ResetCar();
    }

    /// <summary>
    /// Splits the screen between the players' cameras and shows every other player as a marker.
    /// </summary>
    public void SetupPlayerMarkers()
    {
        for (int i = 0; i < vehicles.Count; i++)
        {
            vehicles[i].CameraController.SetCameraRect(verticalSplit, i, vehicles.Count);
            for (int j = 0; j < vehicles.Count; j++)
            {
                if (j != i)
                {
                    vehicles[i].CameraController.AddPlayerMarker(vehicles[j]);
                }
            }
        }
    }

    public void SetControl(bool enabled)
    {
        foreach (VehicleParent vp in vehicles)
        {
            vp.CanControl = enabled;
        }
    }

    /// <summary>
    /// Banks the running combo of every car, so it counts in the final score.
    /// </summary>
    public void EndComboForCurrentVehicles()
    {
        foreach (VehicleParent vp in vehicles)
        {
            vp.StuntDetect.EndCombo(true);
        }
    }

    /// <summary>
    /// Spawns player 0's selected car as the menu car, replacing the previous one.
    /// </summary>
    public MenuCar SpawnMenuCar(MenuCar.SpawnPosition position)
    {
        if (menuCar != null)
        {
            Destroy(menuCar.gameObject);
        }
        CarData data = cars[SelectedCarIndex];
        VehicleParent vp = Instantiate(data.Prefab, menuStandingPoint.position, menuStandingPoint.rotation);
        vp.gameObject.SetActive(true);
        vp.CarName = data.Name;
        vp.CarInput.Initialize(0);
        menuCar = vp.gameObject.AddComponent<MenuCar>();
        return menuCar;
    }

    /// <summary>
    /// Debug: replaces a car (on the track or in the menu) by another of the garage, in place.
    /// </summary>
    public void ChangeCar(VehicleParent vp, int carIndex)
    {
        SetCarIndexForPlayer(vp.PlayerID, carIndex);
        int slot = vehicles.IndexOf(vp);
        if (slot < 0)
        {
            SpawnMenuCar(MenuCar.SpawnPosition.Standing);
            return;
        }
        vehicles[slot] = CreateVehicle(vp.PlayerID, vp.tr.position, vp.tr.rotation);
        vehicles[slot].CanControl = vp.CanControl;
        vehicles[slot].StuntDetect.DetectStunts = vp.StuntDetect.DetectStunts;
        Destroy(vp.CameraController.gameObject);
        Destroy(vp.gameObject);
    }

    public void LogControllerAssignmentInfo()
    {
        foreach (VehicleParent vp in vehicles)
        {
            Player player = vp.CarInput.Player;
            string controllers = string.Empty;
            foreach (Controller controller in player.controllers.Controllers)
            {
                controllers += " " + controller.name;
            }
            Debug.Log("Player " + vp.PlayerID + " (" + player.descriptiveName + "): " + player.controllers.joystickCount + " joystick(s):" + controllers);
        }
    }
}
