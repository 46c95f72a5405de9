/*
 * Builds request URLs for the remote API from four string templates looked up by name. The
 * constructor stores the application and headset, turns the platform and OS version into strings,
 * and fills the templates. Each For overload picks a template by its parameter list and passes the
 * application version, its own arguments and the headset's active camera name to Make. Make
 * escapes every argument and formats it onto Host.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ValroLin;

namespace ValroLin
{
	public class URL
	{
		protected Dictionary< string, string > templates = new Dictionary< string, string >();
		
		protected IApplication application;
		protected IHeadsetManager headset;
		protected string platform;
		protected string deviceModel;
		protected string version;
		protected string host;

		/// <summary>
		/// Falls back to the built-in site address while host is null.
		/// </summary>
		public string Host { get { return host ?? "http://www.valrolin.com/"; } }

		public URL( IApplication application, IHeadsetManager headset, RuntimePlatform platform, string deviceModel, string version )
		{
			this.application = application;
			this.headset = headset;
			this.platform = Platform( platform );
			this.deviceModel = deviceModel;
			this.version = OSVersion( version );
			
			Templates();
		}
		
		// Precope strings / Prevent Garbage Collections
		protected void Templates()
		{
			templates[ "All Models" ] = "api/{0}/Request/{1}/?app=VR&devicename={2}&locations=summary&profileImg=photo&liveEvents=1";
			templates[ "Find Model" ] = "api/{0}/Request/{1}/{2}/?app=VR&devicename={3}&locations=summary&profileImg=photo";
			// Screen width and height are read once, at construction, and written into the string.
			// The placeholders are not in argument order: here college gets the location id,
			// browser gets the camera name, and browserVersion gets the application version.
			templates[ "Create Session" ] = "mobile/functions.php?method=createSessionData&" +
				"userkey={0}&sessionId={1}&version=3.0.0.3&source={3}&device={4}&college={5}&os={6}&browser={7}&" +
					"screenWidth=" + Screen.width + "&screenHeight=" + Screen.height + "&browserVersion={2}";
			// Here the camera name fills browser through {6}, and the application version again
			// fills browserVersion through {2}.
			templates[ "Update Session" ] = "mobile/functions.php?method=updateSessionData&" +
				"userkey={0}&sessionId={1}&version=3.0.0.3&source={3}&modules={4}&elapsedTime={5}&browser={6}&" +
					"screenWidth=" + Screen.width + "&screenHeight=" + Screen.height + "&browserVersion={2}";
		}
		
		protected string Environment()
		{
			switch( application.Environment )
			{
			case ValroLin.Environment.Development:
				return "dev";
			default:
				return "www";
			}
		}
		
		protected string Platform( RuntimePlatform p )
		{
			switch( p )
			{
			case RuntimePlatform.IPhonePlayer:
				return "iphone";
			case RuntimePlatform.Android:
				return "android";
			}
			// Any platform other than iPhone or Android, the editor included, maps to "unity".
			return "unity";
		}
		
		protected string OSVersion( string version )
		{
			return version.GetVersionNumber();
		}
		
		// Make a URL out of a template
		protected string Make( string template, params string[] args )
		{
			// The args array is escaped in place, once per argument. Host and the template text
			// are added without escaping.
			for( int i = 0; i < args.Length; i ++ ) args[ i ] = WWW.EscapeURL( args[ i ] );
			return Host + string.Format( templates[ template ], args );
		}
		
		public string For( string name )
		{
			return Make( "All Models", application.Version.ToString(), name, headset.GetActiveCameraName() );
		}

		public string For( string name, int id )
		{
			return Make( "Find Model", application.Version.ToString(), name, id.ToString(), headset.GetActiveCameraName() );
		}
		
		public string For( string userKey, string sessionId, int locationId )
		{
			return Make( "Create Session", userKey, sessionId, application.Version.ToString(), platform, deviceModel, locationId.ToString(), version, headset.GetActiveCameraName() );
		}
		
		public string For( string userKey, string sessionId, string modules, string elapsedTime )
		{
			return Make( "Update Session", userKey, sessionId, application.Version.ToString(), platform, modules, elapsedTime, headset.GetActiveCameraName() );
		}
	}
}
