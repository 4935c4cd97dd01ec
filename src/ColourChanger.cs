/*
 * Cycles the renderer's "_TintColor" through the colors array, blending each entry into the next
 * over changeColourTime seconds and wrapping at the end.
 */
using UnityEngine;

public class ColourChanger : MonoBehaviour {

    public Color[] colors;

    public int currentIndex;

    public float changeColourTime = 2.0f;
    private int nextIndex;
    private float timer;

    private Renderer renderer;
 
    void Start () {
        if (colors == null || colors.Length < 2) {
            Debug.Log("Need to setup colors array in inspector"); 
        }
        renderer = GetComponent<Renderer>();
        nextIndex = (currentIndex+1)%colors.Length;
    }
 
    void Update () {
        timer += Time.deltaTime;
 
        if (timer > changeColourTime) {
            currentIndex = (currentIndex+1)%colors.Length;
            nextIndex = (currentIndex+1)%colors.Length;
            timer = 0f;
        }
        // timer/changeColourTime runs from 0 to 1, so 1 s into a 2 s change gives an even mix of
        // the two colors.
        renderer.material.SetColor("_TintColor", Color.Lerp(colors[currentIndex], colors[nextIndex], timer/changeColourTime));
    }
}
