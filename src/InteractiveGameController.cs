/*
 * Singleton that switches between an interactive train and an animated one, and slides the button
 * that does the switching. IntGameButtonHandler assigns buttonRect in its own Awake and routes
 * clicks to OnButtonClicked, so this Awake has to run first.
 */
using UnityEngine;
using DG.Tweening;

public class InteractiveGameController : MonoBehaviour {

    private static InteractiveGameController _instance;

    public static InteractiveGameController Instance
    {
        get
        {
            return _instance;
        }
        private set
        {
            // Only the first assignment sticks; later sets are ignored.
            if(_instance == null)
            _instance = value;
        }
    }

    [SerializeField]
    Transform interactiveTrain;
    [SerializeField]
    Transform trainAnim;
    [SerializeField]
    RectTransform buttonHolder;
    bool isIntGameAtcive=false;
    void Awake()
    {
        if (Instance == null)
            Instance = this;
        else
        {
            // Removes only this component from a duplicate, leaving its game object in place.
            Destroy(this);
            return;
        }

        if (buttonHolder==null)
        {
            GameObject go = Instantiate(Resources.Load("ButtonHolder")) as GameObject;
            go.transform.SetParent(transform);
            buttonHolder = go.transform as RectTransform;
        }
    }
    public RectTransform buttonRect;
    public void ShowIntGameButton()
    {
        Debug.Log("Showing Button");
        // Slides the button to x = 0 over 0.8 s after a 0.1 s delay; hiding moves it back to x =
        // 128 with the same easing.
        buttonRect.DOAnchorPosX(0, 0.8f).SetEase(Ease.InOutBack).SetDelay(0.1f).Play();
    }

    public void HideIntGameButton()
    {
        Debug.Log("Hiding Button");
        buttonRect.DOAnchorPosX(128, 0.8f).SetEase(Ease.InOutBack).Play();
    }
    public void OnButtonClicked()
    {
        Debug.Log("in Button clicked");
        if(isIntGameAtcive)
        {
            isIntGameAtcive = false;
            interactiveTrain.gameObject.SetActive(false);
            trainAnim.gameObject.SetActive(true);
        }
        else
        {
            isIntGameAtcive = true;
            interactiveTrain.gameObject.SetActive(true);
            trainAnim.gameObject.SetActive(false);
        }
    }
}
