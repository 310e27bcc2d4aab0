using UnityEngine;

public class CameraController : MonoBehaviour {

    public Color fogColor;

    Transform reference;

    // Use this for initialization
    void Start()
    {
        EnableFog();
    }

    /// <summary>
    /// Turns fog on once at Start, using the colour set in the inspector.
    /// </summary>
    void EnableFog()
    {
        // Set the color of the fog
        RenderSettings.fogColor = fogColor;
        // Enable the fog
        RenderSettings.fog = true;
    }

}
