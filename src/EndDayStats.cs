/*
 * Runs the end-of-day summary panel. Enabling the panel copies Game's current sanity, resource and
 * roof readings into its own bars, fades it in, and starts a coroutine. The coroutine applies the
 * day's changes to Game one step at a time, with pauses between messages. Resources rise for
 * working appliances; sanity falls for attacks, missing human contact, breached barriers, lost
 * sleep and vulnerable families, and rises for protected families; then roof blockage drops. The
 * coroutine then waits for Update to see Space, and either reloads the scene on escape or
 * insanity, or disables the panel so OnEnable can replay it for the next day.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class EndDayStats : MonoBehaviour {

    public Image sanityBarFill, resourcesBarFill;
    public Text sanityBarCounter, resourcesBarCounter;
    public Text resourceUpdater, sanityUpdater, roofBlockageIntegrityCounter, roofBlockageIntegrityUpdater, spaceToContinue;
    /// <summary>
    /// amountToReduceRoofBlockage is the base daily drop. sanityWorsening lives on between days
    /// because a normal day only disables this component, so the attack penalty grows by 0.1 each
    /// time the panel opens.
    /// </summary>
    float amountToReduceRoofBlockage = 5, sanityWorsening;
    /// <summary>
    /// waitForContinue gates the Space check in Update, and continueGame is the flag the coroutine
    /// polls; both are cleared again at the end of a normal day.
    /// </summary>
    bool waitForContinue = false, continueGame = false;


    void OnEnable() {
        resourceUpdater.text = string.Empty;
        sanityUpdater.text = string.Empty;
        roofBlockageIntegrityUpdater.text = string.Empty;

        // Starts the panel at the values Game's HUD shows before any of today's changes are
        // applied.
        sanityBarFill.fillAmount = Game.Instance._sanityBarImage.fillAmount;
        sanityBarCounter.text = Game.Instance._sanityCounter.text;
        resourcesBarFill.fillAmount = Game.Instance._resourceBarImage.fillAmount;
        resourcesBarCounter.text = Game.Instance._resourceCounter.text;
        roofBlockageIntegrityCounter.text = Game.Instance.roofBlockageAmount.text;

        GetComponent<CanvasGroupFader>().FadeIn(.5f, 0f);

        StartCoroutine(ShowEndLevelStats());

        // This runs before the coroutine reads the value, because the coroutine's first step is a
        // 2 second wait. The first day's attack penalty is therefore 2 + 0.1 = 2.1, the second
        // 2.2.
        sanityWorsening += 0.1f;
    }

    IEnumerator ShowEndLevelStats() {
        yield return new WaitForSeconds(2f);

        resourceUpdater.GetComponent<CanvasGroupFader>().FadeIn(0.1f, 0f);
        // The three appliances must exist in actionTriggers under these exact itemName values;
        // each working one adds 5 resources.
        ActionTrigger fuseBox = Game.Instance.actionTriggers.Find(x => x.itemName == "Fuse Box");
        resourceUpdater.text = fuseBox.broken ? "Fuse Box Broken (Irrepairable)" : "Fuse Box Working (+5 Resource)";
        if (!fuseBox.broken)
            Game.Instance.currentNumResources += 5;

        // The HUD fill is current / max, computed as a float through 1f: 10 of 40 gives 0.25. The
        // HUD is refreshed first and then copied to this panel's bar and counter.
        Game.Instance._resourceBarImage.fillAmount = 1f / Game.Instance.maxResources * Game.Instance._currentNumResources;
        Game.Instance._resourceCounter.text = Game.Instance._currentNumResources.ToString() + "/" + Game.Instance.maxResources.ToString();
        resourcesBarFill.fillAmount = Game.Instance._resourceBarImage.fillAmount;
        resourcesBarCounter.text = Game.Instance._resourceCounter.text;

        yield return new WaitForSeconds(1);

        ActionTrigger oven = Game.Instance.actionTriggers.Find(x => x.itemName == "Oven");
        resourceUpdater.text = oven.broken ? "Oven Broken (Irrepairable)" : "Oven Working (+5 Resource)";
        if (!oven.broken)
            Game.Instance.currentNumResources += 5;

        Game.Instance._resourceBarImage.fillAmount = 1f / Game.Instance.maxResources * Game.Instance._currentNumResources;
        Game.Instance._resourceCounter.text = Game.Instance._currentNumResources.ToString() + "/" + Game.Instance.maxResources.ToString();
        resourcesBarFill.fillAmount = Game.Instance._resourceBarImage.fillAmount;
        resourcesBarCounter.text = Game.Instance._resourceCounter.text;

        yield return new WaitForSeconds(1);

        ActionTrigger fridge = Game.Instance.actionTriggers.Find(x => x.itemName == "Refrigerator");
        resourceUpdater.text = fridge.broken ? "Refrigerator Broken (Irrepairable)" : "Refrigerator Working (+5 Resource)";
        if (!fridge.broken)
            Game.Instance.currentNumResources += 5;

        Game.Instance._resourceBarImage.fillAmount = 1f / Game.Instance.maxResources * Game.Instance._currentNumResources;
        Game.Instance._resourceCounter.text = Game.Instance._currentNumResources.ToString() + "/" + Game.Instance.maxResources.ToString();
        resourcesBarFill.fillAmount = Game.Instance._resourceBarImage.fillAmount;
        resourcesBarCounter.text = Game.Instance._resourceCounter.text;

        yield return new WaitForSeconds(1);

        resourceUpdater.GetComponent<CanvasGroupFader>().FadeOut(.1f, 0f);

        sanityUpdater.GetComponent<CanvasGroupFader>().FadeIn(.1f, 0f);
        sanityUpdater.text = "Spirit Attacks Worsen";
        // The panel bar copies Game's sanity HUD right after the change, so it shows whatever that
        // HUD holds at this moment.
        Game.Instance.currentSanity -= 2 + sanityWorsening;
        sanityBarFill.fillAmount = Game.Instance._sanityBarImage.fillAmount;
        sanityBarCounter.text = Game.Instance._sanityCounter.text;

        yield return new WaitForSeconds(1);

        // This flag is cleared near the end of the coroutine, so contact has to happen again each
        // day.
        if (!Game.Instance.humanContactForTheDay) {
            sanityUpdater.text = "No Human Contact Today";
            Game.Instance.currentSanity -= 2 + sanityWorsening;
            sanityBarFill.fillAmount = Game.Instance._sanityBarImage.fillAmount;
            sanityBarCounter.text = Game.Instance._sanityCounter.text;

            yield return new WaitForSeconds(1);
        }

        // Every STRENGTHEN trigger at BROKEN tier costs 1 sanity: three broken barriers give -3.
        int numBrokeThroughBarriers = 0;
        foreach (ActionTrigger at in Game.Instance.actionTriggers) {
            if (at.actionType == ActionTrigger.ACTION_TYPE.STRENGTHEN && at._currentStrengthenTier == ActionTrigger.STRENGTHEN_TIERS.BROKEN)
                numBrokeThroughBarriers++;
        }
        if (numBrokeThroughBarriers > 0) {
            sanityUpdater.text = numBrokeThroughBarriers.ToString() + " Got through defences";
            Game.Instance.currentSanity -= 1 * numBrokeThroughBarriers;
            sanityBarFill.fillAmount = Game.Instance._sanityBarImage.fillAmount;
            sanityBarCounter.text = Game.Instance._sanityCounter.text;
        }

        yield return new WaitForSeconds(1);

        // Hours over the aim cost 0.5 sanity each: 10 used against an aim of 8 gives 2 hours and
        // -1.
        int overunHours = Game.Instance.hoursUsed - Game.Instance.hoursUsedAim;
        if (overunHours > 0) {
            sanityUpdater.text = "Lost " + overunHours.ToString() + " Hours Sleep";
            Game.Instance.currentSanity -= 0.5f * overunHours;
        } else {
            sanityUpdater.text = "No loss of sleep";
        }

        // Clearing the hours here starts the next day's count at zero.
        Game.Instance.hoursUsed = 0;

        sanityBarFill.fillAmount = Game.Instance._sanityBarImage.fillAmount;
        sanityBarCounter.text = Game.Instance._sanityCounter.text;

        int countDead = 0, countAlive = 0, numAliveSurvivors = 0;
        List<ActionTrigger> deadFamilies = new List<ActionTrigger>();
        List<ActionTrigger> aliveFamilies = new List<ActionTrigger>();

        foreach (ActionTrigger at in Game.Instance.actionTriggers) {
            // Only discovered families are judged; VULNERABLE ones count as dead (-5 each),
            // PROTECTED as survivors (+2 each).
            if (at.familyDiscovered && at.actionType == ActionTrigger.ACTION_TYPE.FAMILY && at._currentFamilyTier == ActionTrigger.FAMILY_TIERS.VULNERABLE)
                deadFamilies.Add(at);
            if (at.familyDiscovered && at.actionType == ActionTrigger.ACTION_TYPE.FAMILY && at._currentFamilyTier == ActionTrigger.FAMILY_TIERS.PROTECTED)
                aliveFamilies.Add(at);
        }

        // Each death waits 1 second before it is shown, so every name stays readable; an empty
        // list skips the loop.
        while (countDead < deadFamilies.Count) {
            yield return new WaitForSeconds(1);
            sanityUpdater.text = deadFamilies[countDead].itemName + " Died!";
            Game.Instance.currentSanity -= 5;
            sanityBarFill.fillAmount = Game.Instance._sanityBarImage.fillAmount;
            sanityBarCounter.text = Game.Instance._sanityCounter.text;
            countDead++;
        }

        yield return new WaitForSeconds(1);

        while (countAlive < aliveFamilies.Count) {
            yield return new WaitForSeconds(1);
            sanityUpdater.text = aliveFamilies[countAlive].itemName + " Survived the night!";
            Game.Instance.currentSanity += 2;
            sanityBarFill.fillAmount = Game.Instance._sanityBarImage.fillAmount;
            sanityBarCounter.text = Game.Instance._sanityCounter.text;
            countAlive++;
        }

        yield return new WaitForSeconds(1);

        sanityUpdater.GetComponent<CanvasGroupFader>().FadeOut(.1f, 0f);


        roofBlockageIntegrityUpdater.GetComponent<CanvasGroupFader>().FadeIn(.1f, 0f);
        // After its loop, countAlive equals aliveFamilies.Count.
        roofBlockageIntegrityUpdater.text = countAlive.ToString() + " Survivors to Help";
        numAliveSurvivors = aliveFamilies.Count;

        float rbp = Game.Instance._roofBlockagePercentage;
        // With 2 survivors the drop is 5 * (1 + 2) = 15; with none it is the base 5.
        rbp -= numAliveSurvivors > 0 ? amountToReduceRoofBlockage * (1 + numAliveSurvivors) : amountToReduceRoofBlockage;
        Game.Instance.roofBlockagePercentage = rbp;
        roofBlockageIntegrityCounter.text = Game.Instance.roofBlockageAmount.text;

        yield return new WaitForSeconds(1);

        roofBlockageIntegrityUpdater.GetComponent<CanvasGroupFader>().FadeOut(.1f, 0f);

        bool win = false;
        if (Game.Instance._roofBlockagePercentage <= 0) {
            spaceToContinue.text = "You made it out alive, press space to restart";
            win = true;
        }
        bool insane = false;
        // The insanity check comes after the escape check, so it overrides both the message and
        // the win flag.
        if (Game.Instance.currentSanity <= 0) {
            spaceToContinue.text = "You have gone insane, press space to return to title";
            insane = true;
            win = false;
        }
        spaceToContinue.GetComponent<CanvasGroupFader>().FadeIn(.5f, 0f);

        // Runs only after the family tiers were read above, so any change it makes cannot affect
        // today's verdicts.
        foreach (ActionTrigger at in Game.Instance.actionTriggers) {
            if (at.actionType == ActionTrigger.ACTION_TYPE.FAMILY && at.familyDiscovered)
                at.ApplyDetriment(0);
        }

        Game.Instance.humanContactForTheDay = false;

        yield return new WaitForSeconds(.6f);

        // Space only counts after the 0.6 second delay; the coroutine then polls once per frame
        // until Update sets continueGame.
        waitForContinue = true;
        while (!continueGame)
            yield return null;

        GetComponent<CanvasGroupFader>().FadeOut(.5f, 0f);
        spaceToContinue.GetComponent<CanvasGroupFader>().FadeOut(.5f, 0f);

        yield return new WaitForSeconds(.5f);

        // Escape and insanity both reload the same scene.
        if (insane)
            Application.LoadLevel("Ritual Main Scene");
        else if (win)
            Application.LoadLevel("Ritual Main Scene");
        else {
            // Clearing both flags makes the next day's coroutine wait for Space again. Disabling
            // stops Update here, and re-enabling runs OnEnable again.
            waitForContinue = continueGame = false;
            this.enabled = false;
        }
    }

    /// <summary>
    /// Sets continueGame only while the coroutine is waiting, so Space presses during the summary
    /// are ignored.
    /// </summary>
    void Update() {
        if (!waitForContinue)
            return;

        if (Input.GetKeyDown(KeyCode.Space))
            continueGame = true;
    }

}
