using System;
using System.IO;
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
    /// Names the devices, takes them to the lobby, has device 1 create a room (holding K, which forces
    /// king of the hill: pistol and knife) and the others join it with its Room1 button.
    /// </summary>
    public static Driver InRoom(params string[] names)
    {
        Driver driver = Start(names.Length);
        string commands = string.Empty;
        for (int n = 1; n <= names.Length; n++)
        {
            commands += Named(n, names[n - 1]) + n + " click StartGame\n";
        }
        commands += "wait 2\n1 key K down\n1 click CreateRoom\nwait 3\n1 key K up\n";
        for (int n = 2; n <= names.Length; n++)
        {
            commands += n + " click Room1\nwait 3\n";
        }
        driver.Run(commands);
        return driver;
    }
}
