// Turns typed commands into the head's aim and touchpad input, runs the frame loop and prints what
// the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using ValroLin.Input;
using ValroLin.MVC.View;
using ValroLin.Services.Video;
using ValroLin.UI;

namespace Example
{
    public class Host
    {
        public readonly Scene Scene;

        public Host(string dataPath, string deepLink = null)
        {
            Scene = Scene.Build(dataPath, deepLink);
        }

        /// <summary>Runs one command: look, away, tap, swipe, key, wait. Returns an error or "".</summary>
        public string Do(string line)
        {
            var words = line.Trim().Split(' ', 2);
            string arg = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0].ToLowerInvariant())
            {
                case "look":
                    var target = Find(arg);
                    if (target == null) return "nothing called '" + arg + "' on view";
                    EngineHost.GazeTarget = target;
                    Run(0.1f);
                    return "";
                case "away":
                    EngineHost.GazeTarget = null;
                    Run(0.1f);
                    return "";
                case "tap":
                    UnityEngine.Input.PressMouse(new Vector3(500, 500, 0), new Vector3(500, 500, 0));
                    Run(0.5f);
                    return "";
                case "swipe":
                    float dx = arg == "left" ? -200 : arg == "right" ? 200 : 0, dy = arg == "up" ? 200 : arg == "down" ? -200 : 0;
                    UnityEngine.Input.PressMouse(new Vector3(500, 500, 0), new Vector3(500 + dx, 500 + dy, 0));
                    Run(1f);
                    return "";
                case "key":
                    UnityEngine.Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), arg, true));
                    Run(0.1f);
                    return "";
                case "turn":
                    Scene.Head.transform.rotation = Quaternion.Euler(0, float.Parse(arg, CultureInfo.InvariantCulture), 0);
                    Run(0.1f);
                    return "";
                case "wait":
                    Run(arg == "" ? 1f : float.Parse(arg, CultureInfo.InvariantCulture));
                    return "";
                case "screen":
                    return "";
            }
            return "commands: look <label>, away, tap, swipe left|right|up|down, key <KeyCode>, turn <yaw>, wait <seconds>, screen, quit";
        }

        public void Run(float seconds) => EngineHost.Run(seconds);

        /// <summary>Active objects not faded out by a CanvasGroup.</summary>
        static IEnumerable<GameObject> Visible() =>
            UnityEngine.Object.FindObjectsOfType<Transform>().Select(t => t.gameObject)
                .Where(g => g.activeInHierarchy && g.GetComponentsInParent<CanvasGroup>().All(c => c.alpha > 0));

        /// <summary>A visible object named so, or the clickable object whose label reads so.</summary>
        public static GameObject Find(string label)
        {
            var objects = Visible().ToList();
            return objects.FirstOrDefault(g => string.Equals(g.name, label, StringComparison.OrdinalIgnoreCase) && Clickable(g))
                ?? objects.Where(Clickable).FirstOrDefault(g => g.GetComponentsInChildren<Text>().Any(t => string.Equals(t.text, label, StringComparison.OrdinalIgnoreCase)))
                ?? objects.FirstOrDefault(g => string.Equals(g.name, label, StringComparison.OrdinalIgnoreCase));
        }

        static bool Clickable(GameObject g) => g.GetComponent<IGaze>() != null;

        /// <summary>What the screen shows now.</summary>
        public string Screen()
        {
            var s = new StringBuilder();
            var view = Scene.View;
            if (view == null)
            {
                var update = Find("ForceUpdateScreen");
                return update != null ? "FORCED UPDATE: " + update.GetComponent<Text>().text + "\n" : "(no view)\n";
            }
            var contentView = Scene.Get<ContentView>(view, "contentView");
            if (contentView.GetComponent<CanvasGroup>().alpha > 0 && contentView.gameObject.activeInHierarchy)
            {
                s.AppendLine("Title: " + Scene.Get<Text>(contentView, "categoryTitle").text);
                var page = Visible().Select(g => g.GetComponent<SplineWalker>()).FirstOrDefault(w => w != null && Math.Abs(w.currentTime - 0.5f) < 0.01f);
                if (page != null)
                    s.AppendLine("List: " + string.Join(" | ", page.GetComponentsInChildren<ContentItem>().Select(Item)));
                var dots = Find("Pagination").GetComponentsInChildren<Transform>().Where(d => d.name.Contains("Dot")).ToList();
                if (dots.Count > 0)
                    s.AppendLine("Pages: " + string.Concat(dots.Select(d => d.name.StartsWith("Selector") ? "●" : "○")));
                var letters = Scene.Get<LettersList>(contentView, "lettersList");
                if (letters.transform.parent.GetComponent<CanvasGroup>().blocksRaycasts)
                    s.AppendLine("Letters: " + string.Join(" ", letters.GetComponentsInChildren<GazeButton>()
                        .Where(b => b.GetComponent<Animator>().GetBool("InActive") == false)
                        .Select(b => b.GetComponentInChildren<Text>().text)));
            }
            var categories = Visible().Where(g => g.transform.parent != null && g.transform.parent.name == "Categories").ToList();
            if (categories.Count > 0)
                s.AppendLine("Categories: " + string.Join(" | ", categories.Select(g => g.GetComponentInChildren<Text>().text)));
            var buttons = new[] { "back", "home", "recenterButton", "showMenu", "hideMenu", "NextPage", "PreviousPage", "PreviousStop", "NextStop" }
                .Where(n => Visible().Any(g => g.name == n && g.GetComponent<GazeButton>() != null && g.GetComponent<GazeButton>().interactable));
            s.AppendLine("Buttons: " + string.Join(" ", buttons));
            var stop = Find("CurrentLocation");
            if (stop != null && stop.GetComponentInChildren<Text>().text != "")
                s.AppendLine("Stop: " + stop.GetComponentInChildren<Text>().text);
            foreach (var media in Visible().Where(g => g.GetComponent<ValroLin.IMedia>() != null))
            {
                var texture = media.GetComponentInChildren<Renderer>().material.mainTexture;
                s.AppendLine("Media: " + media.name.Replace("(Clone)", "") + (texture != null ? " " + texture.width + "x" + texture.height : " (loading)")
                    + (media.GetComponentsInChildren<Renderer>().Length > 1 ? " stereo" : ""));
            }
            var player = Scene.App.Resolve<VideoPlayer>();
            if (player != null && player.CurrentVideoLink != null)
            {
                s.AppendLine("Video: " + player.vState + (player.IsPlaying() ? " playing " : " paused ") + player.CurrentVideoLink);
                var controls = player.GetComponent<VideoControl>();
                if (controls.Title.text != "")
                    s.AppendLine("Controls: " + controls.Title.text + " " + Scene.Get<Text>(controls, "currentTimeText").text + " / " + Scene.Get<Text>(controls, "durationText").text
                        + (Scene.Get<GameObject>(controls, "bufferingMessage").activeSelf ? " buffering" : ""));
            }
            var audio = Find("AudioGuide");
            if (audio != null && audio.GetComponent<AudioGuide>().CurrentGuideVM != null)
                s.AppendLine("Audio guide: " + audio.GetComponent<AudioGuide>().CurrentGuideVM.URL);
            var guide = Find("VideoGuide");
            if (guide != null && guide.GetComponent<VideoGuide>().CurrentGuideVM != null)
                s.AppendLine("Video guide: " + guide.GetComponent<VideoGuide>().CurrentGuideVM.URL);
            var toast = Find("ToastText");
            if (toast != null && toast.GetComponent<Text>().color.a > 0.05f && toast.GetComponent<Text>().text != "")
                s.AppendLine("Toast: " + toast.GetComponent<Text>().text);
            var gazed = EngineHost.GazeTarget != null ? EngineHost.GazeTarget.GetComponent<GazeButton>() : null;
            s.AppendLine("Crosshair: " + ValroLin.Crosshair.Instance.currentState + " " + Find("CrosshairText").GetComponent<Text>().text
                + (gazed != null ? " gauge " + Math.Min(1, gazed.CurrentGazeTime).ToString("0.00", CultureInfo.InvariantCulture) : ""));
            var background = Find("Background");
            if (background != null && background.GetComponent<Renderer>().material.mainTexture != null)
                s.AppendLine("Background: " + background.GetComponent<Renderer>().material.mainTexture.name);
            return s.ToString();
        }

        static string Item(ContentItem item)
        {
            var thumbnail = item.GetComponentInChildren<RawImage>().texture;
            return Scene.Get<Text>(item, "itemText").text + (thumbnail != null && thumbnail.width > 1 ? " [" + thumbnail.width + "x" + thumbnail.height + "]" : "");
        }
    }
}
