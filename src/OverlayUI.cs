/*
 * Pins a screen-space UI element over a world transform by projecting that transform's position
 * through the main camera every late frame.
 */
using UnityEngine;

public class OverlayUI : MonoBehaviour
{
    [SerializeField] GameObject uiPopup;
    [SerializeField] Transform parentLocation;

    Camera mainCamera;

    private void Awake()
    {
        mainCamera = Camera.main;
    }
    void LateUpdate()
    {
        uiPopup.transform.position = mainCamera.WorldToScreenPoint(parentLocation.position);
    }
}
