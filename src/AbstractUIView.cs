/*
 * Defines the contract views follow: initialize with arguments, show, hide, refresh.
 */
using UnityEngine;

public abstract class AbstractUIView : MonoBehaviour
{
	public abstract void Init(params object[] p);
	public abstract void Show();
	public abstract void Hide();
	public abstract void UpdateView();
}
