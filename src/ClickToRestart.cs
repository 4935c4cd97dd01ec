/*
 * Forwards any pointer press on this object to GameController's restart handler, finding the
 * controller once at Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ClickToRestart : MonoBehaviour, IPointerDownHandler {

    private GameController gc;

    void Start() {
        gc = FindObjectOfType<GameController>();
	}

    public void OnPointerDown(PointerEventData data) {
        Debug.Log("OnPointerDown");
        gc.OnTapToRestartClicked();
    }
}
