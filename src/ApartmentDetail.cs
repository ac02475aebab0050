using UnityEngine;
using UnityEngine.UI;

public class ApartmentDetail : MonoBehaviour
{

    Text ownerText;
    public Text travelTo;
    public Text cost;

    public string _owners = "Unknown";
    /// <summary>
    /// Write-only. Read _owners for the current value. Set before Awake has assigned ownerText,
    /// the value is kept and Awake shows it.
    /// </summary>
    public string owners
    {
        set
        {
            _owners = value;
            if (ownerText != null)
                ownerText.text = _owners;
        }
    }

    void Awake()
    {
        ownerText = transform.FindChild("OwnersNames").GetComponent<Text>();
        travelTo = transform.FindChild("TravelTo").GetComponent<Text>();
        cost = transform.FindChild("Cost").GetComponent<Text>();

        ownerText.text = _owners;
    }
}
