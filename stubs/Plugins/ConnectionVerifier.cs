// Stand-in for the third-party reachability verifier ConnectionVerifier, written from its caller
// src/ValroLin/Services/DownloaderService.cs. It checks for real: on Start and then every
// checkInterval seconds it GETs the check URL (through WWW, so HTTP_PROXY applies) and reports
// each change of status.
using System.Collections;
using UnityEngine;

public class ConnectionVerifier : MonoBehaviour
{
    public enum CaptivePortalDetectionMethod { DefaultByPlatform, Google, Apple, Custom }
    public enum Status { PendingVerification, NetVerified, NoConnection }
    public delegate void StatusChangedDelegate(Status newStatus);

    public CaptivePortalDetectionMethod captivePortalDetectionMethod = CaptivePortalDetectionMethod.DefaultByPlatform;
    public StatusChangedDelegate statusChangedDelegate;
    public string customCheckURL;
    public float checkInterval = 2f;
    Status status = Status.PendingVerification;

    public string CheckURL
    {
        get
        {
            switch (captivePortalDetectionMethod)
            {
                case CaptivePortalDetectionMethod.Apple: return "http://captive.apple.com/hotspot-detect.html";
                case CaptivePortalDetectionMethod.Custom: return customCheckURL;
                default: return "http://clients3.google.com/generate_204";
            }
        }
    }

    void Start() { StartCoroutine(Verify()); }

    IEnumerator Verify()
    {
        while (true)
        {
            var www = new WWW(CheckURL);
            yield return www;
            var now = string.IsNullOrEmpty(www.error) ? Status.NetVerified : Status.NoConnection;
            if (now != status)
            {
                status = now;
                if (statusChangedDelegate != null) statusChangedDelegate(now);
            }
            yield return new WaitForSeconds(checkInterval);
        }
    }
}
