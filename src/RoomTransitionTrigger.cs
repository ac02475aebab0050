/*
 * When any 2D collider enters the trigger, clears the fade text, starts a fade to black and moves
 * the Player to toRoom at startPoint straight away. Half a second later it starts fading back in.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class RoomTransitionTrigger : MonoBehaviour {

    Player _player;
    CanvasGroupFader _fadeToBlack;

    public Room toRoom;
    public Transform startPoint;

    void Awake() {
        _fadeToBlack = GameObject.Find("FadeToBlack").GetComponent<CanvasGroupFader>();
        _player = GameObject.Find("Player").GetComponent<Player>();
    }

    void OnTriggerEnter2D(Collider2D other) {
        _fadeToBlack.GetComponentInChildren<Text>().text = string.Empty;
        _fadeToBlack.FadeIn(.5f, 0f);
        _player.MoveRooms(toRoom, startPoint, true, false);

        StartCoroutine(FadeBack());
    }

    IEnumerator FadeBack() {
        yield return new WaitForSeconds(.5f);
        _fadeToBlack.FadeOut(.5f, 0f);
    }
}
