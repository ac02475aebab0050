using UnityEngine;
using UnityEngine.UI;

public class ApartmentDetail : MonoBehaviour
{

    Text ownerText;
    public Text travelTo;
    public Text cost;

    public string _owners = "Unknown";
    /// <summary>
    /// Write-only. Read _owners for the current value. Setting it before Awake has assigned
    /// ownerText throws.
    /// </summary>
    public string owners
    {
        set
        {
            _owners = value;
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
