// Stand-in for the Steam client's API: only the workshop calls this installer makes. It reads the
// folder named by the setting STEAM_WORKSHOP_DIR: <id>.txt for each subscribed item (line 1 its
// title, line 2 its author ID, the rest its description, in UTF-8) and <id>/ with the files that
// Steam has downloaded for it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

/// <summary>
/// The result of a details request: the title and description as NUL-terminated UTF-8, null
/// when Steam has no details for the item.
/// </summary>
internal unsafe delegate void SteamUGCDetailsHandler(sbyte* title, sbyte* description, ulong authorId);

internal partial class Module1
{
	private static readonly Queue<KeyValuePair<ulong, SteamUGCDetailsHandler>> steamRequests = new Queue<KeyValuePair<ulong, SteamUGCDetailsHandler>>();

	private static string SteamWorkshopPath(string name)
	{
		return Path.GetFullPath(Path.Combine(Environment.GetEnvironmentVariable("STEAM_WORKSHOP_DIR"), name));
	}

	/// <summary>
	/// Fails when the setting is missing or names no folder.
	/// </summary>
	internal static bool SteamAPI_Init()
	{
		string folder = Environment.GetEnvironmentVariable("STEAM_WORKSHOP_DIR");
		return !string.IsNullOrEmpty(folder) && Directory.Exists(folder);
	}

	private static List<ulong> SteamSubscribedItems()
	{
		List<ulong> ids = new List<ulong>();
		foreach (string file in Directory.GetFiles(SteamWorkshopPath("."), "*.txt"))
		{
			ulong id;
			if (ulong.TryParse(Path.GetFileNameWithoutExtension(file), out id))
			{
				ids.Add(id);
			}
		}
		ids.Sort();
		return ids;
	}

	internal static uint SteamUGC_GetNumSubscribedItems()
	{
		return (uint)SteamSubscribedItems().Count;
	}

	internal unsafe static uint SteamUGC_GetSubscribedItems(ulong* ids, uint maxEntries)
	{
		List<ulong> subscribed = SteamSubscribedItems();
		uint count = Math.Min(maxEntries, (uint)subscribed.Count);
		for (int i = 0; i < count; i++)
		{
			ids[i] = subscribed[i];
		}
		return count;
	}

	/// <summary>
	/// False when the item has not been downloaded. Otherwise its folder (NUL-terminated UTF-8,
	/// false when it does not fit), the size of its files and the newest file's time in seconds
	/// since 1970.
	/// </summary>
	internal unsafe static bool SteamUGC_GetItemInstallInfo(ulong id, ulong* sizeOnDisk, sbyte* folder, uint folderSize, uint* timeStamp)
	{
		string path = SteamWorkshopPath(id.ToString());
		byte[] name = Encoding.UTF8.GetBytes(path + "\0");
		if (!Directory.Exists(path) || name.Length > folderSize)
		{
			return false;
		}
		FileInfo[] files = new DirectoryInfo(path).GetFiles("*", SearchOption.AllDirectories);
		DateTime newest = files.Length != 0 ? files.Max(f => f.LastWriteTimeUtc) : Directory.GetLastWriteTimeUtc(path);
		*sizeOnDisk = (ulong)files.Sum(f => f.Length);
		*timeStamp = (uint)new DateTimeOffset(newest).ToUnixTimeSeconds();
		for (int i = 0; i < name.Length; i++)
		{
			folder[i] = (sbyte)name[i];
		}
		return true;
	}

	/// <summary>
	/// Queues a details request; its result reaches the handler on a later SteamAPI_RunCallbacks.
	/// </summary>
	internal static void SteamUGC_RequestUGCDetails(ulong id, SteamUGCDetailsHandler handler)
	{
		lock (steamRequests)
		{
			steamRequests.Enqueue(new KeyValuePair<ulong, SteamUGCDetailsHandler>(id, handler));
		}
	}

	/// <summary>
	/// Answers the requests queued so far, on the calling thread.
	/// </summary>
	internal unsafe static void SteamAPI_RunCallbacks()
	{
		KeyValuePair<ulong, SteamUGCDetailsHandler>[] requests;
		lock (steamRequests)
		{
			requests = steamRequests.ToArray();
			steamRequests.Clear();
		}
		foreach (KeyValuePair<ulong, SteamUGCDetailsHandler> request in requests)
		{
			string path = SteamWorkshopPath(request.Key + ".txt");
			if (!File.Exists(path))
			{
				request.Value(null, null, 0ul);
				continue;
			}
			string[] lines = File.ReadAllText(path, Encoding.UTF8).Replace("\r\n", "\n").Split('\n');
			ulong authorId;
			ulong.TryParse(lines.Length > 1 ? lines[1].Trim() : "", out authorId);
			byte[] title = Encoding.UTF8.GetBytes(lines[0] + "\0");
			byte[] description = Encoding.UTF8.GetBytes(string.Join("\r\n", lines.Skip(2)).TrimEnd() + "\0");
			fixed (byte* pTitle = title, pDescription = description)
			{
				request.Value((sbyte*)pTitle, (sbyte*)pDescription, authorId);
			}
		}
	}
}
