using UnityEngine;
using ValroLin;
using ValroLin.MVC.Model;
using ValroLin.MVC.View;

/// <summary>
/// Test entry point that builds the URLs and starts loading the data model.
/// </summary>
public class NewModeltest : MonoBehaviour, IApplication
{
	public IView view;

	public Environment Environment
	{
		get
		{
			return Environment.Production;
		}
	}

	public System.Version Version
	{
		get
		{
			return new System.Version("3.0.0.1");
		}
	}

	/// <summary>
	/// The model provider is built from the platform and device details. It is only held in a
	/// local, so nothing here keeps a reference to it.
	/// </summary>
	void Start()
	{
		URL url = new URL(this, MonoSingletone<HeadsetManager>.Instance, UnityEngine.Application.platform, SystemInfo.deviceModel, SystemInfo.operatingSystem);
		ModelProvider modelProvider = new ModelProvider(url);
	}

	void Update()
	{
	}
}
