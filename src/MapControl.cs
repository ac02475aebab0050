/*
 * Lets the player pick an apartment on a map with the arrow keys and travel there with Space. Map
 * Apartment buttons are linked through their Button navigation neighbours, and OnEnable selects
 * the entry matching the Player's current physical apartment through apartmentLookups. Each frame,
 * the selected entry shows stay details if it is the current apartment and move details otherwise.
 * Space fades to black, spends time through Game when the target differs from the current
 * apartment, finds the PhysicalApartment under "Apartments" by the entry's name, sends the Player
 * there and disables the map. A short cooldown throttles key handling.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class MapControl : MonoBehaviour {

    Apartment[] apartments;
    public Apartment startApartment;
    Apartment currentSelectedApartment;
    CanvasGroupFader fadeToBlack;
    CanvasGroupFader fader;
    public ActionTrigger currentActionTrigger;

    [System.Serializable]
    public class ApartmentLookupValue {
        public string physicalApartmentName;
        public Apartment mapApartment;
    }
    /// <summary>
    /// Each physicalApartmentName must equal the Player's apartment GameObject name, or OnEnable
    /// finds no entry.
    /// </summary>
    public List<ApartmentLookupValue> apartmentLookups = new List<ApartmentLookupValue>();

    /// <summary>
    /// After any handled key, input is ignored for 0.2 seconds, about 12 frames at 60 fps.
    /// </summary>
    float cooldownTime = 0.2f;
    float t = 0.0f;
    bool _coolingDown;  

    void Awake() {
        apartments = Resources.FindObjectsOfTypeAll<Apartment>();
        currentSelectedApartment = startApartment;
        // OnEnable replaces this choice with the entry for the Player's current apartment.
        currentSelectedApartment.selected = true;
        fadeToBlack = GameObject.Find("FadeToBlack").GetComponent<CanvasGroupFader>();
        fader = GetComponent<CanvasGroupFader>();
    }

    void OnEnable() {
        currentSelectedApartment = apartmentLookups.Find(x => x.physicalApartmentName == Player.Instance.currentApartment.gameObject.name).mapApartment;
        currentSelectedApartment.selected = true;
        if (currentSelectedApartment.name == Player.Instance.currentApartment.gameObject.name)
            currentSelectedApartment.UpdateDetailStay();
        fader.FadeIn(.5f, 0f);
    }

    void OnDisable() {
        fader.FadeOut(.5f, 0f);
    }

    void Update() {
        if (currentSelectedApartment.name == Player.Instance.currentApartment.gameObject.name)
            currentSelectedApartment.UpdateDetailStay();
        else
            currentSelectedApartment.UpdateDetailMove();



        // Control
        if (Input.GetKeyDown(KeyCode.DownArrow) && !_coolingDown) {
            _coolingDown = true;
            // A null neighbour at the map edge leaves the selection unchanged, but the cooldown
            // still starts.
            Selectable down = currentSelectedApartment.GetComponent<Button>().navigation.selectOnDown;
            if (down != null) {
                currentSelectedApartment.selected = false;
                currentSelectedApartment = down.GetComponent<Apartment>();
                currentSelectedApartment.selected = true;
            }
            // Returning skips the cooldown countdown, so it starts counting on the next frame.
            return;
        } else if (Input.GetKeyDown(KeyCode.UpArrow) && !_coolingDown) {
            _coolingDown = true;
            Selectable up = currentSelectedApartment.GetComponent<Button>().navigation.selectOnUp;
            if (up != null) {
                currentSelectedApartment.selected = false;
                currentSelectedApartment = up.GetComponent<Apartment>();
                currentSelectedApartment.selected = true;
            }
            return;
        } else if (Input.GetKeyDown(KeyCode.RightArrow) && !_coolingDown) {
            _coolingDown = true;
            Selectable right = currentSelectedApartment.GetComponent<Button>().navigation.selectOnRight;
            if (right != null) {
                currentSelectedApartment.selected = false;
                currentSelectedApartment = right.GetComponent<Apartment>();
                currentSelectedApartment.selected = true;
            }
            return;
        } else if (Input.GetKeyDown(KeyCode.LeftArrow) && !_coolingDown) {
            _coolingDown = true;
            Selectable left = currentSelectedApartment.GetComponent<Button>().navigation.selectOnLeft;
            if (left != null) {
                currentSelectedApartment.selected = false;
                currentSelectedApartment = left.GetComponent<Apartment>();
                currentSelectedApartment.selected = true;
            }
            return;
        } else if(Input.GetKeyDown(KeyCode.Space) && !_coolingDown) {
            fadeToBlack.GetComponentInChildren<Text>().text = string.Empty;
            fadeToBlack.FadeIn(.1f, 0f);
            _coolingDown = true;

            // Moving to another apartment costs 1 through SpendTime; choosing to stay costs
            // nothing.
            if(currentSelectedApartment.name != Player.Instance.currentApartment.gameObject.name)
                Game.Instance.SpendTime(currentActionTrigger, 1);

            // The map entry's name must match a child GameObject of "Apartments" that has a
            // PhysicalApartment component.
            PhysicalApartment targetApartment = GameObject.Find(
                "Apartments/" + currentSelectedApartment.name
                ).GetComponent<PhysicalApartment>();

            Player.Instance.TravelTo(targetApartment);

           
            // Disabling runs OnDisable, which fades the map out. This branch does not return, so
            // the cooldown logic below still runs this frame.
            this.enabled = false;
        }

        // Cooldown logic
        if (_coolingDown) {
            t += Time.deltaTime;

            if (t >= cooldownTime) {
                t = 0.0f;
                _coolingDown = false;
            }
        }

    }
}
