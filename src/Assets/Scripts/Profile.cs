/*
 * Keeps player progress, settings and per-level highscore lists in static fields and persists them
 * as one semicolon-separated text line in the platform's persistent data folder. Initialize must
 * run first, because it loads an existing file or writes the defaults. ToString builds the line
 * that Save writes and Load parses back, so the two formats must change together.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Assets.Scripts.Enums;
using Assets.Scripts.Helpers;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts
{
    public static class Profile
    {
        public static int Progress;
        public static Dictionary<LevelId, List<int>> Highscores = new Dictionary<LevelId, List<int>>();

        public static Volume VolumeEffects = Volume.Volume50;
        public static Volume VolumeMusic = Volume.Volume50;

        public static PhysXQuality PhysXQuality = PhysXQuality.Medium;
        public static Brightness Brightness = Brightness.Brightness50;

        public static void Initialize()
        {
            try
            {
                // A missing file is treated as a first run, so the current defaults are written
                // out. Any exception is handed to Contract.Hang and then rethrown.
                if (File.Exists(ProfilePath)) Load();
                else Save();
            }
            catch (Exception ex)
            {
                Contract.Hang(ex);
                throw;
            }
        }

        private static string ProfilePath
        {
            get { return Path.Combine(Application.persistentDataPath, Settings.ProfilePath); }
        }

        public static void Save()
        {
            Debug.Log(string.Format("Saving: {0}.", ProfilePath));
            File.WriteAllText(ProfilePath, ToString());
        }

        public new static string ToString()
        {
            // Enums are written by name. For example, Progress 3 with default settings and Easy
            // scores 10 and 20 gives "3;Medium;Brightness50;Volume50;Volume50;Easy:10,20".
            var line = string.Format("{0};{1};{2};{3};{4}", Progress, PhysXQuality, Brightness, VolumeEffects,
                VolumeMusic);
            foreach (var highscore in Highscores)
            {
                line += string.Format(";{0}:{1}", highscore.Key, string.Join(",", highscore.Value
                    .Select(i => i.ToString(CultureInfo.InvariantCulture))
                    .ToArray()));
            }
            return line;
        }

        private static void Load()
        {
            Debug.Log(string.Format("Reading: {0}.", ProfilePath));
            var line = File.ReadAllText(ProfilePath);

            var values = line.Split(';');
            // The first five fields are fixed settings, and every later field is a "level:scores"
            // entry.
            Contract.Assert(values.Length >= 5, string.Empty);

            Progress = int.Parse(values[0]);
            PhysXQuality = (PhysXQuality) Enum.Parse(typeof (PhysXQuality), values[1]);
            Brightness = (Brightness) Enum.Parse(typeof (Brightness), values[2]);
            VolumeEffects = (Volume) Enum.Parse(typeof (Volume), values[3]);
            VolumeMusic = (Volume) Enum.Parse(typeof (Volume), values[4]);

            for (var i = 5; i < values.Length; i++)
            {
                var highscore = values[i].Split(':');
                var levelId = (LevelId) Enum.Parse(typeof (LevelId), highscore[0]);
                var highscores = highscore[1].Split(',')
                    .Select(j => int.Parse(j)).ToList();
                // Add throws if the level is already a key, and Load does not clear Highscores
                // first.
                Highscores.Add(levelId, highscores);
            }
        }
    }
}
