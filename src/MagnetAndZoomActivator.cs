/*
 * On every enable, copies its useMagnetAndZoom flag to the nearest TrackableEventHandler on this
 * object or its parents, and logs when none is found.
 */
using UnityEngine;

public class MagnetAndZoomActivator : MonoBehaviour
{
    [Space(10)]
    [Header("Add this script to the parent object of the asset bundle.")]
    public bool useMagnetAndZoom = true;

    void OnEnable()
    {
        // GetComponentInParent also checks this object itself.
        if (GetComponentInParent<TrackableEventHandler>() != null)
        {
            Debug.Log("Setting use magnet and zoom for '" + gameObject.name + "' to " + useMagnetAndZoom.ToString().ToUpper());
            GetComponentInParent<TrackableEventHandler>().useMagnetAndZoom = useMagnetAndZoom;
        }
        else
        {
            Debug.Log("Can't find TrackableEventHandler in Parent Object");
        }
    }
}
