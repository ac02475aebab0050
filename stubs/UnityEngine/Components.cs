// A plain stand-in for the Unity engine, not Unity itself: the built-in components that the
// game's scripts use, plus the UI and EventSystems namespaces. Nothing is drawn.
using System;

namespace UnityEngine {

    /// <summary>An orthographic camera.</summary>
    public class Camera : Behaviour {
        public float orthographicSize = 5f;

        public static Camera main => FindObjectOfType<Camera>();

        public Vector3 ViewportToWorldPoint(Vector3 position) {
            float height = orthographicSize * 2f, width = height * Screen.width / Screen.height;
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x - 0.5f) * width, c.y + (position.y - 0.5f) * height, c.z + position.z);
        }
    }

    public class SpriteRenderer : Component {
        /// <summary>Set by the host: the sprite's size in world units.</summary>
        public Vector3 size;

        public Bounds bounds => new Bounds(transform.position, size);
    }

    public class Animator : Behaviour {
        /// <summary>The state it was last told to play.</summary>
        public string state { get; private set; }

        public void CrossFade(string stateName, float transitionDuration) {
            state = stateName;
        }
    }

    public class CanvasGroup : Component {
        public float alpha = 1f;
    }

    /// <summary>A box centred on its object's position; the host sets size and isTrigger.</summary>
    public class Collider2D : Behaviour {
        public Vector3 size = Vector3.one;
        public bool isTrigger;

        internal bool Overlaps(Collider2D other) {
            Vector3 a = transform.position, b = other.transform.position;
            return Math.Abs(a.x - b.x) < (size.x + other.size.x) / 2f && Math.Abs(a.y - b.y) < (size.y + other.size.y) / 2f;
        }
    }
}

namespace UnityEngine.UI {

    public class Text : Behaviour {
        public string text = string.Empty;
    }

    public class Image : Behaviour {
        public float fillAmount = 1f;
        public Color color;
    }

    public struct Navigation {
        public Selectable selectOnUp, selectOnDown, selectOnLeft, selectOnRight;
    }

    public class Selectable : Behaviour {
        public Navigation navigation;
    }

    public class Button : Selectable {
    }
}

namespace UnityEngine.EventSystems {

    /// <summary>Only here so that "using UnityEngine.EventSystems" compiles.</summary>
    public class EventSystem : Behaviour {
    }
}
