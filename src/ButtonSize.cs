/*
 * Shrinks the UI element uniformly to minSize while the pointer is held down and restores it to
 * normSize on release; Awake replaces any Inspector normSize with the element's starting x scale.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonSize : MonoBehaviour, IPointerUpHandler, IPointerDownHandler
{

    RectTransform rTransform;
    Image imageButton;
    public float minSize = 0.9f, normSize = 1;
    public bool PlaySound = true;

    void Awake()
    {
        rTransform = GetComponent<RectTransform>();
        imageButton = GetComponent<Image>();
        normSize= rTransform.localScale.x;
    }

    void Start()
    {

    }

    public void OnPointerUp(PointerEventData eventData)
    {
        rTransform.localScale = new Vector3(normSize, normSize, normSize);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        rTransform.localScale = new Vector3(minSize, minSize, minSize);
    }
}
