/*
 * Shakes the main camera by jittering its position and rotation around the pose captured when
 * Shake is called. The intensity drops by a fixed decay each frame until it reaches zero.
 */
using UnityEngine;

public class CameraShake : MonoBehaviour {

    Vector3 originPosition;
    Quaternion originRotation;
    float shake_decay;
    float shake_intensity;

    void Start() {
        originPosition = gameObject.transform.position;
        originRotation = gameObject.transform.rotation;
    }

    void Update () {
        if(shake_intensity > 0) {
            Camera.main.transform.position = originPosition + Random.insideUnitSphere * shake_intensity;
            Camera.main.transform.rotation = new Quaternion(
                originRotation.x + Random.Range (-shake_intensity,shake_intensity) * .2f,
                originRotation.y + Random.Range (-shake_intensity,shake_intensity) * .2f,
                originRotation.z + Random.Range (-shake_intensity,shake_intensity) * .2f,
                originRotation.w + Random.Range (-shake_intensity,shake_intensity) * .2f);
            // Decay is per frame, not per second: starting at 0.025 and falling 0.002 a frame, the
            // shake lasts 13 frames.
            shake_intensity -= shake_decay;
        }
        // Once the shake is spent, restores the saved pose on this object's own transform.
        if (shake_intensity <= 0) {
            transform.position = originPosition;
            transform.rotation = originRotation;
        }
    }

    public void Shake() {
        originPosition = Camera.main.transform.position;
        originRotation = Camera.main.transform.rotation;
        shake_intensity = .025f;
        shake_decay = .002f;
    }
}
