/*
 * UI button that fires onHoldEvent once the pointer has been held down on it for timeToHold
 * seconds; letting go earlier cancels it.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HoldButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    bool holding;
    public float timeToHold;
    float holdTime;

    public UnityEvent onHoldEvent;

    public void OnPointerDown(PointerEventData eventData)
    {
        holding = true;
        holdTime = 0;
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        holding = false;
    }

    private void LateUpdate()
    {
        if (!holding) return;

        holdTime += Time.deltaTime;
        if (holdTime >= timeToHold)
        {
            onHoldEvent.Invoke();
            // Holding stops after one firing, so a long hold triggers once until the next press.
            holding = false;
            holdTime = 0;
        }
    }


}
