/*
 * Marks a room with its background sprite and left/right validity flags.
 */
using UnityEngine;

public class Room : MonoBehaviour {

    public bool validLeft, validRight;
    public SpriteRenderer backgroundSprite;
}
