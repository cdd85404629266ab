/*
 * Builds the app's modal dialogs from prefabs under Resources/Dialogs and keeps at most one live
 * instance of each in a static field. Each Create method instantiates its prefab at the origin and
 * parents it under the given transform. It then sets the RectTransform scale to one and zeroes
 * both offsets so the dialog's edges sit on its anchors. A later call while the cached view still
 * exists returns without building or reparenting anything. Unity's overloaded null check treats a
 * destroyed view as null, so destroying a dialog lets the next call build a fresh one.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

public class DialogFactory
{
    /// <summary>
    /// Cache for the email dialog; each field below plays the same role for its own dialog and
    /// stays set until that view is destroyed.
    /// </summary>
    public static AbstractUIView EmailSendedView;
    public static AbstractUIView NoInternetView;
    public static AbstractUIView AppReviewView;
    public static AbstractUIView VuforiaErrorView;
    public static AbstractUIView ServerUnavailableView;
    public static AbstractUIView NotEnoughDiskSpaceView;
    
    public static AbstractUIView CreateNotificationEmailSended(Transform parent)
    {
        // Returns the existing view untouched, so the parent passed on a repeat call is ignored.
        if (EmailSendedView != null)
        {
            return EmailSendedView;
        }
        var go = Object.Instantiate(Resources.Load("Dialogs/EmailSendedView"), Vector3.zero, Quaternion.identity) as GameObject;
        EmailSendedView = go.GetComponent<AbstractUIView>();
        // Assigning transform.parent keeps the world position, so the scale and offsets are reset
        // afterwards to fit the rect to its new parent.
        EmailSendedView.transform.parent = parent;
        EmailSendedView.GetComponent<RectTransform>().localScale = Vector3.one;
        var rt = EmailSendedView.GetComponent<RectTransform>();
        // Zero offsets on both corners make the rect match its anchor box exactly, which fills the
        // parent when the prefab's anchors stretch.
        rt.offsetMax = Vector2.zero;
        rt.offsetMin = Vector2.zero;
        return EmailSendedView.GetComponent<AbstractUIView>();
    }
    
    public static AbstractUIView CreateNotificationNoInternetConnection(Transform parent)
    {
        // Unlike the other methods, a call while this view exists returns null rather than the
        // cached view, so callers must handle null.
        if (NoInternetView != null)
        {
            return null;
        }
        var go = Object.Instantiate(Resources.Load("Dialogs/NoInternetView"), Vector3.zero, Quaternion.identity) as GameObject;
        NoInternetView = go.GetComponent<AbstractUIView>();
        NoInternetView.transform.parent = parent;
        // Places the dialog at world depth z = -5 before its scale and offsets are reset; the
        // Vuforia error dialog below does the same.
        NoInternetView.transform.position = new Vector3(0, 0, -5f);
        NoInternetView.GetComponent<RectTransform>().localScale = Vector3.one;
        var rt = NoInternetView.GetComponent<RectTransform>();
        rt.offsetMax = Vector2.zero;
        rt.offsetMin = Vector2.zero;
        return NoInternetView.GetComponent<AbstractUIView>();
    }
    
    public static AbstractUIView CreateVuforiaErrorDialog(Transform parent)
    {
        if (VuforiaErrorView != null)
        {
            return VuforiaErrorView;
        }
        var go = Object.Instantiate(Resources.Load("Dialogs/VuforiaErrorsView"), Vector3.zero, Quaternion.identity) as GameObject;
        VuforiaErrorView = go.GetComponent<AbstractUIView>();
        VuforiaErrorView.transform.parent = parent;
        VuforiaErrorView.transform.position = new Vector3(0, 0, -5f);
        VuforiaErrorView.GetComponent<RectTransform>().localScale = Vector3.one;
        var rt = VuforiaErrorView.GetComponent<RectTransform>();
        rt.offsetMax = Vector2.zero;
        rt.offsetMin = Vector2.zero;
        return VuforiaErrorView.GetComponent<AbstractUIView>();
    }
    
    public static AbstractUIView CreateAppReview(Transform parent)
    {
        if (AppReviewView != null)
        {
            return AppReviewView;
        }
        var go = Object.Instantiate(Resources.Load("Dialogs/AppReviewView"), Vector3.zero, Quaternion.identity) as GameObject;
        AppReviewView = go.GetComponent<AbstractUIView>();
        AppReviewView.transform.parent = parent;
        var rt = AppReviewView.GetComponent<RectTransform>();
        rt.localScale = Vector3.one;
        rt.offsetMax = Vector2.zero;
        rt.offsetMin = Vector2.zero;
        
        // Only this dialog is shown as soon as it is built, and only on first creation; the cached
        // return above skips Show, and the other views are returned unshown.
        go.GetComponent<AbstractUIView>().Show();
        
        return AppReviewView.GetComponent<AbstractUIView>();
    }
    
    public static AbstractUIView CreateServerUnavailable(Transform parent)
    {
        if (ServerUnavailableView != null)
        {
            return ServerUnavailableView;
        }
        var go = Object.Instantiate(Resources.Load("Dialogs/ServerUnavailableView"), Vector3.zero, Quaternion.identity) as GameObject;
        ServerUnavailableView = go.GetComponent<AbstractUIView>();
        ServerUnavailableView.transform.parent = parent;
        var rt = ServerUnavailableView.GetComponent<RectTransform>();
        rt.localScale = Vector3.one;
        rt.offsetMax = Vector2.zero;
        rt.offsetMin = Vector2.zero;
        
        return ServerUnavailableView.GetComponent<AbstractUIView>();
    }
    
    public static AbstractUIView CreateNotEnoughDiskSpace(Transform parent)
    {
        if (NotEnoughDiskSpaceView != null)
        {
            return NotEnoughDiskSpaceView;
        }
        var go = Object.Instantiate(Resources.Load("Dialogs/NotEnoughDiskSpaceView"), Vector3.zero, Quaternion.identity) as GameObject;
        NotEnoughDiskSpaceView = go.GetComponent<AbstractUIView>();
        NotEnoughDiskSpaceView.transform.parent = parent;
        var rt = NotEnoughDiskSpaceView.GetComponent<RectTransform>();
        rt.localScale = Vector3.one;
        rt.offsetMax = Vector2.zero;
        rt.offsetMin = Vector2.zero;
        
        return NotEnoughDiskSpaceView.GetComponent<AbstractUIView>();
    }
}
