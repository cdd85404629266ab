// Prefabs and Resources of the Unity project, made in code: the collection item, the dialogs, the sounds and the effects the bundles name.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneBuilder
{
    /// <summary>
    /// Every eSounds name except NONE gets a clip registered under "Sound/" plus that name, so a
    /// lookup for any real sound value finds one; NONE gets nothing.
    /// </summary>
    static void RegisterResources()
    {
        foreach (var name in Enum.GetNames(typeof(eSounds)))
        {
            if (name != nameof(eSounds.NONE))
            {
                Resources.Register("Sound/" + name, Clip(name));
            }
        }
        // Each dialog prefab is registered under "Dialogs/" plus its name. The string pairs after
        // the message are a button label and the view method it calls, and the last pair's button
        // also answers the back key.
        Resources.Register("Dialogs/EmailSendedView", Engine.CreatePrefab("EmailSendedView",
            r => Dialog<EmailSendedView>(UiRoot(r), "Your message has been sent.", out _, "OK", "Hide")));
        Resources.Register("Dialogs/NoInternetView", Engine.CreatePrefab("NoInternetView",
            r => Dialog<NoInternetView>(UiRoot(r), "No internet connection. Check the connection and try again.", out _, "OK", "OnClickOK")));
        Resources.Register("Dialogs/VuforiaErrorsView", Engine.CreatePrefab("VuforiaErrorsView", r =>
        {
            // The message is empty here; _localize gets a LocalizeUIText on the first Text under
            // the panel, which is the message label, since Btn adds no Text.
            var view = Dialog<VufroriaErrorsView>(UiRoot(r), "", out var panel, "OK", "OnOk");
            Set(view, "_localize", panel.GetComponentInChildren<Text>(true).gameObject.AddComponent<LocalizeUIText>());
        }));
        Resources.Register("Dialogs/AppReviewView", Engine.CreatePrefab("AppReviewView",
            r => Dialog<AppReviewView>(UiRoot(r), "Do you like the app? Rate it in the store!", out _, "Yes", "OnYes", "No", "OnNo")));
        // No button pairs are given, so Dialog adds no buttons and no back handler to this view.
        Resources.Register("Dialogs/ServerUnavailableView", Engine.CreatePrefab("ServerUnavailableView",
            r => Dialog<ServerUnavailableView>(UiRoot(r), "Technical works on the server. Please come back later.", out _)));
        Resources.Register("Dialogs/NotEnoughDiskSpaceView", Engine.CreatePrefab("NotEnoughDiskSpaceView",
            r => Dialog<NotEnoughDiskSpaceView>(UiRoot(r), "Not enough free space on the device.", out _, "OK", "OnOkClick")));
        Resources.Register("ButtonHolder", Engine.CreatePrefab("ButtonHolder", r =>
        {
            // The button is made with no target, so its only persistent call is the RedirectClick
            // added on the next line, on a handler that sits on the button's own object.
            var button = Btn(UiRoot(r, 128f, 128f).transform, "IntGameButton", null, null, sound: true);
            button.onClick.AddPersistentListener(button.gameObject.AddComponent<IntGameButtonHandler>(), "RedirectClick");
        }));
        Resources.Register("Effect_Interactive", Engine.CreatePrefab("Effect_Interactive", BuildInteractive));
        Resources.Register("Effect_Magnet", Engine.CreatePrefab("Effect_Magnet", root =>
        {
            root.AddComponent<MagnetAndZoomActivator>();
            root.AddComponent<MouseOrbit>();
            // The model gets a BoxCollider, as the interactive model in BuildInteractive does.
            Model(root.transform, "Magnet", Vector3.zero).AddComponent<BoxCollider>();
        }));
        Resources.Register("Effect_Train", Engine.CreatePrefab("Effect_Train", BuildTrain));
    }

    // The list item: icon, name, shade, bottom panel, the four state buttons (all calling OnButtonPlayClick) and the download panel.
    static CollectionView CollectionViewPrefab()
    {
        // CreatePrefab returns the root GameObject, and the CollectionView component is taken from
        // it.
        return Engine.CreatePrefab("CollectionView", root =>
        {
            var ct = UiRoot(root, 1080f, 300f).transform;
            var view = root.AddComponent<CollectionView>();
            var icon = Img(ct, "Icon", null, 1080f, 300f);
            // The shade is black at half alpha and starts inactive, like the bottom panel.
            var shade = Img(ct, "Shade", null, 1080f, 300f, false);
            shade.color = new Color(0f, 0f, 0f, 0.5f);
            var nameLabel = Label(ct, "Name", "");
            var bottomPanel = Img(ct, "BottomPanel", "item_bottom_panel", 1080f, 80f, false);
            // Buy is made before the other buttons so that the Price label can be made as its
            // child in the Set below.
            var buy = Btn(ct, "Buy", view, "OnButtonPlayClick", active: false, sound: true);
            var downloading = Ui("Downloading", ct, 1080f, 80f, false).gameObject.AddComponent<CollectionViewDownloading>();
            var fill = Img(downloading.transform, "Fill", "progress_fill", 1000f, 20f);
            // With fillAmount below 1, Host.Show lists this image as "fill 0" until progress moves
            // it.
            fill.fillAmount = 0f;
            Set(downloading, "_imageProgressFill", fill, "_textProgress", Label(downloading.transform, "Percent", "0%"));
            Set(view, "_nameLabel", nameLabel, "_textPrice", Label(buy.transform, "Price", ""), "_icon", icon, "_shade", shade,
                "_bottomPanel", bottomPanel.gameObject,
                "_btnPlayActice", Btn(ct, "PlayActive", view, "OnButtonPlayClick", active: false, sound: true).gameObject,
                "_btnPlayInactive", Btn(ct, "PlayInactive", view, "OnButtonPlayClick", active: false, sound: true).gameObject,
                "_btnBuy", buy.gameObject,
                "_btnUpdate", Btn(ct, "Update", view, "OnButtonPlayClick", active: false, sound: true).gameObject,
                "_panelDownloading", downloading);
        }).GetComponent<CollectionView>();
    }

    // Tap-to-act effect: the animator idles on "Take 002", each tap plays the next action with its sound.
    static void BuildInteractive(GameObject root)
    {
        // The animator starts on "Take 002".
        var activator = root.AddComponent<InteractiveActivator>();
        activator.animator = root.AddComponent<Animator>();
        activator.animator.CurrentClip = "Take 002";
        var pulsation = root.AddComponent<Pulsation>();
        pulsation.duration = 1f;
        pulsation.am = 0.1f;
        activator.audioSource = root.AddComponent<AudioSource>();
        activator.target = Node("Target", root.transform);
        activator.target.AddComponent<Animation>();
        // Animation names and clips are paired by index: Action1 goes with action1, and so on for
        // all three.
        activator.animations = new List<string> { "Action1", "Action2", "Action3" };
        activator.audioClips = new List<AudioClip> { Clip("action1"), Clip("action2"), Clip("action3") };
        Model(root.transform, "Model", Vector3.zero).AddComponent<BoxCollider>();
        // The loading bar sits 60 units back on z from the model.
        Model(root.transform, "LoadingBar", new Vector3(0f, 0f, -60f)).AddComponent<LoadingBarAnimator>().scrollSpeed = 0.5f;
    }

    // Train game: an animated train, and (after the holder's button is clicked) a train driven to tapped points of the floor.
    static void BuildTrain(GameObject root)
    {
        var game = root.AddComponent<InteractiveGameController>();
        var interactive = Node("InteractiveTrain", root.transform);
        // The interactive train starts inactive, so only TrainAnim is live until something
        // activates it.
        interactive.SetActive(false);
        var train = interactive.AddComponent<TrainController>();
        var floor = Node("Floor", interactive.transform).AddComponent<BoxCollider>();
        // The floor is a flat 2000 by 2000 box only 0.01 thick.
        floor.size = new Vector3(2000f, 0.01f, 2000f);
        var cars = new Transform[3];
        for (int i = 0; i < cars.Length; i++)
        {
            // The cars stand along x at 100, 130 and 160, each with a Rigidbody.
            cars[i] = Model(interactive.transform, "Train" + (i + 1), new Vector3(100f + 30f * i, 0f, 0f)).transform;
            cars[i].gameObject.AddComponent<Rigidbody>();
        }
        // The target node starts on the first car's position (100, 0, 0), so the train begins
        // already at its target, within minDistToTarget of 5.
        Set(train, "floor", floor, "targetObject", Node("Target", interactive.transform, cars[0].localPosition).transform,
            "train1", cars[0], "train2", cars[1], "train3", cars[2],
            "trainMovementLoop", Audio(interactive.transform, "MovementLoop", Clip("train_loop")),
            "trainSound", Audio(interactive.transform, "TrainSound", Clip("train_horn")), "minDistToTarget", 5f);
        train.movementSpeed = 50f;
        var trainAnim = Model(root.transform, "TrainAnim", Vector3.zero);
        trainAnim.AddComponent<Animator>().CurrentClip = "TrainRide";
        trainAnim.AddComponent<AnimIntGameButtonHandler>();
        // buttonHolder is set to null explicitly; no holder is linked when the prefab is built.
        Set(game, "interactiveTrain", interactive.transform, "trainAnim", trainAnim.transform, "buttonHolder", null);
    }

    static GameObject Model(Transform parent, string name, Vector3 localPosition)
    {
        var go = Node(name, parent, localPosition);
        // The MeshRenderer makes Host.Show list the object as "renderer on" or "renderer off".
        go.AddComponent<MeshRenderer>();
        return go;
    }
}
