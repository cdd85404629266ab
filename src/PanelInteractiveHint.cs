/*
 * Shows or hides an assigned hint object; with no object assigned, the call does nothing.
 */
using UnityEngine;

public class PanelInteractiveHint : MonoBehaviour {

	[SerializeField] private GameObject _objectHint;
	[SerializeField] private Animator _animator;


	public GameObject ObjectHint{ get { return _objectHint;} }

	public void SetPanelVisible(bool isVisible)
	{
		if(_objectHint != null)
		{
			_objectHint.SetActive(isVisible);
		}
	}

}
