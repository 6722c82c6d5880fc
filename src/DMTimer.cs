/*
 * Tracks two persisted cooldowns: a free gift whose wait grows with the number claimed, and a hero
 * sale open while an unpurchased hero exists. Times come from UnbiasedTime and are saved through
 * DMSave as DateTime.ToBinary strings, with a stored "0" meaning use the default. The data is
 * static, so LoadData works before any DMTimer exists. SetNeedsReset applies at once or waits for
 * Awake. GoNext advances whichever cooldown DMAfterGamePanel.Mode names, then clears the mode.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DMTimer : MonoBehaviour
{
	public const string NumGiftsKey = "num_gifts";
	public const string TimeGiftKey = "time_freegift";
	public const string TimeSaleKey = "time_herosale";

	public const float IntervalSaleMin = 1f;
	public const float IntervalSale = 0.25f;

	public const int NumberOfHeroClasses = 5;

	private static DMTimer _instance = null;
	
	private static bool needsReset;
	
	public static int NumberOfFreeGifts;
	public static DateTime FreeGiftTime;
	public static DateTime HeroSaleTime;
	
	public static DMTimer Instance
	{
		get { return _instance; }
	}
	
	public static void SetNeedsReset()
	{
		needsReset = true;
		if (_instance)
		{
			_instance.Reset();
			needsReset = false;
		}
	}
	
	private void Awake()
	{
		_instance = this;
		if (needsReset)
		{
			Reset();
			needsReset = false;
		}
	}

	public void Reset()
	{
		NumberOfFreeGifts = 0;
		FreeGiftTime = UnbiasedTime.Instance.Now();
		HeroSaleTime = UnbiasedTime.Instance.Now();
		SaveData();
	}
	
	public static void LoadData()
	{
		NumberOfFreeGifts = DMSave.LoadInt(NumGiftsKey, 0);
		FreeGiftTime = ReadTimestamp(TimeGiftKey, UnbiasedTime.Instance.Now());
		// A fresh install opens the hero sale one minute after the first load.
		HeroSaleTime = ReadTimestamp(TimeSaleKey, UnbiasedTime.Instance.Now().AddMinutes(1));
	}
	
	public static void SaveData()
	{
		DMSave.SaveInt(NumGiftsKey, NumberOfFreeGifts);
		WriteTimestamp(TimeGiftKey, FreeGiftTime);
		WriteTimestamp(TimeSaleKey, HeroSaleTime);
	}
	
	public void GoNext()
	{
		string mode = DMAfterGamePanel.Mode;
		switch(mode)
		{
			case "gift":
			{
				if (CanGetFreeGift)
				{
					// Restarts the gift wait without adding to the count.
					GoNextFreeGift(false);
				}
				break;
			}
			case "sale":
			{
				if (CanBuyHeroSale)
				{
					GoNextHeroSale();
				}
				break;
			}
		}
		DMAfterGamePanel.Mode = string.Empty;
	}

	public bool CanGetFreeGift
	{
		get
		{
			if (UnbiasedTime.Instance.Now() >= FreeGiftTime)
			{
				return true;
			}
			return false;
		}
	}
	
	public string TimeLeftStringForFreeGift
	{
		get
		{
			if (CanGetFreeGift)
			{
				return string.Empty;
			}
			
			DateTime now = UnbiasedTime.Instance.Now();
			TimeSpan span = FreeGiftTime - now;
			// Whole seconds only; the result is then shown as hours, minutes and seconds.
			TimeSpan timeSpan = new TimeSpan(span.Days, span.Hours, span.Minutes, span.Seconds);
			return string.Format("{0:hh\\:mm\\:ss}", timeSpan);
		}
	}
	
	public void GoNextFreeGift(bool increase = true)
	{
		if (!CanGetFreeGift)
		{
			return;
		}
		
		float hours = 0f;
		// Waits are 0.5, 1 and 3 hours for the first three gifts, then 6 hours each.
		switch (NumberOfFreeGifts)
		{
			case 0:
				hours = 0.5f;
				break;
			case 1:
				hours = 1;
				break;
			case 2:
				hours = 3f;
				break;
			default:
				hours = 6f;
				break;
		}
		
		FreeGiftTime = UnbiasedTime.Instance.Now().AddHours(hours);
		SaveData();
		
		if (increase)
		{
			// SaveData runs again so the new count is stored as well as the time.
			NumberOfFreeGifts = Mathf.Clamp(NumberOfFreeGifts + 1, 0, 9999);
			SaveData();
		}
	}

	public Dictionary<int, List<int>> HeroListByClass
	{
		get
		{
			Dictionary<int, List<int>> byClass = new Dictionary<int, List<int>>();
			for (int i = 1; i <= NumberOfHeroClasses; i++)
			{
				byClass[i] = new List<int>();
			}
			
			HashSet<int> purchasedHeroes = DMGameManager.Instance.PurchasedHeroes;
			DMCSVTable table = DMTableManager.Instance.HeroTable;
			for (int i = 1; i <= table.NumberOfItems; i++)
			{
				if (!purchasedHeroes.Contains(i))
				{
					try
					{
						int heroClass = table.IntValueForKey(i, "class");
						byClass[heroClass].Add(i);
					}
					catch {}
				}
			}
			return byClass;
		}
	}

	public int? AvailableHero
	{
		get
		{
			int? heroID = null;
			Dictionary<int, List<int>> byClass = HeroListByClass;
			for (int i = 1; i <= NumberOfHeroClasses; i++)
			{
				List<int> list = byClass[i];
				if (list.Count > 0)
				{
					// A random hero from the lowest class that still has unpurchased heroes; null
					// when all are owned.
					heroID = list[UnityEngine.Random.Range(0, list.Count)];
					break;
				}
			}
			return heroID;
		}
	}

	public bool CanBuyHeroSale
	{
		get
		{
			if (AvailableHero == null)
			{
				return false;
			}

			if (UnbiasedTime.Instance.Now() >= HeroSaleTime)
			{
				return true;
			}
			return false;
		}
	}
	
	public void GoNextHeroSale()
	{
		if (!CanBuyHeroSale)
		{
			return;
		}

		// IntervalSale is in hours: 0.25 is 15 minutes.
		HeroSaleTime = UnbiasedTime.Instance.Now().AddHours(IntervalSale);
		SaveData();
	}

	private static DateTime ReadTimestamp(string key, DateTime defaultValue)
	{
		// A missing key loads "0", so the default is used.
		long timestamp = System.Convert.ToInt64(DMSave.LoadString(key, "0"));
		if (timestamp == 0)
		{
			return defaultValue;
		}
		return DateTime.FromBinary(timestamp);
	}

	private static void WriteTimestamp(string key, DateTime time)
	{
		DMSave.SaveString(key, time.ToBinary().ToString());
	}
}
