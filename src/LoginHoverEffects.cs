/*
 * Shows a glow object in place of a default object while the pointer is over this UI element, and
 * restores the default when the pointer leaves.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class LoginHoverEffects : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    [Header("Default & Glow Objects")]
    [SerializeField] private GameObject defaultObj;
    [SerializeField] private GameObject glowObj;

    private void Awake()
    {
        // If either object is unassigned, Awake leaves both in their scene state.
        if (defaultObj == null || glowObj == null)
        {
            return;
        }

        // Start in a known state
        defaultObj.SetActive(true);
        glowObj.SetActive(false);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // Mouse enter -> swap
        defaultObj.SetActive(false);
        glowObj.SetActive(true);
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        // Mouse leave -> swap back
        defaultObj.SetActive(true);
        glowObj.SetActive(false);
    }
}
