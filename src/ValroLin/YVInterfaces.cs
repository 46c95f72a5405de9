using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using ValroLin.MVC.Controller;
using RenleRa.Json;
using ValroLin.Internals;
using ValroLin.DataService;
using ValroLin.UI;
using ValroLin.Services.Video;
using System;

namespace ValroLin
{
    /// <summary>
    /// Count stays last, so its value (3) equals the number of members before it.
    /// </summary>
    public enum Environment { None, Development, Production, Count }

    public interface IApplication
    {
        System.Version Version { get; }
        ValroLin.Environment Environment { get; }
    }

    public interface IHeadsetManager
    {
        string GetActiveCameraName();
    }

    #region Stuff
    public interface ITypeContainer
    {
        void Register<T>(T obj);
        T Resolve<T>();
    } 

    /// <summary>
    /// Defines an object that stores and computes a goal
    /// position, for an object that can move in a list.
    /// </summary>
    public interface IElement
    {
        float Position { get; set; }

    }

    /// <summary>
    /// Object that stores how many elements can be displayed in 1 view.
    /// </summary>
    public interface IElementCollection
    {
        /// <summary>
        /// How many elements you can display at one point.
        /// </summary>
        float TotalListSize { set; }
    }

    /// <summary>
    /// Defines an object that gives functionality to
    /// load and unload a media object.
    /// </summary>
    public interface IMedia
    {
        /// <summary>
        /// The completion callback gets the media object itself, so one handler can serve several
        /// viewers.
        /// </summary>
        void Show(MediaViewModel mediaViewModel, Quaternion rotation, Action<IMedia> LoadingCompletedHandler);

        /// <summary>
        /// Hide and Destory
        /// </summary>
        void Hide();
    }

    /// <summary>
    /// Describes an object that can respond to
    /// a method call sent by another object that
    /// implements IStatefulSender.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface IStatefulReceiver<T>
    {
        /// <summary>
        /// Only the old state is passed; the new one is read from the sender's CurrentState.
        /// </summary>
        void OnStateChangeReceiver(IStatefulSender<T> stateChangedObject, int oldState);
    }

    /// <summary>
    /// Describes an object that will respond to
    /// another object implementing IStatefulSender.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    public interface IStatefulSender<T>
    {
        /// <summary>
        /// States are plain ints, not tied to T, so senders and receivers must agree on the
        /// numbering.
        /// </summary>
        int CurrentState { get; set; }
        /// <summary>
        /// The callback has the receiver's shape, so OnStateChangeReceiver can be registered
        /// directly.
        /// </summary>
        void Register(Action<IStatefulSender<T>, int> callback);
        void OnStateChanged(int oldState);
    } 
    #endregion


    namespace DataService
    {
        public interface IModel
        {
            int ID { get; }
        }

        /// <summary>
        /// The new() constraint lets providers build T themselves when filling results.
        /// </summary>
        public interface IModel<T> where T : class, IModel, new()
        {
            void All(Action<List<T>> callback);
            /// <summary>
            /// Results come through the callback rather than a return value, so calls may finish
            /// later.
            /// </summary>
            void These(ICollection<int> ids, Action<List<T>> callback);
            void Find(int id, Action<T> callback);

            /// <summary>
            /// A typed Equals sits beside object.Equals; implement both consistently.
            /// </summary>
            bool Equals(T other);
        }

        public interface IModelProvider
        {
            /// <summary>
            /// Same constraints as IModel&lt;T&gt;, so any model type can go through the provider.
            /// </summary>
            void Save<T>(List<T> items) where T : class, IModel, new();
            void Save<T>(T item) where T : class, IModel, new();
            void All<T>(System.Action<List<T>> callback) where T : class, IModel, new();
            void Find<T>(int id, System.Action<T> callback) where T : class, IModel, new();
            void Delete<T>(int id) where T : class, IModel, new();
        }

        public interface IResource
        {
            Texture2D Texture { get; set; }

            string URL { get; set; }
            string Name { get; }

            int ResourceID { get; set; }

            Model Model { get; set; }

            void Release();
        }

        public interface IMediaResource : IResource
        {
            int ActualStopID { get; set; }
        }

        public interface IResourceProvider
        {
            /// <summary>
            /// The texture is passed separately from the item, so saving does not depend on
            /// item.Texture.
            /// </summary>
            void Save<T>(T item, Texture2D texture) where T : class, IModel, IResource, new();
            void Find<T>(T item, Action<T, Texture2D> callback) where T : class, IModel, IResource, new();
            void Delete<T>(T item) where T : class, IModel, IResource, new();
        }

        public interface IPipeline
        {
            IModelProvider Model();
            IResourceProvider Resource();
        }

        namespace Utils
        {
            /// <summary>
            /// These overloads differ only in the callback type, so an untyped lambda is ambiguous;
            /// pass a typed delegate or cast.
            /// </summary>
            public interface IHTTP
            {
                void Request(string url, Action<string> callback);
                void Request(string url, Action<byte[]> callback);
                void Request(string url, Action<SimpleJSON.JSONNode> callback);
                /// <summary>
                /// The index is handed back to the callback so replies can be matched to parallel
                /// requests.
                /// </summary>
                void Request(string url, Action<SimpleJSON.JSONNode, int> callback, int index);
            }
        }
    }

    namespace Internals
    {
        public interface IReference
        {
            string Name();
            string URL();
            Node Task(WWW www);
        }

        /// <summary>
        /// Describes the layout of a model applied to a ValroLin.Internals.Context.
        /// </summary>
        public enum Model { None = 0, Any, Category, Institution, Location, Stop, Photo, Video, Panorama }

        /// <summary>
        /// An abstraction layer between the JSON string and the API model.<br />
        /// Rule system for querying and referencing API objects. Use to
        /// either determine if a response from Context.cs is valid, to
        /// fork query information based on different models, or create
        /// reference information for URL creation.
        /// </summary>
        public interface IRule
        {
            int Specificity();
            bool Shares(Model context);
            bool Catches(object key, object value);
            /// <summary>
            /// Object here is ValroLin.Internals.Object, this namespace's own type, not System.Object.
            /// </summary>
            List<Object> Rewrite(object value);
        }
    }

    namespace UI
    {
        /// <summary>
        /// Used to describe an object that can display a list of elements.
        /// <remarks>Optional contract.</remarks>
        /// </summary>
        public interface IContentView
        {
            void CreateList(ContentViewModel[] cvm, int index, string title, bool enableSorting);
        }

        public interface IDockElement
        {
            /// <summary>
            /// A float index allows in-between positions in the dock.
            /// </summary>
            float DockIndex { get; set; }

            float MinAngle { get; }
            float MaxAngle { get; }

            void AddToDock();

            void SetDockPercentSelected(float percent);
        }

        /// <summary>
        /// These redeclare the members of IPointerEnterHandler and IPointerExitHandler; one method
        /// satisfies both.
        /// </summary>
        public interface IGazeable : IPointerExitHandler, IPointerEnterHandler, IEventSystemHandler
        {
            void OnPointerEnter(PointerEventData eventData);
            void OnPointerExit(PointerEventData eventData);
        }

        public interface IMediaViewer
        {
            void ViewMedia(MediaViewModel mvm);
        }

        public interface IPositioner
        {
            /// <summary>
            /// The index is passed with the percent so each element can be placed according to its
            /// slot.
            /// </summary>
            void Position(Transform transform, float percent, int index);
        }

        public interface IRotator
        {
            void Rotate(Transform transform, float percent);
        }

        public interface IScaler
        {
            void Scale(Transform transform, float percent);
        }
    }
}
