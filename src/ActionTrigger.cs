/*
 * Drives one interactable object in a room. When the player walks into its 2D trigger it puts a
 * prompt on the shared GameText label. Update rewrites that prompt each frame for the action type
 * and starts the DoInteraction coroutine when Space is pressed. DecideInteraction spends hours and
 * resources through Game.Instance and moves the object to its next tier. ApplyDetriment goes the
 * other way, stepping tiers down and setting broken at the bottom. The flags _interactable,
 * _available, _interacting, waitingForKeyPress and continueAfterAction carry state between the
 * trigger callbacks, Update and the coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ActionTrigger : MonoBehaviour
{

    public enum ACTION_TYPE
    {
        NONE,
        STRENGTHEN,
        TIME_WASTE,
        MAINTENANCE,
        SLEEP,
        EXPLORE,
        EXIT,
        PICKUP,
        POP_UP,
        FAMILY
    };

    /// <summary>
    /// Progression is defined by GetNextStrengthenTier and GetPreviousStrengthenTier, not by
    /// declaration order; each value also keys textForStrengthenTiers.
    /// </summary>
    public enum STRENGTHEN_TIERS
    {
        NONE,
        FIRST_TIER,
        SECOND_TIER,
        THIRD_TIER,
        REINFORCE,
        BROKEN
    };

    /// <summary>
    /// Servicing moves WORKING or BUSTED straight to SERVICED, while damage walks SERVICED,
    /// WORKING, BUSTED, BROKEN.
    /// </summary>
    enum MAINTENANCE_TIERS
    {
        WORKING,
        SERVICED,
        BUSTED,
        BROKEN
    };

    public enum FAMILY_TIERS
    {
        VULNERABLE,
        PROTECTED
    }

    public string textToDisplay;
    public string textForFamilyIfProtected = "Thanks, we should make it through the night now.";

    CanvasGroupFader _gameTextFader;
    Text _gameTextTxt;

    public bool familyDiscovered;

    public string itemName;
    public CanvasGroupFader popUp;
    CanvasGroupFader pressSpace;
    MapControl mapControl;
    public Game.PICKUPS pickup;
    private bool waitingForKeyPress;
    private bool continueAfterAction;
    public ACTION_TYPE actionType;
    public Strengthening strengthening;
    /// <summary>
    /// Cost checked in OnTriggerEnter2D before a prompt is made interactable. Awake replaces it
    /// with 1 or 2 for FAMILY, Update sets 2 for a BUSTED appliance, and otherwise it stays 1.
    /// </summary>
    private int currentResourceCost = 1;

    /// <summary>
    /// Write-only. Assigning it stores the tier and immediately rewrites the shared GameText label
    /// with that tier's prompt, so the label changes even when the change comes from
    /// ApplyDetriment.
    /// </summary>
    STRENGTHEN_TIERS currentStrengthenTier
    {
        set
        {
            _currentStrengthenTier = value;
            textToDisplay = textForStrengthenTiers[_currentStrengthenTier];
            _gameTextTxt.text = textToDisplay;
        }
    }
    MAINTENANCE_TIERS currentMaintenanceTier
    {
        set
        {
            _currentMaintenanceTier = value;
            textToDisplay = textForMaintenanceTiers[_currentMaintenanceTier];
            _gameTextTxt.text = textToDisplay;
        }
    }

    /// <summary>
    /// Set only by the GetPrevious tier methods when night damage goes past the lowest tier. Once
    /// true, Update shows brokenText while the player stands at it and never reaches the input
    /// handling again.
    /// </summary>
    public bool broken;

    /// <summary>
    /// _interacting is true while DoInteraction runs; _interactable is true while the player is
    /// inside the trigger and could pay; _available is recomputed by Update for types whose use
    /// depends on game state.
    /// </summary>
    bool _interacting;
    bool _interactable;
    bool _available = true;

    string dayOneText = "I Don't have time for that, I need to fortify this place and service my appliances!";
    string cantSleepText = "I Probably shouldn't sleep yet. Midnight is more like my bedtime.";
    string sleepText = "I could really do with sleeping now.";
    string hasKeyText = "I could try to find other survivors.";
    string noKey = "I can't remember where I put the key for that door";
    string noKeyUnderPot = "I think the key is under the plant pot over there.";
    string brokenText = "This is destroyed, it can never be fixed";
    string outOfResource = "I don't have enough resources to do this";

    /// <summary>
    /// Each entry is the prompt for the next upgrade from that tier; REINFORCE has an empty prompt
    /// because nothing follows it, and every enum value has a key so the indexer cannot miss.
    /// </summary>
    Dictionary<STRENGTHEN_TIERS, string> textForStrengthenTiers = new Dictionary<STRENGTHEN_TIERS, string>()
    {
        { STRENGTHEN_TIERS.NONE, "Strengthen To 50% (Consumes 1 Resource & 1 Hour)" },
        { STRENGTHEN_TIERS.FIRST_TIER, "Strengthen To 75% (Consumes 1 Resource & 1 Hour)" },
        { STRENGTHEN_TIERS.SECOND_TIER, "Strengthen To 100% (Consumes 1 Resource & 1 Hour)" },
        { STRENGTHEN_TIERS.THIRD_TIER, "Reinforce (125%) (Consumes 1 Resource & 1 Hour)" },
        { STRENGTHEN_TIERS.REINFORCE, string.Empty },
        { STRENGTHEN_TIERS.BROKEN, "This can never be repaired" }
    };

    /// <summary>
    /// Public so a starting tier can be set per object; the property setter above is the path that
    /// also refreshes text.
    /// </summary>
    public STRENGTHEN_TIERS _currentStrengthenTier;

    Dictionary<MAINTENANCE_TIERS, string> textForMaintenanceTiers = new Dictionary<MAINTENANCE_TIERS, string>()
    {
        { MAINTENANCE_TIERS.WORKING, "Service (Consumes 1 Resource & 1 Hour)" },
        { MAINTENANCE_TIERS.SERVICED, string.Empty },
        { MAINTENANCE_TIERS.BUSTED, "Repair & Service (Consumes 2 Resource Points & 2 Hours)" },
        { MAINTENANCE_TIERS.BROKEN, "It's busted, i'm screwed!" }
    };

    MAINTENANCE_TIERS _currentMaintenanceTier;
    public FAMILY_TIERS _currentFamilyTier;

    void Awake()
    {
        // Looked up by object name, so GameText, PressSpace and MapBG must exist in the scene when
        // this wakes, or GetComponent is called on null and throws.
        _gameTextFader = GameObject.Find("GameText").GetComponent<CanvasGroupFader>();
        _gameTextTxt = _gameTextFader.GetComponent<Text>();
        pressSpace = GameObject.Find("PressSpace").GetComponent<CanvasGroupFader>();
        mapControl = GameObject.Find("MapBG").GetComponent<MapControl>();

        if (actionType == ACTION_TYPE.FAMILY)
        {
            // The integer overload of Random.Range excludes its maximum, so the cost is 1 or 2;
            // with 2 the label becomes textToDisplay plus " (Consumes 2 Resource & 2 Hour(s))".
            // Awake runs once, so the suffix is appended once.
            currentResourceCost = Random.Range(1, 3);
            textToDisplay += " (Consumes " + currentResourceCost + " Resource & " + currentResourceCost + " Hour(s))";
        }
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        Game.Instance.UpdateAndShowItemName(itemName);

        // Only states that still have an upgrade to buy are checked against resources; fully
        // upgraded objects and other action types just show their text.
        if ((actionType == ACTION_TYPE.MAINTENANCE && _currentMaintenanceTier != MAINTENANCE_TIERS.SERVICED) ||
            (actionType == ACTION_TYPE.STRENGTHEN && _currentStrengthenTier != STRENGTHEN_TIERS.REINFORCE) ||
            (actionType == ACTION_TYPE.FAMILY && _currentFamilyTier != FAMILY_TIERS.PROTECTED))
        {
            // Example: 1 resource left and a BUSTED appliance costing 2 gives 1 - 2 = -1, so the
            // out-of-resources text shows and _interactable stays false, which blocks Space in
            // Update.
            if (Game.Instance.currentNumResources - currentResourceCost >= 0)
            {
                _gameTextTxt.text = textToDisplay;
                _gameTextFader.FadeIn(0.3f);
                _interactable = true;
            }
            else
            {
                _gameTextTxt.text = outOfResource;
                _gameTextFader.FadeIn(0.3f);
            }
        }
        else
        {
            _gameTextTxt.text = textToDisplay;
            _gameTextFader.FadeIn(0.3f);
            _interactable = true;
        }

        // Meeting a family counts as the day's human contact and records the family name on the
        // map entry whose physicalApartmentName matches the player's current apartment. Owners is
        // set before containsDiscoveredFamily so that setter copies the new name.
        if (actionType == ACTION_TYPE.FAMILY)
        {
            Game.Instance.humanContactForTheDay = true;
            this.familyDiscovered = true;
            GameObject.Find("MapBG").GetComponent<MapControl>().apartmentLookups.Find(x => x.physicalApartmentName == Player.Instance.currentApartment.gameObject.name).mapApartment.apartmentDetail.owners = this.itemName;
            GameObject.Find("MapBG").GetComponent<MapControl>().apartmentLookups.Find(x => x.physicalApartmentName == Player.Instance.currentApartment.gameObject.name).mapApartment.containsDiscoveredFamily = true;
        }

    }

    // Update is called once per frame
    void Update()
    {
        // Runs before the _interactable check, so the cost is current when OnTriggerEnter2D reads
        // it on the next entry.
        if (actionType == ACTION_TYPE.MAINTENANCE)
        {
            //Does our cost change for busted maintenance boilers, fridges etc
            if (_currentMaintenanceTier == MAINTENANCE_TIERS.BUSTED)
            {
                currentResourceCost = 2;
            }
            else
            {
                currentResourceCost = 1;
            }
        }

        if (!_interactable)
            return;

        // Checked before the switch and the input handling, so a broken object shows brokenText
        // and never starts another interaction.
        if (broken)
        {
            _gameTextTxt.text = brokenText;
            return;
        }

        switch (actionType)
        {
            case ACTION_TYPE.MAINTENANCE:

                if (_currentMaintenanceTier == MAINTENANCE_TIERS.BUSTED)
                {
                    currentResourceCost = 2;
                }
                else
                {
                    currentResourceCost = 1;
                }

                textToDisplay = textForMaintenanceTiers[_currentMaintenanceTier];
                _gameTextTxt.text = textToDisplay;

                break;

            case ACTION_TYPE.STRENGTHEN:

                textToDisplay = textForStrengthenTiers[_currentStrengthenTier];
                _gameTextTxt.text = textToDisplay;
                break;

            case ACTION_TYPE.TIME_WASTE:

                // On day one, wasting time is refused until 15 hours have been used.
                if (Game.Instance.isDayOne && Game.Instance.hoursUsed < 15)
                {
                    _gameTextTxt.text = dayOneText;
                    _available = false;
                }
                else
                {
                    Debug.Log(textToDisplay);
                    _gameTextTxt.text = textToDisplay;
                    _available = true;
                }

                break;

            case ACTION_TYPE.SLEEP:

                // Sleep is refused until hoursUsed reaches hoursUsedAim.
                if (Game.Instance.hoursUsed < Game.Instance.hoursUsedAim)
                {
                    _gameTextTxt.text = cantSleepText;
                    _available = false;
                }
                else
                {
                    _gameTextTxt.text = sleepText;
                    _available = true;
                }

                break;

            case ACTION_TYPE.EXPLORE:

                if (Game.Instance.hasKey)
                {
                    _gameTextTxt.text = hasKeyText;
                    _available = true;
                }
                else
                {
                    // From day 2 onward the hint text points at the key's location instead.
                    _gameTextTxt.text = Game.Instance.currentDay >= 2 ? noKeyUnderPot : noKey;
                    _available = false;
                }

                break;

            case ACTION_TYPE.FAMILY:
                if (_currentFamilyTier == FAMILY_TIERS.VULNERABLE)
                {
                    _gameTextTxt.text = textToDisplay;
                    _available = true;
                }
                else
                {
                    _gameTextTxt.text = textForFamilyIfProtected;
                    _available = false;
                }
                break;
        }

        // Fully upgraded objects return after their text is set, so Space does nothing for them.
        if ((actionType == ACTION_TYPE.MAINTENANCE && _currentMaintenanceTier == MAINTENANCE_TIERS.SERVICED) ||
            (actionType == ACTION_TYPE.STRENGTHEN && _currentStrengthenTier == STRENGTHEN_TIERS.REINFORCE) ||
            (actionType == ACTION_TYPE.FAMILY && _currentFamilyTier == FAMILY_TIERS.PROTECTED))
            return;

        // _interacting stops a second coroutine starting while one is running.
        if (!_interacting && _interactable && _available && Input.GetKeyDown(KeyCode.Space))
        {
            _interacting = true;
            StartCoroutine(DoInteraction());
        }

        // Only POP_UP sets waitingForKeyPress, and only after the coroutine's 0.5 s wait, so the
        // Space press that opened the pop-up cannot also close it.
        if (waitingForKeyPress)
        {
            if (Input.GetKeyDown(KeyCode.Space))
            {
                continueAfterAction = true;
                pressSpace.FadeOut(0.1f);
            }
        }
    }

    /// <summary>
    /// Clears the prompt and blocks input; a coroutine already running keeps going.
    /// </summary>
    void OnTriggerExit2D(Collider2D other)
    {
        _gameTextTxt.text = string.Empty;
        _gameTextFader.FadeOut(0.3f);
        _interactable = false;

        Game.Instance.HideItemName();
    }

    /// <summary>
    /// Fades the prompt, locks the player, waits 0.5 s, applies the action, then waits until
    /// continueAfterAction is true. Most actions set it at once; POP_UP waits for Space in Update.
    /// DecideInteraction never sets it for EXPLORE.
    /// </summary>
    IEnumerator DoInteraction()
    {
        _gameTextFader.FadeOut(0.2f);

        Debug.Log("Doing Interaction");

        Player.Instance.interacting = true;

        yield return new WaitForSeconds(0.5f);

        DecideInteraction();


        while (!continueAfterAction)
            yield return null;

        if (actionType == ACTION_TYPE.POP_UP && popUp != null)
        {
            popUp.FadeOut(0.1f);
        }

        // Both flags are cleared so the next interaction starts from a clean state.
        continueAfterAction = false;
        waitingForKeyPress = false;

        _gameTextFader.FadeIn(0.1f);
        yield return new WaitForSeconds(0.2f);
        Player.Instance.interacting = false;
        _interacting = false;
    }

    /// <summary>
    /// Applies the chosen action. Tier changes go through the property setters, which also update
    /// the label text.
    /// </summary>
    void DecideInteraction()
    {
        switch (actionType)
        {
            case ACTION_TYPE.MAINTENANCE:

                if (_currentMaintenanceTier == MAINTENANCE_TIERS.BUSTED)
                {
                    // A busted appliance costs 2 hours and 2 resources, matching its prompt text
                    // and the cost of 2 set in Update.
                    Game.Instance.SpendTime(this, 2);
                    Game.Instance.SpendResource(this, 2);
                }
                else
                {
                    Game.Instance.SpendTime(this, 1);
                    Game.Instance.SpendResource(this, 1);
                }


                // GetNextMaintenanceTier returns SERVICED from both WORKING and BUSTED, so one
                // repair restores full service.
                currentMaintenanceTier = GetNextMaintenanceTier(_currentMaintenanceTier);
                continueAfterAction = true;
                break;

            case ACTION_TYPE.STRENGTHEN:

                Game.Instance.SpendTime(this, 1);
                Game.Instance.SpendResource(this, 1);

                currentStrengthenTier = GetNextStrengthenTier(_currentStrengthenTier);
                // strengthening is handed the new tier after the step.
                strengthening.Set(_currentStrengthenTier);
                continueAfterAction = true;
                break;

            case ACTION_TYPE.TIME_WASTE:
                Game.Instance.SpendTime(this, 1);

                // Time-wasters are recorded only after day one.
                if (!Game.Instance.isDayOne)
                    Game.Instance.AddToTimewasters(this);

                continueAfterAction = true;

                break;

            case ACTION_TYPE.SLEEP:
                //Advance to next day

                ResetStuffForAdvance();

                // Prompt and flags are cleared, and the player marked transitioning, before the
                // day advances.
                Game.Instance.AdvanceDay();
                continueAfterAction = true;
                break;

            case ACTION_TYPE.PICKUP:
                // Disabling the collider means the player cannot enter the trigger to pick this
                // item up again.
                GetComponent<Collider2D>().enabled = false;
                Game.Instance.Pickup(pickup);
                _gameTextTxt.text = string.Empty;
                _available = false;
                continueAfterAction = true;
                break;

            case ACTION_TYPE.POP_UP:

                // No continueAfterAction here; the coroutine waits until Update sees Space while
                // waitingForKeyPress is true.
                popUp.FadeIn(0.5f);
                waitingForKeyPress = true;
                pressSpace.FadeIn(0.1f);

                break;
            case ACTION_TYPE.EXPLORE:

                ResetStuffForAdvance();

                // The map receives this trigger and is enabled.
                mapControl.currentActionTrigger = this;
                mapControl.enabled = true;

                break;

            case ACTION_TYPE.FAMILY:
                // Hours and resources both match the Awake label's currentResourceCost.
                Game.Instance.SpendTime(this, currentResourceCost);
                Game.Instance.SpendResource(this, currentResourceCost);
                _currentFamilyTier = FAMILY_TIERS.PROTECTED;

                continueAfterAction = true;
                break;


        }
    }

    /// <summary>
    /// Clears this object's prompt and interaction flags and frees the player's input, then marks
    /// the player as transitioning; SLEEP and EXPLORE call it before leaving the room view.
    /// </summary>
    public void ResetStuffForAdvance()
    {
        Player.Instance.transitioning = true;
        Game.Instance.HideItemName();
        _gameTextTxt.text = string.Empty;
        _interacting = false;
        _interactable = false;
        _gameTextFader.FadeOut(0.3f);
        Player.Instance.interacting = false;
    }

    /// <summary>
    /// Steps one tier toward BROKEN per call and sets broken when BUSTED is passed; BROKEN falls to
    /// the default branch and stays.
    /// </summary>
    MAINTENANCE_TIERS GetPreviousMaintenanceTier(MAINTENANCE_TIERS mt)
    {
        switch (mt)
        {
            case MAINTENANCE_TIERS.BUSTED:
                broken = true;
                return MAINTENANCE_TIERS.BROKEN;
            case MAINTENANCE_TIERS.SERVICED:
                return MAINTENANCE_TIERS.WORKING;
            case MAINTENANCE_TIERS.WORKING:
                return MAINTENANCE_TIERS.BUSTED;
            default:
                return mt;
        }
    }

    /// <summary>
    /// Any tier below SERVICED goes to SERVICED in one step; BROKEN is left as it is.
    /// </summary>
    MAINTENANCE_TIERS GetNextMaintenanceTier(MAINTENANCE_TIERS mt)
    {
        switch (mt)
        {
            case MAINTENANCE_TIERS.BUSTED:
                return MAINTENANCE_TIERS.SERVICED;
            case MAINTENANCE_TIERS.SERVICED:
                return MAINTENANCE_TIERS.SERVICED;
            case MAINTENANCE_TIERS.WORKING:
                return MAINTENANCE_TIERS.SERVICED;
            default:
                return mt;
        }
    }

    /// <summary>
    /// One tier up per call, capped at REINFORCE; BROKEN falls to the default and never improves.
    /// </summary>
    STRENGTHEN_TIERS GetNextStrengthenTier(STRENGTHEN_TIERS st)
    {
        switch (st)
        {
            case STRENGTHEN_TIERS.NONE:
                return STRENGTHEN_TIERS.FIRST_TIER;
            case STRENGTHEN_TIERS.FIRST_TIER:
                return STRENGTHEN_TIERS.SECOND_TIER;
            case STRENGTHEN_TIERS.SECOND_TIER:
                return STRENGTHEN_TIERS.THIRD_TIER;
            case STRENGTHEN_TIERS.THIRD_TIER:
                return STRENGTHEN_TIERS.REINFORCE;
            case STRENGTHEN_TIERS.REINFORCE:
                return STRENGTHEN_TIERS.REINFORCE;
            default:
                return st;
        }
    }

    /// <summary>
    /// Damage steps REINFORCE to THIRD_TIER to SECOND_TIER to FIRST_TIER to BROKEN, and BROKEN is
    /// permanent. NONE, never strengthened, breaks too.
    /// </summary>
    STRENGTHEN_TIERS GetPreviousStrengthenTier(STRENGTHEN_TIERS st)
    {
        switch (st)
        {
            case STRENGTHEN_TIERS.NONE:
            case STRENGTHEN_TIERS.FIRST_TIER:
                broken = true;
                return STRENGTHEN_TIERS.BROKEN;
            case STRENGTHEN_TIERS.SECOND_TIER:
                return STRENGTHEN_TIERS.FIRST_TIER;
            case STRENGTHEN_TIERS.THIRD_TIER:
                return STRENGTHEN_TIERS.SECOND_TIER;
            case STRENGTHEN_TIERS.REINFORCE:
                return STRENGTHEN_TIERS.THIRD_TIER;
            case STRENGTHEN_TIERS.BROKEN:
                return STRENGTHEN_TIERS.BROKEN;
            default:
                return st;
        }
    }

    /// <summary>
    /// Moves the object one tier down per call through the property setters, which also rewrite the
    /// shared prompt. A protected family becomes vulnerable, so OnTriggerEnter2D checks the cost
    /// again; other action types are left unchanged.
    /// </summary>
    public void ApplyDetriment(int multiplier)
    {
        switch (actionType)
        {
            case ACTION_TYPE.MAINTENANCE:
                currentMaintenanceTier = GetPreviousMaintenanceTier(_currentMaintenanceTier);
                break;

            case ACTION_TYPE.STRENGTHEN:
                currentStrengthenTier = GetPreviousStrengthenTier(_currentStrengthenTier);
                strengthening.Set(_currentStrengthenTier);
                break;

            case ACTION_TYPE.TIME_WASTE:
                break;

            case ACTION_TYPE.SLEEP:
                break;

            case ACTION_TYPE.FAMILY:
                _currentFamilyTier = FAMILY_TIERS.VULNERABLE;
                break;
        }
    }
}
