// The dialogs offered to other callers.
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DialogTests : AppTest
{
    [Fact]
    public void DialogsShowTheirTextRunTheirCallbacksAndAreReused()
    {
        Start();
        var canvas = AppController.Instance.TransformCanvas;
        bool called = false;
        var error = DialogFactory.CreateVuforiaErrorDialog(canvas);
        error.Init((Action)(() => called = true), "error.camera");
        error.Show();
        Assert.Equal("The camera could not be started.", error.GetComponentInChildren<Text>().text);
        Language.SwitchLanguage(LanguageCode.RU);
        // A dialog that is already shown re-translates when the language changes.
        Assert.Equal("Не удалось запустить камеру.", error.GetComponentInChildren<Text>().text);
        ((VufroriaErrorsView)error).OnOk();
        Assert.True(called);
        Assert.False(error.gameObject.activeSelf);

        var sent = DialogFactory.CreateNotificationEmailSended(canvas);
        // A second create gives back the same dialog instead of building another.
        Assert.Same(sent, DialogFactory.CreateNotificationEmailSended(canvas));

        var note = new GameObject("Notification");
        var view = note.AddComponent<NotificationDialogView>();
        view.panel = new GameObject("Panel");
        view.panel.transform.SetParent(note.transform);
        called = false;
        view.Init((Action)(() => called = true));
        view.Show();
        // Show starts the panel at 0.7 scale and grows it to 1 within 0.3 s.
        Assert.Equal(0.7f, view.panel.transform.localScale.x, 3);
        Wait(0.3f);
        Assert.Equal(1f, view.panel.transform.localScale.x, 3);
        view.OnOk();
        Wait(0.1f);
        Assert.True(called);
        // The callback runs after a short delay, and the GameObject is destroyed; Unity's equality
        // makes a destroyed object equal null.
        Assert.True(note == null);
    }
}
