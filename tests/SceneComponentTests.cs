/*
 * Tests single VR scene components in a simulated engine. Each test resets the engine and builds a
 * small inactive scene holding a camera rig, gaze input and a crosshair. It then adds the
 * component under test, with most serialized fields set by name through reflection, activates the
 * root, and advances time with Step, Run and Gaze. Begin must come first, since it resets engine
 * state and creates the root that every other object hangs under. Services is added only for
 * components that reach the application, and Dispose fails any test whose engine callbacks threw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UIPrimitives;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using ValroLin;
using ValroLin.DataService.Models;
using ValroLin.UI;
using Xunit;
using static Example.Scene;
using static UnityEngine.EngineHost;
using Button = ValroLin.Input.Button;
using Image = UnityEngine.UI.Image;

namespace Tests
{
    // Scene components the engine starts: each test builds the small scene holding one, wakes it, runs frames and input.
    public class SceneComponentTests : IDisposable
    {
        /// <summary>
        /// root stays inactive while components are added, so their Awake and Start run only once a
        /// test activates it. r is root's transform, and head is the camera anchor that gaze,
        /// placement and look-down checks follow.
        /// </summary>
        GameObject root;
        Transform r, head;
        /// <summary>
        /// Kept in a field because the Input test reads the crosshair's state as buttons are gazed
        /// at.
        /// </summary>
        Crosshair crosshair;

        // Under an inactive root: the Oculus rig whose head is the main camera, gaze input and the crosshair.
        void Begin()
        {
            // Reset clears whatever a previous test left in the simulated engine. The VR device
            // name is set after it, so components reading it during startup see a loaded headset.
            Reset();
            UnityEngine.VR.VRSettings.loadedDeviceName = "Oculus";
            root = new GameObject("Scene");
            root.SetActive(false);
            r = root.transform;
            var rig = Obj("OVRCameraRig", r);
            head = Obj("CenterEyeAnchor", rig.transform, typeof(Camera)).transform;
            // The MainCamera tag lets lookups of the main camera find the head.
            head.tag = "MainCamera";
            var headset = Obj("HeadsetManager", r).AddComponent<HeadsetManager>();
            // The headset manager's rig and head fields are set by name because they are not
            // public.
            Set(headset, "ovrCameraRig", rig);
            Set(headset, "ovrHead", head);
            Obj("EventSystem", r, typeof(EventSystem), typeof(ValroLin.Input.InputHandler));
            // The anchor tagged Crosshair sits under the head, so it turns with the view.
            Obj("CrosshairAnchor", head).tag = "Crosshair";
            var go = Obj("Crosshair", r, typeof(MeshRenderer));
            Renderer(go);
            Renderer(Obj("Reticle", go.transform, typeof(MeshRenderer), typeof(CardboardReticle)));
            crosshair = go.AddComponent<Crosshair>();
            crosshair.crosshairRenderer = go.GetComponent<MeshRenderer>();
            (crosshair.normalTex, crosshair.animatedTex) = (new Texture2D(1, 1), new Texture2D(1, 1));
            crosshair.message = Txt("Message", go.transform, "");
        }

        // The app's service locator, present but not started (its Start runs the whole app).
        void Services()
        {
            var holder = Obj("Services", r);
            holder.SetActive(false);
            // Writing the private static instance field makes Application.Instance return this
            // component, even though its startup never runs.
            typeof(ValroLin.Application).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, holder.AddComponent<ValroLin.Application>());
        }

        // Every test ends with nothing thrown in the engine's callbacks.
        public void Dispose() => Assert.Empty(Exceptions);

        /// <summary>
        /// Sets a field and returns the value, so a component can be created, injected and kept in
        /// one expression.
        /// </summary>
        static T Put<T>(object target, string name, T value) { Set(target, name, value); return value; }
        /// <summary>
        /// Registers go under a Resources path, so code that loads that path receives this object;
        /// returns go for chaining.
        /// </summary>
        static GameObject Template(string path, GameObject go) { Resources.Register(path, go); return go; }
        /// <summary>
        /// Points gaze input at go, or at nothing when go is null, and then runs the engine for the
        /// given seconds.
        /// </summary>
        static void Gaze(GameObject go, float seconds) { GazeTarget = go; Run(seconds); }
        static string Label(Component c) => c.GetComponentInChildren<Text>().text;
        /// <summary>
        /// Tolerance is 0.05 either side for floats, and 0.05 as a straight-line distance for
        /// vectors.
        /// </summary>
        static void Near(float expected, float actual) => Assert.InRange(actual, expected - 0.05f, expected + 0.05f);
        static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.05f, expected + " vs " + actual);

        [Fact]
        public void Crosshair_FollowsHeadSetsStatesAnimatesTooltipAndFadesWhenHidden()
        {
            Begin();
            // Activating the root runs the components' startup, and one short step lets them
            // process a first frame.
            root.SetActive(true);
            Step(0.1f);
            // The same material object is checked after every state change, so texture swaps must
            // happen on it.
            var material = crosshair.crosshairRenderer.material;
            // With the head turned 90 degrees to face +x, two seconds later the crosshair sits
            // 4.96 units along the view and faces the same way.
            head.rotation = Quaternion.Euler(0, 90, 0);
            crosshair.SetState(Crosshair.CrosshairState.ReticalLarge);
            Run(2);
            Near(head.position + head.forward * 4.96f, crosshair.transform.position);
            Near(head.forward, crosshair.transform.forward);
            // The large reticle state sets the ring's inner and outer diameters to 1.5 and 2.
            var ring = crosshair.GetComponentInChildren<CardboardReticle>().materialComp;
            Near(1.5f, ring.GetFloat("_InnerDiameter"));
            Near(2f, ring.GetFloat("_OuterDiameter"));
            crosshair.SetState(Crosshair.CrosshairState.Animated);
            Assert.Same(crosshair.animatedTex, material.mainTexture);

            crosshair.SetTooltipText("Loading");
            var seen = new List<string>();
            // Each 0.31-second step adds one dot, up to four, then wraps back to the bare text, so
            // five steps show one to four dots and then none.
            for (int i = 0; i < 5; i++) { Step(0.31f); seen.Add(crosshair.message.text); }
            Assert.Equal(new[] { "Loading.", "Loading..", "Loading...", "Loading....", "Loading" }, seen);

            crosshair.SetState(Crosshair.CrosshairState.Dot);
            Assert.Same(crosshair.normalTex, material.mainTexture);
            // Hidden fades the crosshair's alpha below 0.05 within three seconds. Looking down 45
            // degrees brings it back above 0.95 without SetHidden(false) being called.
            crosshair.SetHidden(true);
            Run(3);
            Assert.True(material.color.a < 0.05f);
            head.rotation = Quaternion.Euler(45, 0, 0);
            Run(2);
            Assert.True(material.color.a > 0.95f);
        }

        [Fact]
        public void Toast_ShowsTextInFrontOfCameraSizesBackingAndFades()
        {
            Begin();
            // The toast's rect and text are injected before activation, and the text starts fully
            // transparent.
            var toast = Obj("Toast", r).AddComponent<Toast>();
            var rect = Put(toast, "toastRect", Obj("Rect", toast.transform, typeof(UIRect), typeof(UIColorAnimator)).GetComponent<UIRect>());
            var text = Put(toast, "toastText", Txt("Text", toast.transform, ""));
            text.gameObject.AddComponent<UIColorAnimator>();
            text.rectTransform.sizeDelta = new Vector2(200, 40);
            // With the head facing +x the toast appears about 1.334 units along x. For a 200 by 40
            // text, the backing grows to 223.2 by 50, which is 23.2 wider and 10 taller.
            head.rotation = Quaternion.Euler(0, 90, 0);
            root.SetActive(true);
            Step(0.1f);
            Assert.Equal(0, text.color.a);

            toast.StartToast("Welcome", 2);
            Step(0.1f);
            Assert.Equal("Welcome", text.text);
            Near(new Vector3(1.334f, 0, 0), toast.transform.position);
            Near(new Vector3(223.2f, 50, 0), rect.rectTransform.sizeDelta);
            // At 0.9 seconds into the 2-second toast the text is mid-fade. After 2 seconds in
            // total, text and backing alpha add up to 0 to three decimals.
            Run(0.9f);
            Assert.InRange(text.color.a, 0.05f, 0.95f);
            Run(1.1f);
            Assert.Equal(0, text.color.a + rect.color.a, 3);
        }

        [Fact]
        public void CameraFader_MovesAlphaThroughItsStates()
        {
            Begin();
            var fader = Obj("Fader", head).AddComponent<CameraFader>();
            (fader.FaderMaterial, fader.FadeTime, fader.FadeOutInPause) = (Material(), 1, 0.5f);
            root.SetActive(true);
            Step(0.1f);
            // FaderAlpha starts at 0. FadeOut with FadeTime 1 reaches 0.5 after half a second and
            // full opacity, written into the material, by 1.1 seconds.
            Assert.Equal(0, fader.FaderAlpha);
            fader.FadeOut();
            Run(0.5f);
            Near(0.5f, fader.FaderAlpha);
            Run(0.6f);
            Assert.Equal(1, fader.FaderMaterial.color.a);
            fader.FadeIn();
            Run(1.1f);
            Assert.Equal(0, fader.FaderAlpha);
            // FadeOutThenIn reaches 1 after one fade time, then needs the 0.5-second pause and one
            // more fade time back to 0. The two runs total 1.1 + 1.7 = 2.8 seconds, which covers 1
            // + 0.5 + 1.
            fader.FadeOutThenIn();
            Run(1.1f);
            Assert.Equal(1, fader.FaderAlpha);
            Run(1.7f);
            Assert.Equal(0, fader.FaderAlpha);
            // SetOut and SetIn jump straight to 1 and 0 without running any frames.
            fader.SetOut();
            Assert.Equal(1, fader.FaderAlpha);
            fader.SetIn();
            Assert.Equal(0, fader.FaderAlpha);
        }

        [Fact]
        public void RoomAndTheater_HideAndShowOnKeysFlashAndRestoreOnPauseAndQuit()
        {
            Begin();
            var room = Obj("Room", r).AddComponent<Room>();
            // The room's seven materials are injected by name, each field being the name plus
            // "Material".
            foreach (var name in new[] { "floor", "wall", "matteDark", "matte", "metal", "logo", "light" }) Set(room, name + "Material", Material());
            var ui = new[] { Obj("RoomUI", r), Obj("TheaterUI", r), Obj("TheaterLogo", r) };
            Set(room, "roomUIGameObject", ui[0]);
            Set(room, "roomFlashingColor", Color.red);
            var theater = Obj("Theater", r).AddComponent<Theater>();
            Set(theater, "theaterUIGameObject", ui[1]);
            Set(theater, "theaterLogoObject", ui[2]);
            root.SetActive(true);
            Material wall = Get<Material>(room, "wallMaterial"), matte = Get<Material>(room, "matteMaterial");

            // Pressing H deactivates all three UI objects at once and fades the materials. Matte
            // is mid-fade after one second, and after 2.5 seconds the wall multiplier, matte alpha
            // and light alpha all reach 0. Pressing S brings everything back.
            UnityEngine.Input.PressKey(KeyCode.H);
            Run(1);
            Assert.DoesNotContain(ui, go => go.activeSelf);
            Assert.InRange(matte.color.a, 0.05f, 0.95f);
            Run(1.5f);
            Assert.Equal(0, wall.GetFloat("_AlphaMultiplier") + matte.color.a + Get<Material>(room, "lightMaterial").color.a);
            UnityEngine.Input.PressKey(KeyCode.S);
            Run(2.5f);
            Assert.All(ui, go => Assert.True(go.activeSelf));
            Assert.Equal(1, wall.GetFloat("_AlphaMultiplier"));

            // With the room hidden, flashing toward red cycles the wall colour. Within one second
            // of 30 steps, its green channel dips below 0.1 and rises above 0.9.
            UnityEngine.Input.PressKey(KeyCode.H);
            room.SetFlashing(true);
            var green = new List<float>();
            for (int i = 0; i < 30; i++) { Step(1f / 30); green.Add(wall.color.g); }
            Assert.True(green.Min() < 0.1f && green.Max() > 0.9f);
            // Pausing restores white walls and full matte alpha immediately, and the next step
            // resumes flashing. Quit restores white again.
            Pause(true);
            Assert.Equal((Color.white, 1f), (wall.color, matte.color.a));
            Step(0.2f);
            Assert.NotEqual(Color.white, wall.color);
            Quit();
            Assert.Equal(Color.white, wall.color);
        }

        [Fact]
        public void Desk_ShrinksOnItsButtonExpandsLookingDownRecoloursAndHoldsCircles()
        {
            Begin();
            Services();
            var go = Obj("DeskRoot", r, typeof(UITransformAnimator), typeof(Desk_Transform));
            Obj("Desk", go.transform);
            var canvas = Obj("Canvas", go.transform, typeof(Desk_Canvas));
            var color = go.AddComponent<Desk_Color>();
            var gradient = Put(color, "colorGradient", new Gradient());
            gradient.SetKeys(new[] { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.blue, 1) }, new[] { new GradientAlphaKey(1, 0) });
            // Nine materials keyed by name: the seven desk ones plus pano and portalRim, each
            // injected into Desk_Color as name plus "Material".
            var materials = new[] { "Open", "Inside", "ClosedBase", "ClosedGlass", "Hover", "Overlay", "ScreenOutline" }.Select(n => "desk" + n)
                .Concat(new[] { "pano", "portalRim" }).ToDictionary(n => n, n => Put(color, n + "Material", Material()));
            var desk = go.AddComponent<Desk>();
            Set(desk, "buttonHolderTransform", go.transform);
            var buttons = new[] { "home", "back", "shrink" }.Select(n => Put(desk, n + "Button", Obj(n, go.transform, typeof(BoxCollider), typeof(Button)).GetComponent<Button>())).ToArray();
            var faces = new[] { "XPositive", "XNegative", "YPositive", "YNegative", "ZPositive", "ZNegative" };
            // Each skybox face is filled with its own red level i/6. The cubemap check below
            // therefore shows the faces were copied in order, XPositive to ZNegative matching
            // CubemapFace 0 to 5.
            var skybox = faces.Select((f, i) => { var t = Put(desk, "skybox" + f, new Texture2D(2, 2)); t.SetPixels(Enumerable.Repeat(new Color(i / 6f, 0, 0), 4).ToArray()); return t; }).ToArray();
            var dock = Obj("Dock", r, typeof(MeshRenderer), typeof(Dock)).GetComponent<Renderer>();
            Renderer(dock.gameObject);
            // The circle template is registered so CreateCircle has something to instantiate.
            Template("UI/UIPrimitives/UICircle_TextHolder", Obj("UICircle_TextHolder", r, typeof(UICircle)));
            root.SetActive(true);
            var cubemap = new Cubemap(2, TextureFormat.RGB24, false);
            desk.Init(cubemap);
            Step(0.1f);
            for (int i = 0; i < 6; i++) Assert.Equal(skybox[i].GetPixel(0, 0), cubemap.GetPixel((CubemapFace)i, 0, 0));

            // Gazing at the shrink button for 1.1 seconds triggers it. The button hides, the home
            // and back colliders turn off, and the dock emission becomes 1; once gaze leaves, the
            // desk settles at 0.45 scale.
            desk.SetShrinkButtonVisible(true);
            Gaze(buttons[2].gameObject, 1.1f);
            Assert.False(buttons[2].gameObject.activeSelf || buttons[0].GetComponent<Collider>().enabled || buttons[1].GetComponent<Collider>().enabled);
            Assert.Equal(1, dock.material.GetFloat("_Emission"));
            Gaze(null, 2.1f);
            Near(Vector3.one * 0.45f, go.transform.localScale);
            // Looking 60 degrees down expands the desk back to full scale, brings back the buttons
            // and clears the dock emission.
            head.rotation = Quaternion.Euler(60, 0, 0);
            Run(2.1f);
            Assert.True(buttons[2].gameObject.activeSelf && buttons[0].GetComponent<Collider>().enabled);
            Near(Vector3.one, go.transform.localScale);
            Assert.Equal(0, dock.material.GetFloat("_Emission"));

            // Hub percent 1 moves the desk colours to the gradient's end, blue, over about a
            // second. Closed glass becomes blue darkened 45% toward black, and the overlay alpha
            // becomes 0.5.
            desk.SetHubPercent(1);
            Run(0.5f);
            Assert.InRange(materials["deskOpen"].color.r, 0.1f, 0.9f);
            Run(0.6f);
            Assert.Equal((Color.blue, Color.blue, 0.5f), (materials["deskOpen"].color, materials["pano"].GetColor("_RimColor"), materials["deskOverlay"].color.a));
            Assert.Equal(Color.Lerp(Color.blue, Color.black, 0.45f), materials["deskClosedGlass"].color);

            // Circles are parented under the desk canvas. DestroyCircle takes effect by the next
            // frame, after which the destroyed object compares equal to null.
            var circle = desk.CreateCircle();
            Assert.Same(canvas.transform, circle.transform.parent);
            desk.DestroyCircle(circle);
            Step(0.1f);
            Assert.True(circle == null);
        }

        [Fact]
        public void Screen_PlacesLettersReportsSelectionLaysOutBreadcrumbsAndSetsTitles()
        {
            Begin();
            Services();
            var screen = Obj("Screen", r).AddComponent<ValroLin.UI.Screen>();
            ((RectTransform)Obj("Canvas", screen.transform, typeof(RectTransform), typeof(Canvas)).transform).sizeDelta = new Vector2(1000, 500);
            var letters = Put(screen, "letters", Obj("Letters", screen.transform).AddComponent<Letters>());
            var crumbs = Put(screen, "breadcrumbs", Obj("Breadcrumbs", screen.transform).AddComponent<Breadcrumbs>());
            var titles = new[] { "locationTitle", "stopTitle" }.Select(n => Put(screen, n, Txt("Text", r, "").gameObject.AddComponent<Title>())).ToArray();
            Txt("Label", Template("UI/Screen/Letter", Obj("Letter", r, typeof(BoxCollider), typeof(Button), typeof(Letter))).transform, "");
            var crumb = Template("UI/Screen/Breadcrumb", Obj("Breadcrumb", r, typeof(Breadcrumb)));
            Txt("Text", crumb.transform, "").rectTransform.sizeDelta = new Vector2(100, 30);
            Obj("Breadcrumb_Anchor", crumb.transform);
            var text = Txt("Text", r, "");
            var holder = text.gameObject.AddComponent<ValroLin.MVC.View.TextHolder>();
            Set(holder, "text", text);
            Set(holder, "anchorTransform", holder.transform);
            root.SetActive(true);
            var selected = new List<char>();
            // Selections are recorded in the order the callback reports them.
            screen.OnLetterSelected = selected.Add;

            // SetLetters puts an ALL letter in front of the given ones, and letter A lands 0.1548
            // below centre at the list radius.
            screen.SetLetters(new[] { 'A', 'B' });
            var placed = letters.GetComponentsInChildren<Letter>();
            Assert.Equal(new[] { "ALL", "A", "B" }, placed.Select(Label));
            Near(new Vector3(0, -0.1548f, ValroLin.MVC.View.ContentView.LIST_RADIUS), placed[1].transform.position);
            // Selecting B after A leaves only the last gazed letter selected, while the callback
            // has seen both.
            Gaze(placed[1].gameObject, 1.1f);
            Gaze(placed[2].gameObject, 1.1f);
            Assert.Equal(new[] { 'A', 'B' }, selected);
            Assert.True(!placed[1].IsSelected && placed[2].IsSelected);
            // A new letter set replaces the old letters after one frame.
            screen.SetLetters(new[] { 'C' });
            Step(0.1f);
            Assert.Equal(new[] { "ALL", "C" }, letters.GetComponentsInChildren<Letter>().Select(Label));

            // Breadcrumbs are passed innermost first and laid out from Home outward. Every crumb
            // after the first gets a " > " prefix and sits further right, and shorter lists drop
            // the extra crumbs.
            screen.SetBreadcrumbs(new[] { "Library", "Campus", "Home" });
            Run(0.2f);
            var laid = crumbs.GetComponentsInChildren<Breadcrumb>();
            Assert.Equal(new[] { "Home", " > Campus", " > Library" }, laid.Select(Label));
            Assert.True(laid[0].transform.position.x < laid[1].transform.position.x && laid[1].transform.position.x < laid[2].transform.position.x);
            screen.SetBreadcrumbs(new[] { "Hall", "Home" });
            Run(0.2f);
            Assert.Equal(new[] { "Home", " > Hall" }, crumbs.GetComponentsInChildren<Breadcrumb>().Select(Label));
            screen.SetBreadcrumbs(new[] { "Home" });
            Run(0.2f);
            Assert.Equal(new[] { "Home" }, crumbs.GetComponentsInChildren<Breadcrumb>().Select(Label));

            // Titles are prettified: "Realestate" becomes "Real Estate", and a 40-character stop
            // title is cut to 27 characters plus "...".
            screen.SetLocationTitle("Realestate");
            screen.SetStopTitle(new string('x', 40));
            Assert.Equal(new[] { "Real Estate", new string('x', 27) + "..." }, titles.Select(Label));
            // TextHolder applies the same naming and, for "Live Events", sets font size 41. It
            // shows "Untitled" for null.
            holder.SetText("Liveevents");
            Assert.Equal(("Live Events", 41), (text.text, text.fontSize));
            holder.SetText(null);
            Assert.Equal("Untitled", text.text);
        }

        [Fact]
        public void Logo_AppearsAfterDelayInFrontOfCursorAndHides()
        {
            Begin();
            var logo = Obj("Logo", r).AddComponent<Logo>();
            Set(logo, "logoPrefab", Template("logo", Obj("Brand", r)));
            root.SetActive(true);
            Run(2);
            // Show(1) waits one second: no clone exists at 0.8 seconds. At 1.1 seconds the clone
            // exists, unparented, 24.96 units in front of the head and facing back toward it.
            logo.Show(1);
            Run(0.8f);
            Assert.Null(GameObject.Find("Brand(Clone)"));
            Run(0.3f);
            var shown = GameObject.Find("Brand(Clone)");
            Assert.Null(shown.transform.parent);
            Near(new Vector3(0, 0, 24.96f), shown.transform.position);
            Near(Vector3.back, shown.transform.forward);
            // Hide destroys the shown clone by the next frame.
            logo.Hide();
            Step(0.1f);
            Assert.True(shown == null);

            // Hiding during the delay cancels the pending show, so no clone appears afterwards.
            logo.Show(1);
            Run(0.5f);
            logo.Hide();
            Run(1);
            Assert.Null(GameObject.Find("Brand(Clone)"));
        }

        [Fact]
        public void MediaVideoSpherical_StopsListeningToThePlayerWhenHidden()
        {
            Begin();
            Services();
            // The media player backend is registered before the video player component exists.
            AndroidMediaPlayer.Register();
            var player = Obj("VideoPlayer", r).AddComponent<ValroLin.Services.Video.VideoPlayer>();
            var control = player.gameObject.AddComponent<ValroLin.Services.Video.VideoControl>();
            (control.Title, control.stopTitle) = (Txt("Title", player.transform, ""), Txt("Stop", player.transform, ""));
            Set(control, "bufferingMessage", control.Title.gameObject);
            var media = Obj("Video", r, typeof(UITransformAnimator)).AddComponent<MediaVideoSpherical>();
            Renderer(Obj("Screen", media.transform, typeof(MeshRenderer)));
            media.MonoScopicMat = Material();
            root.SetActive(true);
            // Show is followed at once by Hide. After 2.1 seconds the media object is destroyed,
            // and the player's private OnStateChanged event, read through reflection, has no
            // handlers left.
            media.Show(new ValroLin.MVC.Controller.MediaViewModel(new List<string> { "file:///clip.mp4" }, "", "Clip"), Quaternion.identity, m => { });
            media.Hide();
            Run(2.1f);
            Assert.True(media == null);
            Assert.Null(player.GetType().GetField("OnStateChanged", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(player));
        }

        [Fact]
        public void CategoryMover_TogglesMenuOnClickAndClosesWhenHeadLevels()
        {
            Begin();
            Services();
            var elements = Obj("UIElements", r, typeof(Animator)).GetComponent<Animator>();
            var mover = Obj("CategoryMover", r, typeof(Animator)).AddComponent<CategoryMover>();
            (mover.gazeButton, mover.UIElementsAnimator) = (Btn("Categories", mover.transform), elements);
            var anim = mover.GetComponent<Animator>();
            var pushed = new List<bool>();
            // The listener is kept in a variable so that the same delegate can be removed in
            // finally. OnPushBack is static and would otherwise outlive this test.
            CategoryMover.PushBackHandler listener = pushed.Add;
            CategoryMover.OnPushBack += listener;
            try
            {
                root.SetActive(true);
                // With the head tilted 30 degrees, a gaze click opens the menu: Active is set and
                // the UI elements get Back. Levelling the head closes it, and the push-back event
                // reports true and then false.
                head.rotation = Quaternion.Euler(30, 0, 0);
                Gaze(mover.gazeButton.gameObject, 1.1f);
                Gaze(null, 0.5f);
                Assert.True(anim.GetBool("Active") && !anim.GetBool("Inactive") && elements.GetBool("Back"));
                Assert.Same(mover, ValroLin.Application.Instance.Resolve<CategoryMover>());
                head.rotation = Quaternion.identity;
                Step(0.1f);
                Assert.True(!anim.GetBool("Active") && anim.GetBool("Inactive") && !elements.GetBool("Back"));
                Assert.Equal(new[] { true, false }, pushed);
            }
            finally { CategoryMover.OnPushBack -= listener; }
        }

        [Fact]
        public void HomeButtonGeneric_FillsOnGazeClearsOnExitAndSwitchesOff()
        {
            Begin();
            var go = Obj("HomeButton", r, typeof(MeshRenderer), typeof(BoxCollider));
            Renderer(go);
            var button = go.AddComponent<HomeButton_Generic>();
            int selected = 0;
            button.OnSelectedDelegate = () => selected++;
            root.SetActive(true);
            var material = go.GetComponent<Renderer>().material;
            // The fill tracks gaze time: 0.5 seconds gives _Selected near 0.5 and leaving resets
            // it to 0. Holding for 1.1 seconds selects exactly once.
            Gaze(go, 0.5f);
            Near(0.5f, material.GetFloat("_Selected"));
            Gaze(null, 0.1f);
            Assert.Equal(0, material.GetFloat("_Selected"));
            Gaze(go, 1.1f);
            Assert.Equal(1, selected);
            Gaze(null, 0.1f);
            // Switching the button off disables its collider and renderer, so gaze no longer fills
            // it until it is switched back on.
            button.SetActive(false);
            Assert.False(go.GetComponent<Collider>().enabled || go.GetComponent<Renderer>().enabled);
            Gaze(go, 0.5f);
            Assert.Equal(0, material.GetFloat("_Selected"));
            button.SetActive(true);
            Assert.True(go.GetComponent<Collider>().enabled && go.GetComponent<Renderer>().enabled);
        }

        [Fact]
        public void Input_ActionsClickButtonsThatFillEachWayAndDrainAndToggleFlips()
        {
            Begin();
            var input = Obj("Input", r).AddComponent<ValroLin.Input.Input>();
            // Six buttons are injected by field name, and each of the first five gets a different
            // fill type so every fill path is checked.
            var buttons = new[] { "home", "back", "hide", "nextStop", "previousStop", "supplementalMedia" }
                .Select(n => Put(input, n + "Button", Obj(n, input.transform, typeof(BoxCollider), typeof(Button)).GetComponent<Button>())).ToArray();
            // Adds a child holding a component of type T to serve as button i's fill.
            T Fill<T>(int i) => Obj("Fill", buttons[i].transform, typeof(T)).GetComponent<T>();
            (buttons[0].fillType, buttons[0].fillRenderer) = (Button.FillType.Renderer, Fill<MeshRenderer>(0));
            Renderer(buttons[0].fillRenderer.gameObject);
            (buttons[1].fillType, buttons[1].fillMaterial) = (Button.FillType.Material, Material());
            (buttons[2].fillType, buttons[2].fillUIRect) = (Button.FillType.UIRect, Fill<UIRect>(2));
            (buttons[3].fillType, buttons[3].fillUICircle) = (Button.FillType.UICircle, Fill<UICircle>(3));
            (buttons[4].fillType, buttons[4].fuseImage) = (Button.FillType.Unity, Fill<Image>(4));
            // The last button is set to Unity fill with no image, and the test later expects its
            // fill type to end as None.
            buttons[5].fillType = Button.FillType.Unity;
            // Readers for the first five buttons' fill, each on a 0 to 1 scale; the circle's angle
            // is divided by 360.
            Func<float>[] fills =
            {
                () => buttons[0].fillRenderer.material.GetFloat("_Selected"), () => buttons[1].fillMaterial.GetFloat("_Selected"),
                () => buttons[2].fillUIRect.fillPercentX, () => buttons[3].fillUICircle.angle / 360f, () => buttons[4].fuseImage.fillAmount,
            };
            var toggle = Obj("Toggle", r, typeof(BoxCollider), typeof(MeshRenderer), typeof(ValroLin.Input.Toggle)).GetComponent<ValroLin.Input.Toggle>();
            Renderer(toggle.gameObject);
            toggle.fillRenderer = toggle.GetComponent<Renderer>();
            root.SetActive(true);
            var clicked = new List<string>();
            (input.HomeAction, input.BackAction, input.HideAction) = (() => clicked.Add("Home"), () => clicked.Add("Back"), () => clicked.Add("Hide"));
            (input.NextStopAction, input.PreviousStopAction, input.SupplementalMediaAction) = (() => clicked.Add("Next"), () => clicked.Add("Previous"), () => clicked.Add("Supplemental"));

            // For each button, half a second of gaze fills it halfway and shows the large reticle.
            // Leaving drains it and returns to the dot, and 1.1 seconds clicks it, so the actions
            // fire once each in button order.
            for (int i = 0; i < buttons.Length; i++)
            {
                Gaze(buttons[i].gameObject, 0.5f);
                if (i < 5) Near(0.5f, fills[i]());
                Assert.Equal(Crosshair.CrosshairState.ReticalLarge, crosshair.currentState);
                Gaze(null, 0.5f);
                if (i < 5) Assert.True(fills[i]() <= 0.01f);
                Assert.Equal(Crosshair.CrosshairState.Dot, crosshair.currentState);
                Gaze(buttons[i].gameObject, 1.1f);
            }
            Assert.Equal(new[] { "Home", "Back", "Hide", "Next", "Previous", "Supplemental" }, clicked);
            Assert.Equal(Button.FillType.None, buttons[5].fillType);

            // The toggle flips on each completed gaze: on first with _Toggled 1, then off with 0.
            foreach (var on in new[] { true, false })
            {
                Gaze(toggle.gameObject, 1.1f);
                Assert.Equal((on, on ? 1f : 0f), (toggle.isToggled, toggle.fillRenderer.material.GetFloat("_Toggled")));
                Gaze(null, 0.5f);
            }
        }

        [Fact]
        public void SetRenderQueue_GivesListedQueuesToMaterials()
        {
            Begin();
            var go = Obj("Glass", r, typeof(MeshRenderer));
            go.GetComponent<Renderer>().sharedMaterials = new[] { Material(), Material(), Material() };
            // Only two queues are listed for three materials, so the third keeps its default queue
            // of 2000.
            Set(go.AddComponent<SetRenderQueue>(), "m_queues", new[] { 3000, 3100 });
            root.SetActive(true);
            Assert.Equal(new[] { 3000, 3100, 2000 }, go.GetComponent<Renderer>().materials.Select(m => m.renderQueue));
        }

        // The six-value Institution constructor writes into the model's JSON, which the JSON constructor sets first.
        class JsonInstitution : Institution
        {
            public JsonInstitution() { json = new SimpleJSON.JSONClass(); Init(7, "uni", "Uni", "2", "", false); }
        }

        [Fact]
        public void Analytics_SetsUserIdFromDeviceAndRecordsOneEventPerCall()
        {
            Begin();
            var analytics = Obj("Analytics", r).AddComponent<ValroLin.Analytics>();
            root.SetActive(true);
            // After startup, the user id equals a fixed expected string for the simulated device.
            Step(0.1f);
            Assert.Equal("NGYxYzJiN2E5ZDBlNGIzYzhhNmY1ZTJkMWMwYjlhODc=", UnityEngine.Analytics.Analytics.userId);

            var stop = new Stop(5, "Lobby", 9, null, null);
            stop.PanoramaIDs.UnionWith(new[] { 1, 2 });
            stop.CubicPanoramaIDs.Add(3);
            // Each call records exactly one event, in call order, and all values are compared as
            // strings in insertion order.
            analytics.CategorySelected(new Category("college"));
            analytics.InstitutionSelected(new JsonInstitution());
            analytics.LocationSelected(new Location(3, 7, "Library", true, ""));
            analytics.StopSelected(stop);
            analytics.BackAction();
            analytics.HomeAction();
            var events = UnityEngine.Analytics.Analytics.events;
            Assert.Equal(new[] { "Selected_Category", "Selected_Institution", "Selected_Location", "Selected_Stop", "Action_Back", "Action_Home" }, events.Select(e => e.Key));
            // The category "college" is reported capitalised as "College".
            Assert.Equal("College", events[0].Value["CategoryName"]);
            Assert.Equal(new object[] { "Uni", "7", "2", "uni", "0" }, events[1].Value.Values);
            Assert.Equal(new object[] { "Library", "3", "0" }, events[2].Value.Values);
            Assert.Equal(new object[] { "Lobby", "5", "9", "0", "2", "0" }, events[3].Value.Values);
            Assert.Empty(events[4].Value);
        }

        [Fact]
        public void RawTextureTest_LoadsStreamingAssetFileIntoTextureOnRenderer()
        {
            Begin();
            var folder = Directory.CreateTempSubdirectory().FullName;
            // The file is 160 bytes: 128 plus 4 by 2 pixels at 4 bytes each for RGBA32. The assert
            // expects every one of those bytes as the texture's raw data.
            var bytes = Enumerable.Range(0, 128 + 4 * 2 * 4).Select(i => (byte)i).ToArray();
            File.WriteAllBytes(Path.Combine(folder, "out.pvr"), bytes);
            // streamingAssetsPath is pointed at the temp folder so the component reads out.pvr
            // from there.
            UnityEngine.Application.streamingAssetsPath = folder;
            var go = Obj("Quad", r, typeof(MeshRenderer));
            Renderer(go);
            var test = go.AddComponent<RawTextureTest>();
            (test.width, test.height, test.textureFormat) = (4, 2, TextureFormat.RGBA32);
            root.SetActive(true);
            Run(1);
            var texture = (Texture2D)go.GetComponent<Renderer>().material.mainTexture;
            Assert.Equal((4, 2, TextureFormat.RGBA32), (texture.width, texture.height, texture.format));
            Assert.Equal(bytes, texture.GetRawTextureData());
            Directory.Delete(folder, true);
        }

        [Fact]
        public void NewModeltest_StartsFromPlatformAndDevice()
        {
            Begin();
            // Only startup is exercised: the test passes if one frame runs and Dispose finds no
            // exceptions.
            Obj("NewModeltest", r, typeof(NewModeltest));
            root.SetActive(true);
            Step(0.1f);
        }
    }
}
