/*
 * Lets the Escape key press the Button of the most recently enabled handler, using a shared stack
 * that each instance joins when enabled and leaves when disabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class AndroidBackButtonHandler : MonoBehaviour {

    static List<AndroidBackButtonHandler> _handlers = new List<AndroidBackButtonHandler>();

	private Button _button;

	void Awake()
	{
		_button = GetComponent<Button>();
	}

	void OnEnable()
    {
		_handlers.Add(this);
    } 

    void OnDisable()
    {
		_handlers.Remove(this);
    }

    void Update() 
    {
		if(_button != null)
			if(_handlers[_handlers.Count - 1] == this && Input.GetKeyDown(KeyCode.Escape))
			{
                
				_button.onClick.Invoke();
			}
    }
}
