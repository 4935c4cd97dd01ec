/*
 * A tile with a direction; setting the direction colors its first child with GameController's
 * colorScheme entry for that direction. Move tweens the tile over 0.5 s and destroys it when the
 * tween finishes. Ramp plays its child particle system after a delay scaled by the given number.
 */
using UnityEngine;

public class Tile : MonoBehaviour {

    public Material[] materials;

    public bool lifeTile;

    private GameController.Direction direction;

    public GameController.Direction Direction {
        get {
            return this.direction;
        }
        set {
            this.direction = value;
            // Needs a GameController in the scene and a first child with a Renderer; the
            // direction's enum value is the index into colorScheme.
            transform.GetChild(0).GetComponent<Renderer>().material.color = FindObjectOfType<GameController>().colorScheme[(int)direction];
        }
    }

    private ParticleSystem rampParticles;

    public void Start() {
        rampParticles = GetComponentInChildren<ParticleSystem>();
    }

    public void Move(Vector3 dir) {

        // The true flag makes the tween relative, so the tile moves by dir plus 5 more units down
        // before being destroyed.
        Go.to(gameObject.transform, 0.5f, new GoTweenConfig().position(new Vector3(dir.x, dir.y - 5, dir.z), true).onComplete(this.onFadeOutComplete));
    }

    private void onFadeOutComplete(AbstractGoTween tween) {
        Destroy(this.gameObject);
    }

    public void Ramp(float num) {
        if (rampParticles != null) {
            // A num of 10 delays by 0.2 s, so successive tiles light up in turn.
            rampParticles.startDelay = num * 0.02f;
            rampParticles.Play();
        }
    }
}
