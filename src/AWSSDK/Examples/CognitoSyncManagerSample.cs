/*
 * Keeps one player dataset, named PlayerInfo, in sync with Amazon Cognito Sync and offers helpers
 * that read and save level progress and the remove-ads purchase. The credentials and the sync
 * manager are built lazily on the first read of SyncManager, using a device-based alias and the
 * region named in Region. Start sets this up only on the iPhone player: it opens the dataset,
 * hooks the sync callbacks and asks for a sync once connectivity allows. After
 * DeveloperAuthenticatedCredentials refreshes an identity, OnRefreshIdentity sets the login flag
 * and reopens and rehooks the dataset. Until then, reads and saves do nothing, and each successful
 * sync pushes the stored values back into UserInfo.
 */
using System.Collections.Generic;
using System;

using UnityEngine;

using Amazon;
using Amazon.CognitoIdentity;
using Amazon.CognitoSync.SyncManager;
using Amazon.CognitoSync;
using ThirdParty.Json.LitJson;
namespace AWSSDK.Examples
{
    public class CognitoSyncManagerSample : MonoBehaviour
    {

        public string IdentityPoolId = string.Empty;

        /// <summary>
        /// Filled in by the Credentials getter from the platform and device identifier, and hidden
        /// in the Inspector.
        /// </summary>
        [HideInInspector]
        public string AccountId = string.Empty;

        /// <summary>
        /// Set in Awake to the latest instance. While it is null, the static helpers return an
        /// empty string or do nothing.
        /// </summary>
        public static CognitoSyncManagerSample Instance { get; private set; }

        /// <summary>
        /// Becomes true only in OnRefreshIdentity. Until then every read returns an empty string,
        /// every save is skipped and GetCredentialId returns empty.
        /// </summary>
        public bool isLogInGame { get; private set; }

        /// <summary>
        /// System name of a region, for example "us-east-2" for the default; _Region turns it into
        /// a RegionEndpoint each time it is read.
        /// </summary>
        public string Region = RegionEndpoint.USEast2.SystemName;

        void Awake()
        {
            // Kept across scene loads so that Instance and the hooked sync callbacks still point
            // at a live object after a scene change.
            DontDestroyOnLoad(this.gameObject);
            Instance = this;
            isLogInGame = false;
        }

        /// <summary>
        /// Start this instance.
        /// </summary>
        void Start()
        {
            // On any other player the dataset is not opened here, so playerInfo stays null until
            // OnRefreshIdentity runs.
            if (Application.platform != RuntimePlatform.IPhonePlayer)
            {
                return;
            }

            // Attaches the SDK's Unity initializer and selects UnityWebRequest for HTTP before the
            // first SDK use below.
            UnityInitializer.AttachToGameObject(this.gameObject);
            AWSConfigs.HttpClient = AWSConfigs.HttpClientOption.UnityWebRequest;
            // This first read of SyncManager builds both the credentials and the sync manager.
            playerInfo = SyncManager.OpenOrCreateDataset(playerInfoName);
            // Success and failure are events and are added with +=; the conflict, merged and
            // deleted hooks are single delegates, so assigning them replaces any earlier handler.
            playerInfo.OnSyncSuccess += HandleSyncSuccess;
            playerInfo.OnSyncFailure += HandleSyncFailure;
            playerInfo.OnSyncConflict = HandleSyncConflict;
            playerInfo.OnDatasetMerged = HandleDatasetMerged;
            playerInfo.OnDatasetDeleted = HandleDatasetDeleted;
            SynchronizeOnConnectivity();
        }

        /// <summary>
        /// Called from DeveloperAuthenticatedCredentials after a refresh that produced an identity
        /// state. It sets the login flag first, so reads and saves work from this point on.
        /// </summary>
        public void OnRefreshIdentity()
        {
            isLogInGame = true;
            playerInfo = SyncManager.OpenOrCreateDataset(playerInfoName);        
            // Removing each handler before adding it leaves one subscription from this path, even
            // if the same dataset object comes back again or Start already hooked it.
            playerInfo.OnSyncSuccess -= HandleSyncSuccess;
            playerInfo.OnSyncSuccess += HandleSyncSuccess;
            playerInfo.OnSyncFailure -= HandleSyncFailure;
            playerInfo.OnSyncFailure += HandleSyncFailure;
            playerInfo.OnSyncConflict = HandleSyncConflict;
            playerInfo.OnDatasetMerged = HandleDatasetMerged;
            playerInfo.OnDatasetDeleted = HandleDatasetDeleted;
            SynchronizeOnConnectivity();
        }

        public void SynchronizeOnConnectivity()
        {
            playerInfo.SynchronizeOnConnectivity();
        }

        /// <summary>
        /// Static entry point for other code; returns an empty string when no instance exists yet.
        /// </summary>
        public static string GetLevelInfo()
        {
            if (Instance != null)
            {
                return Instance.OnGetLevelInfo();
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the stored LevelInfo string, or an empty string before login or when no dataset
        /// is open.
        /// </summary>
        public string OnGetLevelInfo()
        {
            if (!isLogInGame)
            {
                return string.Empty;
            }
            if (playerInfo == null)
            {
                return string.Empty;
            }
            return playerInfo.Get("LevelInfo");
        }

        /// <summary>
        /// Does nothing when no instance exists.
        /// </summary>
        public static void SaveLevelInfo(string s)
        {
            if (Instance != null)
            {
                Instance.OnSaveLevelInfo(s);
            }
        }

        public void OnSaveLevelInfo(string s)
        {
            if (!isLogInGame)
            {
                return;
            }
            if (playerInfo == null)
            {
                return;
            }
            // Writes locally first, then starts an asynchronous sync whose outcome arrives through
            // HandleSyncSuccess or HandleSyncFailure.
            playerInfo.Put("LevelInfo",s);
            playerInfo.SynchronizeAsync();
        }

        /// <summary>
        /// Same flow as OnSaveLevelInfo but for the IsBuyedRemoveAds key. There is no static
        /// wrapper, so callers go through Instance.
        /// </summary>
        public void SaveBuyedRemoveAds(string s)
        {
            if (!isLogInGame)
            {
                return;
            }
            if (playerInfo == null)
            {
                return;
            }
            playerInfo.Put("IsBuyedRemoveAds", s);
            playerInfo.SynchronizeAsync();
        }

        private const string playerInfoName = "PlayerInfo";

        /// <summary>
        /// The instance of the Dataset that is created/open in the example.
        /// </summary>
        private Amazon.CognitoSync.SyncManager.Dataset playerInfo;
        private string playerName;
        private string login;

        private CognitoAWSCredentials _credentials;

        /// <summary>
        /// Created once, on the first read. AccountId becomes the platform name, a hyphen and the
        /// device identifier, for example "IPhonePlayer-" followed by the identifier, and is passed
        /// on as the login alias.
        /// </summary>
        private CognitoAWSCredentials Credentials
        {
            get
            {
                if(_credentials == null)
                {
                    AccountId = Application.platform.ToString()+"-"+SystemInfo.deviceUniqueIdentifier;

                    _credentials = new DeveloperAuthenticatedCredentials(AccountId,_Region);
                }
                return _credentials;
            }
        }

        /// <summary>
        /// Returns the Cognito identity id only after login and only once the credentials have been
        /// created; otherwise it returns an empty string.
        /// </summary>
        public string GetCredentialId()
        {
            if(!isLogInGame)
            {
                return string.Empty;
            }
            if(_credentials == null)
            {
                return string.Empty;
            }
            return _credentials.GetIdentityId();
        }

        private CognitoSyncManager _syncManager = null;

        /// <summary>
        /// Built once, on the first read, from Credentials and the region at that moment. A later
        /// change to Region does not affect a manager that already exists.
        /// </summary>
        private CognitoSyncManager SyncManager
        {
            get
            {
                if (this._syncManager == null)
                {
                    this._syncManager = new CognitoSyncManager(this.Credentials, new AmazonCognitoSyncConfig
                    {
                        RegionEndpoint = this._Region
                    });
                }

                return this._syncManager;
            }
        }

        /// <summary>
        /// Looked up on every read, so it always follows the current Region string.
        /// </summary>
        private RegionEndpoint _Region
        {
            get { return RegionEndpoint.GetBySystemName(this.Region); }
        }

        /// <summary>
        /// Handles the dataset deleted event, we return true if we successfully delete it
        /// </summary>
        /// <returns><c>true</c>, if dataset deleted was handled, <c>false</c> otherwise.</returns>
        /// <param name="dataset">Dataset.</param>
        private bool HandleDatasetDeleted(Amazon.CognitoSync.SyncManager.Dataset dataset)
        {
            Debug.Log(dataset.Metadata.DatasetName + " Dataset has been deleted");
            return true;
        }

        /// <summary>
        /// Handles the dataset merged event. resoltuion depends on the application requirements
        /// </summary>
        /// <returns><c>true</c>, if dataset merged was handled, <c>false</c> otherwise.</returns>
        /// <param name="dataset">Dataset.</param>
        /// <param name="datasetNames">Dataset names.</param>
        public bool HandleDatasetMerged(Amazon.CognitoSync.SyncManager.Dataset dataset, List<string> datasetNames)
        {
            Debug.Log(dataset + " Dataset needs merge");
            // Returns true after only logging the dataset; no merge step runs here.
            return true;
        }

        /// <summary>
        /// Handles the sync conflict event, we accept the remote records which forces remote updates to be
        /// merged
        /// </summary>
        /// <returns><c>true</c>, if sync conflict was handled, <c>false</c> otherwise.</returns>
        /// <param name="dataset">Dataset.</param>
        /// <param name="conflicts">Conflicts.</param>
        private bool HandleSyncConflict(Amazon.CognitoSync.SyncManager.Dataset dataset, List<SyncConflict> conflicts)
        {
            Debug.Log("OnSyncConflict");
            List<Amazon.CognitoSync.SyncManager.Record> resolved = new List<Amazon.CognitoSync.SyncManager.Record>();

            // Each conflict keeps the remote record. For example, conflicts on LevelInfo and
            // IsBuyedRemoveAds both resolve to the server values, and all of them are resolved
            // together in one call.
            foreach (SyncConflict conflict in conflicts)
            {
                resolved.Add(conflict.ResolveWithRemoteRecord());
            }

            dataset.Resolve(resolved);
            return true; // callback should return true to mean that it handled the conflict
        }

        /// <summary>
        /// Handles the sync success event. this is usually called when synchronize operation is called in
        /// handlers such as OnDatasetMerged
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void HandleSyncSuccess(object sender, SyncSuccessEventArgs e)
        {
            var dataset = sender as Amazon.CognitoSync.SyncManager.Dataset;
            if (dataset.Metadata != null){
                Debug.Log("Successfully synced for dataset: " + dataset.Metadata);
                // LogSync shows this message only while the sync loading screen is open.
                GameLogger.LogSync("Successfully synced for dataset:"+ dataset.Metadata);
            }
            else{
                Debug.Log("Successfully synced for dataset");
                GameLogger.LogSync("Successfully synced for dataset");
            }
            // Only the PlayerInfo dataset feeds UserInfo, and empty or missing values are not
            // passed on.
            if (dataset == playerInfo)
            {
                string iLevel = playerInfo.Get("LevelInfo");
                if (!string.IsNullOrEmpty(iLevel))
                {
                    UserInfo.OnSyncLevelInfo(iLevel);
                }

                string iIsBuyedRemoveAds = playerInfo.Get("IsBuyedRemoveAds");
                if (!string.IsNullOrEmpty(iIsBuyedRemoveAds))
                {
                    UserInfo.OnSyncsBuyedRemoveAds(iIsBuyedRemoveAds);
                }
            }
        }

        /// <summary>
        /// Handles the sync failure event.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        private void HandleSyncFailure(object sender, SyncFailureEventArgs e)
        {
            var dataset = sender as Amazon.CognitoSync.SyncManager.Dataset;
            // Logs the dataset name and the exception; no retry is started here.
            Debug.Log("Sync failed for dataset : " + dataset.Metadata.DatasetName);
            Debug.LogException(e.Exception);
        }
    }
}
