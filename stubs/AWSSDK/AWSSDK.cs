// PLACEHOLDER (issue 7): compile-only stand-in for the AWS SDK's Unity build; every member throws.
using System;
using System.Collections.Generic;
using UnityEngine;
using Amazon.CognitoIdentity;
using Amazon.CognitoSync.SyncManager;

namespace Amazon
{
    public class RegionEndpoint
    {
        public static RegionEndpoint USEast2 = new RegionEndpoint();
        public string SystemName { get { return "us-east-2"; } }
        public static RegionEndpoint GetBySystemName(string name) { throw new NotImplementedException(); }
    }
    public static class AWSConfigs
    {
        public enum HttpClientOption { UnityWebRequest }
        public static HttpClientOption HttpClient;
    }
    public static class UnityInitializer
    {
        public static void AttachToGameObject(GameObject go) { throw new NotImplementedException(); }
    }
}

namespace Amazon.CognitoIdentity
{
    public class IdentityState
    {
        public IdentityState(string identityId, string providerName, string token, bool fromCache) { throw new NotImplementedException(); }
    }
    public class CognitoAWSCredentials
    {
        public CognitoAWSCredentials(string pool, RegionEndpoint region) { throw new NotImplementedException(); }
        protected virtual IdentityState RefreshIdentity() { throw new NotImplementedException(); }
        public string GetIdentityId() { throw new NotImplementedException(); }
    }
}

namespace Amazon.CognitoSync
{
    public class AmazonCognitoSyncConfig { public RegionEndpoint RegionEndpoint; }
}

namespace Amazon.CognitoSync.SyncManager
{
    public class Record { }
    public class SyncConflict { public Record ResolveWithRemoteRecord() { throw new NotImplementedException(); } }
    public class SyncSuccessEventArgs : EventArgs { }
    public class SyncFailureEventArgs : EventArgs { public Exception Exception; }
    public class DatasetMetadata { public string DatasetName; }
    public class Dataset
    {
        public DatasetMetadata Metadata;
        public event EventHandler<SyncSuccessEventArgs> OnSyncSuccess;
        public event EventHandler<SyncFailureEventArgs> OnSyncFailure;
        public Func<Dataset, List<SyncConflict>, bool> OnSyncConflict;
        public Func<Dataset, List<string>, bool> OnDatasetMerged;
        public Func<Dataset, bool> OnDatasetDeleted;
        public string Get(string key) { throw new NotImplementedException(); }
        public void Put(string key, string value) { throw new NotImplementedException(); }
        public void SynchronizeAsync() { throw new NotImplementedException(); }
        public void SynchronizeOnConnectivity() { throw new NotImplementedException(); }
        public void Resolve(List<Record> records) { throw new NotImplementedException(); }
    }
    public class CognitoSyncManager
    {
        public CognitoSyncManager(CognitoAWSCredentials credentials, Amazon.CognitoSync.AmazonCognitoSyncConfig config) { throw new NotImplementedException(); }
        public Dataset OpenOrCreateDataset(string name) { throw new NotImplementedException(); }
    }
}

namespace ThirdParty.Json.LitJson
{
    public class JsonData
    {
        public JsonData this[string key] { get { throw new NotImplementedException(); } }
    }
    public static class JsonMapper
    {
        public static JsonData ToObject(string json) { throw new NotImplementedException(); }
    }
}
