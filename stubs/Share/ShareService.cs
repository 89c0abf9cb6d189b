// Stand-in for the Facebook and Twitter sharing plug-ins (not available here): builds the web share URL and hands it
// to Application.OpenURL, which only records it.
using System;
using UnityEngine;

namespace Share
{
	public static class ShareService
	{
		public static void ShareLink(string link, string title)
		{
			Application.OpenURL("https://www.facebook.com/sharer/sharer.php?u=" + Uri.EscapeDataString(link ?? "")
				+ "&t=" + Uri.EscapeDataString(title ?? ""));
		}

		public static void Tweet(string text, string link)
		{
			Application.OpenURL("https://twitter.com/intent/tweet?text=" + Uri.EscapeDataString(text ?? "")
				+ "&url=" + Uri.EscapeDataString(link ?? ""));
		}
	}
}
