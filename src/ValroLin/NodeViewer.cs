/*
 * MonoBehaviour whose Awake, Start and Update hooks are empty; it keeps no state and does no work.
 */
using UnityEngine;
using ValroLin.Internals;
using SimpleJSON;
using Object = ValroLin.Internals.Object;

namespace ValroLin
{
    public class NodeViewer : MonoBehaviour
    {
        protected void Awake()
        {
        }
        protected void Start()
        {
        }
        protected void Update()
        {
        }
    }
}
