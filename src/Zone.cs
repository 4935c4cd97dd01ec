/*
 * An on-screen direction button. A press stops its hint particles, emits one press particle and
 * passes its direction to GameController. Awake finds the controller, saves the anchored position
 * as home, and takes the press, hint and ramp particle systems from children 0, 1 and 2, so the
 * child order must match. MoveOnScreen tweens anchoredPosition back home, and MoveOffScreen tweens
 * it past the screen edge the button's direction points to.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class Zone : MonoBehaviour, IPointerDownHandler {

    public GameController.Direction direction;
    public GameController gc;

    public ParticleSystem pressParticles;
    public ParticleSystem hintParticles;
    public ParticleSystem rampParticles;

    private RectTransform rectTransform;
    private Vector2 baseAnchorOffset;

    public void Awake() {
        gc = FindObjectOfType<GameController>();
        rectTransform = GetComponent<RectTransform>();
        baseAnchorOffset = rectTransform.anchoredPosition;
        // Replaces any systems assigned in the inspector with these children.
        pressParticles = transform.GetChild(0).GetComponent<ParticleSystem>();
        hintParticles = transform.GetChild(1).GetComponent<ParticleSystem>();
        rampParticles = transform.GetChild(2).GetComponent<ParticleSystem>();
    }

	public void OnPointerDown(PointerEventData data) {
        hintParticles.Stop();
        pressParticles.Emit(1);
        gc.OnDirectionButtonClicked(direction);
    }

    public void Hint() {
        hintParticles.Play();
    }

    public void StopHint() {
        hintParticles.Stop();
    }

    public void Ramp() {
        rampParticles.Play();
    }

    public void DeRamp() {
        rampParticles.Stop();
    }

    /// <summary>
    /// Slides back to the anchored position saved in Awake, over 0.5 s by default.
    /// </summary>
    public void MoveOnScreen(float slideDuration = 0.5f) {
        Go.to(rectTransform, slideDuration, new GoTweenConfig().vector2Prop("anchoredPosition", baseAnchorOffset));
    }

    public void MoveOffScreen(float slideDuration = 0.5f) {
        Vector2 targetPosition = Vector2.zero;
        // DOWN slides below by its own height and keeps x; LEFT and RIGHT slide sideways by its
        // width and keep the home y; any other direction targets (0, 0).
        if (direction == GameController.Direction.DOWN) {
            targetPosition = new Vector2(rectTransform.anchoredPosition.x, -(rectTransform.rect.height));
        } else if (direction == GameController.Direction.LEFT) {
            targetPosition = new Vector2(-(rectTransform.rect.width), baseAnchorOffset.y);
        } else if (direction == GameController.Direction.RIGHT) {
            targetPosition = new Vector2((rectTransform.rect.width), baseAnchorOffset.y);
        }
        Go.to(rectTransform, slideDuration, new GoTweenConfig().vector2Prop("anchoredPosition", targetPosition));
    }
}
