/*
 * Makes a UI button non-interactable for a set time after DisableButton is called. Update counts
 * the time down and re-enables the button when it reaches zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonDisabler : MonoBehaviour
{
    private Button button;
    public float timeToMakeInteractable = 1f;
    float timer;
    bool countingDown;

    void Awake()
    {
        if (GetComponent<Button>() != null)
        {
            button = GetComponent<Button>();
        }
        else
        {
            Debug.LogError(gameObject.name + " has no Button Component!");
        }
    }

    /// <summary>
    /// A call while already counting restarts the full delay; without a Button component it does
    /// nothing.
    /// </summary>
    public void DisableButton()
    {
        if (button != null)
        {
            button.interactable = false;
            timer = timeToMakeInteractable;
            countingDown = true;
        }
    }

    void Update()
    {
        if (countingDown)
        {
            timer -= Time.deltaTime;

            if (timer <= 0)
            {
                button.interactable = true;
                countingDown = false;
            }
        }
    }
}
