/*
 * Limits how many media items a user may open per location. The first time a location is checked,
 * it takes the most recent restrictions value as that location's allowance. Every later selection
 * increments a per-location view count, which is compared against the allowance. A value of -1 for
 * either the allowance or the location means no limit applies.
 */
using System.Collections.Generic;
using UnityEngine;
using ValroLin.UI;

namespace ValroLin 
{
	public class ClientRestrictor
	{

		//<location, number of media viewed at this location>
		protected Dictionary<int, int> mediaViewedDic;

		//<location, number of media allowed at this location>
		protected Dictionary<int, int> numMediaAllowedDic;

        protected Toast toast;

		protected readonly float TOAST_DURATION   = 3.5f;
		protected readonly float DB_WAIT_TIME     = 1.5f;

		private int restrictions;
		private int currentLocation;

        protected readonly string CR_POP_UP_STRING = "This Institution doesn't subscribe to virtual reality.";

        public ClientRestrictor()
		{
			this.mediaViewedDic    = new Dictionary<int, int>();
            this.numMediaAllowedDic = new Dictionary<int, int>();
            this.toast = ValroLin.MonoSingletone<Toast>.Instance;
		}

		public void SetRestrictionsForCurrentLocation(int r)
		{
			this.restrictions = r;
		}

		public bool CanContentItemGetSelected(int locationId)
		{
			this.currentLocation = locationId;

			//first time in we need to do this so we can check later
            if (!this.numMediaAllowedDic.ContainsKey(locationId)) {
                this.numMediaAllowedDic.Add(locationId, this.restrictions);
            }

            if (this.mediaViewedDic.ContainsKey(locationId))
            {
                this.mediaViewedDic[locationId] = this.mediaViewedDic[locationId] + 1;
                int number = this.numMediaAllowedDic[locationId];

                // The count is raised even when the selection is refused. With an allowance of 2,
                // the calls return true, true, then false with a toast.
                if ((number != -1) && (locationId != -1) && (this.mediaViewedDic[locationId] > number))
                {
                    this.toast.StartToast(CR_POP_UP_STRING, TOAST_DURATION);
                    return false;
                }

                return true;
            }

            // The first selection at a location is always allowed, whatever its allowance.
            this.mediaViewedDic.Add(locationId, 1);
			return true;
		}

        public bool CheckClientRestrictionStatus()
        {
            // Uses the last location passed to CanContentItemGetSelected and applies the same
            // test, but without counting a view or showing a toast.
            int id = this.currentLocation;

            if (!this.numMediaAllowedDic.ContainsKey(id)) { this.numMediaAllowedDic.Add(id, this.restrictions); }

            if (this.mediaViewedDic.ContainsKey(id))
            {
                int number = this.numMediaAllowedDic[id];

                if ((number != -1) && (id != -1) && this.mediaViewedDic[id] > number) { return false; }
                return true;
            }

            return true;
        }
	}
}
