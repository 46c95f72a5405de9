/*
 * Exercises the data layer against a local stub content server. Each test starts the server and a
 * host, resolves providers and model services from the application, and drives callback-based APIs
 * by pumping engine frames until the callbacks fire. The helpers at the top are shared by all
 * tests: Start boots server and app, Until steps the engine in 0.1-second slices up to a limit,
 * Await turns a callback API into a blocking call, Data reads a stub API file, and Logged captures
 * engine log output. Several tests end by asserting that no exceptions were recorded inside engine
 * callbacks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Example;
using SimpleJSON;
using UnityEngine;
using ValroLin;
using ValroLin.DataService.Models;
using ValroLin.DataService.Providers;
using ValroLin.Internals;
using ValroLin.Services;
using ValroLin.Services.Video;
using Xunit;
using App = ValroLin.Application;
using Location = ValroLin.DataService.Models.Location;

namespace Tests
{
    public class DataLayerTests
    {
        /// <summary>
        /// Starts the stub server before the host runs, so requests made during startup have
        /// something to answer them. Returns App.Instance, which every later Resolve call in a test
        /// depends on.
        /// </summary>
        static App Start()
        {
            Server.Start();
            new Host(Server.DataFolder()).Run(1);
            return App.Instance;
        }

        /// <summary>
        /// Steps the engine 0.1 seconds at a time until done is true or the simulated time reaches
        /// seconds, so the default of 10 is about 100 steps. The final assert checks done again, so
        /// a timeout fails with "timed out" instead of letting the test carry on with stale state.
        /// </summary>
        static void Until(Func<bool> done, float seconds = 10)
        {
            for (float t = 0; !done() && t < seconds; t += 0.1f) EngineHost.Run(0.1f);
            Assert.True(done(), "timed out");
        }

        /// <summary>
        /// Gives call a callback that stores its argument and raises a flag, then pumps frames
        /// until the flag is set. Completion is tracked by the flag rather than by the result, so a
        /// callback that delivers null still ends the wait, which lets tests assert null results.
        /// </summary>
        static T Await<T>(Action<Action<T>> call)
        {
            T result = default;
            bool done = false;
            call(r => { result = r; done = true; });
            Until(() => done);
            return result;
        }

        /// <summary>
        /// Reads a stub response relative to the repository's stub API folder, for example
        /// "location.fullTour/80175.json", and parses it with SimpleJSON.
        /// </summary>
        static JSONNode Data(string file) => JSON.Parse(File.ReadAllText(Path.Combine(Server.Repo, "stubs/ContentServer/data/api", file)));

        /// <summary>
        /// Redirects the engine log into a StringWriter while run executes and, when until is
        /// given, keeps stepping until the captured text satisfies it. The finally block sets the
        /// writer back to null even if run or the wait throws, so later tests do not write into
        /// this buffer.
        /// </summary>
        static string Logged(Action run, Func<string, bool> until = null)
        {
            var log = new StringWriter();
            EngineHost.LogWriter = log;
            try
            {
                run();
                if (until != null) Until(() => until(log.ToString()));
            }
            finally { EngineHost.LogWriter = null; }
            return log.ToString();
        }

        /// <summary>
        /// Walks one location through save, cache lookup, deletion and reload, then checks texture
        /// loading and cache clearing. Each step relies on the state the previous steps leave
        /// behind.
        /// </summary>
        [Fact]
        public void PipelineSavesFindsDeletesAndKeepsTextures()
        {
            var app = Start();
            string jsonPath = UnityEngine.Application.persistentDataPath + "/JSON/", imagePath = UnityEngine.Application.persistentDataPath + "/Images/";
            var cache = app.Resolve<CacheProvider>();
            var local = app.Resolve<LocalProvider>();
            var service = app.Resolve<Location>();
            // Before anything is stored, All reports null rather than an empty list.
            Assert.Null(Await<List<Location>>(service.All));

            var quad = new Location(Data("location.fullTour/80175.json"));
            // Saving through the local provider also makes the same instance findable in the
            // memory cache, so Find returns quad itself.
            local.Save(quad);
            Assert.Same(quad, Await<Location>(c => cache.Find(80175, c)));
            // With compression on, the stored file begins with the gzip signature bytes 0x1f 0x8b.
            Assert.Equal(new byte[] { 0x1f, 0x8b }, File.ReadAllBytes(jsonPath + "location_80175").Take(2));

            // Once the cache entry is gone, Find rebuilds a new instance from storage, and the
            // cache then holds that new instance.
            cache.Delete<Location>(80175);
            var found = Await<Location>(c => service.Find(80175, c));
            Assert.NotSame(quad, found);
            Assert.Equal("Main Quad", found.Name);
            Assert.Same(found, Await<Location>(c => cache.Find(80175, c)));

            // With compression off, later saves write plain JSON text, so the file starts with
            // "{".
            app.isCompressed = false;
            local.Save(new Location(Data("location.fullTour/2001.json")));
            Assert.StartsWith("{", File.ReadAllText(jsonPath + "location_2001"));
            // With both cache entries dropped, All must read both locations from disk, one
            // compressed and one plain. Its result is sorted before comparing, while These is
            // compared in the order of the requested ids.
            cache.Delete<Location>(80175); cache.Delete<Location>(2001);
            Assert.Equal(new[] { 2001, 80175 }, Await<List<Location>>(service.All).Select(l => l.ID).OrderBy(i => i));
            // The All call above filled the cache, so 2001 can now be found there.
            Assert.NotNull(Await<Location>(c => cache.Find(2001, c)));
            Assert.Equal(new[] { "East Wing", "Main Quad" }, Await<List<Location>>(c => service.These(new[] { 2001, 80175 }, c)).Select(l => l.Name));

            // Once 2001 is gone from both storage and cache, Find answers null.
            local.Delete<Location>(2001); cache.Delete<Location>(2001);
            Assert.Null(Await<Location>(c => service.Find(2001, c)));

            // LoadTexture fetches the image for found, stores it under Images as "temp" plus the
            // id with a .jpg extension, and sets Texture. The repeated call returns the same
            // texture object.
            var texture = Await<Location>(c => service.LoadTexture(found, c)).Texture;
            Assert.Equal(16, texture.width); // the server's placeholder JPEG is 16x8
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, File.ReadAllBytes(imagePath + "temp80175.jpg").Take(2));
            Assert.Same(texture, Await<Location>(c => service.LoadTexture(found, c)).Texture);

            // Category textures come from bundled Resources thumbnails, not the network: "college"
            // maps to the colleges thumbnail asset.
            var thumbnail = Resources.Load("UI/CategoryThumbnails/Thumbnail_Category_Colleges");
            Assert.Same(thumbnail, Await<Category>(c => app.Resolve<Category>().LoadTexture(new Category("college"), c)).Texture);

            // ClearCache leaves the JSON folder with no files in it.
            local.ClearCache();
            Assert.Empty(Directory.GetFiles(jsonPath));
            Assert.Empty(EngineHost.Exceptions);
        }

        /// <summary>
        /// Parses the stub institution, location, stop, panorama, video and photo JSON into models
        /// and checks the ids that link them to each other.
        /// </summary>
        [Fact]
        public void ModelsParseAndLinkTheApiJson()
        {
            var app = Start();
            var local = app.Resolve<LocalProvider>();
            var institutions = Data("institution/index.json").AsArray.Select(j => new Institution(j)).ToList();
            var alder = institutions.Single(i => i.ID == 10);
            // Institution 10 is a college, and the college category lists institutions 10 to 14.
            Assert.Equal((int)Category.Names.College, alder.CategoryID);
            var colleges = Await<Category>(c => app.Resolve<Category>().Find("college", c));
            Assert.Equal(new[] { 10, 11, 12, 13, 14 }, colleges.InstitutionIDs.OrderBy(i => i));
            // NameToID maps a known name such as "Travel" to 3, and an unknown one such as
            // "nightclub" to the Other value.
            Assert.Equal(3, colleges.NameToID("Travel"));
            Assert.Equal((int)Category.Names.Other, colleges.NameToID("nightclub"));
            Assert.Equal(Category.Names.Realestate, new Category("realestate").NameEnum);
            Assert.Contains(80177, alder.LocationIDs);
            var stadium = Await<Location>(c => app.Resolve<Location>().Find(80177, c));
            Assert.Equal(("Stadium", "http://cdn.example/media/loc/80177.jpg", 10), (stadium.Name, stadium.URL, stadium.InstitutionID));

            // After the institution is saved, the location built from JSON reports institution 10,
            // and 80175 is among the institution's location ids.
            local.Save(alder);
            var quad = new Location(Data("location.fullTour/80175.json"));
            Assert.Equal(10, quad.InstitutionID);
            Assert.Contains(80175, alder.LocationIDs);
            Assert.False(alder.IsEmpty);
            // An institution built with the six-value constructor, with a null fifth argument,
            // still counts as non-empty.
            Assert.False(new Institution(15, "elm", "Elm College", "college", null, false).IsEmpty);
            // Stops come back in tour order. Stop 1 has cubic panorama 1002 as main media and stop
            // 3 has video 2003, and each of those stops' URL is the thumbnail of its main media.
            var stops = Await<List<Stop>>(quad.Stops);
            Assert.Equal(new[] { "Quad Entrance", "Clock Tower", "Chapel", "Fountain", "Sculpture Garden" }, stops.Select(s => s.Title));
            Assert.Equal(new[] { 1002 }, stops[1].CubicPanoramaIDs);
            Assert.Equal(new[] { 2001 }, stops[1].VideoIDs);
            Assert.Equal("http://cdn.example/media/80175/p1002_thumb.jpg", stops[1].URL);
            Assert.Equal("http://cdn.example/media/80175/v2003_thumb.jpg", stops[3].URL);
            Assert.Equal(2003, ((Video)stops[3].mainMedia).ID);
            Assert.Equal(1002, ((CubicPanorama)stops[1].mainMedia).ID);
            Assert.Equal(new[] { 3001 }, stops[4].PhotoIDs);

            var pano = Await<CubicPanorama>(c => app.Resolve<CubicPanorama>().Find(1001, c));
            Assert.Equal(501, pano.StopID);
            // Side ids derive from the panorama id: the first full side of 1001 is 1001 * 13 + 1 =
            // 13014. Side URLs name the resolution and face index, 4096 for full sides and 512 for
            // low ones.
            Assert.Equal(1001 * 13 + 1, pano.SidesFull[0].ID);
            Assert.EndsWith("cube/4096_0.jpg", pano.SidesFull[0].URL);
            Assert.EndsWith("cube/512_5.jpg", pano.SidesLow[5].URL);
            var video = Await<Video>(c => app.Resolve<Video>().Find(2003, c));
            // Video 2003's first size URL is its mp4, with a top-bottom stereo layout, and it
            // belongs to stop 504.
            Assert.Equal(("http://cdn.example/media/80175/v2003.mp4", "top-bottom", 504), (video.SizeURLs[0], video.StereoProjection, video.StopID));
            var photo = Await<Photo>(c => app.Resolve<Photo>().Find(3001, c));
            Assert.Equal((505, "http://cdn.example/media/80175/ph3001_2048.jpg"), (photo.StopID, Assert.Single(photo.Images).URL));
            Assert.Empty(EngineHost.Exceptions);
        }

        /// <summary>
        /// Refresh behaves differently online and offline. Online it keeps the instance and deletes
        /// the stored file; offline it rebuilds the location from that file.
        /// </summary>
        [Fact]
        public void LocationRefreshDropsStoredCopies()
        {
            var app = Start();
            var local = app.Resolve<LocalProvider>();
            string file = UnityEngine.Application.persistentDataPath + "/JSON/location_80175";
            var json = Data("location.fullTour/80175.json");
            // The non-ASCII name checks that text survives the save and reload round trip.
            json["name"] = "Café Quad";
            var quad = new Location(json);
            local.Save(quad);
            // Online, Refresh hands back the same instance, deletes the JSON file, and leaves the
            // instance in the cache.
            Assert.Same(quad, Await<Location>(quad.Refresh));
            Assert.False(File.Exists(file));
            Assert.Same(quad, Await<Location>(c => app.Resolve<CacheProvider>().Find(80175, c)));

            // In offline mode, Refresh reads the saved file instead. It produces a new instance
            // with the same name and URL, loads its 16-pixel-wide texture, and leaves the file in
            // place.
            app.IsOfflineMode = true;
            local.Save(quad);
            var offline = Await<Location>(quad.Refresh);
            Assert.NotSame(quad, offline);
            Assert.Equal(("Café Quad", quad.URL), (offline.Name, offline.URL));
            Assert.Equal(16, offline.Texture.width);
            Assert.True(File.Exists(file));
        }

        /// <summary>
        /// Runs the rewriter test component against the stub server, then inspects the location
        /// node graph it builds.
        /// </summary>
        [Fact]
        public void RewriterTestsPassAgainstTheServer()
        {
            // Only the engine and the server are reset here; no application host is started for
            // this test.
            EngineHost.Reset();
            Server.Start();
            var tests = new GameObject("RewriterTests").AddComponent<RewriterTests>();
            // Runs every test action, then keeps stepping until both the advanced and the root
            // tests have logged success. The basic test's message is checked afterwards.
            var log = Logged(() => tests.Tests().ForEach(t => t()), l => l.Contains("Advanced Test Passed") && l.Contains("Root Test Passed"));
            Assert.Contains("Basic Test Passed", log);
            var node = Await<Node>(c => tests.GetLocationNode("80175", c));
            Assert.Equal((Model.Location, "80175", "Main Quad"), (node.model, node.id.value, node.name));
            Assert.Equal(5, node.All(Model.Stop).Count());
            // Connecting the location under a fresh root lets All walk the whole graph. Distinct
            // collapses panoramas reached more than once, so 4 is the count of unique ones.
            var root = new Node(Model.None);
            root.Connect(node);
            Assert.Equal(4, root.All(Model.Panorama).Distinct().Count());
            Assert.Empty(EngineHost.Exceptions);
        }

        /// <summary>
        /// Builds two rewriters by hand. One turns image downloads into Image objects; the other
        /// turns a stop JSON object into a Node with an id and deferred image references.
        /// </summary>
        [Fact]
        public void RulesModifiersAndReferences()
        {
            EngineHost.Reset();
            Server.Start();
            // A successful download becomes an Image wrapping the texture. A failed one yields a
            // null list, so its reference resolves to nothing.
            var images = new Rewriter(
                new Rule<string, WWW>((WWW w) => Utilities.Create<ValroLin.Internals.Image>(w.texture), (k, w) => w.Success()),
                new Rule<string, WWW>((WWW w) => (List<ValroLin.Internals.Object>)null, (k, w) => !w.Success(), Model.None));
            // rewriter is declared before it is constructed because its last rule calls
            // rewriter.RewriteAll for nested enumerable values. The lambda reads the variable only
            // when it runs, which is after the assignment.
            Rewriter rewriter = null;
            rewriter = new Rewriter(
                new Rule<string, JSONClass>((JSONClass v) => new Node(Model.Stop, v), (k, v) => v.Contains("stopid"), Model.None),
                new Rule<string, JSONData>((JSONData v, Node n) => { n.id = new Id(Model.Stop, v); }, (k, v) => k == "stopid", Model.Stop),
                new Rule<string, JSONData>((JSONData v) => new ValroLin.Internals.Image(), (k, v) => k == "stopid"),
                new Rule<string, JSONData>((JSONData v) => new Reference<ValroLin.Internals.Image>(v.Value, images, "cover"), (k, v) => k == "img" || k == "alt"),
                new Rule<string, JSONNode>((JSONNode v) => rewriter.RewriteAll(v), (k, v) => v is System.Collections.IEnumerable));
            // The object has a stopid, so it becomes a single Stop node. The stopid rule sets the
            // node's id, and img and alt each become a Reference named "cover", two in all.
            var stop = Assert.IsType<Node>(Assert.Single(rewriter.Rewrite(JSON.Parse("{\"stopid\": 7, \"img\": \"http://cdn.example/media/s7.jpg\", \"alt\": \"http://cdn.example/none/s8.jpg\"}"))));
            Assert.Equal(new Id(Model.Stop, new JSONData("7")), stop.id);
            Assert.Equal(2, stop.References().Count());
            // Downloading the s7 reference replaces it with an Image named "cover", 16 pixels
            // wide. Downloading the remaining alt reference, whose URL fails, removes it and
            // leaves only the image.
            Await<Node>(c => IReferenceUtilities.Download(c, stop.References(r => r.URL().EndsWith("s7.jpg")).Single()));
            var image = Assert.IsType<ValroLin.Internals.Image>(stop.connections.Single(o => !(o is IReference)));
            Assert.Equal(("cover", 16), (image.name, image.texture.width));
            Assert.Same(stop, Await<Node>(c => IReferenceUtilities.Download(c, stop.References().Single())));
            Assert.Same(image, Assert.Single(stop.connections));
        }

        /// <summary>
        /// Runs two JSON library samples and checks fixed lines of their logged output.
        /// </summary>
        [Fact]
        public void JsonNetSamplesRoundTrip()
        {
            var log = Logged(() => { new RenleRa.Json.Examples.JNSimpleObjectSample().Sample(); new RenleRa.Json.Examples.JNBsonSample().Sample(); });
            // Empty lines are dropped before indexing, so the indexes count only lines with
            // printed text.
            var lines = log.Split('\n', StringSplitOptions.RemoveEmptyEntries);
            Assert.Equal("4", lines[0]);
            Assert.Equal("Simple Object", lines[2]);
        }

        /// <summary>
        /// Checks the exact URLs and query strings built for API and session requests.
        /// </summary>
        [Fact]
        public void UrlBuilders()
        {
            // The host is constructed but never run; only its scene's application is needed to
            // build URLs.
            var app = new Host(Server.DataFolder()).Scene.App;
            var headset = app.Resolve<HeadsetManager>();
            var url = new URL(app, headset, UnityEngine.Application.platform, SystemInfo.deviceModel, SystemInfo.operatingSystem);
            // The expected screen parameters are built from the current screen size, so the test
            // does not depend on a particular resolution.
            string host = "http://www.valrolin.com/", screen = "screenWidth=" + UnityEngine.Screen.width + "&screenHeight=" + UnityEngine.Screen.height;
            Assert.Equal(host + "api/3.0.1.0/Request/institution/?app=VR&devicename=gearvr&locations=summary&profileImg=photo&liveEvents=1", url.For("institution"));
            Assert.Equal(host + "api/3.0.1.0/Request/location.fullTour/80175/?app=VR&devicename=gearvr&locations=summary&profileImg=photo", url.For("location.fullTour", 80175));
            // Session values are URL-encoded, with spaces as "+", "/" as %2F and "," as %2C. The
            // three-argument For builds createSessionData and the four-argument For builds
            // updateSessionData.
            Assert.Equal(host + "mobile/functions.php?method=createSessionData&userkey=user+key&sessionId=s%2F1&version=3.0.0.3&source=android&device=samsung+SM-G920F&college=80175&os=7.0&browser=gearvr&" + screen + "&browserVersion=3.0.1.0",
                url.For("user key", "s/1", 80175));
            Assert.Equal(host + "mobile/functions.php?method=updateSessionData&userkey=user+key&sessionId=s%2F1&version=3.0.0.3&source=android&modules=a%2Cb&elapsedTime=12.5&browser=gearvr&" + screen + "&browserVersion=3.0.1.0",
                url.For("user key", "s/1", "a,b", "12.5"));
            // URLProvider uses a different host and API version, and its location URL leaves out
            // the summary and profile parameters.
            var provider = new URLProvider(headset);
            Assert.Equal("http://www.vrtours.example/api/3.0.0.1/Request/institution/?app=VR&devicename=gearvr&locations=summary&profileImg=photo&liveEvents=1", provider.InstitutionURL());
            Assert.Equal("http://www.vrtours.example/api/3.0.0.1/Request/location.fullTour/80175/?app=VR&devicename=gearvr", provider.LocationURL(80175));
        }

        /// <summary>
        /// Requests three location JSONs with the cache forced off for one of them, then checks
        /// which responses were written to disk.
        /// </summary>
        [Fact]
        public void DownloadJsonCachesUnlessForceNoCache()
        {
            Start();
            var downloader = MonoSingletone<DownloaderService>.Instance;
            string api = "http://www.valrolin.com/api/3.0.1.0/Request/location.fullTour/", json = UnityEngine.Application.persistentDataPath + "/JSON/";
            var ids = new List<int>();
            // The third argument is true only for 2001, so only that response skips the disk
            // cache.
            foreach (var id in new[] { 80175, 2001, 3001 })
                downloader.DownloadJson(api + id + "/", t => ids.Add(JSON.Parse(t)["loc_id"].AsInt), id == 2001);
            Until(() => ids.Count == 3 && File.Exists(json + DownloaderService.CacheName(api + "3001/")));
            // Callbacks may arrive in any order, so the ids are sorted before comparing.
            Assert.Equal(new[] { 2001, 3001, 80175 }, ids.OrderBy(i => i));
            Assert.True(File.Exists(json + DownloaderService.CacheName(api + "80175/")));
            Assert.False(File.Exists(json + DownloaderService.CacheName(api + "2001/")));
        }

        /// <summary>
        /// Covers raw image, texture, video and local-text loading through the same downloader
        /// singleton.
        /// </summary>
        [Fact]
        public void DownloaderQueuesInOrderImagesVideoAndLocalText()
        {
            Start();
            var downloader = MonoSingletone<DownloaderService>.Instance;
            string data = UnityEngine.Application.persistentDataPath, image = "http://cdn.example/media/80175/p1001_thumb.jpg";
            var raw = new List<byte[]>();
            // The same image is requested twice, around a missing one. The callbacks arrive in
            // request order, and the missing URL delivers null instead of skipping its callback.
            foreach (var url in new[] { image, "http://cdn.example/none/missing.jpg", image })
                downloader.DownloadRawImage(url, raw.Add);
            Texture2D texture = null;
            downloader.DownloadTexture(image, t => texture = t);
            Until(() => raw.Count == 3 && texture != null);
            // A result counts as the image when it starts with the JPEG marker bytes 0xFF 0xD8.
            Assert.Equal(new[] { true, false, true }, raw.Select(b => b != null && b[0] == 0xFF && b[1] == 0xD8));
            Assert.Equal((16, 8), (texture.width, texture.height));
            Assert.True(File.Exists(data + "/Images/" + DownloaderService.CacheName(image)));

            // The video is saved under Videos by its file name. The wait requires a non-empty
            // file, not just an existing one.
            downloader.DownloadVideo("http://cdn.example/media/80175/v2001.mp4");
            Until(() => File.Exists(data + "/Videos/v2001.mp4") && new FileInfo(data + "/Videos/v2001.mp4").Length > 0);
            // PurgeCache with 0 removes the downloaded video file.
            MonoSingletone<VideoPlayer>.Instance.PurgeCache(0);
            Assert.False(File.Exists(data + "/Videos/v2001.mp4"));
            // Both LoadLocalText and DownloadJson accept a file URL and return the text unchanged,
            // including the non-ASCII character.
            File.WriteAllText(data + "/note.txt", "local text, café");
            Assert.Equal("local text, café", Await<string>(c => downloader.LoadLocalText("file://" + data + "/note.txt", c)));
            Assert.Equal("local text, café", Await<string>(c => downloader.DownloadJson("file://" + data + "/note.txt", c)));
        }
    }
}
