using System;
using System.Collections.Generic;

namespace ValroLin
{
    /// <summary>
    /// Reads the link the app was opened with (Application.absoluteURL). Its query (inst_id, loc_id,
    /// media_id, media_type) waits to be used until GetData hands it over.
    /// </summary>
    public class DeepLinkManager
    {
        public event Action<DeepLinkManager> OnDoneChecking;

        private bool shouldDeepLink;
        private readonly Dictionary<string, string> data = new Dictionary<string, string>();

        public DeepLinkManager(bool shouldDeepLink)
        {
            this.shouldDeepLink = shouldDeepLink;
        }

        /// <summary>
        /// True only while deep linking is on and a link with data has not been used yet.
        /// </summary>
        public bool ShouldDeepLink
        {
            get { return shouldDeepLink && data.Count > 0; }
            set { shouldDeepLink = value; }
        }

        public void InitData()
        {
            string link = UnityEngine.Application.absoluteURL;
            int query = string.IsNullOrEmpty(link) ? -1 : link.IndexOf('?');
            if (query >= 0)
            {
                foreach (string pair in link.Substring(query + 1).Split('&'))
                {
                    string[] keyValue = pair.Split('=');
                    if (keyValue.Length == 2)
                    {
                        data[keyValue[0]] = Uri.UnescapeDataString(keyValue[1]);
                    }
                }
            }

            if (OnDoneChecking != null)
            {
                OnDoneChecking(this);
            }
        }

        /// <summary>
        /// The link counts as used once its data is taken, so ShouldDeepLink turns false.
        /// </summary>
        public Dictionary<string, string> GetData()
        {
            shouldDeepLink = false;
            return data;
        }
    }
}
