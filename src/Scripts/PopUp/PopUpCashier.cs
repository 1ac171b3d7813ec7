/*
 * Runs the level-up popup for one floor's cashier. InitPopUp stores the floor and a level-up
 * callback. Every refresh goes through OnMoneyUpdate to UpdateButtons, which rebuilds the price,
 * time texts, time gain and button state from the floor and the shared FloorManager and
 * ValueLibrary singletons. LevelUp runs the callback and then refreshes, and SetMultiLevel
 * refreshes when the selector changes. The MoneyUpdated subscription, held only while enabled,
 * refreshes when money changes. InitPopUp has to run before any refresh, because UpdateButtons
 * reads _floor.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PopUpCashier : Singleton<PopUpCashier>, IMultiLevel
{
	/// <summary>
	/// Selector whose currentLevel sets how many levels one purchase buys: 0 buys one, 1 buys five,
	/// and 2 buys the count that ValueLibrary reports through GetCashierLevelCostMax.
	/// </summary>
	public MultiLevelContainer multiLevelContainer;

	public TextMeshProUGUI timeNumber;

	public TextMeshProUGUI levelText;

	public TextMeshProUGUI floorText;

	public TextMeshProUGUI optimalText;

	public TextMeshProUGUI levelUpAddText;

	/// <summary>
	/// Floor being upgraded; InitPopUp sets it and every refresh reads it.
	/// </summary>
	public FloorBase _floor;

	private UnityAction _selectAction;

	public Image progressBar;

	public Image progressBarTotal;

	public Button levelButton;

	public GameObject buttonActive;

	public GameObject buttonDisabled;

	public TextMeshProUGUI buttonActiveText;

	public TextMeshProUGUI buttonDisabledText;

	/// <summary>
	/// Cost of the currently selected purchase; UpdateButtons recomputes it and compares it with
	/// current money.
	/// </summary>
	public BigMoney price;

	/// <summary>
	/// Levels added by the selected purchase; 0 means a single level, so every use goes through
	/// Mathf.Max(multiAdd, 1).
	/// </summary>
	public int multiAdd;

	public void SetMultiLevel(int pLevel)
	{
		this.OnMoneyUpdate();
	}

	public void InitPopUp(FloorBase pFloor, UnityAction pAction)
	{
		this._selectAction = pAction;
		this._floor = pFloor;
		string translation = I2.Loc.LocalizationManager.GetTranslation("FLOOR");
		// floorNumber is zero-based, so floor 0 is shown as 1.
		this.floorText.text = translation + " " + (this._floor.floorNumber + 1);
		this.price = new BigMoney();
		this.OnMoneyUpdate();
		// The selector starts hidden whenever the popup is opened for a floor.
		this.multiLevelContainer.SetVisible(false);
	}

	public void LevelUp()
	{
		if (this._selectAction != null)
		{
			this._selectAction();
		}
		this.OnMoneyUpdate();
	}

	public void UpdateButtons()
	{
		// Reset on every refresh so a previous selection does not carry over when currentLevel is
		// 0.
		this.multiAdd = 0;
		if (this.multiLevelContainer.currentLevel == 1)
		{
			this.multiAdd = 5;
		}
		if (this.multiLevelContainer.currentLevel == 2)
		{
			this.multiAdd = 25;
		}
		string translation = I2.Loc.LocalizationManager.GetTranslation("LEVEL");
		// At or below minCashierTime the cashier counts as maxed, whatever cashierLevel holds.
		if (this._floor.cashierDuration <= Singleton<FloorManager>.Instance.minCashierTime)
		{
			this.levelText.text = translation + " MAX";
		}
		else
		{
			this.levelText.text = translation + " " + this._floor.cashierLevel;
		}
		this.timeNumber.text = ToolCollection.StepsToTime(this._floor.cashierDuration);
		// The two bars are complementary, so together they always fill the track.
		this.progressBar.fillAmount = this._floor.cashierSign._cashierPercent;
		this.progressBarTotal.fillAmount = 1f - this._floor.cashierSign._cashierPercent;
		if (this.multiLevelContainer.currentLevel == 2)
		{
			int levelAdd = 0;
			// In max mode the library returns the price and also writes the number of affordable
			// levels into levelAdd through ref, which then becomes multiAdd.
			this.price = Singleton<ValueLibrary>.Instance.GetCashierLevelCostMax(this._floor.cashierLevel, this._floor.productNumber, ref levelAdd);
			this.multiAdd = levelAdd;
		}
		else
		{
			this.price = Singleton<ValueLibrary>.Instance.GetCashierLevelCostMulti(this._floor.cashierLevel, this._floor.productNumber, Mathf.Max(this.multiAdd, 1));
		}
		if (this._floor.cashierDuration > Singleton<FloorManager>.Instance.minCashierTime)
		{
			// Example: cashierLevel 10 with multiAdd 0 gives 11, and with multiAdd 5 gives 15;
			// both are clamped to maxCashierLevels.
			int nextLevel = this._floor.cashierLevel + Mathf.Max(this.multiAdd, 1);
			if (nextLevel > Singleton<FloorManager>.Instance.maxCashierLevels)
			{
				nextLevel = Singleton<FloorManager>.Instance.maxCashierLevels;
			}
			int nextCashierTime = Singleton<ValueLibrary>.Instance.GetCashierTime(nextLevel, this._floor.productNumber);
			// Gain in steps, shown multiplied by 10 as ms: duration 40 and next 36 give "-40ms". A
			// gain of zero or less shows the fixed text instead.
			int timeGain = this._floor.cashierDuration - nextCashierTime;
			if (timeGain <= 0)
			{
				this.levelUpAddText.text = "-5ms";
			}
			else
			{
				this.levelUpAddText.text = "-" + timeGain * 10 + "ms";
			}
		}
		else
		{
			this.levelUpAddText.text = "MAX";
		}
		// Purchasable only if the player can pay and the cashier is not yet at minimum time.
		if (Singleton<FloorManager>.Instance.currentMoney.IsGreaterOrEqual(this.price) && this._floor.cashierDuration > Singleton<FloorManager>.Instance.minCashierTime)
		{
			this.buttonActive.SetActive(true);
			this.buttonDisabled.SetActive(false);
		}
		else
		{
			this.buttonActive.SetActive(false);
			this.buttonDisabled.SetActive(true);
		}
		// At max both buttons are hidden, which overrides the choice made just above.
		if (this._floor.cashierDuration <= Singleton<FloorManager>.Instance.minCashierTime)
		{
			this.buttonActive.SetActive(false);
			this.buttonDisabled.SetActive(false);
		}
		string levelUpTranslation = I2.Loc.LocalizationManager.GetTranslation("LEVELUP");
		// Both buttons share the same label, so the disabled one still shows the price.
		this.buttonActiveText.text = "<sprite=0>" + this.price.GetNumberString(false) + "<br>" + levelUpTranslation;
		this.buttonDisabledText.text = this.buttonActiveText.text;
	}

	private void OnEnable()
	{
		FloorManager.MoneyUpdated += this.OnMoneyUpdate;
	}

	private void OnDisable()
	{
		FloorManager.MoneyUpdated -= this.OnMoneyUpdate;
	}

	public void OnMoneyUpdate()
	{
		this.UpdateButtons();
	}
}
