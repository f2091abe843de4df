using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Text.RegularExpressions;
using Host;

/// <summary>Starts devices through the host's driver on a fresh data folder, as README's start command does.</summary>
static class Devices
{
    public static string NewDataFolder()
    {
        return Path.Combine(Path.GetTempPath(), "deathmatch-tests", Guid.NewGuid().ToString());
    }

    public static Driver Start(int count, string data = null)
    {
        return new Driver(count, data ?? NewDataFolder());
    }

    /// <summary>Commands that name device n on its first start.</summary>
    public static string Named(int n, string name)
    {
        return n + " type NameInput " + name + "\n" + n + " click SaveName\n";
    }

    /// <summary>
    /// Names the first devices and takes them to the lobby, where device 1 creates a room holding K
    /// (which forces king of the hill: pistol and knife); any further devices stay on their first screen.
    /// </summary>
    public static Driver Lobby(string data, int count, params string[] names)
    {
        Driver driver = Start(count, data);
        string commands = string.Empty;
        for (int n = 1; n <= names.Length; n++)
        {
            commands += Named(n, names[n - 1]) + n + " click StartGame\n";
        }
        driver.Run(commands + "wait 2\n1 key K down\n1 click CreateRoom\nwait 3\n1 key K up");
        return driver;
    }

    /// <summary>As Lobby, and the others join device 1's room with their Room1 button.</summary>
    public static Driver InRoom(params string[] names) { return InRoomAt(NewDataFolder(), names); }

    public static Driver InRoomAt(string data, params string[] names)
    {
        Driver driver = Lobby(data, names.Length, names);
        for (int n = 2; n <= names.Length; n++)
        {
            driver.Run(n + " click Room1\nwait 3");
        }
        return driver;
    }

    /// <summary>Points device n's mouse at the first enemy it shows (its own player is at the screen's centre).</summary>
    public static void AimAtEnemy(Driver driver, int n)
    {
        Match enemy = Regex.Match(driver.Run(n + " show"), @"Enemy Player\(Clone\) at .* screen \((-?\d+), (-?\d+)\)");
        driver.Run(n + " mouse " + enemy.Groups[1].Value + " " + enemy.Groups[2].Value + "\nwait 0.1");
    }

    /// <summary>Where device n shows an object, e.g. its own player ("Ally Player(Clone)").</summary>
    public static (int, int) Position(string screen, int n, string tagAndName)
    {
        Match at = Regex.Match(screen, @"\[" + n + @"\] " + Regex.Escape(tagAndName) + @" at \((-?\d+), (-?\d+)\)");
        return (int.Parse(at.Groups[1].Value), int.Parse(at.Groups[2].Value));
    }

    /// <summary>Walks device n's player to a point with the H1 and V1 axes (160 units a second).</summary>
    public static string Walk(Driver driver, int n, (int, int) to)
    {
        (int x, int y) = Position(driver.Run(n + " show"), n, "Ally Player(Clone)");
        return driver.Run(n + " axis H1 " + System.Math.Sign(to.Item1 - x) + "\nwait " + (System.Math.Abs(to.Item1 - x) / 160f).ToString(CultureInfo.InvariantCulture) + "\n" + n + " axis H1 0\n"
            + n + " axis V1 " + -System.Math.Sign(to.Item2 - y) + "\nwait " + (System.Math.Abs(to.Item2 - y) / 160f).ToString(CultureInfo.InvariantCulture) + "\n" + n + " axis V1 0\nwait 0.2\n" + n + " show");
    }

    /// <summary>A data folder whose device n starts with these PlayerPrefs (a returning player).</summary>
    public static string Seeded(int n, string prefs)
    {
        string data = NewDataFolder();
        Directory.CreateDirectory(Path.Combine(data, n.ToString()));
        File.WriteAllText(Path.Combine(data, n.ToString(), "PlayerPrefs.json"), prefs);
        return data;
    }

    public static Dictionary<string, string> Prefs(string data, int n)
    {
        return JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(Path.Combine(data, n.ToString(), "PlayerPrefs.json")));
    }

    public static string Log(string data, int n)
    {
        using (StreamReader reader = new StreamReader(new FileStream(Path.Combine(data, n.ToString(), "Player.log"), FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
        {
            return reader.ReadToEnd();
        }
    }
}
