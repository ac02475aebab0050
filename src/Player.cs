/*
 * Moves the player sprite sideways with the arrow keys and picks its animation. Input is ignored
 * while _transitioning or _interacting is set, and on a side where the room disallows leaving, the
 * sprite is stopped at the camera's edge. MoveRooms teleports the player and tells the camera;
 * control comes back through EnableControl, through MovedApartments after TravelTo, or when
 * another script sets transitioning. The player starts out transitioning, so nothing moves until
 * one of these paths clears the flag.
 */
using UnityEngine;
using System.Collections;

public class Player : Singleton<Player> {

    public float movementSpeed;
    private bool _interacting = false;
    public bool interacting { set { _interacting = value; } }

    private bool _transitioning = true;
    public bool transitioning { set { _transitioning = value; } }

    private Animator _animator;
    private SpriteRenderer _spriteRenderer;

    //Bounds stuff
    private Vector3 _oldPos;
    private CameraScript _cameraScript;
    public Room currentRoom;

    private CanvasGroupFader _fadeToBlack;

    private Collider2D _collider;

    void Awake() {
        _animator = GetComponentInChildren<Animator>();
        _spriteRenderer = GetComponentInChildren<SpriteRenderer>();
        _mainStartPoint = GameObject.Find("MainStartPoint").transform;
        transform.position = _mainStartPoint.position;

        _cameraScript = Camera.main.GetComponent<CameraScript>();

        _fadeToBlack = GameObject.Find("FadeToBlack").GetComponent<CanvasGroupFader>();
        _collider = GetComponentInChildren<Collider2D>();
    }

    void Update() {
        // The collider is off during transitions and interactions, so triggers cannot fire then.
        _collider.enabled = !_transitioning && !_interacting;

        if(_interacting) {
            _animator.CrossFade("Interacting", 0f);
            return;
        }
        if(_transitioning) {
            _animator.CrossFade("Idle", 0f);
            return;
        }

        _oldPos = transform.position;
        Vector3 newpos = transform.position;

        // Right is checked first, so holding both arrows moves right.
        if(Input.GetKey(KeyCode.RightArrow)) {
            newpos.x += movementSpeed * Time.deltaTime;
            _animator.CrossFade("Walking", 0f);
            FlipX(true);
        }
        else if(Input.GetKey(KeyCode.LeftArrow)) {
            newpos.x -= movementSpeed * Time.deltaTime;
            _animator.CrossFade("Walking", 0f);
            FlipX(false);
        }

        // With no movement this frame the walking animation is replaced by Idle.
        if(newpos.x == transform.position.x) {
            _animator.CrossFade("Idle", 0f);
        }
                
        //Bounds checking
        if(!currentRoom.validLeft) {
            if(newpos.x - _spriteRenderer.bounds.size.x * 0.5f < Camera.main.ViewportToWorldPoint(Vector3.zero).x) {
                newpos.x = _oldPos.x;
            }
        }
        if(!currentRoom.validRight) {
            if(newpos.x + _spriteRenderer.bounds.size.x * 0.5f > Camera.main.ViewportToWorldPoint(Vector3.one).x) {
                newpos.x = _oldPos.x;
            }
        }

        transform.position = newpos;
    }

    /// <summary>
    /// This is for moving between rooms
    /// </summary>
    public void MoveRooms(Room room, Transform startPoint, bool allowToReenableControl = true, bool resetFlip = false) {
        // Control stays locked until EnableControl or another caller clears _transitioning.
        _transitioning = true;

        transform.position = startPoint.position;
        currentRoom = room;
        _cameraScript.MoveRooms(room);
        if(resetFlip) {
            FlipX(false);
        }

        if(allowToReenableControl) {
            StartCoroutine(EnableControl());
        }
    }

    IEnumerator EnableControl() {
        yield return new WaitForSeconds(0.5f);
        // The fade out starts only if the panel is fully black. Either way the coroutine waits for
        // alpha 0 and another half second before control returns.
        if(_fadeToBlack.fadeableCanvasGroup.alpha == 1.0f) {
            _fadeToBlack.FadeOut(1f, 0f);
        }
        while(_fadeToBlack.fadeableCanvasGroup.alpha > 0f) {
            yield return null;
        }
        yield return new WaitForSeconds(0.5f);
        _transitioning = false;
        _cameraScript.transitioning = false;
    }

    Transform _mainStartPoint;
    public PhysicalApartment currentApartment;

    /// <summary>
    /// Uses MovedApartments instead of EnableControl; it fades out over 0.5 s whatever the current
    /// alpha is.
    /// </summary>
    public void TravelTo(PhysicalApartment pa) {
        currentApartment = pa;
        MoveRooms(pa.startRoom, pa.mainStartPoint, false, false);
        StartCoroutine(MovedApartments());
    }

    IEnumerator MovedApartments() {
        yield return new WaitForSeconds(0.5f);
        _cameraScript.transitioning = false;
        _fadeToBlack.FadeOut(0.5f, 0f);

        yield return new WaitForSeconds(0.5f);

        transitioning = false;
    }

    /// <summary>
    /// true gives a scale of +1 (used when moving right) and false mirrors the sprite; MoveRooms
    /// with resetFlip uses false.
    /// </summary>
    private void FlipX(bool flip) {
        if(flip) {
            _spriteRenderer.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }
        else {
            _spriteRenderer.transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
        }
    }
}
