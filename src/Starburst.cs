/*
 * Moves the object toward a target height set by the rate level, at movementSpeed units per
 * second. onRateChanged matches the (change, newRate) shape of rateChanged. It sets the target to
 * the base height plus newRate times rateModifier, with x fixed at 0 and z kept at its start
 * value.
 */
using UnityEngine;

public class Starburst : MonoBehaviour {

    public float movementSpeed = 5.0f;
    public float rateModifier = 0.5f;
    private float yPosBase;
    private float zPosBase;

    public Vector3 targetPos;

    public GameController gc;


    public void Awake() {
        yPosBase = transform.position.y;
        zPosBase = transform.position.z;
        targetPos = transform.position;
        gc = FindObjectOfType<GameController>();
    }

    public void onRateChanged(int change, int newRate) {
        // Rate 3 with a modifier of 0.5 targets 1.5 units above the base height.
        targetPos = new Vector3(0, yPosBase+newRate* rateModifier, zPosBase);
    }

    public void Update() {
        float stepThisFrame = movementSpeed * Time.deltaTime;
        transform.position = Vector3.MoveTowards(transform.position, targetPos, stepThisFrame);
    }
}
