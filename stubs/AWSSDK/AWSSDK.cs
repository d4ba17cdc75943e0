// Stand-in for the Unity build of the AWS SDK: Cognito credentials that ask the subclass's RefreshIdentity for an
// identity, and Cognito Sync datasets that sync their records with an in-process store per identity id. A sync
// runs off the main thread and answers on it, through the object UnityInitializer attached; a remote record
// that changed since the last sync, against a local change, goes to OnSyncConflict.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Amazon.CognitoIdentity;
using Amazon.CognitoSync.SyncManager;

namespace Amazon
{
    public class RegionEndpoint
    {
        public static readonly RegionEndpoint USEast2 = new RegionEndpoint("us-east-2");
        public string SystemName { get; private set; }
        RegionEndpoint(string name) { SystemName = name; }
        public static RegionEndpoint GetBySystemName(string name) { return name == USEast2.SystemName ? USEast2 : new RegionEndpoint(name); }
    }

    public static class AWSConfigs
    {
        public enum HttpClientOption { UnityWebRequest }
        public static HttpClientOption HttpClient;
    }

    public static class UnityInitializer
    {
        public static void AttachToGameObject(GameObject go) { MainThread.current = go.AddComponent<MainThread>(); }
    }

    // Answers go to the object attached when the dataset was opened, and go with it.
    internal class MainThread : MonoBehaviour
    {
        internal static MainThread current;
        readonly ConcurrentQueue<Action> queue = new ConcurrentQueue<Action>();
        public void Post(Action a) { queue.Enqueue(a); }
        void Update()
        {
            while (queue.TryDequeue(out var a)) a();
        }
    }
}

namespace Amazon.CognitoIdentity
{
    public class IdentityState
    {
        public string IdentityId { get; private set; }
        public IdentityState(string identityId, string providerName, string token, bool fromCache) { IdentityId = identityId; }
    }

    public class CognitoAWSCredentials
    {
        readonly object refreshLock = new object();
        volatile string identityId;

        /// <summary>
        /// Both arguments are ignored here and no service is called, unlike the SDK, which gets the
        /// identity from the pool's Cognito Identity service in that region.
        /// </summary>
        public CognitoAWSCredentials(string identityPoolId, RegionEndpoint region) { }

        /// <summary>
        /// Throws unless a subclass overrides it, whereas the SDK's default asks Cognito Identity
        /// for an id.
        /// </summary>
        protected virtual IdentityState RefreshIdentity() { throw new InvalidOperationException("no identity provider"); }

        // Off the main thread: refreshes once, the other callers wait for it.
        internal string EnsureIdentityId()
        {
            lock (refreshLock)
            {
                if (identityId == null) identityId = RefreshIdentity().IdentityId;
                return identityId;
            }
        }

        public string GetIdentityId() { return identityId ?? ""; }
    }
}

namespace Amazon.CognitoSync
{
    public class AmazonCognitoSyncConfig
    {
        public RegionEndpoint RegionEndpoint;
    }
}

namespace Amazon.CognitoSync.SyncManager
{
    public class Record
    {
        public string Key { get; internal set; }
        public string Value { get; internal set; }
        public long SyncCount { get; internal set; }
        public bool IsModified { get; internal set; }
    }

    public class SyncConflict
    {
        public Record RemoteRecord { get; internal set; }
        public Record ResolveWithRemoteRecord() { return new Record { Key = RemoteRecord.Key, Value = RemoteRecord.Value, SyncCount = RemoteRecord.SyncCount }; }
    }

    public class SyncSuccessEventArgs : EventArgs { }

    public class SyncFailureEventArgs : EventArgs
    {
        public Exception Exception { get; private set; }
        public SyncFailureEventArgs(Exception e) { Exception = e; }
    }

    public class DatasetMetadata
    {
        public string DatasetName { get; internal set; }
        public override string ToString() { return DatasetName; }
    }

    public class Dataset
    {
        // The cloud: identity id, dataset name and key to the value and its sync count.
        static readonly Dictionary<string, Dictionary<string, Record>> cloud = new Dictionary<string, Dictionary<string, Record>>();
        readonly Dictionary<string, Record> records = new Dictionary<string, Record>();
        readonly CognitoAWSCredentials credentials;
        readonly MainThread mainThread = MainThread.current;

        public DatasetMetadata Metadata { get; private set; }
        public event EventHandler<SyncSuccessEventArgs> OnSyncSuccess;
        public event EventHandler<SyncFailureEventArgs> OnSyncFailure;
        public Func<Dataset, List<SyncConflict>, bool> OnSyncConflict;
        public Func<Dataset, List<string>, bool> OnDatasetMerged;
        public Func<Dataset, bool> OnDatasetDeleted;

        internal Dataset(string name, CognitoAWSCredentials credentials)
        {
            Metadata = new DatasetMetadata { DatasetName = name };
            this.credentials = credentials;
        }

        public string Get(string key)
        {
            lock (records) return records.TryGetValue(key, out var r) ? r.Value : null;
        }

        public void Put(string key, string value)
        {
            lock (records)
            {
                records.TryGetValue(key, out var r);
                records[key] = new Record { Key = key, Value = value, SyncCount = r?.SyncCount ?? 0, IsModified = true };
            }
        }

        public void Resolve(List<Record> resolved)
        {
            lock (records)
                foreach (var r in resolved) records[r.Key] = r;
        }

        /// <summary>
        /// Syncs at once here, where the SDK waits for a network connection when there is none.
        /// </summary>
        public void SynchronizeOnConnectivity() { SynchronizeAsync(); }

        public void SynchronizeAsync()
        {
            Task.Run(() =>
            {
                try
                {
                    Sync(credentials.EnsureIdentityId() + "/" + Metadata.DatasetName);
                }
                catch (Exception e)
                {
                    mainThread.Post(() => OnSyncFailure?.Invoke(this, new SyncFailureEventArgs(e)));
                }
            });
        }

        void Sync(string cloudKey)
        {
            List<SyncConflict> conflicts;
            lock (cloud)
            lock (records)
            {
                if (!cloud.TryGetValue(cloudKey, out var remote)) cloud[cloudKey] = remote = new Dictionary<string, Record>();
                conflicts = records.Values.Where(r => r.IsModified && remote.ContainsKey(r.Key) && remote[r.Key].SyncCount > r.SyncCount && remote[r.Key].Value != r.Value)
                    .Select(r => new SyncConflict { RemoteRecord = remote[r.Key] }).ToList();
                if (conflicts.Count == 0)
                {
                    foreach (var r in records.Values.Where(r => r.IsModified).ToList())
                        records[r.Key] = remote[r.Key] = new Record { Key = r.Key, Value = r.Value, SyncCount = (remote.TryGetValue(r.Key, out var old) ? old.SyncCount : 0) + 1 };
                    foreach (var r in remote.Values) records[r.Key] = r;
                }
            }
            if (conflicts.Count == 0)
                mainThread.Post(() => OnSyncSuccess?.Invoke(this, new SyncSuccessEventArgs()));
            else
                mainThread.Post(() =>
                {
                    if (OnSyncConflict != null && OnSyncConflict(this, conflicts)) SynchronizeAsync();
                    else OnSyncFailure?.Invoke(this, new SyncFailureEventArgs(new Exception("sync conflict")));
                });
        }
    }

    public class CognitoSyncManager
    {
        readonly CognitoAWSCredentials credentials;
        readonly Dictionary<string, Dataset> datasets = new Dictionary<string, Dataset>();

        /// <summary>
        /// The config, and with it the region, is ignored here, unlike the SDK.
        /// </summary>
        public CognitoSyncManager(CognitoAWSCredentials credentials, Amazon.CognitoSync.AmazonCognitoSyncConfig config) { this.credentials = credentials; }

        public Dataset OpenOrCreateDataset(string name)
        {
            if (!datasets.TryGetValue(name, out var d)) datasets[name] = d = new Dataset(name, credentials);
            return d;
        }
    }
}

namespace ThirdParty.Json.LitJson
{
    public class JsonData
    {
        readonly System.Text.Json.JsonElement element;
        internal JsonData(System.Text.Json.JsonElement element) { this.element = element; }
        public JsonData this[string key] { get { return new JsonData(element.GetProperty(key)); } }
        /// <summary>
        /// Objects and arrays give their JSON text here, while LitJson gives a fixed label for
        /// them.
        /// </summary>
        public override string ToString()
        {
            return element.ValueKind == System.Text.Json.JsonValueKind.String ? element.GetString() : element.GetRawText();
        }
    }

    public static class JsonMapper
    {
        public static JsonData ToObject(string json) { return new JsonData(System.Text.Json.JsonDocument.Parse(json).RootElement); }
    }
}
