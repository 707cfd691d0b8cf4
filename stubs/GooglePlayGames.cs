// Stand-in for Google Play Games (sign-in and saved games). Sign-in always succeeds unless a test
// sets PlayGamesPlatform.bRefuseSignIn. Saved games are files, one for each slot name, in the
// folder that the environment variable CLOUD_DIR names (cloud/ in the working folder by default),
// with the slot's played time in a file of the same name ending in .time.
using System;
using System.IO;
using UnityEngine;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static bool bRefuseSignIn;

        public static PlayGamesPlatform Instance { get; private set; }

        public ISavedGameClient SavedGame { get; private set; }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            Instance = new PlayGamesPlatform();
            if (configuration.bSavedGames)
            {
                Instance.SavedGame = new FileSavedGameClient();
            }
        }

        /// <summary>
        /// Returns null when InitializeInstance has not run, where the plugin creates a default
        /// instance, and it leaves Social.Active unset, which the plugin's Activate sets.
        /// </summary>
        public static PlayGamesPlatform Activate()
        {
            return Instance;
        }

        public void Authenticate(Action<bool> callback)
        {
            Social.localUser.authenticated = !bRefuseSignIn;
            callback(Social.localUser.authenticated);
        }
    }

    class FileSavedGameClient : ISavedGameClient
    {
        class Metadata : ISavedGameMetadata
        {
            public string Filename { get; set; }
            public TimeSpan TotalTimePlayed { get; set; }
        }

        static string SlotPath(ISavedGameMetadata game)
        {
            return Path.Combine(Environment.GetEnvironmentVariable("CLOUD_DIR") ?? "cloud", game.Filename);
        }

        /// <summary>
        /// The data source and conflict strategy are ignored and the answer is always Success; the
        /// plugin resolves conflicts by the strategy given and can report failures.
        /// </summary>
        public void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            Metadata kGame = new Metadata { Filename = filename };
            string sTime = SlotPath(kGame) + ".time";
            kGame.TotalTimePlayed = File.Exists(sTime) ? TimeSpan.Parse(File.ReadAllText(sTime)) : TimeSpan.Zero;
            callback(SavedGameRequestStatus.Success, kGame);
        }

        public void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback)
        {
            string sPath = SlotPath(metadata);
            completedCallback(SavedGameRequestStatus.Success, File.Exists(sPath) ? File.ReadAllBytes(sPath) : new byte[0]);
        }

        /// <summary>
        /// Only the played time is kept; UpdatedDescription is dropped, while the plugin saves it
        /// with the snapshot.
        /// </summary>
        public void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback)
        {
            string sPath = SlotPath(metadata);
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(sPath)));
            File.WriteAllBytes(sPath, updatedBinaryData);
            if (updateForMetadata.UpdatedPlayedTime.HasValue)
            {
                File.WriteAllText(sPath + ".time", updateForMetadata.UpdatedPlayedTime.Value.ToString());
            }
            callback(SavedGameRequestStatus.Success, metadata);
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public enum DataSource { ReadCacheOrNetwork }

    public class PlayGamesClientConfiguration
    {
        internal bool bSavedGames;

        public class Builder
        {
            PlayGamesClientConfiguration kConfiguration = new PlayGamesClientConfiguration();

            public Builder EnableSavedGames()
            {
                kConfiguration.bSavedGames = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return kConfiguration;
            }
        }
    }
}

namespace GooglePlayGames.BasicApi.SavedGame
{
    public enum ConflictResolutionStrategy { UseLongestPlaytime }

    public enum SavedGameRequestStatus { Success = 1 }

    public interface ISavedGameMetadata
    {
        string Filename { get; }

        TimeSpan TotalTimePlayed { get; }
    }

    public interface ISavedGameClient
    {
        void OpenWithAutomaticConflictResolution(string filename, DataSource source, ConflictResolutionStrategy resolutionStrategy,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);

        void ReadBinaryData(ISavedGameMetadata metadata, Action<SavedGameRequestStatus, byte[]> completedCallback);

        void CommitUpdate(ISavedGameMetadata metadata, SavedGameMetadataUpdate updateForMetadata, byte[] updatedBinaryData,
            Action<SavedGameRequestStatus, ISavedGameMetadata> callback);
    }

    public struct SavedGameMetadataUpdate
    {
        public TimeSpan? UpdatedPlayedTime;
        public string UpdatedDescription;

        public class Builder
        {
            SavedGameMetadataUpdate kUpdate;

            public Builder WithUpdatedPlayedTime(TimeSpan newPlayedTime)
            {
                kUpdate.UpdatedPlayedTime = newPlayedTime;
                return this;
            }

            public Builder WithUpdatedDescription(string description)
            {
                kUpdate.UpdatedDescription = description;
                return this;
            }

            public SavedGameMetadataUpdate Build()
            {
                return kUpdate;
            }
        }
    }
}
