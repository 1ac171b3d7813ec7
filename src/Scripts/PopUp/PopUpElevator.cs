/*
 * Runs the elevator level-up popup, reading all state from FloorManager's elevator fields and
 * ValueLibrary instead of from a passed-in object. InitPopUp stores the level-up callback and
 * refreshes, and LevelUp runs the callback and then refreshes. SetMultiLevel and, while enabled,
 * FloorManager.MoneyUpdated also trigger refreshes. Every refresh goes through UpdateButtons. The
 * upgrade step here is always one level; UpdateButtons never reads the multi-level selector, which
 * InitPopUp hides, and the price is FloorManager.currentElevatorCost.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class PopUpElevator : Singleton<PopUpElevator>, IMultiLevel
{
	public MultiLevelContainer multiLevelContainer;

	public TextMeshProUGUI timeNumber;

	public TextMeshProUGUI levelText;

	public TextMeshProUGUI floorText;

	public TextMeshProUGUI optimalText;

	public TextMeshProUGUI levelUpAddText;

	private UnityAction _selectAction;

	public Image progressBar;

	public Image progressBarTotal;

	public Button levelButton;

	public GameObject buttonActive;

	public GameObject buttonDisabled;

	public TextMeshProUGUI buttonActiveText;

	public TextMeshProUGUI buttonDisabledText;

	public int multiAdd;

	public TextMeshProUGUI capacityText;

	public TextMeshProUGUI levelUpTimeAdd;

	public TextMeshProUGUI capacityNowText;

	public TextMeshProUGUI durationNowText;

	public void SetMultiLevel(int pLevel)
	{
		this.OnMoneyUpdate();
	}

	public void InitPopUp(UnityAction pAction)
	{
		this._selectAction = pAction;
		this.OnMoneyUpdate();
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
		// Capacity is shown as the elevator level followed by "x".
		this.capacityText.text = Singleton<FloorManager>.Instance.elevatorLevel + "x";
		string translation = I2.Loc.LocalizationManager.GetTranslation("LEVEL");
		if (Singleton<FloorManager>.Instance.elevatorLevel >= Singleton<FloorManager>.Instance.maxElevatorLevels)
		{
			this.levelText.text = translation + " MAX";
		}
		else
		{
			this.levelText.text = translation + " " + Singleton<FloorManager>.Instance.elevatorLevel;
		}
		// Steps cut so far from the starting round trip, divided by 350. Example: a start total of
		// 500 and a current total of 430 give 70/350 = 0.2, so progressBarTotal is 0.2 and
		// progressBar is 0.8.
		float cutProgress = Singleton<FloorManager>.Instance.elevatorAscentDurationStart + Singleton<FloorManager>.Instance.elevatorDescentDurationStart;
		cutProgress -= Singleton<FloorManager>.Instance.elevatorAscentDuration + Singleton<FloorManager>.Instance.elevatorDescentDuration;
		cutProgress /= 350f;
		this.progressBarTotal.fillAmount = cutProgress;
		this.progressBar.fillAmount = 1f - cutProgress;
		if (Singleton<FloorManager>.Instance.elevatorLevel < Singleton<FloorManager>.Instance.maxElevatorLevels)
		{
			int nextLevel = Singleton<FloorManager>.Instance.elevatorLevel + 1;
			if (nextLevel > Singleton<FloorManager>.Instance.maxElevatorLevels)
			{
				nextLevel = Singleton<FloorManager>.Instance.maxElevatorLevels;
			}
			int nextAscentDuration = Singleton<ValueLibrary>.Instance.GetElevatorAscentDuration(nextLevel);
			// Gains are taken separately for ascent and descent, then summed and multiplied by 10
			// for the ms label. Ascent 3 plus descent 2 gives "-50ms".
			int ascentTimeGain = Singleton<FloorManager>.Instance.elevatorAscentDuration - nextAscentDuration;
			int nextDescentDuration = Singleton<ValueLibrary>.Instance.GetElevatorDescentDuration(nextLevel);
			int descentTimeGain = Singleton<FloorManager>.Instance.elevatorDescentDuration - nextDescentDuration;
			// Above level 350 the time label reads MAX even while further levels remain.
			if (Singleton<FloorManager>.Instance.elevatorLevel > 350)
			{
				this.levelUpTimeAdd.text = "MAX";
			}
			else
			{
				this.levelUpTimeAdd.text = "-" + (ascentTimeGain + descentTimeGain) * 10 + "ms";
			}
			this.levelUpAddText.text = "+1";
		}
		else
		{
			this.levelUpAddText.text = "MAX";
			this.levelUpTimeAdd.text = "MAX";
		}
		// At the level cap both buttons are hidden; below it, affordability alone picks the active
		// or disabled button.
		if (Singleton<FloorManager>.Instance.elevatorLevel >= Singleton<FloorManager>.Instance.maxElevatorLevels)
		{
			this.buttonActive.SetActive(false);
			this.buttonDisabled.SetActive(false);
		}
		else if (Singleton<FloorManager>.Instance.currentMoney.IsGreaterOrEqual(Singleton<FloorManager>.Instance.currentElevatorCost) && Singleton<FloorManager>.Instance.elevatorLevel < Singleton<FloorManager>.Instance.maxElevatorLevels)
		{
			this.buttonActive.SetActive(true);
			this.buttonDisabled.SetActive(false);
		}
		else
		{
			this.buttonActive.SetActive(false);
			this.buttonDisabled.SetActive(true);
		}
		string levelUpTranslation = I2.Loc.LocalizationManager.GetTranslation("LEVELUP");
		// Both buttons share the label built from currentElevatorCost.
		this.buttonActiveText.text = "<sprite=0>" + Singleton<FloorManager>.Instance.currentElevatorCost.GetNumberString(false) + "<br>" + levelUpTranslation;
		this.buttonDisabledText.text = this.buttonActiveText.text;
		this.capacityNowText.text = Singleton<FloorManager>.Instance.elevatorLevel.ToString();
		// Cut equals (level − 1) × round(timereductionElevator × 100), capped at 350. For example,
		// level 6 with 0.05 gives 5 × 5 = 25 steps. The shown duration is the starting total minus
		// this cut, not the current duration fields.
		int elevatorCut = Mathf.Min((Singleton<FloorManager>.Instance.elevatorLevel - 1) * Mathf.RoundToInt(Singleton<ValueLibrary>.Instance.mallLibrary.timereductionElevator * 100f), 350);
		this.durationNowText.text = ToolCollection.StepsToTime(Singleton<FloorManager>.Instance.elevatorAscentDurationStart + Singleton<FloorManager>.Instance.elevatorDescentDurationStart - elevatorCut);
		this.timeNumber.text = this.durationNowText.text;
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
