using UnityEngine;

public class CameraAspectRatio : MonoBehaviour
{
    public float targetAspect = 16f / 9f; // Ratio cible (16:9)
    private Camera cam;
    private float currentAspect;

    void Start()
    {
        cam = GetComponent<Camera>();
        currentAspect = (float)Screen.width / Screen.height;
        UpdateAspect();
    }

    void Update()
    {
        // Vérifier si le ratio d'écran a changé
        float newAspect = (float)Screen.width / Screen.height;
        // Changes under 0.01 are ignored so tiny float differences while resizing do not rebuild
        // the viewport each frame.
        if (Mathf.Abs(newAspect - currentAspect) > 0.01f) // Un petit delta pour éviter des mises à jour constantes
        {
            currentAspect = newAspect;
            UpdateAspect();
        }
    }

    /// <summary>
    /// Shrinks the camera viewport to keep targetAspect. For a 4:3 screen, 1.333 / 1.778 = 0.75,
    /// giving a rect 0.75 high starting at y = 0.125.
    /// </summary>
    private void UpdateAspect()
    {
        // Calculer le facteur de mise à l'échelle pour ajuster le ratio
        float scaleFactor = currentAspect / targetAspect;

        if (scaleFactor < 1f)
        {
            // Appliquer des barres noires en haut et en bas (écran trop étroit)
            float screenWidth = scaleFactor;
            cam.rect = new Rect(0f, (1f - screenWidth) / 2f, 1f, screenWidth);
        }
        else
        {
            // Appliquer des barres noires sur les côtés (écran trop large)
            float screenHeight = 1f / scaleFactor;
            // For a 21:9 screen, 2.333 / 1.778 = 1.3125, so the viewport is about 0.762 wide and
            // centred at x of about 0.119.
            cam.rect = new Rect((1f - screenHeight) / 2f, 0f, screenHeight, 1f);
        }
    }
}
