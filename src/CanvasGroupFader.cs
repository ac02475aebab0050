using UnityEngine;
using System.Collections;

/// <summary>
/// Fades the CanvasGroup on this object, evenly over duration after delay. A newer fade replaces
/// one still running, and every fade ends on exactly 0 or 1, because callers compare alpha with
/// == 0f and == 1f.
/// </summary>
public class CanvasGroupFader : MonoBehaviour {

    [HideInInspector]
    public CanvasGroup fadeableCanvasGroup;

    private Coroutine _fade;

    void Awake() {
        fadeableCanvasGroup = GetComponent<CanvasGroup>();
    }

    public void FadeIn(float duration, float delay = 0f) {
        Fade(1f, duration, delay);
    }

    public void FadeOut(float duration, float delay = 0f) {
        Fade(0f, duration, delay);
    }

    void Fade(float target, float duration, float delay) {
        // A call can come before this Awake, as MapControl.Awake selects an apartment.
        if(fadeableCanvasGroup == null) {
            Awake();
        }
        if(_fade != null) {
            StopCoroutine(_fade);
        }
        _fade = StartCoroutine(DoFade(target, duration, delay));
    }

    IEnumerator DoFade(float target, float duration, float delay) {
        if(delay > 0f) {
            yield return new WaitForSeconds(delay);
        }
        float start = fadeableCanvasGroup.alpha;
        // A duration of 0 skips the loop and sets the alpha at once.
        for(float t = 0f; t < duration; t += Time.deltaTime) {
            fadeableCanvasGroup.alpha = start + (target - start) * (t / duration);
            yield return null;
        }
        fadeableCanvasGroup.alpha = target;
    }
}
