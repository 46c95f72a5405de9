/*
 * Drives navigation through categories, institutions, locations and media. The view reports user
 * actions through Notify, and each handler fetches models from the model provider, wraps them in
 * content view models and tells the view what to show. Node types travel inside view models as
 * hashes that EncodeType registers and DecodeType reverses, so a node can only be routed after its
 * type has been encoded here. Every list goes through ShowList, which stacks the previous list as
 * a snapshot for Back and advances the deep-link queue one step. Deep links enter through
 * CheckDeepLinking, which turns link parameters into queued nodes; DeepLinkAI feeds them back
 * through Notify, and each resulting list triggers the next node.
 */
using ValroLin.MVC.Model;
using ValroLin.MVC.View;
using System.Collections.Generic;
using UnityEngine;
using ValroLin.Services;
using System.Linq;
using System;
using System.Collections;
using UnityEngine.Events;

namespace ValroLin.MVC.Controller
{
    public class Controller : IController
    {
        /// <summary>
        /// Home-screen background. ShowList never records a snapshot for a list shown with this
        /// path, so the home list is reached only through Home and never from the Back stack.
        /// </summary>
        private const string HOME_BACKGROUND_RESOURCE_PATH = "UI/CategoryBackgrounds/home";
        private const string HOTSPOT_RESOURCE_PATH = "UI/Hotspot/Hotspot";

        /// <summary>
        /// Field initializers run before this body, so the resource path tables are already filled
        /// when the pools are allocated. The view is registered and deepLinkAI is created before
        /// Home runs, because Home may check for a deep link right away and queue nodes into
        /// deepLinkAI.
        /// </summary>
        public Controller(ModelProvider model, IView view, DeepLinkManager deepLinkManager, Session session)
        {
            this.session = session;
			// Pre-allocates pooled instances: two each of the panorama and video media prefabs and
			// sixteen of the content item prefab.
			MonoSingletone<PoolManager>.Instance.Allocate(mediaResourcePath["panorama"], 2);
			MonoSingletone<PoolManager>.Instance.Allocate(mediaResourcePath["video"], 2);
			MonoSingletone<PoolManager>.Instance.Allocate(nodeResourcePath["institution"], 16);
            modelProvider = model;
            clientRestrictor = new ClientRestrictor();
            this.view = view;
            this.view.RegisterController(this);
            this.deepLinkManager = deepLinkManager;
            deepLinkAI = new DeepLinkAI(this);
            view.ShowBackground(HOME_BACKGROUND_RESOURCE_PATH);
            Home();
        }
        
        #region View to Controller Methods

        private void NextMedia()
        {
            
        }

        private void PreviousMedia()
        {

        }

        /// <summary>
        /// Clears the current photo and panorama so that choosing the same one again reopens it.
        /// With lists stacked, it restores the most recent one, and restoring the bottom-most one
        /// also resets the session location to 0. With nothing stacked, it returns to Home.
        /// </summary>
        protected void Back()
        {          
            view.HideMedia();
            current[NodeType.Panorama_Node] = current[NodeType.Photo_Node] = null;

            if (snapShots.Count > 0)
            {
                if (snapShots.Count == 1)
                {
                    session.OnLocationEnter(0);
                }

                ShowList(snapShots.Pop());
            }
            else
            {
                lastSnapShot = null;
                view.UpdateNavigation(false, false, true);
                Home();
            }
        }

        private void Next(ContentViewModel nextNodeVM)
        {
            NodeSelected(nextNodeVM);
        }

        private void Previous(ContentViewModel previousNodeVM)
        {
            NodeSelected(previousNodeVM);
        }

        /// <summary>
        /// Routes a selected node by its encoded type. Photos and panoramas already current (on
        /// view; Back and Home clear them) are ignored; institutions, locations and videos always
        /// re-run so their lists or playback reload. The registerBack flag is not read here.
        /// </summary>
        private void NodeSelected(ContentViewModel contentViewModel, bool registerBack = false)
        {
            NodeType nodeType = DecodeType(contentViewModel.NodeHash);
            // Worked case: selecting panorama 12 while panorama 12 is current returns here and
            // nothing reloads. Selecting it after Back, which set the current panorama to null,
            // opens it again.
            if (!ShouldRepeatNode(nodeType) && current[nodeType] != null && current[nodeType].ID == contentViewModel.ID)
            {
                return;
            }

            switch (nodeType)
            {
                case NodeType.Institution_Node:
                    InstitutionSelected(contentViewModel);
                    break;
                case NodeType.Location_Node:
                    LocationSelected(contentViewModel);
                    break;
                case NodeType.Photo_Node:
                    PhotoSelected(contentViewModel);
                    break;
                case NodeType.Panorama_Node:
                    PanoramaSelected(contentViewModel, false);
                    break;
                case NodeType.Video_Node:
                    VideoSelected(contentViewModel, false);
                    break;
            }
            // Recorded after dispatch, even when a handler has only started an asynchronous
            // retrieval or the restrictor kept the media from showing.
            current[nodeType] = contentViewModel;
        }

        /// <summary>
        /// Types whose selection re-runs even when the same ID is already current.
        /// </summary>
        private bool ShouldRepeatNode(NodeType nodeType)
        {
            return nodeType ==  NodeType.Institution_Node ||
                   nodeType ==  NodeType.Location_Node ||
                   nodeType ==  NodeType.Video_Node;
        }

        /// <summary>
        /// While deep-link data is pending, Home only replays the next queued node instead of
        /// building the home screen; the flags are cleared here when no data remains (ShowList
        /// also ends deep linking once the queue is empty).
        /// </summary>
        private void Home()
        {
            if (CheckDeepLinking())
            {
                isDeepLinking = true;
                view.HideMedia();
                if (deepLinkAI != null && deepLinkAI.HasViewModelsToLoad())
                {
                    deepLinkAI.LoadNextNotification();
                }
                return;
            }
            
            deepLinkManager.ShouldDeepLink = false;
            isDeepLinking = false;
            
            view.HideMedia();
            // Clears the current media so the same photo or panorama can be reopened after
            // returning home.
            current[NodeType.Panorama_Node] = current[NodeType.Photo_Node] = null;

            // Home is the root: the Back stack and the last snapshot are dropped, so Back from the
            // next list returns here.
            snapShots.Clear();
            lastSnapShot = null;
            // Restrictions are reset with -1 before any location is entered.
            clientRestrictor.SetRestrictionsForCurrentLocation(-1);

            modelProvider.RetrieveCategories((Dictionary<string, string> categories, bool updateRequired) =>
            {
                // When the provider reports that an update is required, the view is told to force
                // it and nothing else is shown.
                if (updateRequired)
                {
                    view.ForceUpdate(true);
                    return;
                }

                CategoryViewModel[] categoryViewModels = categories.Select(c => new CategoryViewModel(0, c.Key, c.Value)).ToArray();

                // The home list shows the featured locations, each encoded as a location node so
                // that selecting one goes to LocationSelected.
                ContentViewModel[] contentViewModels = modelProvider.GetFeatured().Select(l =>
                    new ContentViewModel(EncodeType(NodeType.Location_Node), l.loc_id.ToString(), l.name,
                        l.profileImg, nodeResourcePath["location"], new ContentViewModelGroup(l.name))).ToArray();

                // InstitutionSelected uses this flag to choose the provider's synchronous
                // GetInstitution over the asynchronous RetrieveInstitution.
                categoriesLoaded = true;
                session.OnLocationEnter(0);
                // Passing the home background path keeps this list out of the snapshot record.
                // lastSnapShot was set to null above, so nothing is pushed either.
                ShowList(contentViewModels, new ContentListInfo(0, '*'), string.Empty, false, false, HOME_BACKGROUND_RESOURCE_PATH);
                view.ShowCategories(categoryViewModels);
                view.UpdateNavigation(false, false, true);
            });
        }

        /// <summary>
        /// The category string must match a Categories enum name exactly, or Enum.Parse throws
        /// ArgumentException. With two or more institutions, a list titled with the first
        /// institution's type name in upper case is shown over the category background. With
        /// exactly one, outside deep linking, that institution opens directly.
        /// </summary>
        private void CategorySelected(string category)
        {
            Model.Categories categoryEnum = (Model.Categories)Enum.Parse(typeof(Model.Categories), category);
            List<InstitutionModel> institutions = modelProvider.GetInstitutions(categoryEnum);

            ContentViewModel[] contentViewModels = institutions.Select(i =>
                new ContentViewModel(
                    EncodeType(NodeType.Institution_Node),
                    i.inst_id.ToString(), i.name, i.profileImg,
                    nodeResourcePath["institution"],
                    new ContentViewModelGroup(i.name))).ToArray();

            if (contentViewModels.Length > 1)
            {
                string categoryString = institutions[0].type_name.ToString().ToUpper();
                Debug.logger.Log(categoryString);
                session.OnLocationEnter(0);
                ShowList(contentViewModels, new ContentListInfo(0, '*'), categoryString, true, false, categoryPanoResourcePath[categoryEnum]);
            }
            else if(!isDeepLinking)
            {
                NodeSelected(contentViewModels[0]);
            }
        }

        /// <summary>
        /// Two paths build the same location list. If Home has retrieved categories, the
        /// institution is read synchronously; otherwise, as during a deep link where Home skips
        /// retrieval, it is retrieved asynchronously. The asynchronous path opens a single-location
        /// institution's location directly even while deep linking, whereas the synchronous path
        /// does so only outside deep linking.
        /// </summary>
        private void InstitutionSelected(ContentViewModel contentVM)
        {
            if (categoriesLoaded)
            {
                InstitutionModel institutionModel = modelProvider.GetInstitution(Int32.Parse(contentVM.ID));
                session.OnLocationEnter(0);
                ContentViewModel[] contentViewModels = institutionModel.locations.Select(l => new ContentViewModel(
                    EncodeType(NodeType.Location_Node),
                    l.loc_id.ToString(), l.name, l.profileImg, nodeResourcePath["location"], new ContentViewModelGroup(l.name) )).ToArray();

                if (institutionModel.locations.Count > 1)
                {
                    ShowList(contentViewModels, new ContentListInfo(0, '*'), string.Empty, false, false);
                }
                else if(!isDeepLinking)
                {
                    NodeSelected(contentViewModels[0]);
                }
                return;
            }

            modelProvider.RetrieveInstitution(Int32.Parse(contentVM.ID), (institutionModel, forceUpdate) =>
            {
                if (forceUpdate)
                {
                    view.ForceUpdate(true);
                    return;
                }

                session.OnLocationEnter(0);

                ContentViewModel[] contentViewModels = institutionModel.locations.Select(l => new ContentViewModel(
                    EncodeType(NodeType.Location_Node),
                    l.loc_id.ToString(), l.name, l.profileImg, nodeResourcePath["location"], new ContentViewModelGroup(l.name))).ToArray();

                if (institutionModel.locations.Count > 1)
                {
                    // Only the asynchronous path records the institution as the navigation root;
                    // LocationSelected checks this so it does not replace the root with the
                    // location.
                    rootNodeType = NodeType.Institution_Node;
                    view.UpdateNavigation(false, false, true);
                    ShowList(contentViewModels, new ContentListInfo(0, '*'), string.Empty, false, false);
                }
                else
                {
                    NodeSelected(contentViewModels[0]);
                }
            });
        }

        /// <summary>
        /// Retrieves the location asynchronously and applies its restriction value. It then
        /// flattens the first tour's stops into one list: for each stop in order, its panoramas and
        /// then its videos, all grouped under the stop title.
        /// </summary>
        private void LocationSelected(ContentViewModel contentVM)
        {
            modelProvider.RetrieveLocation(Int32.Parse(contentVM.ID), (locationModel, forceUpdate) =>
            {
                if (forceUpdate)
                {
                    view.ForceUpdate(true);
                    return;
                }

                session.OnLocationEnter(locationModel.loc_id);

                List<ContentViewModel> content = new List<ContentViewModel>();
                clientRestrictor.SetRestrictionsForCurrentLocation(locationModel.restricted);

                Debug.logger.Log(locationModel.tours[0].stops.Count);
                foreach (StopModel s in locationModel.tours[0].stops)
                {
                    // One group object is shared by every item of the stop, so all items from the
                    // same stop carry the same group instance.
                    ContentViewModelGroup group = new ContentViewModelGroup(s.title);
                    ContentViewModel[] photos = s.photos.Select(p => new ContentViewModel(
                        EncodeType(NodeType.Photo_Node),
                        p.photoid.ToString(), s.title, p.thumbnail, nodeResourcePath["photo"], group)).ToArray();
                    ContentViewModel[] panos = s.panos.Select(p => new ContentViewModel(
                        EncodeType(NodeType.Panorama_Node),
                        p.id.ToString(), s.title, p.thumbnail, nodeResourcePath["panorama"], group)).ToArray();
                    ContentViewModel[] videos = s.videos.Select(p => new ContentViewModel(
                        EncodeType(NodeType.Video_Node),
                        p.id.ToString(), s.title, p.thumbnail, nodeResourcePath["video"], group)).ToArray();
                    
                    content.AddRange(panos);
                    content.AddRange(videos);
                }

                // A location with one item opens it directly; one with no panoramas or videos
                // (only photos or no media) opens nothing.
                if (content.Count > 1)
                {
                    // Outside deep linking, the list is shown and its first video or panorama
                    // opens at once.
                    if (!isDeepLinking)
                    {
                        ShowList(content.ToArray(), new ContentListInfo(0, '*'), contentVM.Text.ToUpper(), false, true);
                        SelectFirstStop(content);
                    }
                    else
                    {
                        // While deep linking, the first panorama's first image path is downloaded
                        // to serve as the background. The list, and with it the next deep-link
                        // step, waits for the download callback.
                        bool panoramaFound = false;
                        foreach (ContentViewModel c in content)
                        {
                            NodeType type = DecodeType(c.NodeHash);
                            if (type == NodeType.Panorama_Node)
                            {
                                PanoModel panoModel = modelProvider.GetPanorama(Int32.Parse(c.ID));
                                MonoSingletone<DownloaderService>.Instance.DownloadRawImage(panoModel.path[0], imageData =>
                                {
                                    if (imageData != null)
                                    {
                                        view.ShowBackground(imageData);
                                    }
                                    // When the image has arrived it is already the background, so
                                    // null is passed to keep ShowList from replacing it. When the
                                    // download returns null data, the home background is used
                                    // instead.
                                    ShowList(content.ToArray(), new ContentListInfo(0, '*'), contentVM.Text.ToUpper(), false, true,
                                        imageData != null ? null : HOME_BACKGROUND_RESOURCE_PATH);

                                    // The location becomes the navigation root only if an
                                    // institution has not claimed that role earlier.
                                    if (rootNodeType != NodeType.Institution_Node)
                                    {
                                        rootNodeType = NodeType.Location_Node;
                                        view.UpdateNavigation(false, false, true);
                                    }
                                });
                                panoramaFound = true;
                                break;
                            }
                        }

                        // With no panorama in the list, the home background is shown at once
                        // without waiting for a download.
                        if (!panoramaFound)
                        {
                            ShowList(content.ToArray(), new ContentListInfo(0, '*'), contentVM.Text.ToUpper(), false, true, HOME_BACKGROUND_RESOURCE_PATH);

                            if (rootNodeType != NodeType.Institution_Node)
                            {
                                rootNodeType = NodeType.Location_Node;
                                view.UpdateNavigation(false, false, true);
                            }
                        }
                    }
                }
                else if (content.Count == 1)
                {
                    NodeSelected(content[0]);
                }
            });
        }

        /// <summary>
        /// Opens whichever video or panorama comes first in list order. Because each stop lists its
        /// panoramas before its videos, the first stop's first panorama wins when it has one. Items
        /// of other types are passed over.
        /// </summary>
        private void SelectFirstStop(List<ContentViewModel> content)
        {
            foreach (var con in content)
            {
                NodeType type = DecodeType(con.NodeHash);
                if (type == NodeType.Video_Node)
                {
                    VideoSelected(con, false);
                    break;
                }

                if (type == NodeType.Panorama_Node)
                {
                    PanoramaSelected(con, false);
                    break;
                }
            }
        }

        /// <summary>
        /// Shows the photo with no guide and no restriction check, then overlays its hotspots. The
        /// photo's own ID is passed to the media view model.
        /// </summary>
        private void PhotoSelected(ContentViewModel contentVM)
        {
            PhotoModel photoModel = modelProvider.GetPhoto(Int32.Parse(contentVM.ID));
            var media = new MediaViewModel(photoModel.path, mediaResourcePath["photo"], contentVM.Text, false, photoModel.photoid);
            view.ShowMedia(media, null, contentVM);
            PrepareHotspots(photoModel.hotspots);
        }

        /// <summary>
        /// The panorama appears only if the restrictor allows its location ID; otherwise the screen
        /// does not change. The guide comes from the panorama's stop.
        /// </summary>
        private void PanoramaSelected(ContentViewModel contentVM, bool allowNav)
        {
            Debug.logger.Log("!Pano selected: "+ contentVM.Text);
            PanoModel panoModel = modelProvider.GetPanorama(Int32.Parse(contentVM.ID));
            var media = new MediaViewModel(panoModel.path, mediaResourcePath["panorama"], contentVM.Text, false);

            if (clientRestrictor.CanContentItemGetSelected(panoModel.loc_id))
            {
                GuideViewModel guideVM = GetMediaGuide(modelProvider.GetStop(panoModel.stopid));
                view.ShowMedia(media, guideVM, contentVM);
                view.UpdateNavigation(true, true, true);
            }
        }

        /// <summary>
        /// A playback type of "flat" picks the video media prefab, and any other value picks the
        /// panorama-video one. The video counts as stereo whenever stereo_projection is non-empty.
        /// It is shown only if the restrictor allows its location, and no guide is attached.
        /// </summary>
        private void VideoSelected(ContentViewModel contentVM, bool allowNav)
        {
            Debug.logger.Log ("VIDEO_SELECTED: " + contentVM.ID);
            VideoModel videoModel = modelProvider.GetVideo(Int32.Parse(contentVM.ID));
            MediaViewModel media = new MediaViewModel(
                videoModel.path, 
                videoModel.playback_type == "flat" ?
                        mediaResourcePath["video"] : mediaResourcePath["panorama-video"],
                contentVM.Text, 
                !string.IsNullOrEmpty(videoModel.stereo_projection),
                0);

            if (clientRestrictor.CanContentItemGetSelected(videoModel.loc_id))
            {
                view.ShowMedia(media, null, contentVM);
                view.UpdateNavigation(true, true, true);
            }
        }
        /// <summary>
        /// Returns a video guide when the stop has a video guide URL, otherwise an audio guide,
        /// otherwise null. Null is also returned when the stop or its description is missing. The
        /// guide ID is the URL's string hash, so the same URL gives the same ID within a run.
        /// </summary>
        private GuideViewModel GetMediaGuide(StopModel stopModel)
        {
            if (stopModel != null && stopModel.description != null)
            {
                string audioGuide = stopModel.description.audioURL;
                string videoGuide = stopModel.description.videoGuideURL;

                if (!string.IsNullOrEmpty(videoGuide))
                {
                    GuideViewModel guide = new GuideViewModel(
                        videoGuide.GetHashCode(),
                        GuideViewModel.GuideType.Video,
                        videoGuide
                    );
                    return guide;
                }
                if (!string.IsNullOrEmpty(audioGuide))
                {
                    GuideViewModel guide = new GuideViewModel(
                        audioGuide.GetHashCode(),
                        GuideViewModel.GuideType.Audio,
                        audioGuide
                    );
                    return guide;
                }
            }
            return null;
        }

        /// <summary>
        /// Does nothing for a null or empty list, which leaves the view's hotspots as they were.
        /// Each hotspot becomes a view model with empty text and the shared hotspot prefab;
        /// HotspotViewModel converts its angle pairs into direction vectors.
        /// </summary>
        private void PrepareHotspots(List<HotspotModel> hotspots)
        {
            if (hotspots == null || hotspots.Count <= 0) return;

            List<HotspotViewModel> hotspotList = new List<HotspotViewModel>();

            foreach (HotspotModel hotspotModel in hotspots)
            {
                HotspotViewModel hotspotVM = new HotspotViewModel(string.Empty, hotspotModel.coordinates.ToArray(),
                    HOTSPOT_RESOURCE_PATH);
                hotspotList.Add(hotspotVM);
            }

            view.ShowHotspots(hotspotList);
        }

        /// <summary>
        /// Converts pending deep-link parameters into queued nodes in the order institution,
        /// location, media. GetData marks the link used, so ShouldDeepLink turns false and later
        /// calls queue nothing.
        /// </summary>
        public bool CheckDeepLinking()
        {
            if (deepLinkManager.ShouldDeepLink)
            {
                // The data is fetched once and cached; later calls reuse it instead of asking the
                // manager again.
                if (deepLinkData == null)
                {
                    deepLinkData = deepLinkManager.GetData();
                }

                // Returns true for any non-empty data, even if none of the keys below is present,
                // which makes Home take its deep-link branch.
                if (deepLinkData != null && deepLinkData.Count > 0)
                {
                    Debug.logger.Log(" Yes there is deepLinkData");

                    if (deepLinkData.ContainsKey("inst_id"))
                    {
                        var vm = new ContentViewModel(EncodeType(NodeType.Institution_Node), deepLinkData["inst_id"],"","","", null);
                        deepLinkAI.AddToQueue(vm);
                    }

                    if (deepLinkData.ContainsKey("loc_id"))
                    {
                        var vm = new ContentViewModel(EncodeType(NodeType.Location_Node), deepLinkData["loc_id"], "", "", "", null);
                        deepLinkAI.AddToQueue(vm);
                    }

                    // Media needs both keys. A media_type other than exactly panorama, photo or
                    // video queues nothing.
                    if (deepLinkData.ContainsKey("media_id") && deepLinkData.ContainsKey("media_type"))
                    {
                        if (deepLinkData["media_type"] == "panorama")
                        {
                            var vm = new ContentViewModel(EncodeType(NodeType.Panorama_Node), deepLinkData["media_id"], "", "", "", null);
                            deepLinkAI.AddToQueue(vm);
                        }
                        else if (deepLinkData["media_type"] == "photo")
                        {
                            var vm = new ContentViewModel(EncodeType(NodeType.Photo_Node), deepLinkData["media_id"], "", "", "", null);
                            deepLinkAI.AddToQueue(vm);
                            
                        }
                        else if (deepLinkData["media_type"] == "video")
                        {
                            var vm = new ContentViewModel(EncodeType(NodeType.Video_Node), deepLinkData["media_id"], "", "", "", null);
                            deepLinkAI.AddToQueue(vm);
                        }
                    }
                    return true;
                }
                return false;
            }
            return false;
        }

        #endregion

        /// <summary>
        /// Everything ShowList needs to redraw a list. When the list is left, listInfo is
        /// overwritten with what the view returns from HideList, so a restored list uses that state
        /// rather than its initial info.
        /// </summary>
        private class ViewSnapShot
        {
            public ContentViewModel[] list;
            public ContentListInfo listInfo;
            public string title;
            public bool enableSorting;
            public string selectedBackGround;
            public bool allowNav;

            public ViewSnapShot(ContentViewModel[] cvmList, ContentListInfo info, string title, bool enableSorting, bool allowNavigation, string background)
            {
                allowNav = allowNavigation;
                listInfo = info;
                list = cvmList;
                this.title = title;
                this.enableSorting = enableSorting;
                selectedBackGround = background;
            }
        }

        /// <summary>
        /// Redraws a stacked list for Back. The inner call pushes the list being left (when one was
        /// recorded) before making this snapshot current, so the Pop afterwards discards that entry
        /// and going back leaves no forward record.
        /// </summary>
        private void ShowList(ViewSnapShot snapShot)
        {
            ShowList(snapShot.list, snapShot.listInfo, snapShot.title, snapShot.enableSorting, snapShot.allowNav, snapShot.selectedBackGround);
            snapShots.Pop();
        }

        /// <summary>
        /// Hides categories and stacks the list being left, together with the state the view
        /// reports on hiding it. The new list is then recorded as the one to stack next, unless it
        /// uses the home background; a null path counts as non-home. Worked case: home, then
        /// category A, then institution B. Showing A pushes nothing, because home was not recorded,
        /// and records A. Showing B pushes A and records B, so Back redraws A.
        /// </summary>
        private void ShowList(ContentViewModel[] cvms, ContentListInfo info, string title, bool enableSorting, bool allowNav, string backgroundResourcePath = null)
        {
            view.HideCategories();

            if (lastSnapShot != null)
            {
                lastSnapShot.listInfo = view.HideList();
                snapShots.Push(lastSnapShot);
            }

            if (backgroundResourcePath == null || !backgroundResourcePath.Equals(HOME_BACKGROUND_RESOURCE_PATH))
            {
                lastSnapShot = new ViewSnapShot(cvms, info, title, enableSorting, allowNav, backgroundResourcePath);
            }

            view.ShowList(cvms, info, title, enableSorting, allowNav);

            // Without a path the current background stays, so an image set just before this call
            // remains.
            if (backgroundResourcePath != null)
            {
                view.ShowBackground(backgroundResourcePath);
            }

            // Each list shown advances the deep-link queue one step, chaining institution to
            // location to media; a list shown with the queue empty ends deep linking.
            if (deepLinkAI != null && deepLinkAI.HasViewModelsToLoad())
            {
                deepLinkAI.LoadNextNotification();
            }
            else
            {
                isDeepLinking = false;
            }

            view.UpdateNavigation(true, true, true);
        }

        /// <summary>
        /// Entry point for the view and DeepLinkAI. Each payload is read from viewModel[0] with a
        /// cast, so each message must carry the matching type: a category string, a
        /// HotspotViewModel or a ContentViewModel.
        /// </summary>
        public void Notify(MessageType message, params object[] viewModel)
        {
            switch (message)
            {
                case MessageType.Category_Selected:
                    CategorySelected((string)viewModel[0]);
                    break;
                case MessageType.Letter_Selected:
                    break;
                
                case MessageType.HotSpot_Selected:
                    HotSpotSelected((HotspotViewModel)viewModel[0]);
                    break;
                case MessageType.List_Node_Selected:
                    NodeSelected((ContentViewModel)viewModel[0], true);
                    break;
                case MessageType.Navigation_Home:
                    Home();
                    break;
                case MessageType.Navigation_Back:
                    Back();
                    break;
                case MessageType.Navigation_NextMedia:
                    NextMedia();
                    break;
                case MessageType.Navigation_PreviousMedia:
                    PreviousMedia();
                    break;
            }
        }

        private void HotSpotSelected(HotspotViewModel viewModel)
        {
            Debug.logger.Log("SOME HOTSPOTSELECTED");
        }

        /// <summary>
        /// Uses the hash of the enum member's name, so each type maps to one fixed int within a
        /// run, and records the pair so DecodeType can reverse it. The pair is added on the first
        /// encode; later calls find the key and add nothing.
        /// </summary>
        private int EncodeType(NodeType type)
        {
            int encodeHash = type.ToString().GetHashCode();

            if (!encodedNodeTypes.ContainsKey(encodeHash))
            {
                encodedNodeTypes.Add(encodeHash, type);
            }

            return encodeHash;
        }

        /// <summary>
        /// A hash that was never registered, such as one for a type this instance never encoded,
        /// yields NodeType.WTF.
        /// </summary>
        private NodeType DecodeType(int hash)
        {
            if (encodedNodeTypes.ContainsKey(hash))
            {
                return encodedNodeTypes[hash];
            }
            else
            {
                return NodeType.WTF;
            }
        }

        private Dictionary<int, NodeType> encodedNodeTypes = new Dictionary<int, NodeType>();

        /// <summary>
        /// Lists left behind, newest on top. Home clears the stack and Back pops it.
        /// </summary>
        private Stack<ViewSnapShot> snapShots = new Stack<ViewSnapShot>();

        /// <summary>
        /// Preset with each of the five types NodeSelected routes, so its current[nodeType] lookups
        /// find a key before anything has been selected.
        /// </summary>
        private Dictionary<NodeType, ContentViewModel> current = new Dictionary<NodeType, ContentViewModel>()
        {
            {NodeType.Institution_Node, null },
            {NodeType.Location_Node, null },
            {NodeType.Panorama_Node, null },
            {NodeType.Photo_Node, null },
            {NodeType.Video_Node, null },
        };

        private ModelProvider modelProvider;
        private IView view;

        /// <summary>
        /// Background resource per category, used by CategorySelected for its list.
        /// </summary>
        private Dictionary<Categories, string> categoryPanoResourcePath = new Dictionary<Categories, string>()
        {
            {Categories.business,"UI/CategoryBackgrounds/realestate"},
            {Categories.college,"UI/CategoryBackgrounds/college"},
            {Categories.hotel,"UI/CategoryBackgrounds/hotel"},
            {Categories.mostpopular,"UI/CategoryBackgrounds/mostpopular"},
            {Categories.realestate,"UI/CategoryBackgrounds/realestate"},
            {Categories.restaurant,"UI/CategoryBackgrounds/restaurant"},
            {Categories.travel,"UI/CategoryBackgrounds/travel"},
            {Categories.venue,"UI/CategoryBackgrounds/travel"},
        };

        /// <summary>
        /// List item prefab per node kind; every kind maps to the same prefab path.
        /// </summary>
        private readonly Dictionary<string, string> nodeResourcePath = new Dictionary<string, string>()
        {
            {"category", "UI/ContentItem/ContentItem"},
            {"institution", "UI/ContentItem/ContentItem"},
            {"location", "UI/ContentItem/ContentItem"},
            {"panorama", "UI/ContentItem/ContentItem"},
            {"photo", "UI/ContentItem/ContentItem"},
            {"stop", "UI/ContentItem/ContentItem"},
            {"video", "UI/ContentItem/ContentItem"},
        };

        /// <summary>
        /// Prefabs for showing media; the constructor pre-allocates pool instances for the panorama
        /// and video entries.
        /// </summary>
        private readonly Dictionary<string, string> mediaResourcePath = new Dictionary<string, string>()
        {
            {"panorama", "UI/Media/MediaPanoramaSpherical"},
            {"photo", "UI/ContentItem/PhotoContentItem"},
            {"video", "UI/Media/MediaVideoSpherical"},
            {"panorama-video", "UI/Media/MediaVideoSpherical"}
        };

        private Session session;
        private ClientRestrictor clientRestrictor;
        private DeepLinkManager deepLinkManager;
        private DeepLinkAI deepLinkAI;
        /// <summary>
        /// True while queued deep-link nodes are being replayed. It stops single items and the
        /// first stop from opening on their own, and ShowList clears it once the queue is empty.
        /// </summary>
        private bool isDeepLinking;
        private NodeType rootNodeType;
        private Dictionary<string, string> deepLinkData;
        /// <summary>
        /// The list on screen, pushed onto snapShots when another list replaces it; null at home.
        /// </summary>
        private ViewSnapShot lastSnapShot;
        /// <summary>
        /// Set once Home's category retrieval succeeds, and never cleared in this class.
        /// </summary>
        private bool categoriesLoaded;
    }
}
