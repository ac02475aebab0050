/*
 * Runs the day cycle and the on-screen meters. Awake looks up the UI objects by name and draws the
 * resource bar, sanity bar and clock. While no day is running, Update waits for the fade-to-black
 * panel to reach zero alpha and then starts StartMonologue, which shows the day's text and waits
 * for Space before giving control back to the player. Actions call SpendResource and SpendTime,
 * and once hoursUsed reaches maxHoursInDay, AdvanceDay fades to black and MoveToNextDay resets the
 * clock, advances currentDay and applies that day's changes. The flags _startedMonologue,
 * _dayStarted and _advancingDay decide which of these steps may run on a given frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class Game : Singleton<Game> {

    public enum PICKUPS {
        NONE = 0,
        FRONT_DOOR_KEY
    }

    protected Game() {
    }

    /// <summary>
    /// Write-only: stores the value and rewrites the label, so setting 100 shows "100%". Assigning
    /// _roofBlockagePercentage directly leaves the label stale.
    /// </summary>
    public float roofBlockagePercentage {
        set {
            _roofBlockagePercentage = value;
            roofBlockageAmount.text = _roofBlockagePercentage.ToString() + "%";
        }
    }

    private CanvasGroupFader _fadeToBlack;

    [HideInInspector]
    public bool humanContactForTheDay = false;
    public EndDayStats endDayStats;
    private bool doneTimewasting = false;
    private bool _advancingDay = false;

    public Text roofBlockageAmount;
    public int numAliveSurvivors;

    private CanvasGroupFader pressSpaceToContinue;
    private Apartment currentApartment;

    private CanvasGroupFader _gameText;
    private CanvasGroupFader _itemNameText;

    private Text _gameTextTxt;
    private Text _itemNameTextTxt;
    
    public GameObject checklistTrigger;
    public GameObject keyTrigger;

    public string firstDayText;
    public string nextDayText;

    private bool _startedMonologue = false;
    private bool _allowSkip = false;
    private bool _dayStarted = false;
    private bool _skipped = false;

    [HideInInspector]
    public bool hasKey = false;

    /// <summary>
    /// Public backing field; writing it directly bypasses the label update in
    /// roofBlockagePercentage.
    /// </summary>
    public float _roofBlockagePercentage = 100f;

    private Player _player;

    public string[] innerMonologueStartDays;

    [HideInInspector]
    public int hoursUsed = 0;

    public int numDailyTimewastersForSanity = 4;
    List<ActionTrigger> currentTimewasters = new List<ActionTrigger>();

    /// <summary>
    /// Each Find needs an active object with exactly that name or path in the scene, otherwise the
    /// GetComponent call that follows fails.
    /// </summary>
    void Awake() {
        _fadeToBlack = GameObject.Find("FadeToBlack").GetComponent<CanvasGroupFader>();
        _fadeToBlack.GetComponentInChildren<Text>().text = firstDayText;

        _gameText = GameObject.Find("GameText").GetComponent<CanvasGroupFader>();
        _gameTextTxt = _gameText.GetComponent<Text>();

        _itemNameText = GameObject.Find("ItemNameText").GetComponent<CanvasGroupFader>();
        _itemNameTextTxt = _itemNameText.GetComponent<Text>();

        _player = GameObject.Find("Player").GetComponent<Player>();

        // FindObjectsOfTypeAll also returns inactive objects, so triggers that are switched off at
        // start are still reached by the end-of-day loops.
        actionTriggers = Resources.FindObjectsOfTypeAll<ActionTrigger>().ToList();

        pressSpaceToContinue = GameObject.Find("PressSpace").GetComponent<CanvasGroupFader>();

        _resourceBarImage = GameObject.Find("ResourceBar/BarBG/BarFill").GetComponent<Image>();
        _resourceCounter = GameObject.Find("ResourceBar/BarBG/Counter").GetComponent<Text>();
        // The fill is the fraction of the maximum, so 15 of 15 gives 1.0 and 5 of 15 gives about
        // 0.33.
        _resourceBarImage.fillAmount = (1.0f / maxResources) * _currentNumResources;
        _resourceCounter.text = _currentNumResources.ToString() + "/" + maxResources.ToString();

        _clock = GameObject.Find("Clock").GetComponent<Text>();
        _clock.text = currentTime.ToString() + ":00 " + ampm;

        _sanityBarImage = GameObject.Find("SanityBar/BarBG/BarFill").GetComponent<Image>();
        _sanityCounter = GameObject.Find("SanityBar/BarBG/Counter").GetComponent<Text>();
        _sanityBarImage.fillAmount = (1.0f / maxSanity)*currentSanity;
        _sanityCounter.text = currentSanity.ToString() + "/" + maxSanity.ToString();

        roofBlockagePercentage = 100f;
    }

    /// <summary>
    /// Once the day has started, the only work left is the sanity bonus: it is granted once, when
    /// the count of distinct timewasters equals numDailyTimewastersForSanity. doneTimewasting is
    /// cleared again in MoveToNextDay.
    /// </summary>
    void Update() {
        if(_dayStarted) {
            if(currentTimewasters.Count == numDailyTimewastersForSanity && !doneTimewasting) {
                doneTimewasting = true;
                currentSanity++;                
            }
            return;
        }

        // Space only counts after StartMonologue has set _allowSkip, so an early press does not
        // skip the text.
        if(_allowSkip && Input.GetKeyDown(KeyCode.Space)) {
            _skipped = true;
            pressSpaceToContinue.FadeOut(0.1f, 0f);
        }

        // The monologue starts only after the fade panel is fully clear and no monologue is
        // already running.
        if(_fadeToBlack.fadeableCanvasGroup.alpha == 0.0f && !_startedMonologue) {
            StartCoroutine(StartMonologue());
        }
    }

    IEnumerator StartMonologue() {
        _startedMonologue = true;

        // The index is capped at 3, so days 0 to 3 get their own entry and every later day reuses
        // entry 3. The array needs at least four entries.
        _gameTextTxt.text = innerMonologueStartDays[currentDay > 3 ? 3 : currentDay];
        _gameText.FadeIn(0.5f, 0f);

        yield return new WaitForSeconds(2f);

        _allowSkip = true;

        pressSpaceToContinue.FadeIn(0.1f, 0f);

        // Polls each frame until Update sees Space and sets _skipped.
        while(!_skipped) {
            yield return null;
        }

        _gameText.FadeOut(0.5f, 0f);
        yield return new WaitForSeconds(0.6f);
        // Movement comes back only after the 0.5 s fade-out has had time to finish.
        _player.transitioning = false;

        // These resets leave the flags ready for the next day, whose monologue starts when
        // MoveToNextDay clears _dayStarted.
        _dayStarted = true;
        _skipped = false;

        _startedMonologue = false;
        _allowSkip = false;
    }

    ///////////////////////
    //
    // Game Logic
    //
    ///////////////////////
    //

    public int maxHoursInDay = 20;
    public int hoursUsedAim = 16;
    public int currentDay = 0;
    public int currentTime = 8;
    public bool isDayOne = true;

    /// <summary>
    /// Replaces the fade panel's text when the day ends because the hours ran out.
    /// </summary>
    string fatiqueText = "Fatique kicks in, you head to bed";

    /// <summary>
    /// Clock suffix. SpendTime flips it and MoveToNextDay resets it to "am".
    /// </summary>
    string ampm = "am";

    public Image _resourceBarImage;
    public float maxResources = 15;
    public float _currentNumResources = 15;
    public Text _resourceCounter;

    Text _clock;

    /// <summary>
    /// The setter clamps to 0–maxResources and redraws. Writing the current value again does
    /// nothing, not even a redraw.
    /// </summary>
    public float currentNumResources {
        get { return _currentNumResources; }
        set {
            if(_currentNumResources != value) {
                _currentNumResources = value;

                _currentNumResources = Mathf.Clamp(_currentNumResources, 0f, maxResources);

                _resourceBarImage.fillAmount = (1.0f / maxResources) * _currentNumResources;
                _resourceCounter.text = _currentNumResources.ToString() + "/" + maxResources.ToString();
            }
        }
    }

    public Image _sanityBarImage;
    public float maxSanity = 15;
    public float _currentSanity = 15;
    public Text _sanityCounter;

    /// <summary>
    /// Same rules as currentNumResources: the value is clamped to 0–maxSanity, so sanity 3 minus 5
    /// shows 0 and an empty bar.
    /// </summary>
    public float currentSanity {
        get { return _currentSanity; }
        set {
            if(_currentSanity != value) {
                _currentSanity = value;

                _currentSanity = Mathf.Clamp(_currentSanity, 0f, maxSanity);

                _sanityBarImage.fillAmount = (1.0f / maxSanity) * _currentSanity;
                _sanityCounter.text = _currentSanity.ToString() + "/" + maxSanity.ToString();
            }
        }
    }

    public List<ActionTrigger> actionTriggers = new List<ActionTrigger>();

    /// <summary>
    /// Spends only if enough is left; with 2 left and a cost of 3, nothing changes and no error is
    /// raised.
    /// </summary>
    public void SpendResource(ActionTrigger at, int numResources = 1) {
        if(_currentNumResources - numResources >= 0) {
            currentNumResources -= numResources;
        }
    }

    /// <summary>
    /// The clock is 12-hour. Reaching 12 flips am/pm and passing it wraps by 12, so 11 am plus 1
    /// hour shows 12:00 pm and 12 pm plus 2 hours shows 2:00 pm.
    /// </summary>
    public void SpendTime(ActionTrigger at, int numHours = 1) {
        hoursUsed += numHours;

        currentTime += numHours;
        // The suffix flips only on the call that crosses 12, so a later call that starts from 12
        // pm and stays past it does not flip the suffix again.
        if(currentTime >= 12 && currentTime - numHours < 12) {
            if(ampm == "am") {
                ampm = "pm";
            }
            else {
                ampm = "am";
            }
        }
        if(currentTime > 12) {
            currentTime -= 12;
        }

        _clock.text = currentTime.ToString() + ":00 " + ampm;

        // _advancingDay stops a second transition from starting while one is already fading. The
        // trigger is reset and the fatigue message is placed on the panel before the fade begins.
        if(hoursUsed >= maxHoursInDay && !_advancingDay) {
            at.ResetStuffForAdvance();
            _fadeToBlack.GetComponentInChildren<Text>().text = fatiqueText;
            AdvanceDay();
        }
    }

    public void UpdateAndShowItemName(string itemname) {
        _itemNameTextTxt.text = itemname;
        _itemNameText.FadeIn(0.2f, 0f);
    }

    public void HideItemName() {
        _itemNameText.FadeOut(0.2f, 0f);
    }

    /// <summary>
    /// Locks the player and fades to black over one second. The rest of the transition runs in
    /// MoveToNextDay.
    /// </summary>
    public void AdvanceDay() {
        _advancingDay = true;
        Player.Instance.transitioning = true;
        _fadeToBlack.FadeIn(1f, 0f);
        StartCoroutine(MoveToNextDay());
    }

    IEnumerator MoveToNextDay() {
        // Waiting 1.1 s lets the 1 s fade finish, so the move happens behind a black screen.
        yield return new WaitForSeconds(1.1f);
        // Passing false for allowToReenableControl keeps Player's own EnableControl from running,
        // so control returns only through StartMonologue.
        Player.Instance.MoveRooms(GameObject.Find("Bedroom").GetComponent<Room>(), GameObject.Find("MainStartPoint").transform, false, true);
        _gameTextTxt.text = string.Empty;
        _gameText.FadeOut(0.0f, 0f);

        // With _dayStarted false, Update starts the next monologue once the fade panel becomes
        // clear again.
        _dayStarted = false;

        // A fresh list and flag let the timewaster sanity bonus be earned again on the new day.
        currentTimewasters = new List<ActionTrigger>();
        doneTimewasting = false;

        currentDay++;
        // Only the first transition, from day 0 to day 1, swaps the panel text, enables the
        // checklist, costs 5 sanity and clears isDayOne.
        if(currentDay == 1) {
            _fadeToBlack.GetComponentInChildren<Text>().text = nextDayText;
            checklistTrigger.SetActive(true);
            currentSanity -= 5;
            isDayOne = false;
        }
        if(currentDay == 2) {
            keyTrigger.SetActive(true);
        }

        // Every trigger except those of the FAMILY type gets ApplyDetriment(0) each night.
        foreach(ActionTrigger at in actionTriggers) {
            if(at.actionType != ActionTrigger.ACTION_TYPE.FAMILY) {
                at.ApplyDetriment(0);
            }
        }

        currentTime = 8;
        ampm = "am";
        _clock.text = currentTime.ToString() + ":00 " + ampm;

        // Each unbroken maintenance trigger adds 5 and clamps straight away, so 10 with two
        // working triggers ends at 15. The backing field is written directly, so the bar is
        // redrawn once after the loop.
        if(currentDay == 1) { //Only do this for the PROLOGUE
            hoursUsed = 0;
            foreach(ActionTrigger at in actionTriggers) {
                if(at.actionType == ActionTrigger.ACTION_TYPE.MAINTENANCE && !at.broken) {
                    _currentNumResources += 5;
                    _currentNumResources = Mathf.Clamp(_currentNumResources, 0f, maxResources);
                }
            }
            _resourceBarImage.fillAmount = (1.0f / maxResources) * _currentNumResources;
            _resourceCounter.text = _currentNumResources.ToString() + "/" + maxResources.ToString();
        }

        yield return new WaitForSeconds(2f);

        // After day 1 the screen stays black until endDayStats turns itself off; the loop checks
        // this every frame.
        if(currentDay == 1) {
            _fadeToBlack.FadeOut(1f, 0f);
            _advancingDay = false;
        }
        else {
            endDayStats.enabled = true;
            while(endDayStats.enabled) {
                yield return null;
            }
            _fadeToBlack.FadeOut(1f, 0f);
            _advancingDay = false;
        }
    }

    public void Pickup(PICKUPS pickup) {
        switch(pickup) {
            case PICKUPS.NONE: break;

            case PICKUPS.FRONT_DOOR_KEY: hasKey = true; break;
        }
    }

    /// <summary>
    /// Duplicates are ignored, so a single trigger counts toward the daily total only once.
    /// </summary>
    public void AddToTimewasters(ActionTrigger at) {
        if(!currentTimewasters.Contains(at)) {
            currentTimewasters.Add(at);
        }
    }
}
