/*
 * Map tile for one apartment. It tints itself and fades its detail panel in or out when selected,
 * shows owner names once a family is discovered, and sets travel labels.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Apartment : MonoBehaviour
{

    public ApartmentDetail apartmentDetail;
    public bool yourApartment;

    public Image overlayImage;
    public Image discoveredImage;
    public Text owners;

    public Color selectedColour;
    public Color unselectedColour;
    public bool _containsDiscoveredFamily = false;


    /// <summary>
    /// Any assignment hides the overlay and copies apartmentDetail._owners into the label, so
    /// owners must be set on the detail first.
    /// </summary>
    public bool containsDiscoveredFamily
    {
        set
        {
            overlayImage.gameObject.SetActive(false);

            owners.text = apartmentDetail._owners;
        }
    }

    void Awake()
    {
        GetComponent<Image>().color = unselectedColour;
        // Replaces any inspector value with the child named "Owners Names".
        owners = transform.FindChild("Owners Names").GetComponent<Text>();
        owners.text = string.Empty;

        if (yourApartment)
        {
            // ApartmentDetail.Awake may run before or after this; the owners setter works either way.
            apartmentDetail.owners = "Your Apartment";
            owners.text = apartmentDetail._owners;
            overlayImage.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Selecting also fades the apartment's detail panel in; deselecting fades it out.
    /// </summary>
    public bool selected
    {
        set
        {
            if (value)
            {
                GetComponent<Image>().color = selectedColour;
                apartmentDetail.GetComponent<CanvasGroupFader>().FadeIn(0.1f);
            }
            else
            {
                GetComponent<Image>().color = unselectedColour;
                apartmentDetail.GetComponent<CanvasGroupFader>().FadeOut(0.1f);
            }
        }
    }

    public void UpdateDetailStay()
    {
        apartmentDetail.travelTo.text = "Stay At";
        apartmentDetail.cost.text = string.Empty;
    }

    /// <summary>
    /// Travelling elsewhere shows a one-hour cost; staying, above, shows none.
    /// </summary>
    public void UpdateDetailMove()
    {
        apartmentDetail.travelTo.text = "Travel To";
        apartmentDetail.cost.text = "(1 Hour)";
    }
}
