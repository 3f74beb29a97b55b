/*
 * Swaps an Image's sprite on pointer press, release, enter and exit, and a pressed flag restores
 * the clicked sprite when a held pointer comes back in.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ButtonImageChanger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler {
    public Image image;

    public Sprite normalImg;
    public Sprite clickedImg;

    private bool buttonPressed;
    public void OnPointerDown(PointerEventData eventData) {
        buttonPressed = true;
        image.sprite = clickedImg;
    }
    public void OnPointerUp(PointerEventData eventData) {
        buttonPressed = false;
        image.sprite = normalImg;
    }
    public void OnPointerEnter(PointerEventData eventData) {
        if (buttonPressed) {
            image.sprite = clickedImg;
        }
    }
    public void OnPointerExit(PointerEventData eventData) {
        // Leaving resets the sprite but keeps buttonPressed, so entering again before release
        // shows the clicked sprite.
        image.sprite = normalImg;
    }
}
