// Stand-in for the Prime31 Google Cloud Messaging plugin: registering succeeds with a made-up token on the next frame.
using System;

namespace Prime31
{
    public static class GoogleCloudMessaging
    {
        public static void register(string senderId)
        {
            var token = "standin-" + Guid.NewGuid().ToString("N");
            Prime31Dispatcher.Post(() => GoogleCloudMessagingManager.RaiseRegistrationSucceeded(token));
        }
    }

    public static class GoogleCloudMessagingManager
    {
        public static event Action<string> registrationSucceededEvent;

        internal static void RaiseRegistrationSucceeded(string token)
        {
            registrationSucceededEvent?.Invoke(token);
        }
    }
}
