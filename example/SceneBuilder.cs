// Scene builder: makes in code the main scene the Unity editor would have saved for the game's scripts (fields set, buttons wired).
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Vuforia;
using Object = UnityEngine.Object;

public static partial class SceneBuilder
{
    // Buttons that call AppController, wired once it exists (it is created last so that it wakes last).
    static readonly List<(Button button, string method)> appWires = new List<(Button, string)>();

    // Builds the scene; run it inside Engine.LoadScene, which wakes the objects in creation order when it ends.
    public static void Build()
    {
        // The list is emptied first, so wires left by a Build that stopped before the end are not
        // attached to this scene's AppController.
        appWires.Clear();
        // Resources are registered before any object is made, so they are in place when LoadScene
        // wakes the objects at its end.
        RegisterResources();

        // The AR camera first: VuforiaController and TrackableEventHandler need VuforiaBehaviour.Instance when they wake.
        var ar = new GameObject("ARCamera");
        ar.transform.position = new Vector3(0f, 300f, 0f);
        // The AR camera sits 300 units above the origin and is pitched 90 degrees about x, so it
        // looks straight down.
        ar.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
        ar.AddComponent<VuforiaBehaviour>();
        var arCamera = Node("Camera", ar.transform).AddComponent<Camera>();
        // The MainCamera tag goes on the child that holds the Camera, not on the ARCamera root.
        arCamera.gameObject.tag = "MainCamera";
        var screenCamera = new GameObject("ScreenCamera").AddComponent<Camera>();
        screenCamera.transform.position = ar.transform.position;
        screenCamera.transform.rotation = ar.transform.rotation;
        // The screen camera copies the AR camera's pose and starts disabled; ScreenShotController
        // receives it as _screenCamera.
        screenCamera.enabled = false;

        var sound = new GameObject("SoundManager").AddComponent<SoundManager>();
        sound.efxSource = Audio(sound.transform, "EfxSource");
        sound.efxSourcehelper = Audio(sound.transform, "EfxSourceHelper");
        // Host.Show reads these three sources: musicSource for the music, and efxSource and
        // efxSourcehelper for the last sounds.
        sound.musicSource = Audio(sound.transform, "MusicSource");
        new GameObject("BugReporter").AddComponent<BugReporter>();
        var ads = new GameObject("AdService").AddComponent<AdService>();

        var canvas = Ui("Canvas", null, 1080f, 1920f);
        // The background is the canvas's first child, so it is drawn beneath every later sibling.
        var menuBackground = Img(canvas, "MenuBackground", "menu_background");

        // Collection list with its bottom bar.
        var list = Ui("CollectionListView", canvas).gameObject.AddComponent<CollectionListView>();
        var statusBar = Img(list.transform, "StatusBarBG", "status_bar");
        var scroll = Ui("ScrollView", list.transform).gameObject.AddComponent<ScrollRect>();
        var content = Ui("Content", scroll.transform, 1080f, 0f);
        var bottom = Img(list.transform, "BottomPanel", "bottom_panel", 1080f, 150f);
        // Settings, Info and Present go through AppBtn and are only wired to AppController at the
        // end of Build; Gift calls the list directly.
        AppBtn(bottom.transform, "Settings", "Settings", sound: true);
        AppBtn(bottom.transform, "Info", "Info", sound: true);
        Btn(bottom.transform, "Gift", list, "OnGift", sound: true);
        AppBtn(bottom.transform, "Present", "Present", sound: true);
        // containerOffset and containerHeight are both 300, the height CollectionViewPrefab gives
        // each item. The content starts 0 high.
        Set(list, "_prefab", CollectionViewPrefab(), "_content", content.gameObject, "_statusBarBG", statusBar.gameObject,
            "bottomPanel", Rt(bottom), "topOffset", 0f, "containerOffset", 300f, "containerHeight", 300f,
            "background", menuBackground, "_scrollRect", scroll);

        var gift = View<GiftView>(canvas, "GiftView");
        var giftEmail = Field(gift.transform, "Email");
        // The hint starts at alpha 0, so Host.Show leaves it out until its alpha is raised.
        var giftHint = Label(gift.transform, "ErrorHint", "Enter a valid e-mail address", alpha: 0f);
        Btn(gift.transform, "Send", gift, "OnSend", sound: true);
        Btn(gift.transform, "Close", gift, "Hide", back: true, sound: true);
        // The gift view's own fields are set later, once the shared "sent" dialog exists.
        Set(list, "_giftView", gift);

        var play = BuildPlayMode(canvas, menuBackground);
        var settings = BuildSettings(canvas);
        var support = View<SupportView>(canvas, "SupportView");
        var sp = support.transform;
        // The error icon and labels start disabled, as SupportView leaves them when it closes.
        var wrongIcon = Img(sp, "WrongEmailIcon", "warning");
        var wrongLabel = Label(sp, "WrongEmailLabel", "Check the e-mail address");
        var wrongSize = Label(sp, "WrongMessageSizeLabel", "At least 10 characters");
        // All three start disabled; the text labels in the Set below are hidden by alpha 0
        // instead.
        wrongIcon.enabled = wrongLabel.enabled = wrongSize.enabled = false;
        Set(support, "emailField", Field(sp, "Email"), "messageField", Field(sp, "Message"),
            "wrongEmailText", Label(sp, "WrongEmailText", "Wrong e-mail address", alpha: 0f),
            "wrongMessageText", Label(sp, "WrongMessageText", "The message is too short", alpha: 0f),
            "wrongEmailIcon", wrongIcon, "wrongEmailLabel", wrongLabel, "wrongMessageSizeLabel", wrongSize);
        Btn(sp, "Send", support, "OnSend", sound: true);
        Btn(sp, "Back", support, "Hide", back: true, sound: true);
        Set(settings, "supportView", support);

        var info = BuildInfo(canvas);
        var apps = View<OtherAppsView>(canvas, "OtherAppsView");
        for (int i = 0; i <= 4; i++)
        {
            // The buttons are named "0" to "4". Each passes its own GameObject as the argument to
            // OnClickApp, so one method can tell them apart.
            var app = Btn(apps.transform, i.ToString(), null, null);
            app.onClick.AddPersistentListener(apps, "OnClickApp", app.gameObject);
        }
        Btn(apps.transform, "Close", apps, "Hide", back: true, sound: true);

        // This sent dialog is built directly under the canvas, not from the registered prefab, and
        // is shared by the gift and support views.
        var sent = Dialog<EmailSendedView>(Ui("EmailSendedView", canvas, active: false).gameObject, "Your message has been sent.", out _, "OK", "Hide");
        Set(gift, "emailField", giftEmail, "emailSendedView", sent, "errorHintText", giftHint);
        Set(support, "_emailSendedView", sent);

        var shot = Ui("ScreenShot", canvas).gameObject.AddComponent<ScreenShotController>();
        shot._screenCamera = screenCamera;
        shot._arCamera = arCamera;
        shot.fadeImage = Img(shot.transform, "Fade", null);
        // The fade image starts white and fully transparent.
        shot.fadeImage.color = new Color(1f, 1f, 1f, 0f);
        shot.watermark = Img(shot.transform, "Watermark", "watermark", active: false);
        shot.label = Label(shot.transform, "Label", "Photo saved to the gallery", alpha: 0f);
        shot.fadeOutColor = new Color(1f, 1f, 1f, 0f);
        var capture = shot.gameObject.AddComponent<CaptureAndSave>();
        capture.refreshGalleryPrefab = Engine.CreatePrefab("RefreshGallery", r => r.AddComponent<RefreshGalleryWrapper>());
        Set(shot, "_capture", capture);

        var permission = Ui("CameraPermissionPopup", canvas, active: false).gameObject;
        var permissionPanel = Img(permission.transform, "Panel", "popup");
        Label(permissionPanel.transform, "Text", "Allow access to the camera in the settings to see the effects.");
        // The close button calls SetActive(false) on the popup's GameObject, with false as the
        // persistent argument, so it hides the popup without any script.
        Btn(permissionPanel.transform, "Close", permission, "SetActive", false, back: true, sound: true);

        var loader = Img(canvas, "LoaderView", "loader_background").gameObject.AddComponent<LoaderView>();
        var holder = Ui("ProgressHolder", loader.transform, 400f, 20f, false);
        // The loading text starts inactive with "%0". The 400 by 20 bar and the 20 by 20 shadow
        // sit in a holder that also starts inactive.
        Set(loader, "_textLoading", Label(loader.transform, "LoadingText", "%0", false),
            "_progressTransform", Rt(Img(holder, "ProgressBar", "progress_bar", 400f, 20f)),
            "_shadowTransform", Rt(Img(holder, "Shadow", "progress_shadow", 20f, 20f)),
            "_loadingProgressHolder", holder.gameObject, "_diaphragm", Img(canvas, "Diaphragm", "diaphragm"));

        // AppController last: its Awake needs the AR camera, the sound manager and every view awake.
        var appController = new GameObject("AppController").AddComponent<AppController>();
        Set(appController, "_screenShotController", shot, "_transformCanvas", canvas, "_collectionListView", list,
            "_settingsView", settings, "_infoView", info, "_playModeView", play, "_presentWindowView", apps,
            "_loaderView", loader, "_cameraPermissionPopup", permission, "_adService", ads);
        foreach (var (button, method) in appWires)
        {
            // Each recorded AppBtn button gets its AppController method now, after AppController
            // exists.
            button.onClick.AddPersistentListener(appController, method);
        }
        // The list is cleared so it keeps no buttons after Build.
        appWires.Clear();
    }

    static PlayModeView BuildPlayMode(Transform canvas, Image menuBackground)
    {
        var play = View<PlayModeView>(canvas, "PlayModeView");
        var pt = play.transform;
        var videoObject = Ui("VideoCapture", pt).gameObject;
        var video = videoObject.AddComponent<VideoController>();
        // Both capture components sit on the same VideoCapture object.
        Set(video, "_androidVideoCapture", videoObject.AddComponent<Capture>(), "_iOSVideoCapture", videoObject.AddComponent<iVidCapPro_SampleManager>());
        var ocular = Img(pt, "OcularHint", "ocular_hint");
        ocular.gameObject.AddComponent<Animator>();
        var spinner = Img(pt, "Spinner", "spinner", active: false);
        var markerFound = Label(pt, "MarkerFound", "Marker found", false);
        var hint = Ui("InteractiveHint", pt).gameObject.AddComponent<PanelInteractiveHint>();
        Set(hint, "_objectHint", Label(hint.transform, "TapHint", "Tap the object", false).gameObject, "_animator", hint.gameObject.AddComponent<Animator>());

        // Back is wired to AppController.CollectionFromPlayMode through appWires.
        AppBtn(pt, "Back", "CollectionFromPlayMode", back: true, sound: true);
        var flash = Btn(pt, "Flash", play, "SwitchFlash", sound: true);
        flash.GetComponent<Image>().sprite = Pic("flash_off");
        var flashToggle = flash.gameObject.AddComponent<ThreeStateToggle>();
        // The button starts with the flash_off sprite, the same as _disableTexture.
        Set(flashToggle, "_enableTexture", Pic("flash_on"), "_disableTexture", Pic("flash_off"));
        var cameraButton = Btn(pt, "Camera", play, "SwitchCamera", sound: true);
        var photo = AppBtn(pt, "Photo", "Photo");
        // Photo gets two persistent calls: DisableButton, added here, and AppController.Photo,
        // added at the end of Build.
        photo.onClick.AddPersistentListener(photo.gameObject.AddComponent<ButtonDisabler>(), "DisableButton");
        // Unlike the other play-mode buttons, Record has no click sound.
        var record = Btn(pt, "Record", play, "OnVideoRecordingButtonPressed");
        var mirror = Btn(pt, "Mirror", play, "MirrorVideo", sound: true);
        Btn(pt, "Restart", play, "RestartEffect", sound: true);
        var recordingIndicator = Img(pt, "RecordingIndicator", "recording_dot");
        // The recording indicator starts transparent.
        recordingIndicator.color = new Color(1f, 1f, 1f, 0f);

        var flashHint = Ui("FlashHint", pt, active: false).gameObject.AddComponent<FaderRootController>();
        var hintPanel = Img(flashHint.transform, "Panel", "popup");
        hintPanel.gameObject.AddComponent<FaderChildController>();
        Label(hintPanel.transform, "Text", "Too dark? Turn on the flash.");
        Btn(hintPanel.transform, "Dismiss", play, "DelayFlashHintTimer", sound: true);

        Set(play, "_replayButton", Rt(mirror), "_switchCamerasButton", Rt(cameraButton), "_menuBackground", menuBackground,
            "_videoController", video, "recordingButton", record, "recordingTimeText", Label(pt, "RecordingTime", "", false),
            "recordingIndicator", recordingIndicator, "flashHintPopup", flashHint, "flashHintTimer", 30f,
            "ocularHintHelper", ocular.gameObject, "spinnerPS", spinner.gameObject, "markerFoundTxt", Rt(markerFound),
            "_flashStateToggle", flashToggle, "trackableLockedAudiosource", Audio(pt, "TrackableLockedAudio", Clip("trackable_locked")));
        return play;
    }

    static SettingsView BuildSettings(Transform canvas)
    {
        var settings = View<SettingsView>(canvas, "SettingsView");
        var st = settings.transform;
        // The settings view also gets a SoundElement with Paper and Click.
        Set(settings.gameObject.AddComponent<SoundElement>(), "_enableSound", eSounds.Paper, "_playSound", eSounds.Click);
        var title = Img(st, "Title", "settings_title_en");
        // The title starts with the English sprite; the LocalizeImage entries map EN, RU and UK to
        // their sprites.
        title.gameObject.AddComponent<LocalizeImage>().images = new[]
        {
            new LocalizeImage.LocalizationImage { language = LanguageCode.EN, sprite = Pic("settings_title_en") },
            new LocalizeImage.LocalizationImage { language = LanguageCode.RU, sprite = Pic("settings_title_ru") },
            new LocalizeImage.LocalizationImage { language = LanguageCode.UK, sprite = Pic("settings_title_uk") },
        };
        // Both switches start on, because Switch sets isOn and _value to true.
        Set(settings, "musicToggle", Switch(st, "Music", settings, "OnMusicSwitch"), "soundToggle", Switch(st, "Sound", settings, "OnSoundSwitch"));
        AppBtn(st, "Back", "CollectionList", back: true, sound: true);
        Btn(st, "Language", settings, "OnLanguage", sound: true);
        Btn(st, "Support", settings, "OnSupport", sound: true);
        Btn(st, "Restore", settings, "OnRestorePurchase", sound: true);
        settings.clearCacheButton = Btn(st, "ClearCache", settings, "OnClearCache", sound: true);
        settings.cachaSizeTextLabel = Label(st, "CacheSize", "", false);

        // Language picker: toggles named by language code in a toggle group. Active, its window scaled to 0, because
        // its Init (run once, after loading) only finds the toggles when they are active.
        var lang = Ui("LanguageView", canvas).gameObject.AddComponent<LanguagesViwe>();
        var blocker = Img(lang.transform, "Blocker", null, active: false);
        // The blocker is a half-transparent black image that starts inactive.
        blocker.color = new Color(0f, 0f, 0f, 0.5f);
        var window = Img(lang.transform, "Window", "popup");
        // With its scale at zero, Host.Show skips the window and everything below it.
        window.transform.localScale = Vector3.zero;
        var langContent = Ui("Content", window.transform);
        var group = langContent.gameObject.AddComponent<ToggleGroup>();
        var items = new List<RectTransform>();
        foreach (var (code, label) in new[] { ("EN", "English"), ("RU", "Русский"), ("UK", "Українська") })
        {
            var toggle = Ui(code, langContent).gameObject.AddComponent<Toggle>();
            toggle.group = group;
            Label(toggle.transform, "Label", label);
            // Each toggle is named by its code, EN, RU or UK, and joins the same group, so only
            // one can be on.
            items.Add(Rt(toggle));
        }
        Set(lang, "_toggleGroup", group, "_itemsTransforms", items.ToArray(), "_content", langContent,
            "_windowTransform", Rt(window), "_blocker", blocker.gameObject, "_containerHeight", 100f);

        // The No button is the last pair, so it also answers the back key.
        var clear = Dialog<ClearCacheView>(Ui("ClearCacheView", canvas, active: false).gameObject, "Delete the downloaded effects?", out var clearPanel, "No", "Hide");
        // Yes is added after the dialog is made. It has no back handler, and it calls
        // OnYesClearCache and then the dialog's Hide.
        Btn(clearPanel, "Yes", settings, "OnYesClearCache", sound: true).onClick.AddPersistentListener(clear, "Hide");
        Set(settings, "languageView", lang, "clearCacheDialog", clear);
        return settings;
    }

    static InfoView BuildInfo(Transform canvas)
    {
        var info = View<InfoView>(canvas, "InfoView");
        var it = info.transform;
        info._imageLogo = Img(it, "Logo", "logo_en");
        info._spriteLogoEn = Pic("logo_en");
        info._spriteLogoRu = Pic("logo_ru");
        var container = Ui("Container", it, 1080f, 1400f);
        info.container = container.gameObject;
        info.containers = new List<RectTransform>();
        // The third page has no text; the Version label with versiontext is put on it below.
        var pages = new[] { "Print the pages of a collection.", "Point the camera at a page and watch it come to life.", "" };
        for (int i = 0; i < pages.Length; i++)
        {
            var page = Ui("Page" + (i + 1), container, 1080f, 1400f);
            Label(page, "Text", pages[i]);
            info.containers.Add(page);
        }
        Label(info.containers[2], "Version", "").gameObject.AddComponent<versiontext>();
        var dots = Ui("Toggles", it);
        info.toggleBtnGroup = dots.gameObject;
        info.toggles = new List<Toggle>();
        // There are three dots, one for each of the three pages.
        for (int i = 1; i <= 3; i++)
        {
            info.toggles.Add(Ui("Dot" + i, dots).gameObject.AddComponent<Toggle>());
        }
        info.swipeDetector = Ui("SwipeArea", it).gameObject.AddComponent<SwipeDetector>();
        // horizontalSwipeLength is 100.
        info.swipeDetector.horizontalSwipeLength = 100f;
        Btn(it, "Back", info, "Hide", back: true, sound: true);
        return info;
    }

    // ---- helpers for making objects ----

    const BindingFlags AnyMember = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    // Sets serialized fields (private ones too) as the inspector does: Set(obj, "name", value, "name2", value2, ...).
    static void Set(object target, params object[] pairs)
    {
        // The arguments come as name and value pairs. An odd count throws IndexOutOfRangeException
        // when the last name looks for its value.
        for (int i = 0; i < pairs.Length; i += 2)
        {
            var name = (string)pairs[i];
            // DeclaredOnly finds only fields declared by that type itself, so the loop climbs
            // BaseType to reach inherited fields. Reaching null means no class in the chain
            // declares the name.
            for (var t = target.GetType(); ; t = t.BaseType)
            {
                if (t == null)
                {
                    throw new MissingFieldException(target.GetType().Name, name);
                }
                var field = t.GetField(name, AnyMember);
                if (field != null)
                {
                    // The first class that declares the name wins. A null value clears a reference
                    // field, as with buttonHolder. A value whose type doesn't fit the field makes
                    // SetValue throw.
                    field.SetValue(target, pairs[i + 1]);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// The cast needs a RectTransform. Every object passed in here was made through Ui, Img, Btn or
    /// Label, which all give one.
    /// </summary>
    static RectTransform Rt(Component c) => (RectTransform)c.transform;

    static RectTransform Ui(string name, Transform parent, float w = 0f, float h = 0f, bool active = true)
    {
        var go = new GameObject(name, typeof(RectTransform));
        var rt = (RectTransform)go.transform;
        if (parent != null)
        {
            // Passing false to SetParent keeps the local values rather than the world pose.
            rt.SetParent(parent, false);
        }
        rt.sizeDelta = new Vector2(w, h);
        // Activation is set last, after the size, so views can be made inactive from the start.
        go.SetActive(active);
        return rt;
    }

    // Gives a prefab root a RectTransform, as every UI prefab has.
    static GameObject UiRoot(GameObject go, float w = 1080f, float h = 1920f)
    {
        // The cast on the next line relies on AddComponent<RectTransform> making the object's
        // transform a RectTransform.
        go.AddComponent<RectTransform>();
        ((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
        return go;
    }

    static GameObject Node(string name, Transform parent, Vector3 localPosition = default)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        // Without a position argument, the node sits at its parent's origin.
        go.transform.localPosition = localPosition;
        return go;
    }

    /// <summary>
    /// Views start inactive, and something must show them.
    /// </summary>
    static T View<T>(Transform parent, string name) where T : Component => Ui(name, parent, active: false).gameObject.AddComponent<T>();

    static Text Label(Transform parent, string name, string text, bool active = true, float alpha = 1f)
    {
        var label = Ui(name, parent, active: active).gameObject.AddComponent<Text>();
        label.text = text;
        // Labels are white with the given alpha. At alpha 0, Host.Show leaves them out.
        label.color = new Color(1f, 1f, 1f, alpha);
        return label;
    }

    static Image Img(Transform parent, string name, string sprite, float w = 0f, float h = 0f, bool active = true)
    {
        var image = Ui(name, parent, w, h, active).gameObject.AddComponent<Image>();
        if (sprite != null)
        {
            // With no sprite name, the image has no sprite. Host.Show then lists it as an image
            // only if the object has no Button, so sprite-less buttons show just "[button]".
            image.sprite = Pic(sprite);
        }
        return image;
    }

    static InputField Field(Transform parent, string name)
    {
        var field = Img(parent, name, "input_field").gameObject.AddComponent<InputField>();
        field.textComponent = Label(field.transform, "Text", "");
        // The input's text child is black.
        field.textComponent.color = Color.black;
        return field;
    }

    // A button wired (persistent call) to target.method; back: answers the Android back key; sound: clicks with eSounds.Click.
    static Button Btn(Transform parent, string name, Object target, string method, object arg = null, bool back = false, bool sound = false, bool active = true)
    {
        var go = Img(parent, name, null, active: active).gameObject;
        var button = go.AddComponent<Button>();
        if (target != null)
        {
            // With no target, the button gets no persistent call here. AppBtn, ButtonHolder and
            // the app buttons wire theirs afterwards.
            button.onClick.AddPersistentListener(target, method, arg);
        }
        if (back)
        {
            go.AddComponent<AndroidBackButtonHandler>();
        }
        if (sound)
        {
            Set(go.AddComponent<SoundButton>(), "_sound", eSounds.Click);
        }
        return button;
    }

    static Button AppBtn(Transform parent, string name, string method, bool back = false, bool sound = false)
    {
        var button = Btn(parent, name, null, null, null, back, sound);
        // The method name is recorded here and bound to AppController once Build has created it.
        appWires.Add((button, method));
        return button;
    }

    // A Toggle with a ToggleButtonView showing an on or an off icon; its value change calls target.method(bool).
    static ToggleButtonView Switch(Transform parent, string name, Object target, string method)
    {
        var go = Ui(name, parent).gameObject;
        var toggle = go.AddComponent<Toggle>();
        toggle.isOn = true;
        var view = go.AddComponent<ToggleButtonView>();
        view.iconOn = Img(go.transform, "On", name.ToLowerInvariant() + "_on");
        // Icon sprites come from the lowercased name, so "Music" uses "music_on" and "music_off".
        // The off icon starts inactive, matching the switch starting on.
        view.iconOff = Img(go.transform, "Off", name.ToLowerInvariant() + "_off", active: false);
        view.soundOn = view.soundOff = eSounds.Click;
        Set(view, "_value", true);
        toggle.onValueChanged.AddPersistentListener(target, method);
        return view;
    }

    // A dialog root: view component, a "Panel" (the view's panel field if it has one) with a text and buttons wired to the view.
    static T Dialog<T>(GameObject root, string message, out Transform panelTransform, params string[] buttons) where T : Component
    {
        var view = root.AddComponent<T>();
        var panel = Img(root.transform, "Panel", "popup");
        panelTransform = panel.transform;
        Label(panel.transform, "Text", message);
        // The buttons come as label and method pairs. For ("Yes","OnYes","No","OnNo"), i is 0 and
        // then 2, so only "No" gets back, because 2 equals the length minus 2.
        for (int i = 0; i < buttons.Length; i += 2)
        {
            Btn(panel.transform, buttons[i], view, buttons[i + 1], back: i == buttons.Length - 2, sound: true);
        }
        // Only a public field named "panel" is found here; views without one skip this step.
        typeof(T).GetField("panel")?.SetValue(view, panel.gameObject);
        return view;
    }

    static AudioSource Audio(Transform parent, string name, AudioClip clip = null)
    {
        var source = Node(name, parent).AddComponent<AudioSource>();
        source.clip = clip;
        return source;
    }

    /// <summary>
    /// The clip has one channel and 4410 samples at 44100 per second, so it lasts a tenth of a
    /// second.
    /// </summary>
    static AudioClip Clip(string name) => AudioClip.Create(name, 4410, 1, 44100, false);

    // A blank picture standing for the named sprite.
    static Sprite Pic(string name)
    {
        var texture = new Texture2D(4, 4) { name = name };
        // The sprite covers the whole 4 by 4 texture, with its pivot at the centre.
        return Sprite.Create(texture, new Rect(0f, 0f, 4f, 4f), new Vector2(0.5f, 0.5f));
    }
}
