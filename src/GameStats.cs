/*
 * Resets its two static counters each time this component awakes and logs their values.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameStats : MonoBehaviour 
{
	private static int dayPoints = 24;
	private static int currentDay = 1;

	void Awake()
	{
		dayPoints = 24;
		currentDay = 1;

		Debug.Log("GameStarted...");
		Debug.Log("DayPoints == "+dayPoints);
		Debug.Log("Current Day == "+currentDay);
	}

}
