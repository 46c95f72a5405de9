using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UIPrimitives;
using UnityEngine;
using UnityEngine.EventSystems;
using ValroLin;
using ValroLin.DataService.Models;
using ValroLin.UI;
using Xunit;
using static Example.Scene;
using Input = UnityEngine.Input;

namespace Tests
{
    // Scene components the engine starts: each test builds the small scene holding one, wakes it and runs frames and input.
    public class SceneComponentTests
    {
        GameObject root;
        Transform r, head;
        Crosshair crosshair;

        // The headset rig (Oculus) whose head is the main camera, gaze input and the crosshair, under an inactive root.
        void Begin()
        {
            EngineHost.Reset();
            UnityEngine.VR.VRSettings.loadedDeviceName = "Oculus";
            root = new GameObject("Scene");
            root.SetActive(false);
            r = root.transform;
            var rig = Obj("OVRCameraRig", r);
            head = Obj("CenterEyeAnchor", rig.transform, typeof(Camera)).transform;
            head.tag = "MainCamera";
            var headset = Obj("HeadsetManager", r).AddComponent<HeadsetManager>();
            Set(headset, "ovrCameraRig", rig);
            Set(headset, "ovrHead", head);
            Obj("EventSystem", r, typeof(EventSystem));
            Obj("InputHandler", r, typeof(ValroLin.Input.InputHandler));
            Obj("CrosshairAnchor", head).tag = "Crosshair";
            var go = Obj("Crosshair", r, typeof(MeshRenderer));
            Renderer(go);
            var reticle = Obj("Reticle", go.transform, typeof(MeshRenderer));
            Renderer(reticle);
            reticle.AddComponent<CardboardReticle>();
            crosshair = go.AddComponent<Crosshair>();
            crosshair.crosshairRenderer = go.GetComponent<MeshRenderer>();
            crosshair.normalTex = new Texture2D(1, 1);
            crosshair.animatedTex = new Texture2D(1, 1);
            crosshair.message = Txt("Message", go.transform, "");
        }

        // The app's service locator, present but not started (its Start runs the whole app).
        void Services()
        {
            var holder = Obj("Services", r);
            holder.SetActive(false);
            typeof(ValroLin.Application).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static)
                .SetValue(null, holder.AddComponent<ValroLin.Application>());
        }

        static GameObject Template(string path, GameObject go)
        {
            Resources.Register(path, go);
            return go;
        }

        static void Near(float expected, float actual, float tolerance = 0.02f) => Assert.InRange(actual, expected - tolerance, expected + tolerance);
        static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.05f, expected + " vs " + actual);

        [Fact]
        public void CrosshairFollowsHeadSetsStatesAnimatesTooltipAndFadesWhenHidden()
        {
            Begin();
            root.SetActive(true);
            var material = crosshair.crosshairRenderer.material;
            var ring = crosshair.GetComponentInChildren<CardboardReticle>().materialComp;
            head.rotation = Quaternion.Euler(0, 90, 0);
            EngineHost.Run(2);
            Near(head.position + head.forward * 4.96f, crosshair.transform.position);
            Near(head.forward, crosshair.transform.forward);
            Assert.Same(crosshair.normalTex, material.mainTexture);

            crosshair.SetState(Crosshair.CrosshairState.ReticalLarge);
            EngineHost.Run(2);
            Near(1.5f, ring.GetFloat("_InnerDiameter"));
            Near(2f, ring.GetFloat("_OuterDiameter"));
            crosshair.SetState(Crosshair.CrosshairState.Animated);
            Assert.Same(crosshair.animatedTex, material.mainTexture);

            crosshair.SetTooltipText("Loading");
            var seen = new List<string>();
            for (int i = 0; i < 5; i++) { EngineHost.Step(0.31f); seen.Add(crosshair.message.text); }
            Assert.Equal(new[] { "Loading.", "Loading..", "Loading...", "Loading....", "Loading" }, seen);

            crosshair.SetState(Crosshair.CrosshairState.Dot);
            crosshair.SetHidden(true);
            EngineHost.Run(3);
            Assert.True(material.color.a < 0.05f);
            head.rotation = Quaternion.Euler(45, 0, 0);
            EngineHost.Run(2);
            Assert.True(material.color.a > 0.95f);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void ToastShowsTextInFrontOfCameraSizesBackingAndFades()
        {
            Begin();
            var toast = Obj("Toast", r).AddComponent<Toast>();
            var rect = Obj("ToastRect", toast.transform, typeof(UIRect), typeof(UIColorAnimator)).GetComponent<UIRect>();
            var text = Txt("ToastText", toast.transform, "");
            text.gameObject.AddComponent<UIColorAnimator>();
            text.rectTransform.sizeDelta = new Vector2(200, 40);
            Set(toast, "toastRect", rect);
            Set(toast, "toastText", text);
            head.rotation = Quaternion.Euler(0, 90, 0);
            root.SetActive(true);
            EngineHost.Step(0.1f);
            Assert.Equal(0, text.color.a);

            toast.StartToast("Welcome", 2);
            EngineHost.Step(0.1f);
            Assert.Equal("Welcome", text.text);
            Near(new Vector3(1.334f, 0, 0), toast.transform.position);
            Near(new Vector3(223.2f, 50, 0), rect.rectTransform.sizeDelta);
            EngineHost.Run(0.9f);
            Assert.InRange(text.color.a, 0.05f, 0.95f);
            EngineHost.Run(1.1f);
            Assert.Equal(0, text.color.a, 3);
            Assert.Equal(0, rect.color.a, 3);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void CameraFaderMovesAlphaThroughItsStates()
        {
            Begin();
            var fader = Obj("Fader", head).AddComponent<CameraFader>();
            fader.FaderMaterial = Material();
            fader.FadeTime = 1;
            fader.FadeOutInPause = 0.5f;
            root.SetActive(true);
            EngineHost.Step(0.1f);
            Assert.Equal(0, fader.FaderAlpha);

            fader.FadeOut();
            EngineHost.Run(0.5f);
            Near(0.5f, fader.FaderAlpha, 0.05f);
            EngineHost.Run(0.6f);
            Assert.Equal(1, fader.FaderAlpha);
            Assert.Equal(1, fader.FaderMaterial.color.a);
            fader.FadeIn();
            EngineHost.Run(1.1f);
            Assert.Equal(0, fader.FaderAlpha);

            fader.FadeOutThenIn();
            EngineHost.Run(1.1f);
            Assert.Equal(1, fader.FaderAlpha);
            EngineHost.Run(1.7f);
            Assert.Equal(0, fader.FaderAlpha);

            fader.SetOut();
            Assert.Equal(1, fader.FaderAlpha);
            fader.SetIn();
            Assert.Equal(0, fader.FaderAlpha);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void RoomAndTheaterHideAndShowOnKeysFlashAndRestoreOnPauseAndQuit()
        {
            Begin();
            var room = Obj("Room", r).AddComponent<Room>();
            foreach (var name in new[] { "floorMaterial", "wallMaterial", "matteDarkMaterial", "matteMaterial", "metalMaterial", "logoMaterial", "lightMaterial" })
                Set(room, name, Material());
            var roomUI = Obj("RoomUI", room.transform);
            Set(room, "roomUIGameObject", roomUI);
            Set(room, "roomFlashingColor", Color.red);
            var theater = Obj("Theater", r).AddComponent<Theater>();
            var theaterUI = Obj("TheaterUI", theater.transform);
            var logo = Obj("TheaterLogo", theater.transform);
            Set(theater, "theaterUIGameObject", theaterUI);
            Set(theater, "theaterLogoObject", logo);
            root.SetActive(true);
            EngineHost.Step(0.1f);
            Material wall = Get<Material>(room, "wallMaterial"), matte = Get<Material>(room, "matteMaterial"), light = Get<Material>(room, "lightMaterial");

            Input.PressKey(KeyCode.H);
            EngineHost.Run(1);
            Assert.False(roomUI.activeSelf || theaterUI.activeSelf || logo.activeSelf);
            Assert.InRange(wall.GetFloat("_AlphaMultiplier"), 0.05f, 0.95f);
            EngineHost.Run(1.5f);
            Assert.Equal(0, wall.GetFloat("_AlphaMultiplier"));
            Assert.Equal(0, matte.color.a);
            Assert.Equal(0, light.color.a);

            Input.PressKey(KeyCode.S);
            EngineHost.Run(2.5f);
            Assert.True(roomUI.activeSelf && theaterUI.activeSelf && logo.activeSelf);
            Assert.Equal(1, wall.GetFloat("_AlphaMultiplier"));
            Assert.Equal(1, matte.color.a);

            Input.PressKey(KeyCode.H);
            room.SetFlashing(true);
            var greens = new List<float>();
            for (int i = 0; i < 90; i++) { EngineHost.Step(1f / 30); greens.Add(wall.color.g); }
            Assert.True(greens.Min() < 0.1f && greens.Max() > 0.9f);
            EngineHost.Pause(true);
            Assert.Equal(Color.white, wall.color);
            Assert.Equal(1, matte.color.a);
            Assert.Equal(1, wall.GetFloat("_AlphaMultiplier"));
            EngineHost.Step(0.2f);
            Assert.NotEqual(Color.white, wall.color);
            EngineHost.Quit();
            Assert.Equal(Color.white, wall.color);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void DeskShrinksOnItsButtonExpandsLookingDownRecoloursAndHoldsCircles()
        {
            Begin();
            Services();
            var deskObject = Obj("DeskRoot", r, typeof(UITransformAnimator));
            Obj("Desk", deskObject.transform);
            var canvas = Obj("Canvas", deskObject.transform).AddComponent<Desk_Canvas>();
            var holder = Obj("Buttons", deskObject.transform);
            var color = deskObject.AddComponent<Desk_Color>();
            var gradient = new Gradient();
            gradient.SetKeys(new[] { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.blue, 1) }, new[] { new GradientAlphaKey(1, 0), new GradientAlphaKey(1, 1) });
            Set(color, "colorGradient", gradient);
            var materials = new[] { "deskOpenMaterial", "deskInsideMaterial", "deskClosedBaseMaterial", "deskClosedGlassMaterial", "deskHoverMaterial",
                "deskOverlayMaterial", "deskScreenOutlineMaterial", "panoMaterial", "portalRimMaterial" }.ToDictionary(n => n, n => Material());
            foreach (var m in materials) Set(color, m.Key, m.Value);
            deskObject.AddComponent<Desk_Transform>();
            var desk = deskObject.AddComponent<Desk>();
            var buttons = new[] { "homeButton", "backButton", "shrinkButton" }.Select(n =>
            {
                var b = Obj(n, holder.transform, typeof(BoxCollider)).AddComponent<ValroLin.Input.Button>();
                Set(desk, n, b);
                return b;
            }).ToArray();
            Set(desk, "buttonHolderTransform", holder.transform);
            var skybox = Enumerable.Range(0, 6).Select(i => { var t = new Texture2D(2, 2); t.SetPixels(Enumerable.Repeat(new Color(i / 6f, 0, 0), 4).ToArray()); return t; }).ToArray();
            var faces = new[] { "XPositive", "XNegative", "YPositive", "YNegative", "ZPositive", "ZNegative" };
            for (int i = 0; i < 6; i++) Set(desk, "skybox" + faces[i], skybox[i]);
            var dockRenderer = Obj("DockMesh", Obj("Dock", r).AddComponent<Dock>().transform, typeof(MeshRenderer)).GetComponent<Renderer>();
            Renderer(dockRenderer.gameObject);
            Template("UI/UIPrimitives/UICircle_TextHolder", Obj("UICircle_TextHolder", r, typeof(UICircle)));
            root.SetActive(true);
            var cubemap = new Cubemap(2, TextureFormat.RGB24, false);
            desk.Init(cubemap);
            EngineHost.Step(0.1f);
            for (int i = 0; i < 6; i++) Assert.Equal(skybox[i].GetPixel(0, 0), cubemap.GetPixel((CubemapFace)i, 0, 0));

            desk.SetShrinkButtonVisible(true);
            EngineHost.GazeTarget = buttons[2].gameObject;
            EngineHost.Run(1.1f);
            Assert.False(buttons[2].gameObject.activeSelf);
            Assert.False(buttons[0].GetComponent<Collider>().enabled || buttons[1].GetComponent<Collider>().enabled);
            Assert.Equal(1, dockRenderer.material.GetFloat("_Emission"));
            EngineHost.Run(2.1f);
            Near(Vector3.one * 0.45f, deskObject.transform.localScale);

            head.rotation = Quaternion.Euler(60, 0, 0);
            EngineHost.Run(2.1f);
            Assert.True(buttons[2].gameObject.activeSelf && buttons[0].GetComponent<Collider>().enabled);
            Near(Vector3.one, deskObject.transform.localScale);
            Assert.Equal(0, dockRenderer.material.GetFloat("_Emission"));

            desk.SetHubPercent(1);
            EngineHost.Run(0.5f);
            Assert.InRange(materials["deskOpenMaterial"].GetColor("_Color").r, 0.1f, 0.9f);
            EngineHost.Run(0.6f);
            Assert.Equal(Color.blue, materials["deskOpenMaterial"].GetColor("_Color"));
            Assert.Equal(Color.blue, materials["panoMaterial"].GetColor("_RimColor"));
            Assert.Equal(0.5f, materials["deskOverlayMaterial"].GetColor("_Color").a);
            Assert.Equal(Color.Lerp(Color.blue, Color.black, 0.45f), materials["deskClosedGlassMaterial"].GetColor("_Color"));

            var circle = desk.CreateCircle();
            Assert.Same(canvas.transform, circle.transform.parent);
            desk.DestroyCircle(circle);
            EngineHost.Step(0.1f);
            Assert.True(circle == null);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void ScreenPlacesLettersReportsSelectionLaysOutBreadcrumbsAndSetsTitles()
        {
            Begin();
            Services();
            var screen = Obj("Screen", r).AddComponent<ValroLin.UI.Screen>();
            ((RectTransform)Obj("Canvas", screen.transform, typeof(RectTransform), typeof(Canvas)).transform).sizeDelta = new Vector2(1000, 500);
            var letters = Obj("Letters", screen.transform).AddComponent<Letters>();
            var breadcrumbs = Obj("Breadcrumbs", screen.transform).AddComponent<Breadcrumbs>();
            Set(screen, "letters", letters);
            Set(screen, "breadcrumbs", breadcrumbs);
            foreach (var name in new[] { "locationTitle", "stopTitle" })
            {
                var title = Obj(name, screen.transform).AddComponent<Title>();
                Txt("Text", title.transform, "");
                Set(screen, name, title);
            }
            var letter = Obj("Letter", r, typeof(BoxCollider));
            Txt("Label", letter.transform, "");
            letter.AddComponent<ValroLin.Input.Button>();
            letter.AddComponent<Letter>();
            Template("UI/Screen/Letter", letter);
            var crumb = Obj("Breadcrumb", r);
            Txt("Text", crumb.transform, "").rectTransform.sizeDelta = new Vector2(100, 30);
            Obj("Breadcrumb_Anchor", crumb.transform);
            crumb.AddComponent<Breadcrumb>();
            Template("UI/Screen/Breadcrumb", crumb);
            var holderText = Txt("Text", r, "");
            var holder = holderText.gameObject.AddComponent<ValroLin.MVC.View.TextHolder>();
            Set(holder, "text", holderText);
            Set(holder, "anchorTransform", holder.transform);
            root.SetActive(true);
            var selected = new List<char>();
            screen.OnLetterSelected = selected.Add;

            screen.SetLetters(new[] { 'A', 'B' });
            Letter[] placed = letters.GetComponentsInChildren<Letter>();
            Assert.Equal(new[] { "ALL", "A", "B" }, placed.Select(l => l.GetComponentInChildren<UnityEngine.UI.Text>().text));
            Near(new Vector3(0, -0.1548f, 0), placed[1].transform.position);
            EngineHost.GazeTarget = placed[1].gameObject;
            EngineHost.Run(1.1f);
            EngineHost.GazeTarget = placed[2].gameObject;
            EngineHost.Run(1.1f);
            Assert.Equal(new[] { 'A', 'B' }, selected);
            Assert.False(placed[1].IsSelected);
            Assert.True(placed[2].IsSelected);
            screen.SetLetters(new[] { 'C' });
            EngineHost.Step(0.1f);
            Assert.Equal(new[] { "Letter_\0", "Letter_C" }, letters.GetComponentsInChildren<Letter>().Select(l => l.name));

            screen.SetBreadcrumbs(new[] { "Library", "Campus", "Home" });
            EngineHost.Run(0.2f);
            var laid = breadcrumbs.GetComponentsInChildren<Breadcrumb>();
            Assert.Equal(new[] { "Home", " > Campus", " > Library" }, laid.Select(b => b.GetComponentInChildren<UnityEngine.UI.Text>().text));
            Assert.True(laid[0].transform.position.x < laid[1].transform.position.x && laid[1].transform.position.x < laid[2].transform.position.x);
            screen.SetBreadcrumbs(new[] { "Home" });
            EngineHost.Run(0.2f);
            Assert.Equal(new[] { "Home" }, breadcrumbs.GetComponentsInChildren<Breadcrumb>().Select(b => b.GetComponentInChildren<UnityEngine.UI.Text>().text));

            screen.SetLocationTitle("Realestate");
            screen.SetStopTitle(new string('x', 40));
            Assert.Equal("Real Estate", Get<Title>(screen, "locationTitle").GetComponentInChildren<UnityEngine.UI.Text>().text);
            Assert.Equal(new string('x', 27) + "...", Get<Title>(screen, "stopTitle").GetComponentInChildren<UnityEngine.UI.Text>().text);
            holder.SetText("Liveevents");
            Assert.Equal("Live Events", holderText.text);
            Assert.Equal(41, holderText.fontSize);
            holder.SetText(null);
            Assert.Equal("Untitled", holderText.text);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void LogoAppearsAfterDelayInFrontOfCursorAndHides()
        {
            Begin();
            var logo = Obj("Logo", r).AddComponent<Logo>();
            Set(logo, "logoPrefab", Template("logo", Obj("ValroLinLogo", r)));
            root.SetActive(true);
            EngineHost.Run(2);

            logo.Show(1);
            EngineHost.Run(0.8f);
            Assert.Null(GameObject.Find("ValroLinLogo(Clone)"));
            EngineHost.Run(0.3f);
            var shown = GameObject.Find("ValroLinLogo(Clone)");
            Assert.Null(shown.transform.parent);
            Near(new Vector3(0, 0, 24.96f), shown.transform.position);
            Near(Vector3.back, shown.transform.forward);
            logo.Hide();
            EngineHost.Step(0.1f);
            Assert.True(shown == null);

            logo.Show(1);
            EngineHost.Run(0.5f);
            logo.Hide();
            EngineHost.Run(1);
            Assert.Null(GameObject.Find("ValroLinLogo(Clone)"));
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void CategoryMoverTogglesMenuOnClickAndClosesWhenHeadLevels()
        {
            Begin();
            Services();
            var elements = Obj("UIElements", r, typeof(Animator)).GetComponent<Animator>();
            var mover = Obj("CategoryMover", r, typeof(Animator)).AddComponent<CategoryMover>();
            mover.gazeButton = Btn("Categories", mover.transform);
            mover.UIElementsAnimator = elements;
            var pushed = new List<bool>();
            CategoryMover.PushBackHandler listener = pushed.Add;
            CategoryMover.OnPushBack += listener;
            try
            {
                root.SetActive(true);
                head.rotation = Quaternion.Euler(30, 0, 0);
                EngineHost.GazeTarget = mover.gazeButton.gameObject;
                EngineHost.Run(1.1f);
                var anim = mover.GetComponent<Animator>();
                Assert.True(anim.GetBool("Active") && !anim.GetBool("Inactive") && elements.GetBool("Back"));
                Assert.Same(mover, ValroLin.Application.Instance.Resolve<CategoryMover>());
                EngineHost.GazeTarget = null;
                EngineHost.Run(0.5f);
                Assert.True(anim.GetBool("Active"));
                head.rotation = Quaternion.identity;
                EngineHost.Step(0.1f);
                Assert.True(!anim.GetBool("Active") && anim.GetBool("Inactive") && !elements.GetBool("Back"));
                Assert.Equal(new[] { true, false }, pushed);
            }
            finally { CategoryMover.OnPushBack -= listener; }
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void HomeButtonGenericFillsOnGazeClearsOnExitAndSwitchesOff()
        {
            Begin();
            var go = Obj("HomeButton", r, typeof(MeshRenderer), typeof(BoxCollider));
            Renderer(go);
            var button = go.AddComponent<HomeButton_Generic>();
            root.SetActive(true);
            var material = go.GetComponent<Renderer>().material;

            EngineHost.GazeTarget = go;
            EngineHost.Run(0.5f);
            Near(0.5f, material.GetFloat("_Selected"), 0.05f);
            EngineHost.GazeTarget = null;
            EngineHost.Step(0.1f);
            Assert.Equal(0, material.GetFloat("_Selected"));

            button.SetActive(false);
            Assert.False(go.GetComponent<Collider>().enabled || go.GetComponent<Renderer>().enabled);
            EngineHost.GazeTarget = go;
            EngineHost.Run(0.5f);
            Assert.Equal(0, material.GetFloat("_Selected"));
            button.SetActive(true);
            Assert.True(go.GetComponent<Collider>().enabled && go.GetComponent<Renderer>().enabled);
            Assert.Empty(EngineHost.Exceptions);
        }
    }
}
