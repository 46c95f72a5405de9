/*
 * On Awake, gives each of the renderer's materials the render queue at the same index in m_queues,
 * and skips surplus entries on either side.
 */
using UnityEngine;

[AddComponentMenu("Rendering/SetRenderQueue")]
public class SetRenderQueue : MonoBehaviour
{
    [SerializeField]
    protected int[] m_queues = new[] { 3000 };

    protected void Awake()
    {
        var mats = GetComponent<Renderer>().materials;
        for (var i = 0; i < mats.Length && i < m_queues.Length; i++)
            mats[i].renderQueue = m_queues[i];
    }
}
