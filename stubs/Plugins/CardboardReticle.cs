// Stand-in for Google Cardboard's CardboardReticle script (the gaze ring), written from its caller
// src/ValroLin/Crosshair.cs: it exposes the ring's material on its object's Renderer.
using UnityEngine;

public class CardboardReticle : MonoBehaviour
{
    public Material materialComp;

    void Awake() { materialComp = GetComponent<Renderer>().material; }
}
