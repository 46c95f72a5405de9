/*
 * Base for guide players: subclasses implement Play and Stop, while this class tracks the current
 * guide view model and the mute state read from an optional toggle. Muting calls Stop, and
 * unmuting starts nothing.
 */
using UnityEngine;
using ValroLin.Input;
using ValroLin.MVC.Controller;

namespace ValroLin.UI {
  public abstract class Guide : MonoBehaviour {
    [SerializeField]
    protected Toggle muteToggle;
    protected GuideViewModel currentGuideVM;
    protected bool isMuted;

    public GuideViewModel CurrentGuideVM { get { return currentGuideVM; } }

    public abstract void Play(GuideViewModel guideViewModel);
    public abstract void Stop();

    protected virtual void Awake() {
      if (muteToggle != null) { muteToggle.ClickHandler += OnToggle; }
    }

    public bool IsSameGuide(GuideViewModel guideViewModel) {
      if (currentGuideVM == null) { return false; }
      // A null current guide never matches; otherwise guides match by ID alone.
      return currentGuideVM.ID == guideViewModel.ID;
    }

    protected void OnToggle() {
      if (muteToggle != null) { isMuted = muteToggle.isToggled; }
      if (isMuted) { Stop(); }
    }
  }
}
