/*
 * Holds the coin prices, rewards and spinner odds, most of which switch on
 * PlatformDependent.FreeToPlay to pick a free-to-play or a paid value. The balance itself lives in
 * PlayerData. Every change goes through the Amount setter, which raises OnCoinsUpdated, and Add,
 * Remove and HasEnough build on it.
 */
using System;
using UnityEngine;
using VoxelBusters.NativePlugins;

public class Coins
{
	/// <summary>
	/// Raised by the Amount setter after each write; null means no listener.
	/// </summary>
	public static Action OnCoinsUpdated;
	public const float F2P_CAR_SCORE_MULTIPLIER_START = 0.6f;
	public const float F2P_CAR_SCORE_MULTIPLIER_END = 3f;
	public const float F2P_CHALLENGE_REWARD_MULTIPLIER_START = 5f;
	public const float F2P_CHALLENGE_REWARD_MULTIPLIER_END = 2f;
	public const float F2P_CHALLENGE_TUTORIAL_BONUS = 100f;

	public static string[] STARTERPACK_CARS = new string[]
	{
		"cabbie",  
		"hotrod", 
	};

	public static int FREE_COINS_TIMEOUT_MINUTES = 10;
	public static int FREE_COINS_SHOP_TIMEOUT_MINUTES = 720;

	//Coin pack prices
	public static int COIN_PACK_SMALL{
		get {
            return 25000;
		}
	}
    public static int COIN_PACK_MEDIUM{
		get {
            return 60000;
		}
	}
    public static int COIN_PACK_LARGE{
		get {
            return 100000;
		}
	}

    public static int STARTERPACK_COINS{
		get {
            return 25000;
		}			
	}

	/// <summary>
	/// Many values derive from this. Free-to-play gives 2000, so free coins are 1000 and spinner
	/// low, medium and high are 1000, 2000 and 4000. Paid gives 1000, so free coins are 500 and
	/// spinner amounts are 500, 1000 and 2000.
	/// </summary>
	public static int SPIN_PRICE
	{
		get{
			return PlatformDependent.FreeToPlay ? 2000 : 1000;
		}
	}

	private static int[] upgradePrices_f2p = {500, 1000, 2000, 4000, 8000};
	private static int[] upgradePrices = {50, 200, 500, 700, 1000};
	public static int COIN_START_AMOUNT
	{
		get{
            // Paid players start with SPIN_PRICE/2 = 500 coins; free-to-play players start with
            // none.
            return PlatformDependent.FreeToPlay ? 0 : (SPIN_PRICE/2);
		}
	}

	public static int CHALLENGE_SKIP_PRICE
	{
		get{
            return PlatformDependent.FreeToPlay ? 100 : 50;
		}
	}
	public static int FREE_COINS_AMOUNT
	{
		get{
			return Mathf.RoundToInt(SPIN_PRICE*0.5f);
		}
	}
	public static int FREE_COINS_SHOP_AMOUNT
	{
		get{
			// Equal to one spin price: 2000 in free-to-play, 1000 otherwise.
			return Mathf.RoundToInt(SPIN_PRICE*1f);
		}
	}

	public static int SPIN_CARS_AMOUNT
	{
		get{
			return PlatformDependent.FreeToPlay ? 2 : 1;
		}
	}

	public static int SPIN_CUSTOMIZATIONS_AMOUNT
	{
		get{
			return PlatformDependent.FreeToPlay ? 6 : 5;
		}
	}

	public static int SPIN_COINS_AMOUNT
	{
		get{
            return PlatformDependent.FreeToPlay ? 2 : 4;
		}
	}

	public static float SPIN_CAR_CHANCE{
		get
		{
            return PlatformDependent.FreeToPlay ? 0.02f : 0.2f;
		}
	}


    public static float SPIN_CUSTOMIZATION_CHANCE
    {
        get
        {
            return PlatformDependent.FreeToPlay ? 0.5f : 0.6f;
        }
    }

	public static int SPIN_COINS_LOW
	{
		get{
            return PlatformDependent.FreeToPlay ? SPIN_PRICE / 2 : SPIN_PRICE / 2;
		}
	}
	public static int SPIN_COINS_MEDIUM
	{
		get{
            return PlatformDependent.FreeToPlay ? SPIN_PRICE : SPIN_PRICE;
		}
	}
	public static int SPIN_COINS_HIGH
	{
		get{
            return PlatformDependent.FreeToPlay ? SPIN_PRICE * 2 : SPIN_PRICE * 2;
		}
	}
	public static float SPIN_COINS_MEDIUM_CHANCE
	{
		get{
            return PlatformDependent.FreeToPlay ? 0.5f : 0.75f;
		}
	}
	public static float SPIN_COINS_HIGH_CHANCE
	{
		get{
            return PlatformDependent.FreeToPlay ? 0.1f : 0.5f;
		}
	}

	public static int Amount{
		get {
            return PlayerData.CoinAmount;
		}
		set {

            PlayerData.CoinAmount = value;
			if(OnCoinsUpdated != null)
				OnCoinsUpdated();			
		}
	}
    
	/// <summary>
	/// Levels other than SkatePark and City match no case and cost 0.
	/// </summary>
	public static int LevelPrice(LevelName lvl){
		switch(lvl)
		{
			case(LevelName.SkatePark): 
                return PlatformDependent.FreeToPlay ? 25000 : 2000;
			case(LevelName.City): 
                return PlatformDependent.FreeToPlay ? 40000 : 2000;
		}
		return 0;
    }
    
    
    public static int UpgradePrice(CarUpgradeType type, int level){
        int[] prices = PlatformDependent.FreeToPlay ? upgradePrices_f2p : upgradePrices;
        // The level is clamped to the table, so -1 costs the first entry and any level of 5 or
        // more costs the last; for example, level 7 in free-to-play costs 8000. The price depends
        // only on level and mode.
        return prices[Mathf.Clamp(level, 0, prices.Length - 1)];
    }

	public static void Add(int amount){
		// Reads and then writes Amount once, so listeners fire once per call.
		Amount += amount;
	}

	public static void Remove(int amount){
		// Floors the balance at zero: with 300 coins, Remove(500) leaves 0.
		if(Amount-amount<0)
			Amount = 0;
		else
          Amount -= amount;
	}

	public static bool HasEnough(int amount){
		return Amount>=amount;
	}

	public static int ApplyF2PMultiplierIfNeeded(int amount, float multiplier)
	{
        if (PlatformDependent.FreeToPlay)
        {
            // Rounds down; for example, 151 coins at 0.6 gives 90.6, which becomes 90. In paid
            // mode the multiplier is ignored.
            return Mathf.FloorToInt(amount * multiplier);
        }
        else
        {
            return amount;
        }
	}

	public static int GetSpinCoinAmount(SpinnerCoinAmount amount)
	{
		switch(amount)
		{
		case SpinnerCoinAmount.Low:
			return Coins.SPIN_COINS_LOW;
		case SpinnerCoinAmount.Medium:
			return SPIN_COINS_MEDIUM;
		case SpinnerCoinAmount.High:
			return SPIN_COINS_HIGH;
		// Any value other than Low, Medium or High yields no coins.
		default:
			return 0;
		}
	}

    
}
