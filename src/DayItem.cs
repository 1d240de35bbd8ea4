/*
 * Wraps one day's cell in a sign-in row by finding its two labels and three button objects under
 * the root by name. ShowSignDay then picks which of the three buttons is visible by comparing the
 * cell's day with the current day. ShowInfo fills the labels from a config entry and replaces the
 * day index given to the constructor, so ShowSignDay should run after it.
 */
using UnityEngine;
using UnityEngine.UI;

public class DayItem
{
	private const string COLOR_YELLOW = "#6C9E15FF";
	private const string COLOR_GREY = "#747474FF";

	public GameObject obj;

	public Text Days;
	public Text DayMoney;

	/// <summary>
	/// The day index that ShowSignDay compares with the current day; the constructor sets it and
	/// ShowInfo overwrites it with content.DAYS.
	/// </summary>
	private int _whichDay;
	private GameObject BtnClockIn;
	private GameObject BtnDisableSign;
	private GameObject BtnHaveSign;

	private Text TextBtnClockIn;
	private Text TextBtnDiableSign;

	public const int SIGN_PROCESS_COUNT = 7;

	public DayItem(GameObject root , int whichDay)
	{
		this.obj = root;
		this._whichDay = whichDay;

		// Transform.Find returns null for a missing child, so the chained GetComponent or
		// gameObject access throws if the prefab lacks any of these names.
		this.Days         = root.transform.Find("TxtName").GetComponent<Text>();
		this.DayMoney     = root.transform.Find("TxtMoney").GetComponent<Text>();
        this.BtnClockIn   = root.transform.Find("BtnClockIn").gameObject;
        this.BtnDisableSign = root.transform.Find("BtnDisableSign").gameObject;
        this.BtnHaveSign = root.transform.Find("BtnHaveSign").gameObject;

        this.TextBtnClockIn = root.transform.Find("BtnClockIn/TxtBtn").GetComponent<Text>();
        this.TextBtnDiableSign = root.transform.Find("BtnDisableSign/TxtBtn").GetComponent<Text>();
    }

    public int WhichDay
    {
        get {
            return _whichDay;
        }
    }

    /// <summary>
    /// Resets to the disabled button with the grey label, then at most one branch overrides it.
    /// With curent 3: days 1 and 2 show the signed button; day 3 shows clock-in if isSign is false,
    /// else the signed button; day 4 keeps the disabled button relabelled in the other colour; days
    /// 5 and later keep the grey default.
    /// </summary>
    public void ShowSignDay(int curent , bool isSign)
    {
        BtnHaveSign.SetActive(false);
        BtnDisableSign.SetActive(true);
        BtnClockIn.gameObject.SetActive(false);
        TextBtnDiableSign.text = UITools.SetTxtColor(COLOR_GREY, LanguageManager.Instance.GetValue(9001006));
        if (_whichDay < curent)
        {
            BtnDisableSign.SetActive(false);
            BtnHaveSign.SetActive(true);
        }
        else if (_whichDay == curent)
        {
            if (isSign == false)
            {
                TextBtnClockIn.text = LanguageManager.Instance.GetValue(9001002);
                BtnDisableSign.SetActive(false);
                BtnClockIn.SetActive(true);
            }
            else
            {
                BtnDisableSign.SetActive(false);
                BtnClockIn.SetActive(false);
                BtnHaveSign.SetActive(true);
            }
        }
        else if (_whichDay == curent + 1)
        {
            TextBtnDiableSign.text = UITools.SetTxtColor(COLOR_YELLOW, LanguageManager.Instance.GetValue(9001003));
        }
    }

    public void ShowInfo(DayInfoConfigContent content)
    {
        Days.text = LanguageManager.Instance.GetValueToFormat(9001004, new string[] { content.DAYS.ToString() });
        DayMoney.text = content.MONEY.ToString();
        // Replaces the constructor's index, so a later ShowSignDay compares against the config
        // day.
        _whichDay = content.DAYS;
    }
}
