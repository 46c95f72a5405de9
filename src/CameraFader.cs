using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MonsterLove.StateMachine;
using ValroLin;

/// <summary>
/// Draws a full-screen quad after the camera renders. Its alpha follows FaderAlpha, which the state
/// machine drives.
/// </summary>
[RequireComponent(typeof(Camera))]
public class CameraFader : MonoBehaviour
{
    //How long the screen takes to fade when using FadeIn() or Fade Out().
    public float FadeTime;

    //The fader can start the game already faded out. 
    //By default, false.
    public bool StartFadedOut;

    //The amount of delay between fading out and fading in,
    //When using the FadeOutThenIn() function.
    //By default, zero seconds
    public float FadeOutInPause;

    //Trigger the fade out from the inspector
    public bool TriggerFadeOut;

    //Trigger the fade in from the inspector
    public bool TriggerFadeIn;

    //A base color for the fader. This changes the color of the fading texture
    //being used. It does not tint the underlying image. By default, opaque black.
    public Color FadeColor = new Color(0.01f, 0.01f, 0.01f, 1f);

    //A material to use on the faded-in object
    public Material FaderMaterial;
    //Whether or not you're in the middle of a fade.
    private bool _isFading = false;
    //Can be used to temporarily disable the flare layer to make the fade
    //render better in games that also use flare.
    private FlareLayer _flareLayer;

    //Make sure the transparency of the image is set properly.
    [Range(0.0f, 1.0f)]
    public float FaderAlpha;
    //Our FSM for handling game states.

    StateMachine<States> _fsm;

    /// <summary>
    /// One instance reused for every fade step, so each step waits until the frame has finished.
    /// </summary>
    YieldInstruction _fadeInstruction = new WaitForEndOfFrame();

    private bool _fadeBackInRightAway = false;

    public enum States
    {
        Ready,
        FadingIn,
        In,
        FadingOut,
        Out,
    }


    void Awake()
    {
        // Done in Awake so other scripts can call FadeIn or FadeOut from their own Start.
        _fsm = StateMachine<States>.Initialize(this);
    }

    // Use this for initialization
    void Start()
    {
        _flareLayer = GetComponent<FlareLayer>();

        _fsm.ChangeState(States.Ready);
    }


    //EXTERNAL METHODS
    public void FadeIn()
    {
        _fsm.ChangeState(States.FadingIn);
    }


    public void FadeOut()
    {
        _fsm.ChangeState(States.FadingOut);
    }

    public void FadeOutThenIn()
    {
        _fadeBackInRightAway = true;
        _fsm.ChangeState(States.FadingOut);
    }

    /// <summary>
    /// SetOut and SetIn snap straight to the end state by re-entering Ready, without animating.
    /// </summary>
    public void SetOut()
    {
        StartFadedOut = true;
        _fsm.ChangeState(States.Ready);
    }

    public void SetIn()
    {
        StartFadedOut = false;
        _fsm.ChangeState(States.Ready);
    }

    //STATE MACHINE
    void Ready_Enter()
    {
        if (StartFadedOut)
        {
            FaderMaterial.color = FadeColor;
            FaderAlpha = 1f;

            _fsm.ChangeState(States.Out);
        }
        else
        {
            FaderMaterial.color = FadeColor;
            FaderAlpha = 0f;

            _fsm.ChangeState(States.In);
        }
    }

    IEnumerator FadingIn_Enter()
    {
        float elapsedTime = 0;
        FaderMaterial.color = FadeColor;

        // The flare layer stays off through the fade. Only In_Enter turns it back on, so it stays
        // off while Out.
        if (_flareLayer != null)
        {
            _flareLayer.enabled = false;
        }

        _isFading = true;

        // Alpha falls from 1 to 0 over FadeTime. With FadeTime 0.5, after 0.25s alpha is 0.5.
        // Clamp01 keeps the last frame's overshoot at 0. With FadeTime 0 or less the loop never
        // runs and FaderAlpha keeps its old value.
        while (elapsedTime < FadeTime)
        {
            yield return _fadeInstruction;
            elapsedTime += Time.deltaTime;

            FaderAlpha = 1f - Mathf.Clamp01(elapsedTime / FadeTime);
        }

        _isFading = false;

        _fsm.ChangeState(States.In);
    }

    void FadingIn_Update()
    {

    }

    void FadingIn_Exit()
    {
    }

    void In_Enter()
    {
        if (_flareLayer != null)
        {
            _flareLayer.enabled = true;
        }
    }

    IEnumerator FadingOut_Enter()
    {
        float elapsedTime = 0;

        FaderMaterial.color = FadeColor;

        _isFading = true;

        if (_flareLayer != null)
        {
            _flareLayer.enabled = false;
        }



        while (elapsedTime < FadeTime)
        {
            yield return _fadeInstruction;
            elapsedTime += Time.deltaTime;

            FaderAlpha = 0f + Mathf.Clamp01(elapsedTime / FadeTime);
        }

        _isFading = false;

        _fsm.ChangeState(States.Out);
    }

    void Out_Enter()
    {
        if (_fadeBackInRightAway)
        {
            // Cleared before the coroutine starts so a later plain FadeOut stays out.
            _fadeBackInRightAway = false;
            StartCoroutine(FadeInAfterDelay(FadeOutInPause));
        }

    }

    void Out_Exit()
    {
        // Leaving Out during the pause cancels its pending fade in.
        StopAllCoroutines();
    }

    IEnumerator FadeInAfterDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        _fsm.ChangeState(States.FadingIn);
    }

    void Update()
    {
        // FaderAlpha is the one source of alpha. This replaces the alpha the states copied in from
        // FadeColor.
        Color color = FaderMaterial.color;
        color.a = FaderAlpha;
        FaderMaterial.color = color;

        // Inspector triggers reset themselves so each tick fires once.
        if (TriggerFadeIn)
        {
            _fsm.ChangeState(States.FadingIn);
            TriggerFadeIn = false;
        }

        if (TriggerFadeOut)
        {
            _fsm.ChangeState(States.FadingOut);
            TriggerFadeOut = false;
        }
    }

    void OnPostRender()
    {
        FaderMaterial.SetPass(0);

        GL.PushMatrix();
        // LoadOrtho maps 0..1 to the full viewport, so the quad below covers the whole screen.
        GL.LoadOrtho(); // Note: z value of vertices don't make a difference because we are using ortho projection

        GL.Color(FaderMaterial.color);

        GL.Begin(GL.QUADS);
        // bottom left
        GL.Vertex3(0f, 0f, -12f);
        // top left
        GL.Vertex3(0f, 1f, -12f);
        // top right
        GL.Vertex3(1f, 1f, -12f);
        // bottom right
        GL.Vertex3(1f, 0f, -12f);

        GL.End();

        GL.PopMatrix();
    }
}
