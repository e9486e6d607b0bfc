// A short run of the library on the engine and device stand-ins. The example does the engine's part (it builds
// the hierarchy and fills serialized fields, as the engine would from a scene) and prints what the jobs return.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using CYVOLIO;
using CYVOLIO.OE;
using Prirobex;
using Prirobex.Container;
using UnityEngine;

/// <summary>
/// The class that owns the example's container: Manager finds its controller by this name.
/// </summary>
public class SongSelect
{
}

public static class Program
{
    // The engine's part: it fills serialized fields before the object wakes.
    private static void SetField(object target, string name, object value)
    {
        for (Type type = target.GetType(); type != null; type = type.BaseType)
        {
            FieldInfo field = type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            if (field != null)
            {
                field.SetValue(target, value);
                return;
            }
        }
    }

    public static void Main()
    {
        // Utilities on a small hierarchy.
        var stage = new GameObject("Stage");
        var player = new GameObject("Player");
        player.transform.SetParent(stage.transform);
        var animator = player.AddComponent<Animator>();
        animator.PlaySafe("Idle");
        Console.WriteLine("hierarchy path: " + GameObjectUtility.GenerateHierarchyPath(player));
        Console.WriteLine("found by regex: " + ComponentUtility.FindRegexComponentInChildren<Animator>("^Pl", stage).name);
        Console.WriteLine("playing Idle: " + animator.IsPlayingSafe("Idle"));
        Console.WriteLine("colour 0x3366CC -> " + Prirobex.ColorUtility.Convert(Prirobex.ColorUtility.Convert(0x3366CC)).ToString("X6"));
        Console.WriteLine("now: " + DateTimeUtility.ToString(DateTimeUtility.UnixEpoch.AddSeconds(DateTimeUtility.GetCurrentTime()), DateTimeUtility.Format.yyMMdd_HHmmss));
        var calendar = new CalendarTime();
        OperatingEnvironmentController.TryGetCalendarTime(ref calendar);
        Console.WriteLine("calendar: " + calendar);

        // A container whose recorders the engine fills before it wakes.
        var owner = new GameObject("SongSelect");
        owner.SetActive(false);
        player.transform.SetParent(owner.transform);
        var container = owner.AddComponent<Base>();
        var recorder = new Recorder();
        SetField(recorder, "compo_", animator);
        SetField(recorder, "uid_", 7UL);
        SetField(container, "scriptAssetName_", nameof(SongSelect));
        SetField(container, "recorderList_", new List<Recorder> { recorder });
        owner.SetActive(true);
        Console.WriteLine("by uid 7: " + Manager.GetComponent<SongSelect, Animator>(7UL));
        Console.WriteLine("by path Player: " + Manager.GetComponent<SongSelect, Animator>("Player"));

        // The cache storage on the device stand-in.
        var storage = new CacheStorageController();
        storage.Initialize();
        storage.DeleteAll();
        storage.WriteFile("song_1.acb", Encoding.UTF8.GetBytes("first version"));
        storage.WriteFile("song_2.acb", Encoding.UTF8.GetBytes("second version"));
        storage.WriteFile("PreviewPackage_a_1.acb", Encoding.UTF8.GetBytes("preview a"));
        storage.WriteFile("PreviewPackage_b_1.acb", Encoding.UTF8.GetBytes("preview b"));
        storage.FlushAll();
        storage.ReadFile("song_2.acb", out byte[] song);
        storage.ReadFile("PreviewPackage_b_1.acb", out byte[] preview);
        Console.WriteLine("song_2.acb: " + Encoding.UTF8.GetString(song) + ", song_1 stored: " + storage.Exists("song_1.acb"));
        Console.WriteLine("PreviewPackage_b_1.acb: " + Encoding.UTF8.GetString(preview));
        var lines = new StringBuilder();
        storage.AppendDrawableLines(lines);
        Console.Write(lines);
        storage.Terminate();
        string root = Environment.GetEnvironmentVariable("CACHE_STORAGE_ROOT");
        root = string.IsNullOrEmpty(root) ? Path.Combine(Path.GetTempPath(), "cache_storage") : root;
        foreach (string slot in Directory.GetDirectories(root))
        {
            Console.WriteLine("slot folder " + slot + ": " + string.Join(", ", Array.ConvertAll(Directory.GetFiles(slot), Path.GetFileName)));
        }
    }
}
