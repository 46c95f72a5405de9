/*
 * End-to-end tests of the example app, driven the way a user drives it. Most tests call App, which
 * starts the local Server, builds a Host on the server's data folder with an optional vrtours deep
 * link, and runs frames until a list shows. Click turns a gaze on a label into a click: look at
 * it, run 1.2 s of frames, look away, then let it settle. Each step is checked against the text
 * that Screen dumps. Server, EngineHost.Exceptions and EngineHost.LogWriter are static, so they
 * are shared by every test. Tests that stop the server or force updates start it again or stop it
 * in finally, because the next App call starts it afresh.
 */
using System.Diagnostics;
using System.IO;
using System.Linq;
using Example;
using UnityEngine;
using ValroLin.Input;
using ValroLin.Services.Video;
using Xunit;

namespace Tests
{
    /// <summary>The app's jobs, driven through the example's scene the way a user drives it.</summary>
    public class AppTests
    {
        /// <summary>
        /// Server.Start has to run before the Host is built, because the Host is given
        /// Server.DataFolder() and loads from the running server; a non-null link is handed to the
        /// Host as the deep link it opens with.
        /// </summary>
        static Host App(string link = null)
        {
            Server.Start();
            return Loaded(new Host(Server.DataFolder(), link));
        }

        /// <summary>Runs frames until a list shows (downloads take real time), then a second more.</summary>
        static Host Loaded(Host host)
        {
            // At most 30 steps of 0.5 s, so up to 15 s of frames. If no list ever appears, this
            // loop does not fail the test; the assertions that follow it do.
            for (int i = 0; i < 30 && !host.Screen().Contains("List:"); i++) host.Run(0.5f);
            host.Run(1);
            return host;
        }

        /// <summary>Looks at a button or item until its gaze clicks it, looks away, lets it settle.</summary>
        static string Click(Host host, string label, float settle = 2)
        {
            // The look command must answer with an empty string; any other reply fails the test
            // here, at the click, rather than at a later screen check.
            Assert.Equal("", host.Do("look " + label));
            // 1.2 s of gaze is the dwell that clicks in these tests.
            // GazeFillsClicksAndDrainsTapClicksAtOnce raises one button's trigger time to 2 s so
            // it can catch the gauge half full.
            host.Run(1.2f);
            host.Do("away");
            // Looking away before settling means the target is no longer gazed at while the screen
            // changes. The default settle of 2 s suits menus; clicks that open media pass 3 or 4 s
            // so the download can finish.
            host.Run(settle);
            return host.Screen();
        }

        /// <summary>
        /// The first page of the Colleges category, in the order the server lists it. A fifth
        /// college, Cedar Institute, sits on page two, and the letter filter reorders these names.
        /// </summary>
        const string Colleges = "List: Birch College [16x8] | Aspen Academy [16x8] | 3 Rivers College [16x8] | Alder University [16x8]";
        /// <summary>
        /// The first page of the Main Quad menu. Clock Tower appears twice, and the next page
        /// begins with Chapel again.
        /// </summary>
        const string MainQuad = "List: Quad Entrance [16x8] | Clock Tower [16x8] | Clock Tower [16x8] | Chapel [16x8]";

        [Fact]
        public void HomeListsFeaturedLocationsAndCategories()
        {
            var screen = App().Screen();
            Assert.Contains("List: Main Quad [16x8] | Library [16x8] | East Wing [16x8] | Grand Lobby [16x8]", screen);
            Assert.Contains("Pages: ●○", screen);
            Assert.Contains("Categories: Colleges | Travel | Hotels", screen);
            Assert.Contains("Background: home", screen);
            // Besides the screen text, the test requires that EngineHost recorded no exception
            // while the frames ran.
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void CategoryListsInstitutionsOrOpensTheOnlyOne()
        {
            var host = App();
            var screen = Click(host, "Colleges");
            Assert.Contains("Title: COLLEGES", screen);
            Assert.Contains(Colleges, screen);
            Assert.Contains("Letters: ALL # A B C", screen);
            Assert.DoesNotContain("Categories:", screen);

            // Home brings back the categories, so the next category can be chosen from the same
            // host.
            Click(host, "Home");
            screen = Click(host, "Travel");
            Assert.Contains("List: East Wing [16x8] | West Wing [16x8]", screen);
        }

        [Fact]
        public void InstitutionListsLocationsOrOpensTheOnlyOne()
        {
            var host = App();
            Click(host, "Colleges");
            Assert.Contains("List: Main Quad [16x8] | Library [16x8] | Stadium [16x8] | Science Hall [16x8]", Click(host, "Alder University"));
            Click(host, "back");
            // Birch College opens straight into a panorama instead of a list, so the settle is 4 s
            // to let the image arrive.
            var screen = Click(host, "Birch College", 4);
            Assert.Contains("Media: MediaPanoramaSpherical 16x8", screen);
        }

        [Fact]
        public void LocationListsPanoramasThenVideosAndOpensTheFirst()
        {
            var host = App();
            var screen = Click(host, "Main Quad", 3);
            Assert.Contains("Stop: Quad Entrance", screen);
            Assert.Contains("Media: MediaPanoramaSpherical 16x8", screen);
            // Once the panorama is open the menu is closed, so only showMenu is offered; clicking
            // it brings back the location's own list.
            Assert.DoesNotContain("hideMenu", screen);
            screen = Click(host, "showMenu");
            Assert.Contains("Title: MAIN QUAD", screen);
            Assert.Contains(MainQuad, screen);
            host.Do("swipe left");
            Assert.Contains("List: Chapel [16x8] | Fountain [16x8] | Sculpture Garden [16x8]", host.Screen());
            // Opening another stop and reopening the menu still shows the location's first page.
            Click(host, "Clock Tower", 3);
            Assert.Contains(MainQuad, Click(host, "showMenu"));
        }

        [Fact]
        public void LocationTappedTwiceWhileLoadingOpens()
        {
            var host = App();
            host.Do("look Main Quad");
            // Two presses 0.01 s apart land while the location is still loading. The test only
            // asks that nothing throws and that the first stop still opens.
            for (int i = 0; i < 2; i++) { UnityEngine.Input.PressMouse(new Vector3(500, 500, 0), new Vector3(500, 500, 0)); EngineHost.Step(0.01f); }
            host.Run(3);
            Assert.Empty(EngineHost.Exceptions);
            Assert.Contains("Stop: Quad Entrance", host.Screen());
        }

        [Fact]
        public void PagesTurnByButtonsAndSwipes()
        {
            var host = App();
            Click(host, "Colleges");
            var screen = Click(host, "NextPage");
            Assert.Contains("List: Cedar Institute [16x8]", screen);
            Assert.Contains("Pages: ○●", screen);
            Assert.Contains("PreviousPage", screen);
            Assert.DoesNotContain("NextPage", screen);
            host.Do("swipe right");
            Assert.Contains(Colleges, host.Screen());
            Assert.Contains("Pages: ●○", host.Screen());
            host.Do("swipe right");
            Assert.Contains(Colleges, host.Screen());
            host.Do("swipe left");
            Assert.Contains("List: Cedar Institute [16x8]", host.Screen());
        }

        [Fact]
        public void TileAsksForItsThumbnailAgainAfterAMissingOrOvertakenDownload()
        {
            var host = App();
            // Takes the first active tile and keeps its view model, so its thumbnail URL can be
            // counted among the server's requests.
            var item = Object.FindObjectsOfType<ValroLin.MVC.View.ContentItem>().First(i => i.gameObject.activeInHierarchy);
            var vm = item.ContentViewModel;
            // Server.Requests is read under a lock on itself, since requests can be recorded while
            // frames run.
            int Asked() { lock (Server.Requests) return Server.Requests.Count(r => r.Contains(vm.ThumbnailURL)); }
            // Each pass spawns the tile with another view model, then swaps the original back and
            // spawns again. The URL "none" gives a thumbnail that never arrives; the second URL
            // gives a download that the original's overtakes. Either way the original thumbnail
            // must be asked for anew.
            foreach (var url in new[] { "none", "http://cdn.example/media/loc/other.jpg" })
            {
                item.Despawn();
                item.ContentViewModel = new ValroLin.MVC.Controller.ContentViewModel(0, "0", "Other", url, vm.ResourcePath, null);
                item.Spawn();
                item.Despawn();
                item.ContentViewModel = vm;
                // The count is taken after the swap and before Spawn, so only requests made by
                // this spawn and the second of frames that follows can raise it.
                int asked = Asked();
                item.Spawn();
                host.Run(1);
                Assert.True(Asked() > asked, url);
            }
        }

        [Fact]
        public void PageDotsKeepOneRowOf36WithArrowsAtTheEnds()
        {
            var host = App();
            var pagination = Host.Find("Pagination").GetComponent<ValroLin.MVC.View.ContentPagination>();
            // 50 pages with page numbers 2, 35, 36, 37 and 38 visited in turn; SetCurrentIndex
            // takes the page number minus one.
            pagination.SetPageCount(50);
            foreach (int page in new[] { 2, 35, 36, 37, 38 })
            {
                pagination.SetCurrentIndex(page - 1);
                host.Run(0.1f);
            }
            // Dots come in rows of 36 pages. At page 38 the row covers pages 37 to 50: 14 dots,
            // with the current one second, so "○●" plus 12 "○". A NextArrow is the last child.
            Assert.Contains("Pages: ○●" + new string('○', 12) + "\n", host.Screen());
            Assert.Equal("NextArrow", pagination.transform.GetChild(pagination.transform.childCount - 1).tag);
            // Page 36 is the last of the first row: 35 empty dots, then the filled one. The screen
            // is read without running frames, so it must update at once.
            pagination.SetCurrentIndex(35);
            Assert.Contains("Pages: " + new string('○', 35) + "●\n", host.Screen());
            // The child at index 37 is pinned by position, so changing the order of the row's
            // children breaks this check.
            Assert.True(pagination.transform.GetChild(37).GetComponent<UnityEngine.UI.Image>().enabled);
        }

        [Fact]
        public void LetterFilterKeepsMatchingItemsSorted()
        {
            var host = App();
            Click(host, "Colleges");
            Click(host, "NextPage");
            // On page two, the letter A leaves only Alder and Aspen. They come out sorted,
            // although the server lists Aspen first. Both fit on one page, so NextPage goes away.
            var screen = Click(host, "A");
            Assert.Contains("List: Alder University [16x8] | Aspen Academy [16x8]\n", screen);
            Assert.DoesNotContain("NextPage", screen);
            // Opening Menu keeps the filter in place, and only one SplineWalker may be active
            // afterwards.
            Assert.Contains("List: Alder University [16x8] | Aspen Academy [16x8]\n", Click(host, "Menu"));
            Assert.Single(Object.FindObjectsOfType<SplineWalker>(), w => w.gameObject.activeInHierarchy);
            // "#" keeps the one name that starts with a digit.
            Assert.Contains("List: 3 Rivers College [16x8]\n", Click(host, "#"));
            // ALL restores the full list and resets to page one, and the second page can still be
            // reached.
            screen = Click(host, "ALL");
            Assert.Contains(Colleges, screen);
            Assert.Contains("Pages: ●○", screen);
            Assert.Contains("List: Cedar Institute [16x8]", Click(host, "NextPage"));
        }

        [Fact]
        public void BackHomeRecenterAndMenu()
        {
            var host = App();
            Click(host, "Colleges");
            Click(host, "NextPage");
            Click(host, "Cedar Institute", 4);
            // Back from Cedar Institute returns to page two of Colleges, where it was chosen.
            var screen = Click(host, "back");
            Assert.Contains("List: Cedar Institute [16x8]", screen);
            Click(host, "A");
            Click(host, "Alder University");
            // Back from an institution returns to the filtered list; one more back returns home.
            Assert.Contains("List: Alder University [16x8] | Aspen Academy [16x8]\n", Click(host, "back"));
            screen = Click(host, "back");
            Assert.Contains("Categories: Colleges | Travel | Hotels", screen);

            Click(host, "Main Quad", 3);
            Assert.Contains("Categories: Colleges | Travel | Hotels", Click(host, "home"));

            // The view is turned 90° and then recentered. UIElements must face about 90°, and a
            // panorama opened after that must face the same way; the range allows 5° either side.
            host.Do("turn 90");
            Click(host, "recenterButton", 6);
            Assert.InRange(host.Scene.View.transform.Find("UIElements").eulerAngles.y, 85, 95);

            Click(host, "Main Quad", 3);
            Assert.InRange(Object.FindObjectOfType<ValroLin.UI.MediaPanoramaSpherical>().transform.eulerAngles.y, 85, 95);
            Click(host, "NextStop", 3);
            Assert.Contains("Video guide:", host.Screen());
            Click(host, "showMenu");
            // Showing the menu pauses the video guide, and hiding it resumes playback.
            Assert.False(host.Scene.App.Resolve<VideoPlayer>().IsPlaying());
            Assert.Contains(MainQuad, host.Screen());
            var hidden = Click(host, "hideMenu");
            Assert.DoesNotContain("List:", hidden);
            Assert.True(host.Scene.App.Resolve<VideoPlayer>().IsPlaying());
            // With only 0.2 s of settle the next stop has barely started loading, yet the menu
            // must still show the location's list.
            Click(host, "NextStop", 0.2f);
            Assert.Contains(MainQuad, Click(host, "showMenu"));

            Click(host, "home");
            Click(host, "Main Quad", 3);
            // After going home and reopening Main Quad, NextStop starts again from the first stop
            // and lands on Clock Tower.
            Assert.Contains("Stop: Clock Tower", Click(host, "NextStop", 3));
        }

        [Fact]
        public void GazeFillsClicksAndDrainsTapClicksAtOnce()
        {
            var host = App();
            var next = Host.Find("NextPage").GetComponent<GazeButton>();
            // With a 2 s trigger, 1 s of gaze fills the gauge halfway, 0.5. The range 0.4 to 0.6
            // allows for frame steps.
            next.GazeTriggerTime = 2;
            host.Do("look NextPage");
            host.Run(1);
            Assert.InRange(next.CurrentGazeTime, 0.4f, 0.6f);
            Assert.Contains("gauge 0.5", host.Screen());
            Assert.Equal(ValroLin.Crosshair.CrosshairState.ReticalLarge, ValroLin.Crosshair.Instance.currentState);
            host.Do("away");
            // Looking away starts draining at once: the gauge is already below 0.45. After a
            // second it is back to 0. The page never turned, because the gauge never reached 2 s.
            Assert.InRange(next.CurrentGazeTime, 0.05f, 0.45f);
            host.Run(1);
            Assert.Equal(0, next.CurrentGazeTime);
            Assert.Equal(ValroLin.Crosshair.CrosshairState.Dot, ValroLin.Crosshair.Instance.currentState);
            Assert.Contains("Pages: ●○", host.Screen());

            host.Do("look Colleges");
            // A tap clicks at once, with no frames run between it and the screen check.
            host.Do("tap");
            Assert.Contains("Title: COLLEGES", host.Screen());
        }

        [Fact]
        public void PanoramaDownloadsFadesInAndShowsItsTitle()
        {
            var host = App();
            Assert.Equal("", host.Do("look Main Quad"));
            host.Run(1.2f);
            host.Do("away");
            // Polls for up to 25 × 0.2 s = 5 s until the panorama's title toast appears.
            for (int i = 0; i < 25 && !host.Screen().Contains("Toast: Quad Entrance"); i++) host.Run(0.2f);
            Assert.Contains("Toast: Quad Entrance", host.Screen());
            host.Run(3);
            var screen = host.Screen();
            Assert.Contains("Media: MediaPanoramaSpherical 16x8", screen);
            Assert.Contains("Stop: Quad Entrance", screen);
            Assert.DoesNotContain("Loading", screen);
            // The server must have been asked for the panorama's 4096 image file.
            Assert.Contains(Server.Requests, r => r.Contains("p1001_4096.jpg"));

            // A download that fails answers null; the next panorama still gets its image.
            Object.FindObjectOfType<ValroLin.UI.MediaPanoramaSpherical>().SetTexture(null);
            Assert.Contains("Media: MediaPanoramaSpherical 16x8", Click(host, "NextStop", 3));
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void VideosPlayWithControlsAndStopWhenLeft()
        {
            var host = App();
            Click(host, "Main Quad", 3);
            Click(host, "NextStop", 3);
            var screen = Click(host, "NextStop", 3);
            Assert.Contains("Media: MediaVideoSpherical", screen);
            Assert.Contains("Video: Ready playing http://cdn.example/media/80175/v2001.mp4", screen);
            Assert.Contains("Controls: Clock Tower 00:0", screen);
            Assert.Contains(" / 00:10", screen);
            // 12 s of frames runs past the 10 s length shown in the controls, so the video reaches
            // Ended.
            host.Run(12);
            Assert.Contains("Video: Ended", host.Screen());
            Click(host, "Replay", 1);
            Assert.Contains(" playing ", host.Screen());
            screen = Click(host, "back");
            Assert.DoesNotContain(" playing ", screen);

            // A fresh host opens the stereo video from its deep link, without going through any
            // menu.
            host = App("vrtours://open?inst_id=10&loc_id=80175&media_id=2003&media_type=video");
            host.Run(3);
            Assert.Contains("Media: MediaVideoSpherical 1920x1080 stereo", host.Screen());
            Assert.Contains("Video: Ready playing http://cdn.example/media/80175/v2003.mp4", host.Screen());
        }

        [Fact]
        public void GuidesPlayWithTheStopMuteAndAreReplaced()
        {
            var host = App();
            var screen = Click(host, "Main Quad", 3);
            Assert.Contains("Audio guide: http://cdn.example/media/80175/audio/quad_en.mp3", screen);
            screen = Click(host, "NextStop", 3);
            Assert.DoesNotContain("Audio guide:", screen);
            Assert.Contains("Video guide:", screen);
            // Muting removes the video guide line from the screen.
            screen = Click(host, "VideoGuideMute", 1);
            Assert.DoesNotContain("Video guide:", screen);
        }

        [Fact]
        public void StopNavigationOpensNeighboursAndStopsAtTheEnds()
        {
            var host = App();
            var screen = Click(host, "Main Quad", 3);
            Assert.DoesNotContain("PreviousStop", screen);
            Assert.Contains("NextStop", screen);
            Assert.Contains("Stop: Clock Tower", Click(host, "NextStop", 3));
            Assert.Contains("Stop: Quad Entrance", Click(host, "PreviousStop", 3));
            // Four steps from the first stop reach the fifth. Page one holds only four tiles, so
            // the menu opens on page two, with no NextPage.
            for (int i = 0; i < 4; i++) Click(host, "NextStop", 3);
            screen = Click(host, "showMenu");
            Assert.Contains("Pages: ○●", screen);
            Assert.Contains("PreviousPage", screen);
            Assert.DoesNotContain("NextPage", screen);
        }

        [Fact]
        public void ClientRestrictionStopsMediaPastTheAllowance()
        {
            var host = App();
            Click(host, "Colleges");
            Click(host, "Alder University");
            var screen = Click(host, "Stadium", 3);
            Assert.Contains("Stop: Field", screen);
            // Stadium's second stop is refused. A toast explains why, and the stop stays at Field.
            screen = Click(host, "NextStop", 1);
            Assert.Contains("Toast: This Institution doesn't subscribe to virtual reality.", screen);
            Assert.Contains("Stop: Field", screen);
        }

        [Fact]
        public void DeepLinkOpensPhotoWithHotspots()
        {
            var host = App("vrtours://open?inst_id=10&loc_id=80175&media_id=3001&media_type=photo");
            host.Run(3);
            var screen = host.Screen();
            Assert.Contains("Media: PhotoContentItem 16x8", screen);
            var hotspots = Object.FindObjectsOfType<ValroLin.MVC.View.HotspotBehaviour>();
            Assert.Equal(2, hotspots.Length);
            // Exactly two hotspots are found, and one of them must sit within 0.01 of (1, 0, 0).
            Assert.Contains(hotspots, h => Vector3.Distance(h.transform.position, new Vector3(1, 0, 0)) < 0.01f);
            var log = new StringWriter();
            // The log is captured only around the hotspot click and detached afterwards, so later
            // tests do not write into this StringWriter.
            EngineHost.LogWriter = log;
            Click(host, "Hotspot", 0.5f);
            EngineHost.LogWriter = null;
            Assert.Contains("SOME HOTSPOTSELECTED", log.ToString());
        }

        [Fact]
        public void DeepLinkOpensInstitutionLocationAndMedia()
        {
            var host = App("vrtours://open?inst_id=10&loc_id=80175&media_id=1002&media_type=panorama");
            host.Run(3);
            var screen = host.Screen();
            Assert.DoesNotContain("Categories:", screen);
            Assert.Contains("Media: MediaPanoramaSpherical 16x8", screen);
            Assert.Contains("Video guide: http://cdn.example/media/80175/guides/clock_tower.mp4", screen);
            Click(host, "back");
            Assert.Contains("Stop: Reading Room", Click(host, "Library", 3));
            Assert.Contains("Categories: Colleges | Travel | Hotels", Click(host, "home"));
            Assert.Contains("List: East Wing [16x8] | West Wing [16x8]", Click(host, "Travel"));

            // With media_type=sound, no media opens; the location's menu shows instead.
            host = App("vrtours://open?inst_id=10&loc_id=80175&media_id=1002&media_type=sound");
            host.Run(3);
            screen = host.Screen();
            Assert.Contains(MainQuad, screen);
            Assert.DoesNotContain("Media:", screen);

            // A link that gives only loc_id must open without throwing.
            new Host(Server.DataFolder(), "vrtours://open?loc_id=2301").Run(3);
            Assert.Empty(EngineHost.Exceptions);
        }

        [Fact]
        public void ForcedUpdateShowsTheUpdateScreenAndNoList()
        {
            var host = App();
            // The server is restarted with forced updates while this host still runs. The finally
            // block stops it, and the next test's App starts it again.
            Server.Start(forceUpdate: true);
            try
            {
                Assert.Equal("", host.Do("look Main Quad"));
                host.Run(3);
                Assert.StartsWith("FORCED UPDATE", host.Screen());
                // Neither a plain start nor a deep link gets past the update screen.
                foreach (var link in new[] { null, "vrtours://open?inst_id=10&loc_id=80175" })
                {
                    host = new Host(Server.DataFolder(), link);
                    host.Run(3);
                    Assert.StartsWith("FORCED UPDATE", host.Screen());
                    Assert.Empty(EngineHost.Exceptions);
                }
            }
            finally { Server.Stop(); }
        }

        [Fact]
        public void OfflineServesWhatWasDownloadedFromTheCache()
        {
            Server.Start();
            string data = Server.DataFolder();
            // Loaded is called directly because the data folder is needed again for the offline
            // run.
            var host = Loaded(new Host(data));
            Click(host, "Colleges");
            Click(host, "home");
            Click(host, "Main Quad", 3);
            // With the server stopped, the offline process can show only what the first run left
            // in the data folder.
            Server.Stop();
            try
            {
                // The offline run is a new process, as after a restart, with typed commands.
                var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true };
                // Example.dll is started from the test assembly's folder and given --data pointing
                // at the same folder.
                foreach (var a in new[] { Path.Combine(Path.GetDirectoryName(typeof(Host).Assembly.Location), "Example.dll"), "--data", data })
                    info.ArgumentList.Add(a);
                var app = Process.Start(info);
                // Each look, wait 1.2, away and wait group mirrors one Click; quit ends the
                // process.
                app.StandardInput.Write("look Colleges\nwait 1.2\naway\nwait 2\nlook home\nwait 1.2\naway\nwait 2\nlook Main Quad\nwait 1.2\naway\nwait 3\nquit\n");
                // All output is read before WaitForExit, so a full output pipe cannot block the
                // child while the test waits for it.
                string screens = app.StandardOutput.ReadToEnd();
                app.WaitForExit();
                Assert.Contains("List: Main Quad [16x8] | Library [16x8] | East Wing [16x8] | Grand Lobby [16x8]", screens);
                Assert.Contains(Colleges, screens);
                Assert.Contains("Stop: Quad Entrance\nMedia: MediaPanoramaSpherical 16x8", screens);
            }
            finally { Server.Start(); }
        }

        [Fact]
        public void SessionsAreCreatedOnEnteringAndUpdatedOnLeaving()
        {
            var host = App();
            Click(host, "Main Quad", 3);
            Click(host, "home");
            // Each line in the server's session log records one session call. Entering a location
            // must create a session that names location 80175 and this device, and leaving it must
            // send an update with an elapsedTime.
            var calls = File.ReadAllLines(Server.SessionLog);
            Assert.Contains(calls, c => c.StartsWith("createSessionData") && c.Contains("80175") && c.Contains(SystemInfo.deviceUniqueIdentifier));
            Assert.Contains(calls, c => c.StartsWith("updateSessionData") && c.Contains("elapsedTime="));
        }
    }
}
