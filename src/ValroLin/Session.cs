using System.Collections;
using System.IO;
using UnityEngine;

namespace ValroLin
{
    /// <summary>
    /// Reports visits to the server: entering a location creates a session, leaving it (0 or another
    /// id) updates that session with the whole seconds spent. A request that fails is kept as a line
    /// in a file under sessionPath and sent again when the next session starts.
    /// </summary>
    public class Session
    {
        private readonly URL url;
        private readonly string deviceID;
        private readonly string pendingFile;
        private string sessionId;
        private int locationId;
        private float enterTime;

        public Session(URL url, string deviceID, string sessionPath)
        {
            this.url = url;
            this.deviceID = deviceID;
            this.pendingFile = Path.Combine(sessionPath, "pending.txt");
        }

        public void OnLocationEnter(int locationId)
        {
            if (locationId == this.locationId)
            {
                return;
            }

            // The location left is the module reported with its elapsed time.
            if (this.locationId != 0)
            {
                Send(url.For(deviceID, sessionId, this.locationId.ToString(), Mathf.RoundToInt(Time.time - enterTime).ToString()));
            }

            this.locationId = locationId;
            if (locationId != 0)
            {
                sessionId = System.Guid.NewGuid().ToString("N");
                enterTime = Time.time;
                SendPending();
                Send(url.For(deviceID, sessionId, locationId));
            }
        }

        private void SendPending()
        {
            if (!File.Exists(pendingFile))
            {
                return;
            }
            string[] requests = File.ReadAllLines(pendingFile);
            File.Delete(pendingFile);
            foreach (string request in requests)
            {
                Send(request);
            }
        }

        private void Send(string request)
        {
            new Routine(Request(request), true);
        }

        private IEnumerator Request(string request)
        {
            WWW www = new WWW(request);
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                File.AppendAllText(pendingFile, request + "\n");
            }
        }
    }
}
