using UnityEngine;
using UnityEngine.VR;

namespace ValroLin
{
    /// <summary>
    /// Switches on the camera rig of the headset the engine loaded (VRSettings.loadedDeviceName) and
    /// gives its head transform and the device name the API URLs carry.
    /// </summary>
    public class HeadsetManager : MonoSingletone<HeadsetManager>, IHeadsetManager
    {
        /// <summary>
        /// Indexes the rig and head fields below; None is a plain camera without a headset.
        /// </summary>
        public enum CameraType { None, OVR, Cardboard }

        private static readonly string[] cameraNames = { "none", "gearvr", "cardboard" };

        [SerializeField] private GameObject defaultCameraRig;
        [SerializeField] private Transform defaultHead;
        [SerializeField] private GameObject ovrCameraRig;
        [SerializeField] private Transform ovrHead;
        [SerializeField] private GameObject cardboardCameraRig;
        [SerializeField] private Transform cardboardHead;

        public CameraType ActiveCameraType { get; private set; }

        /// <summary>
        /// The head of the active rig: it turns with the headset.
        /// </summary>
        public Transform RotatingChild { get; private set; }

        void Awake()
        {
            UpdateActiveCamera();
        }

        public void UpdateActiveCamera()
        {
            switch (VRSettings.loadedDeviceName)
            {
                case "Oculus":
                    ActiveCameraType = CameraType.OVR;
                    break;
                case "cardboard":
                    ActiveCameraType = CameraType.Cardboard;
                    break;
                default:
                    ActiveCameraType = CameraType.None;
                    break;
            }

            // Rigs of headsets not in use are switched off; a rig the scene lacks is skipped.
            GameObject[] rigs = { defaultCameraRig, ovrCameraRig, cardboardCameraRig };
            Transform[] heads = { defaultHead, ovrHead, cardboardHead };
            for (int i = 0; i < rigs.Length; i++)
            {
                if (rigs[i] != null)
                {
                    rigs[i].SetActive(i == (int)ActiveCameraType);
                }
            }
            RotatingChild = heads[(int)ActiveCameraType];
        }

        public string GetActiveCameraName()
        {
            return cameraNames[(int)ActiveCameraType];
        }
    }
}
