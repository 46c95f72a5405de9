/*
 * Caches server data for institutions, category lists and full location tours in memory. Each
 * Retrieve method answers from its dictionary when an entry exists. Otherwise it downloads JSON
 * through DownloaderService with a path from url.For and checks for the force-update marker. It
 * then deserializes with Newtonsoft.Json, fills the caches and calls the handler with (result,
 * false), or with (null, true) when the marker is found. The Get methods only read caches:
 * category lookups depend on RetrieveCategories having finished, and stop, photo, panorama and
 * video lookups depend on a RetrieveLocation reply that held that id.
 */
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using ValroLin.Services;

namespace ValroLin.MVC.Model
{
    public class ModelProvider
    {
        private URL url;

        /// <summary>
        /// Matched as a plain substring of the raw reply before any parsing; a hit caches nothing
        /// and passes null and true to the handler.
        /// </summary>
        private readonly string FORCE_UPDATE_JSON_TEXT = "force_update: true";
        /// <summary>
        /// Filled only by DeserializeJson, one list per category name matched by at least one
        /// typeid; its emptiness decides whether RetrieveCategories downloads.
        /// </summary>
        private Dictionary<Categories, List<InstitutionModel>> AllInstitutions = new Dictionary<Categories, List<InstitutionModel>>();
        /// <summary>
        /// Filled by RetrieveInstitution and kept apart from AllInstitutions, so an institution
        /// fetched by id is not found by GetInstitution.
        /// </summary>
        private Dictionary<int, InstitutionModel> SpecificInstitutions = new Dictionary<int, InstitutionModel>();
        private Dictionary<int, RootLocationModel> LoadedLocations = new Dictionary<int, RootLocationModel>();
        /// <summary>
        /// Nothing here removes entries; the four flat lookups are rebuilt on each location reply
        /// by merging, with earlier entries winning on duplicate ids.
        /// </summary>
        private Dictionary<int, StopModel> loadedStops = new Dictionary<int, StopModel>();
        private Dictionary<int, PhotoModel> loadedPhotosData = new Dictionary<int, PhotoModel>();
        private Dictionary<int, PanoModel> loadedPanoramasData = new Dictionary<int, PanoModel>();
        private Dictionary<int, VideoModel> loadedVideosData = new Dictionary<int, VideoModel>();
        private Dictionary<int, HotspotModel> loadedHotspots = new Dictionary<int, HotspotModel>();
        /// <summary>
        /// Maps a category enum name to the type_name of its first institution, leaving out
        /// mostpopular; handlers receive this same dictionary object.
        /// </summary>
        private Dictionary<string, string> CategoryNames = new Dictionary<string, string>();

        public ModelProvider(URL url)
        {
            this.url = url;
        }

        private class ThreadInfo
        {
            public string Json { get; set; }
            public Type Type { get; set; }
            public Action<Dictionary<string, string>, bool> handler { get; set; }
        }

        /// <summary>
        /// Does all its work on the iterator's first step, before the single yield. Institutions
        /// are split by exact, case-sensitive comparison of typeid with each Categories name, so an
        /// institution whose typeid names no category is dropped, and institutions sharing a
        /// matching typeid all land in one list.
        /// </summary>
        private IEnumerator DeserializeJson(ThreadInfo tInfo)
        {
            var JsonSettings = new JsonSerializerSettings
            {
                TypeNameHandling = TypeNameHandling.None
            };
            var models = JsonConvert.DeserializeObject<List<InstitutionModel>>(tInfo.Json, JsonSettings);

            var categories = Enum.GetNames(typeof(Categories));

            for (var i = 0; i < categories.Length; i++)
            {
                var c = categories[i];
                var cat = models.Where(g => g.typeid == c).ToList();

                if (cat.Count > 0)
                {
                    // A second reply (two calls before the first reply) replaces the first.
                    AllInstitutions[(Categories)Enum.Parse(typeof(Categories), c)] = cat;
                    // mostpopular gets a list but no name, so it never appears in the names handed
                    // to callers.
                    if (c != Categories.mostpopular.ToString())
                        CategoryNames[c] = cat[0].type_name;
                }
                else
                {
                    // An empty category leaves any list stored from an earlier reply in place.
                    Debug.Log("No: " + c);
                }
            }
            if(tInfo.handler != null)
            tInfo.handler.Invoke(CategoryNames, false);
            yield return null;
        }

        public void RetrieveCategories(Action<Dictionary<string, string>, bool> handler)
        {
            // Only an empty cache triggers a download; two calls before the first reply both
            // download and the second reply replaces the first.
            if (AllInstitutions == null || AllInstitutions.Count == 0)
            {
                DownloaderService.Instance.DownloadJson(url.For("institution"), (string json) =>
                {
                    if (json.Contains(this.FORCE_UPDATE_JSON_TEXT))
                    {
                        if (handler != null)
                            handler(null, true);
                        return;
                    }

                    var threadInfo = new ThreadInfo();
                    threadInfo.Json = json;
                    threadInfo.Type = typeof(InstitutionModel);
                    threadInfo.handler = handler;
                    // Parsing, cache filling and the handler call all happen through Routine
                    // running DeserializeJson; nothing after this line waits for it.
                    var routine = new Routine(DeserializeJson(threadInfo), false);
                    routine.Start();
                }, false);
            }
            else if (handler != null)
            {
                // A cache hit answers synchronously, before RetrieveCategories returns, unlike the
                // download path.
                handler(CategoryNames, false);
            }
        }

        /// <summary>
        /// Flattens the locations of every mostpopular institution in list order; empty before
        /// categories load, and a location listed under two institutions appears twice.
        /// </summary>
        public List<LocationData> GetFeatured()
        {
            var list = new List<LocationData>();
            if (AllInstitutions.ContainsKey(Categories.mostpopular))
            {
                foreach (var i in AllInstitutions[Categories.mostpopular])
                {
                    foreach (var l in i.locations)
                    {
                        list.Add(l);
                    }
                }
            }
            return list;
        }

        public bool IsFeatured(int locID)
        {
            if (AllInstitutions.ContainsKey(Categories.mostpopular))
            {
                foreach (var i in AllInstitutions[Categories.mostpopular])
                {
                    foreach (var l in i.locations)
                    {
                        if (l.loc_id == locID)
                            return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the cached list itself, so caller changes alter the cache; null when the
        /// category had no institutions or nothing is loaded.
        /// </summary>
        public List<InstitutionModel> GetInstitutions(Categories category)
        {
            if (AllInstitutions.ContainsKey(category))
            {
                return AllInstitutions[category];
            }
            return null;
        }

        public InstitutionModel GetInstitution(int id)
        {
            // Searches every category list, so an institution also under mostpopular can match
            // twice and First takes whichever comes first; throws InvalidOperationException when
            // no list holds the id.
            return AllInstitutions.Values.SelectMany(i => i).Where(i => i.inst_id == id).First();
        }

        public void RetrieveInstitution(int institutionID, Action<InstitutionModel, bool> handler)
        {
            if (SpecificInstitutions != null && SpecificInstitutions.ContainsKey(institutionID))
            {
                if (handler != null)
                    handler(SpecificInstitutions[institutionID], false);
            }
            else
            {
                DownloaderService.Instance.DownloadJson(url.For("institution", institutionID),
                    (string json) =>
                    {
                        if (json.Contains(this.FORCE_UPDATE_JSON_TEXT))
                        {
                            if (handler != null)
                                handler(null, true);
                            return;
                        }

                        var JsonSettings = new JsonSerializerSettings
                        {
                            TypeNameHandling = TypeNameHandling.None
                        };
                        // The reply must hold at least one institution; an empty array makes the
                        // index below throw, so nothing is cached and the handler is not called.
                        var models = JsonConvert.DeserializeObject<List<InstitutionModel>>(json, JsonSettings);
                        // Only the first institution in the reply is kept; a concurrent request's
                        // reply for this id replaces it.
                        SpecificInstitutions[institutionID] = models[0];
                        if (handler != null)
                            handler(SpecificInstitutions[institutionID], false);
                    }, false);
            }
        }

        public void RetrieveLocation(int locationID, Action<RootLocationModel, bool> handler)
        {
            if (!LoadedLocations.ContainsKey(locationID))
            {
                DownloaderService.Instance.DownloadJson(url.For("location.fullTour", locationID),
                    (string json) =>
                    {
                        if (json.Contains(this.FORCE_UPDATE_JSON_TEXT))
                        {
                            if (handler != null)
                                handler(null, true);
                            return;
                        }

                        var JsonSettings = new JsonSerializerSettings
                        {
                            TypeNameHandling = TypeNameHandling.None
                        };
                        var model = JsonConvert.DeserializeObject<RootLocationModel>(json, JsonSettings);

                        //store all the stops, videos and panoramas as dictionaries
                        var newStops = model.tours.SelectMany(t => t.stops).DistinctBy(s => s.stopid)
							.ToDictionary(s => s.stopid, s => s);
                        // Old entries come first in the concatenation and First picks them.
                        // Example: stop 7 cached from location A keeps A's object when location
                        // B's reply also lists stop 7.
                        loadedStops = loadedStops.Concat(newStops).GroupBy(d => d.Key).Distinct().ToDictionary(d => d.Key, d => d.First().Value);

                        var newPano = model.tours.SelectMany(t => t.stops).SelectMany(s => s.panos).DistinctBy(p => p.id)
							.ToDictionary(p => p.id, p => p);

                        // Edits the same objects the stops in model reference, so the returned
                        // RootLocationModel shows the rewritten paths too.
                        foreach (var pano in newPano.Values)
                        {
                            // Every path entry (cube face) is rewritten, only for panoramas that
                            // have a thumbnail.
							if (!string.IsNullOrEmpty(pano.thumbnail))
							{
                                // Swaps the last eight characters of each entry for 4096.jpg, so
                                // every entry must be at least eight long or Substring throws.
                                // Example: a path ending in 1024.jpg ends in 4096.jpg afterwards.
                                for (var i = 0; i < pano.path.Count; i++)
                                {
                                    string url = pano.path[i];
                                    var root = url.Substring(0, url.Length - 8);
                                    var last = url.Substring(url.Length - 8, 8);
                                    last = "4096" + ".jpg";
                                    var newUrl = root + last;

                                    pano.path[i] = newUrl;
                                }
							}
                        }
                        // Merged like stops, so an already cached panorama keeps its earlier paths
                        // and this rewritten copy is dropped from the lookup.
                        loadedPanoramasData = loadedPanoramasData.Concat(newPano).GroupBy(d => d.Key).ToDictionary(d => d.Key, d => d.First().Value);
                        var newVideo = model.tours.SelectMany(t => t.stops).SelectMany(s => s.videos).DistinctBy(p => p.id)
                            .ToDictionary(p => p.id, p => p);
                        loadedVideosData = loadedVideosData.Concat(newVideo).GroupBy(d => d.Key).Distinct().ToDictionary(d => d.Key, d => d.First().Value);
                        var newPhoto = model.tours.SelectMany(t => t.stops).SelectMany(s => s.photos).DistinctBy(p => p.photoid).ToDictionary(p => p.photoid, p => p);
                        loadedPhotosData = loadedPhotosData.Concat(newPhoto).GroupBy(d => d.Key).ToDictionary(d => d.Key, d => d.First().Value);

                        // Keyed by the loc_id in the reply, not the requested id; if they differ,
                        // the cache check never hits. A second reply for the same id replaces the first.
                        LoadedLocations[model.loc_id] = model;

                        // The handler gets the freshly parsed model, even where the flat lookups
                        // above kept older copies.
                        if (handler != null)
                            handler(model, false);
                    }, false);
            }
            else if (handler != null)
            {
                handler(LoadedLocations[locationID], false);
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException unless an earlier RetrieveLocation reply contained this id;
        /// the three lookups below behave the same.
        /// </summary>
        public StopModel GetStop(int id)
        {
            return loadedStops[id];
        }

        public PhotoModel GetPhoto(int id)
        {
            return loadedPhotosData[id];
        }

        public PanoModel GetPanorama(int id)
        {
            return loadedPanoramasData[id];
        }

        public VideoModel GetVideo(int id)
        {
            return loadedVideosData[id];
        }
    }
}
