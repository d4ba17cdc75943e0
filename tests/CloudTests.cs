/*
 * Runs the Cognito sync flow end to end against a local LoginServer that all tests share. Install
 * mimics a fresh install of the game on one device. The tests check that stars saved by one
 * install reach a second one, that a failed login logs no one in, and that a record changed by a
 * second client wins over the local copy. Requests finish on other threads, so every wait polls
 * with Until.
 */
using System;
using System.IO;
using System.Threading;
using Amazon;
using Amazon.CognitoSync;
using Amazon.CognitoSync.SyncManager;
using AWSSDK.Examples;
using FYUI;
using UnityEngine;
using Xunit;

public class CloudTests : EngineTest
{
    static readonly LoginServer.LoginServer server = new LoginServer.LoginServer();
    /// <summary>
    /// A new GUID for each test instance, so each test signs in as its own device.
    /// </summary>
    readonly string device = Guid.NewGuid().ToString();

    static void Until(Func<bool> done)
    {
        // Polls up to 500 times, stepping a frame and sleeping 10 ms each time, about five seconds
        // in all; the final assert fails the test if the condition never held.
        for (int i = 0; i < 500 && !done(); i++)
        {
            Player.Step();
            Thread.Sleep(10);
        }
        Assert.True(done());
    }

    // A new install on an iPhone with this test's device id, logged in.
    void Install()
    {
        Player.Reset();
        // Each call gets a new, empty data folder while the device id stays the same, which is
        // what makes it look like a reinstall.
        Player.persistentDataPath = Path.Combine(Path.GetTempPath(), "tests-" + Guid.NewGuid());
        Player.platform = RuntimePlatform.IPhonePlayer;
        Player.deviceUniqueIdentifier = device;
        Player.MapUrl("https://www.elnolin.example/", server.Url);
        Scene.Boot();
        Until(() => CognitoSyncManagerSample.Instance.GetCredentialId() != "");
    }

    [Fact]
    public void StarsReachTheCloudAndASecondInstallGetsThemBack()
    {
        Install();
        string id = CognitoSyncManagerSample.Instance.GetCredentialId();
        Assert.StartsWith("us-east-2:", id);
        var settings = (UISettings)UIManager.OpenUI(UIType.UISettings, CanvasType.UIPopup);
        Assert.Equal(id, settings.textAwsId.text);
        UserInfo.SaveLevelStar(0, 0, 3);
        Assert.StartsWith("30", CognitoSyncManagerSample.GetLevelInfo());
        Scene.Tap("UISettings/BtnSync");
        Until(() => Scene.UI<UIMessageBox>(UIType.UIConfirm)?.text.text == "Successfully synced for dataset:PlayerInfo");

        // On the second install there is no local data, so both the same credential id and the
        // stars must come from the cloud.
        Install();
        Assert.Equal(id, CognitoSyncManagerSample.Instance.GetCredentialId());
        Until(() => UserInfo.GetLevelStar(0, 0) == 3);
    }

    [Fact]
    public void AFailedLoginEndsTheSyncAsAFailureAndLogsNoOneIn()
    {
        Player.platform = RuntimePlatform.IPhonePlayer;
        Player.deviceUniqueIdentifier = device;
        // Maps the login address together with its query onto the server's base URL, and the test
        // expects exactly two errors from that.
        Player.MapUrl("https://www.elnolin.example/login?id=", server.Url);
        Scene.Boot();
        Until(() => Player.errors.Count == 2);
        Assert.False(CognitoSyncManagerSample.Instance.isLogInGame);
    }

    [Fact]
    public void AConflictingRecordTakesTheRemoteValue()
    {
        Install();
        bool synced = false;
        // A second client whose identity is the platform and this test's device id joined by "-".
        var other = new CognitoSyncManager(new DeveloperAuthenticatedCredentials(Player.platform + "-" + device, RegionEndpoint.USEast2),
            new AmazonCognitoSyncConfig()).OpenOrCreateDataset("PlayerInfo");
        other.OnSyncSuccess += (s, e) => synced = true;
        other.SynchronizeAsync();
        Until(() => synced);
        Player.Run(0.5f);
        synced = false;
        // A "2" followed by 95 zeros.
        string remote = "2" + new string('0', 95);
        other.Put("LevelInfo", remote);
        other.Put("IsBuyedRemoveAds", "1");
        other.SynchronizeAsync();
        Until(() => synced);

        // This local save starts a sync that meets the remote change; the remote record wins, so
        // level 0 reads 2 stars and LevelInfo equals the remote string.
        UserInfo.SaveLevelStar(5, 1, 3);
        Until(() => UserInfo.GetLevelStar(0, 0) == 2);
        Assert.Equal(remote, CognitoSyncManagerSample.GetLevelInfo());
        Assert.Equal(3, UserInfo.GetLevelStar(5, 1));
        Assert.True(UserInfo.IsBuyedRemoveAds());
    }
}
