// Stand-ins for outside services, not the real ones: the ad service, which "shows" an ad by
// printing one line, and the DoozyUI asset-store panel manager, which no registry serves.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static void Show(string placementId = "video", ShowOptions options = null)
		{
			Console.WriteLine("[ad: " + placementId + "]");
			if (options != null && options.resultCallback != null) options.resultCallback(ShowResult.Finished);
		}
	}
}

namespace DoozyUI
{
	public static class UIManager
	{
		/// <summary>Shows the live panel object of that name.</summary>
		public static void ShowUiElement(string elementName)
		{
			foreach (UnityEngine.GameObject g in UnityEngine.Engine.objects)
			{
				if (g.name == elementName) g.SetActive(true);
			}
		}
	}
}
