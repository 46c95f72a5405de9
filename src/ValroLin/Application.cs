/*
 * Acts as the app's root component and type registry. Awake runs first: it builds the storage
 * folders, wires the data-service provider chains, and registers each model service under its own
 * type. It then registers core components in the order their dependents need them. Start keeps the
 * screen awake and runs the deep-link check; only when that check reports done is the Controller
 * built, using the Session registered in Awake. Anyone else reaches the registry through the
 * static Instance, via Register and Resolve.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Analytics;
using ValroLin.MVC.Model;
using ValroLin.MVC.Controller;
using ValroLin.UI;
using ValroLin.Services.Video;
using ValroLin.MVC.View;

namespace ValroLin {
	public class Application : MonoBehaviour, IApplication, ITypeContainer {

        [SerializeField][Header("Register")]
		protected View view;
        
        [SerializeField]
        protected ValroLin.UI.Screen screen;

        [SerializeField]
        protected VideoPlayer videoPlayer;
        
        [SerializeField]
        protected HeadsetManager headsetManager;
        
        [SerializeField]
        protected PoolManager poolManager;
		
		[SerializeField][Header("Settings")]
        protected bool    shouldClearCache    = false;

        [SerializeField][Header("Deep Linking")]
        protected bool    shouldDeepLink      = true;
        
        [SerializeField]
        public bool    fakeOffline         = false;
        
        [SerializeField]
        public bool    isLogging           = true;

        [SerializeField]
        public bool    isCompressed        = true;
        
        [SerializeField]
        public bool    autoLoadColleges    = false;
        
        [NonSerialized][HideInInspector]
        public string  videoPath;
        
        protected bool isOfflineMode           = false;
        
        /// <summary>
        /// Entries are keyed by the generic type argument used at registration, so Resolve must ask
        /// for that same type to find them.
        /// </summary>
        protected Dictionary<Type, object>   store   = new Dictionary<Type, object>();
        /// <summary>
        /// Texture requests queued by GetTexture; Update serves them one per frame.
        /// </summary>
        protected Queue<Action<Texture2D>> callbacks = new Queue<Action<Texture2D>>();
        
        private Controller controller;

        public bool IsDebugBuild { get; set; }

        public bool IsOfflineMode {
            get {
                return this.isOfflineMode;
            }
            
            set {
                this.isOfflineMode = value;            
            }
        }

        public Action<bool> ApplicationFocus;

        public void Awake() {
            // Setting the static here means Instance returns this scene object, and no new object
            // is created, once Awake has run.
            instance              = this;
            this.IsDebugBuild     = Debug.isDebugBuild;
            this.version          = new System.Version("3.0.1.0");
            this.environment      = ValroLin.Environment.Production;
            Debug.logger.logEnabled = isLogging;

            string imagePath       = this.BuildPath("/Images/");
            string jsonPath        = this.BuildPath("/JSON/");
            string sessionPath     = this.BuildPath("/Sessions/");
            this.videoPath         = this.BuildPath("/Videos/");

            // DataService pipeline: models cached over JSON files at jsonPath, textures cached over
            // JPEG files at imagePath over the server; each model type resolves a service object.
            var http               = new DataService.Utils.HTTP();
            // Each local provider is built with its cache, so the cache's provider link can only
            // be set after the local provider exists; the remote image provider is linked last.
            var cache              = new DataService.Providers.CacheProvider();
            var local              = new DataService.Providers.LocalProvider(null, cache, http, jsonPath);
            var cacheRes           = new DataService.Providers.CacheResourceProvider();
            var localRes           = new DataService.Providers.LocalResourceProvider(null, cacheRes, http, imagePath);
            cache.provider         = local;
            cacheRes.provider      = localRes;
            localRes.provider      = new DataService.Providers.RemoteResourceProvider(null, localRes, http);
            this.Register(cache);
            this.Register(local);
            this.Register(new DataService.Models.Category(cache, new DataService.Providers.CategoryResourceProvider()));
            this.Register(new DataService.Models.Institution(cache, cacheRes));
            this.Register(new DataService.Models.Location(cache, cacheRes));
            this.Register(new DataService.Models.Stop(cache, cacheRes));
            this.Register(new DataService.Models.Photo(cache, cacheRes));
            this.Register(new DataService.Models.Panorama(cache, cacheRes));
            this.Register(new DataService.Models.CubicPanorama(cache, cacheRes));
            this.Register(new DataService.Models.Video(cache, cacheRes));

            // These two must be registered before the URL is built, because its constructor
            // resolves both.
            this.Register<Application>(this);
            this.Register<HeadsetManager>(this.headsetManager);
            
            headsetManager.UpdateActiveCamera();
            
            MonoSingletone<Services.DownloaderService>.Instance.Init(true);

            this.url = new URL(this.Resolve<Application>(), this.Resolve<HeadsetManager>(),
                               UnityEngine.Application.platform, SystemInfo.deviceModel,
                               SystemInfo.operatingSystem);

            // Both are found in the scene rather than created. VideoGuide.Init then resolves the
            // VideoPlayer, so that registration must come first.
            this.Register<VideoPlayer>();
            this.Register<VideoGuide>();
            
            VideoGuide videoGuide = this.Resolve<VideoGuide>();
            videoGuide.Init(this.Resolve<HeadsetManager>(), this.Resolve<VideoPlayer>());
            
            string deviceID           = SystemInfo.deviceUniqueIdentifier;
            Session session           = new Session(this.url, deviceID, sessionPath);
            this.Register<Session>(session);
        }

        void Start() 
        {
            UnityEngine.Screen.sleepTimeout = SleepTimeout.NeverSleep;

            DeepLinkManager manager = new DeepLinkManager(this.shouldDeepLink);
            manager.OnDoneChecking += this.DeepLinkManager_DoneChecking;
            manager.InitData();
        }
		
        private void DeepLinkManager_DoneChecking(DeepLinkManager deepLinkManager)
        {
            Session session           = this.Resolve<Session>();
            
            Debug.Log("DONE CHECKING");
            
            // The Controller is only created once deep linking has finished, so until then the
            // controller field is null.
            ModelProvider provider    = new ModelProvider(this.url);
            this.controller           = new Controller(provider, this.view, deepLinkManager, session);
        }        

        protected void OnApplicationQuit() {
        }

        public void OnApplicationFocus(bool focus) {
            if (this.ApplicationFocus != null) {
                this.ApplicationFocus(focus);
            }
        }
		
        public void Update() {
            // At most one queued request is served per frame, each with a new 1x1 RGB24 texture;
            // null entries are dequeued and skipped.
            if (this.callbacks.Count > 0) {
                Action<Texture2D> callback = this.callbacks.Dequeue();
                
                if (callback != null) {
                    callback(new Texture2D(1, 1, TextureFormat.RGB24, false));
                }
            }
        }

        protected void CheckForScreenshot() {
            if (UnityEngine.Input.GetKeyDown(KeyCode.Space)) {
                // Random.Range on ints excludes the upper bound, so names run from
                // Screenshot1000.png to Screenshot9998.png.
                UnityEngine.Application.CaptureScreenshot("Screenshot" + UnityEngine.Random.Range(1000, 9999) + ".png");
            }
        }

        private static Application instance;
        protected  System.Version  version;
        protected Environment            environment;
        private   URL            url;

        public static Application Instance {
            get {
                // If Awake has not run yet, this looks for an existing Application in the scene.
                // Failing that, it creates one on a new object named Application that survives
                // scene loads.
                if (instance == null) {
                    instance = (Application) FindObjectOfType(typeof(Application));
                    if (instance == null) {
                        var applicationObject = new GameObject();
                        instance = applicationObject.AddComponent<Application>();
                        applicationObject.name = "Application";
                        DontDestroyOnLoad(applicationObject);
                    }
                }

                return instance;
            }
        }        
        
        /// <summary>
        /// For example, a suffix of "/Images/" yields persistentDataPath + "/Images/", and the
        /// folder is created if it is missing.
        /// </summary>
        public string BuildPath(string suffix) {
            string path = UnityEngine.Application.persistentDataPath + suffix;
            if (! Directory.Exists(path)) {
                Directory.CreateDirectory(path);
            }

            return path;
        }
        
        public void Register<T>(T obj) {
            // Dictionary.Add throws if the type is already registered, so each type can be
            // registered only once.
            this.store.Add(typeof(T), obj);
        }
        
        public void Register<T>() where T: MonoBehaviour {
            // If no such object is in the scene, null is stored, and Resolve will then return null
            // for this type.
            T obj  = (T)FindObjectOfType(typeof(T));
            this.Register<T>(obj);
        }

        public T Resolve<T>() {
            if (! this.store.ContainsKey(typeof(T))) {
                // Unregistered types are created lazily and cached. A MonoBehaviour is first
                // looked for in the scene, then built from the prefab "App/<TypeName>" in
                // Resources. If there is no prefab, it is added to a new object named
                // "<TypeName>Object".
                if (typeof(T).IsSubclassOf(typeof(MonoBehaviour))) {
                    
                    System.Object obj = FindObjectOfType(typeof(T));

                    if ( ReferenceEquals(obj, null) ) {
                       GameObject template = Resources.Load("App/" + typeof(T).Name) as GameObject;

                        if (template == null) {
                            GameObject emptyObject = new GameObject();
                            obj                    = emptyObject.AddComponent(typeof(T)); 
                            emptyObject.name       = typeof(T).Name + "Object";
                        } else {

                            GameObject instance = Instantiate(template);
                            obj                 = instance.GetComponent(typeof(T)); 
                        }
                    }

                    this.store.Add(typeof(T), obj);
                } else {
                    // Needs a public parameterless constructor; otherwise Activator throws.
                    this.store.Add(typeof(T), (T)Activator.CreateInstance(typeof(T)));
                }
            }
            return (T)this.store[typeof(T)];
        }
        
        public void GetTexture(Action<Texture2D> callback) {
            this.callbacks.Enqueue(callback);
        }

        public void Throw(object obj, System.Diagnostics.StackFrame stack) {
            // Only logs the object's type name and the stack frame; no exception is raised.
            Debug.Log(string.Format("{0} {1}", obj.GetType().Name, stack.ToString()));
        }
        
        public System.Version Version {
            get {
                return this.version;
            }
        }

        public Environment Environment {
            get {
                return this.environment;
            }
        }
    }
}
