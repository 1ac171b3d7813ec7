/*
 * Shows the stock-level upgrade pop-up for one floor and keeps its price and button state current.
 * InitPopUp stores the floor and the upgrade callback, then refreshes. The refresh reruns when
 * money changes (subscribed only while enabled), when the multi-level selector changes, and after
 * each LevelUp call runs the callback. Every refresh reads _floor, so InitPopUp must have run
 * before any money update reaches the pop-up.
 */
using UnityEngine;
using TMPro;
using UnityEngine.Events;
using UnityEngine.UI;
using I2.Loc;

public class PopUpShelf : Singleton<PopUpShelf>, IMultiLevel
{
	public MultiLevelContainer multiLevelContainer;

	public TextMeshProUGUI timeNumber;
	public TextMeshProUGUI levelText;
	public TextMeshProUGUI floorText;
	public TextMeshProUGUI shelfSpaceText;
	public TextMeshProUGUI optimalText;
	public TextMeshProUGUI levelUpAddText;

	public FloorBase _floor;
	private UnityAction _selectAction;

	public Button levelButton;
	public GameObject buttonActive;
	public GameObject buttonDisabled;
	public TextMeshProUGUI buttonActiveText;
	public TextMeshProUGUI buttonDisabledText;

	public Transform arrowTransform;
	Transform arrow;

	public BigMoney price;
	public int multiAdd;

	/// <summary>
	/// The parameter is ignored; UpdateButtons reads the level from
	/// multiLevelContainer.currentLevel.
	/// </summary>
	public void SetMultiLevel(int pLevel)
	{
		OnMoneyUpdate();
	}

	public void InitPopUp(FloorBase pFloor, UnityAction pAction)
	{
		_selectAction = pAction;
		_floor = pFloor;

		floorText.text = LocalizationManager.GetTranslation("FLOOR") + " " + (_floor.floorNumber + 1);
		price = new BigMoney();
		OnMoneyUpdate();
		multiLevelContainer.SetVisible(false);
	}

	public void LevelUp()
	{
		if (_selectAction != null)
		{
			_selectAction();
		}

		OnMoneyUpdate();
	}

	public void ResetShelfs()
	{
	}

	public void UpdateButtons()
	{
		// Selector level 0 buys one level (multiAdd 0, shown and priced as 1 via Mathf.Max), and
		// level 1 buys two. Level 2 starts at five, but that value is replaced by the count
		// GetStockLevelCostMax reports.
		multiAdd = 0;
		if (multiLevelContainer.currentLevel == 1)
		{
			multiAdd = 2;
		}
		if (multiLevelContainer.currentLevel == 2)
		{
			multiAdd = 5;
		}

		levelText.text = "Stock Level " + _floor.stockLevel;

		string stockSizeString = LocalizationManager.GetTranslation("STOCKSIZE");
		shelfSpaceText.text = stockSizeString + " " + _floor.stockLevel;

		if (multiLevelContainer.currentLevel == 2)
		{
			int levelAdd = 0;
			price = Singleton<ValueLibrary>.Instance.GetStockLevelCostMax(_floor.stockLevel - 1, _floor.productNumber, out levelAdd);
			multiAdd = levelAdd;
		}
		else
		{
			price = Singleton<ValueLibrary>.Instance.GetStockLevelCostMulti(_floor.stockLevel - 1, _floor.productNumber, Mathf.Max(multiAdd, 1));
		}

		// At or above maxShelfLevels the label reads MAX, though price and button state are still
		// computed.
		if (_floor.stockLevel < Singleton<FloorManager>.Instance.maxShelfLevels)
		{
			levelUpAddText.text = "+" + Mathf.Max(multiAdd, 1);
		}
		else
		{
			levelUpAddText.text = "MAX";
		}

		if (Singleton<FloorManager>.Instance.currentMoney.IsGreaterOrEqual(price))
		{
			buttonActive.SetActive(true);
			buttonDisabled.SetActive(false);
		}
		else
		{
			buttonActive.SetActive(false);
			buttonDisabled.SetActive(true);
		}

		string levelUpString = LocalizationManager.GetTranslation("LEVELUP");
		buttonActiveText.text = "<sprite=0>" + price.GetNumberString() + "<br>" + levelUpString;
		buttonDisabledText.text = buttonActiveText.text;
	}

	private void OnEnable()
	{
		FloorManager.MoneyUpdated += OnMoneyUpdate;
	}

	private void OnDisable()
	{
		FloorManager.MoneyUpdated -= OnMoneyUpdate;
	}

	public void OnMoneyUpdate()
	{
		UpdateButtons();
	}
}
