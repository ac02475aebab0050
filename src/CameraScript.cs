/*
 * Follows the player horizontally inside the current room's background and pins the camera's y to
 * the room. MoveRooms switches rooms and, after a half-second delay, snaps the view to the room
 * edge nearer the player. Readjust leaves _transitioning set, so following resumes only after the
 * transitioning setter clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CameraScript : MonoBehaviour
{

    Transform _target;
    bool _transitioning;
    Vector3 _oldPos;

    public Room currentRoom;
    SpriteRenderer _currentRoomSprite;

    public bool transitioning
    {
        set
        {
            _transitioning = value;
        }
    }

    void Awake()
    {
        _target = GameObject.Find("Player").transform;

        _currentRoomSprite = currentRoom.GetComponentInChildren<SpriteRenderer>();

        Vector3 t = transform.position;
        // Aligns the view's left edge with the room's. Example: room min x -10, orthographicSize
        // 5, 16:9 screen gives a width of 17.78, so x becomes -10 + 8.89 = -1.11.
        t.x = currentRoom.backgroundSprite.bounds.min.x + OrthographicBounds(Camera.main, transform.position).size.x * .5f;
        transform.position = t;
    }

    void LateUpdate()
    {
        if (!_transitioning)
        {
            _oldPos = transform.position;

            Vector3 t = _target.transform.position;
            t.z = -1;

            // If the proposed view would pass either edge of the room sprite, the previous x is
            // kept, so the camera stops rather than sliding past the wall.
            if (OrthographicBounds(Camera.main, t).max.x > _currentRoomSprite.bounds.max.x)
            {
                t.x = _oldPos.x;
            }
            else if (OrthographicBounds(Camera.main, t).min.x < _currentRoomSprite.bounds.min.x)
            {
                t.x = _oldPos.x;
            }

            t.y = currentRoom.transform.position.y;

            transform.position = t;
        }
    }

    /// <summary>
    /// Height is twice orthographicSize and width is height times the screen aspect; at 1920x1080
    /// with size 5 that is 17.78 by 10, centred on pos.
    /// </summary>
    public static Bounds OrthographicBounds(Camera camera, Vector3 pos)
    {
        float screenAspect = (float)Screen.width / (float)Screen.height;
        float cameraHeight = camera.orthographicSize * 2;
        return new Bounds(pos, new Vector3(cameraHeight * screenAspect, cameraHeight, 0));
    }

    public void MoveRooms(Room room)
    {
        currentRoom = room;
        _currentRoomSprite = currentRoom.backgroundSprite;

        _transitioning = true;
        StartCoroutine(Readjust());
    }

    IEnumerator Readjust()
    {
        yield return new WaitForSeconds(.5f);

        Vector3 pos = transform.position;

        // Player right of the room's centre aligns the right edge; otherwise the left edge is
        // aligned.
        if (_target.position.x > currentRoom.transform.position.x)
        {
            pos.x = currentRoom.backgroundSprite.bounds.max.x - OrthographicBounds(Camera.main, transform.position).size.x * .5f;
        }
        else
        {
            pos.x = currentRoom.backgroundSprite.bounds.min.x + OrthographicBounds(Camera.main, transform.position).size.x * .5f;
        }

        transform.position = pos;
    }
}
