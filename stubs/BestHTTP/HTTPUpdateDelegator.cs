// Replacement for BestHTTP's HTTPUpdateDelegator: a hidden component whose Update runs finished requests' callbacks on the main thread.
using UnityEngine;

namespace BestHTTP
{
    public class HTTPUpdateDelegator : MonoBehaviour
    {
        private void Update()
        {
            HTTPManager.OnUpdate();
        }
    }
}
