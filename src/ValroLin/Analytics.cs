using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Analytics;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using ValroLin.DataService;
using ValroLin.DataService.Models;

namespace ValroLin {
	/// <summary>
	/// Component that sets the analytics user id on Start and reports one custom event for each
	/// navigation choice.
	/// </summary>
	public class Analytics : MonoBehaviour {

		/// <summary>
		/// These strings are the event names the reports are grouped under. Renaming one sends
		/// later events under a new name.
		/// </summary>
		protected readonly string		EVENT_NAME_CATEGORY_SELECTED	= "Selected_Category";
		protected readonly string		EVENT_NAME_INSTITUTION_SELECTED	= "Selected_Institution";
		protected readonly string		EVENT_NAME_LOCATION_SELECTED	= "Selected_Location";
		protected readonly string		EVENT_NAME_STOP_SELECTED		= "Selected_Stop";
		protected readonly string		EVENT_NAME_ACTION_BACK			= "Action_Back";
		protected readonly string		EVENT_NAME_ACTION_HOME			= "Action_Home";

		// Use this for initialization
		protected void Awake() {

		}

		// Use this for initialization
		protected void Start() {
			//	generate and set the user ID
			SetUserID();
		}

		// Update is called once per frame
		protected void Update () {
		
		}


		/// <summary>
		/// The id is the device identifier's ASCII bytes in base 64, so a device gets the same id
		/// on every run. A 36-character identifier gives 48 characters. Any non-ASCII character is
		/// encoded as '?' first.
		/// </summary>
		protected void SetUserID() {
			//	encode the device ID into ASCII bytes
			byte[]		idBytes		= System.Text.Encoding.ASCII.GetBytes(SystemInfo.deviceUniqueIdentifier);
			//	convert the bytes to base 64
			string		id			= Convert.ToBase64String(idBytes);

			//	call the user setter method with the id
			UnityEngine.Analytics.Analytics.SetUserId(id);
		}

		/// <summary>
		/// Only a non-Ok result is logged. The event is not retried, and callers never learn of the
		/// failure.
		/// </summary>
		protected void CheckResult(AnalyticsResult result) {
			//	check for any issues
			if(result != AnalyticsResult.Ok) {
				//	if an error returned, log it
				Debug.logger.Log("CustomEventFailed: " + result.ToString());
			}
		}

		public void CategorySelected(Category category) {
			//	get stats from category
			string					catName		= category.Name.ToString();		//	name

			//	construct a dict of parameters
			IDictionary<string, object>		eventParams	= new Dictionary<string, object>
			{
				{"CategoryName",		catName},	
			};

			//	record a custom event with the parameters
			AnalyticsResult		status	= UnityEngine.Analytics.Analytics.CustomEvent(
				EVENT_NAME_CATEGORY_SELECTED, 
				eventParams
			);
			//	check results
			CheckResult(status);
		}
		public void InstitutionSelected(Institution institution) {
			//	get stats from institution
			string					instName		= institution.Name;					//	name
			string					instID			= institution.ID.ToString();		//	id
			string					instType		= institution.TypeID;				//	type
			string					instUnique		= institution.UniqueID;				//	unique ID
			// Counts and ids are sent as strings, so they arrive as text values rather than
			// numbers. A null LocationIDs list throws here, before any event is recorded.
			string					instLocCount	= institution.LocationIDs.Count.ToString();	//	# of buildings

			//	construct a dict of parameters
			IDictionary<string, object>		eventParams	= new Dictionary<string, object>
			{
				{"InstitutionName",				instName},	
				{"InstitutionID",				instID},	
				{"InstitutionTypeID",			instType},	
				{"InstitutionUniqueID",			instUnique},	
				{"InstitutionLocationCount",	instLocCount},	
			};

			//	record a custom event with the parameters
			AnalyticsResult		status	= UnityEngine.Analytics.Analytics.CustomEvent(
				EVENT_NAME_INSTITUTION_SELECTED, 
				eventParams
			);
			//	check results
			CheckResult(status);
		}
		public void LocationSelected(Location location) {
			//	get stats from location
			string					locName			= location.Name;					//	name
			string					locID			= location.ID.ToString();			//	id
			string					locStopCount	= location.StopIDs.Count.ToString();	//	# of stops

			//	construct a dict of parameters
			IDictionary<string, object>		eventParams	= new Dictionary<string, object>
			{
				{"LocationName",		locName},	
				{"LocationID",			locID},	
				{"LocationStopCount",	locStopCount},	
			};

			//	record a custom event with the parameters
			AnalyticsResult		status	= UnityEngine.Analytics.Analytics.CustomEvent(
				EVENT_NAME_LOCATION_SELECTED, 
				eventParams
			);
			//	check results
			CheckResult(status);
		}
		public void PhotoSelected(Photo photo) {

		}
		public void VideoSelected(Video video) {

		}
		public void CubicPanoramaSelected(CubicPanorama cubic) {

		}
		public void StopSelected(Stop stop) {
			//	get stats from stop
			string					stopName			= stop.Title;							//	name
			// Every list below must be non-null, or the method throws and nothing is reported.
			string					stopID				= stop.ID.ToString();					//	id
			string					stopMainMedID		= stop.MainMediaID.ToString();			//	id of main media
			string					stopPhotoCount		= stop.PhotoIDs.Count.ToString();		//	# of photos
			// The larger of the flat and cubic panorama counts is reported, not their sum. With 3
			// panoramas and 2 cubic ones the value is "3".
			string					stopPanoramaCount	= Math.Max(
															stop.PanoramaIDs.Count, 
															stop.CubicPanoramaIDs.Count
														).ToString();							//	# of panoramas
			string					stopVideoCount		= stop.VideoIDs.Count.ToString();		//	# of videos

			//	construct a dict of parameters
			IDictionary<string, object>		eventParams	= new Dictionary<string, object>
			{
				{"StopName",				stopName},	
				{"StopID",					stopID},	
				{"StopMainMediaID",			stopMainMedID},	
				{"StopPhotoCount",			stopPhotoCount},	
				{"StopPanoramaCount",		stopPanoramaCount},	
				{"StopVideoCount",			stopVideoCount},	
			};

			//	record a custom event with the parameters
			AnalyticsResult		status	= UnityEngine.Analytics.Analytics.CustomEvent(
				EVENT_NAME_STOP_SELECTED, 
				eventParams
			);
			//	check results
			CheckResult(status);
		}
		
		/// <summary>
		/// The parameter dictionary is empty, so the event carries only its name.
		/// </summary>
		public void BackAction() {
			//	construct a dict of parameters
			IDictionary<string, object>		eventParams	= new Dictionary<string, object>
			{
			};

			//	record a custom event with the parameters
			AnalyticsResult		status	= UnityEngine.Analytics.Analytics.CustomEvent(
				EVENT_NAME_ACTION_BACK, 
				eventParams
			);
			//	check results
			CheckResult(status);
		}
		public void HomeAction() {
			//	construct a dict of parameters
			IDictionary<string, object>		eventParams	= new Dictionary<string, object>
			{
			};

			//	record a custom event with the parameters
			AnalyticsResult		status	= UnityEngine.Analytics.Analytics.CustomEvent(
				EVENT_NAME_ACTION_HOME, 
				eventParams
			);
			//	check results
			CheckResult(status);
		}
	}
}
