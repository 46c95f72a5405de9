/*
 * Abstract base for media views bound to a Resource<T>. It declares the Unity lifecycle hooks,
 * show and hide, texture loading and desk expand/shrink notifications for subclasses to implement.
 * HideImmediate defaults to Destruct, while the desk hooks and the rotated Show do nothing.
 */
using System;
using UnityEngine;
using ValroLin.DataService;
using ValroLin.MVC.Controller;

namespace ValroLin.UI {
  public abstract class Media<T> : MonoBehaviour where T : Resource<T>, new() {
    protected bool isTextureLoaded;

    protected abstract void Awake();
    protected abstract void Start();
    protected abstract void Update();

    public abstract T Resource { get; set; }

    public abstract void Show(Action loadCompleteCallback);
    public virtual void HideImmediate() { Destruct(); }
    public abstract void Hide();
    public virtual void OnDeskShrink() { }
    public virtual void OnDeskExpand() { }
    protected abstract void Destruct();


    public abstract void LoadTexture();
    protected abstract void UnloadTexture();
    public abstract void SetTexture(Texture2D texture);


    public virtual void Show(MediaViewModel mvm, Quaternion rotation) {
    }



  }
}
