/*
 * Registers its button's RectTransform with the game controller in Awake and forwards clicks to
 * it, so the controller's Instance must already exist by then.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[RequireComponent(typeof(Button))]
public class IntGameButtonHandler : MonoBehaviour {

	public void RedirectClick()
    {
        Debug.Log("RedirectButtonClicked");
        InteractiveGameController.Instance.OnButtonClicked();
    }
    void Awake()
    {
        InteractiveGameController.Instance.buttonRect = transform.GetComponent<RectTransform>();
    }
}
