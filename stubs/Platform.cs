// Stand-ins for the platform plug-ins that the game calls: analytics, the web view, Google Play
// sign-in and achievements, and the copy-protection check. They do no networking; each keeps
// what it was asked, for the host and tests to read.
using System.Collections.Generic;

// The analytics plug-in: records the events.
public static class Binding
{
	public static bool created;
	public static List<string> events = new List<string>();
	public static void analytics_create() { created = true; }
	public static void analytics_destroy() { created = false; }
	public static void analytics_send(string category, string action, string label, long value)
	{
		events.Add(category + "/" + action + "/" + label + "/" + value);
	}
}

// The native web view: the page shown, where, and its page moves.
public static class WebView
{
	public static string url;
	public static bool open;
	public static int page;
	public static int[] rect = new int[4];
	public static void Open(string address, int x, int y, int w, int h)
	{
		url = address;
		open = true;
		page = 0;
		rect = new int[] { x, y, w, h };
	}
	public static void PageUp() { page--; }
	public static void PageDown() { page++; }
	public static void Close() { open = false; }
}

// Google Play games: a plain local player that signs in, and the achievements reported to it.
public static class PlayGames
{
	public static bool signed_in;
	public static bool board_shown;
	public static Dictionary<string, float> achievements = new Dictionary<string, float>();
	public static void SignIn() { signed_in = true; }
	public static void SignOut() { signed_in = false; }
	public static void ReportProgress(string id, float percent)
	{
		if (signed_in) {
			achievements[id] = percent;
		}
	}
	public static void ShowAchievements() { board_shown = signed_in; }
}

// The platform's copy-protection check: this copy is never the genuine store build.
public static class CopyCheck
{
	public static int crack_flg() { return 1; }
}

// The store: billing answers unpaid unless a test's own call sets a purchase, and the review
// page that was asked for.
public static class Store
{
	public static List<string> paid = new List<string>();
	public static bool review_opened;
	public static bool Purchase(string product)
	{
		return paid.Remove(product);
	}
	public static void OpenReview() { review_opened = true; }
}
