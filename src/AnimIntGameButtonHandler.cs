/*
 * Passes show and hide calls through to the interactive game controller's button.
 */
using UnityEngine;

public class AnimIntGameButtonHandler : MonoBehaviour {

	public void ShowIntButton ()
	{
		InteractiveGameController.Instance.ShowIntGameButton ( );
	}

	public void HideIntButton ()
	{
		InteractiveGameController.Instance.HideIntGameButton ( );
	}
}
