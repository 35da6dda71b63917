/*
 * Game state that must outlive scene loads, kept in one component that is reached through the
 * static control and written to two binary files under Application.persistentDataPath. The first
 * instance to wake keeps its object across loads and reads both files, so earlier progress and
 * settings replace the field initializers. Progress and settings are split so that ResetSaved can
 * rewrite the first file and leave points, hardcore mode and the launch count alone. Each Load
 * reads its fields in the order that the matching Save wrote them.
 */
using System.IO;
using UnityEngine;

/// <summary>
/// Game state kept across scenes. Save and Load keep the progress; SavePointsAndGameSettings and
/// LoadPointsAndGameSettings keep points and settings in a second file under Application.persistentDataPath.
/// </summary>
public class GlobalControl : MonoBehaviour {

    /// <summary>
    /// After EngineLoop.Reset destroys every object, this still refers to the old component; a
    /// destroyed Object compares equal to null, so the GlobalControl of the next scene takes over
    /// in Awake.
    /// </summary>
    public static GlobalControl control;

    public string savedLevel = "Level0";
    public int healthPoints = 100;
    public int maxHealthPoints = 100;
    public int xPoints;
    public int killedEnemies;
    public int appLaunches;
    public bool firstGameEver = true;
    public bool hardcoreON;
    public bool weaponryOn;
    public bool playerInvincibleOn;
    public bool shieldButtonOn = true;
    public bool[] companionsAvailable = new bool[2];

    void Awake () {
        if (control == null)
        {
            // DontDestroyOnLoad marks the root, so the SoundManager built under this object is
            // kept too.
            DontDestroyOnLoad(gameObject);
            control = this;
            Load();
            LoadPointsAndGameSettings();
        }
        else if (control != this)
        {
            // Every scene builds its own GlobalControl, so after the first load this branch runs
            // once per scene and removes the copy together with its child SoundManager.
            Destroy(gameObject);
        }
    }

    string ProgressFile { get { return Path.Combine(Application.persistentDataPath, "playerInfo.dat"); } }
    string SettingsFile { get { return Path.Combine(Application.persistentDataPath, "gameSettings.dat"); } }

    public void Save()
    {
        // File.Create replaces the old file, and the file holds no names, so any change in this
        // order must also be made in Load; a field added before maxHealthPoints would shift every
        // later read.
        using (BinaryWriter file = new BinaryWriter(File.Create(ProgressFile)))
        {
            file.Write(savedLevel);
            file.Write(healthPoints);
            file.Write(maxHealthPoints);
            file.Write(killedEnemies);
            file.Write(weaponryOn);
            file.Write(shieldButtonOn);
            file.Write(firstGameEver);
            // The length goes ahead of the entries so that Load can size the array before reading
            // them.
            file.Write(companionsAvailable.Length);
            foreach (bool companion in companionsAvailable)
            {
                file.Write(companion);
            }
        }
    }

    public void Load()
    {
        // With no file, the field initializers stay: Level0, 100 health and two companions that
        // are not available.
        if (File.Exists(ProgressFile))
        {
            using (BinaryReader file = new BinaryReader(File.OpenRead(ProgressFile)))
            {
                savedLevel = file.ReadString();
                healthPoints = file.ReadInt32();
                maxHealthPoints = file.ReadInt32();
                killedEnemies = file.ReadInt32();
                weaponryOn = file.ReadBoolean();
                shieldButtonOn = file.ReadBoolean();
                firstGameEver = file.ReadBoolean();
                // The array size comes from the file, so a saved count of three replaces the
                // two-entry default with three entries.
                companionsAvailable = new bool[file.ReadInt32()];
                for (int i = 0; i < companionsAvailable.Length; i++)
                {
                    companionsAvailable[i] = file.ReadBoolean();
                }
            }
        }
    }

    public void SavePointsAndGameSettings()
    {
        // The same order rule holds between this method and LoadPointsAndGameSettings.
        using (BinaryWriter file = new BinaryWriter(File.Create(SettingsFile)))
        {
            file.Write(xPoints);
            file.Write(hardcoreON);
            file.Write(appLaunches);
        }
    }

    public void LoadPointsAndGameSettings()
    {
        if (File.Exists(SettingsFile))
        {
            using (BinaryReader file = new BinaryReader(File.OpenRead(SettingsFile)))
            {
                xPoints = file.ReadInt32();
                hardcoreON = file.ReadBoolean();
                appLaunches = file.ReadInt32();
            }
        }
    }

    /// <summary>
    /// Puts the progress back to a new game's and saves it. Points and settings stay.
    /// </summary>
    public void ResetSaved()
    {
        savedLevel = "Level0";
        // Health refills to the current maxHealthPoints, which is not itself reset.
        healthPoints = maxHealthPoints;
        killedEnemies = 0;
        weaponryOn = false;
        shieldButtonOn = true;
        // The new array keeps the old length, with every companion set to false.
        companionsAvailable = new bool[companionsAvailable.Length];
        Save();
    }
}
