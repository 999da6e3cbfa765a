using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// The player's save as GameMgr.Initial meets it at boot. Behind protection (no native library
/// here) the protected values read 0 with the error flag set and PlayerData2.Save writes nothing,
/// so a save on disk is one an earlier run on a device wrote: the tests write it as the game does
/// (protobuf, then DataCheck.In with the key the game derives from the device id).
/// </summary>
public class PlayerDataTests
{
    public PlayerDataTests()
    {
        TestWorld.Fresh();
        TestWorld.Server();
    }

    /// <summary>Boots and runs until GameMgr.Initial has loaded or created the profile.</summary>
    internal static PlayerData2 Boot()
    {
        GameHost.Boot();
        Assert.True(TestWorld.RunUntil(() => PlayerData2.Singleton.IsInit));
        return PlayerData2.Singleton;
    }

    internal static string SavePath()
    {
        return Application.persistentDataPath + "/" + Common.GetStringSha1Hash("garage.bin", 16);
    }

    /// <summary>The save bytes of the booted profile after edit, under the key of deviceId.</summary>
    static byte[] SaveBytes(Action<PlayerDataHolder> edit, string deviceId = null)
    {
        PlayerDataHolder holder = Boot().RealPlayerData;
        edit(holder);
        MemoryStream ms = new MemoryStream();
        ProtoBuf.Serializer.Serialize(ms, holder);
        return Encrypt(ms.ToArray(), deviceId ?? SystemInfo.deviceUniqueIdentifier);
    }

    /// <summary>As PlayerData2.Initial: the key is the first 32 characters of the device id, padded with the index; the IV its first 16 bytes.</summary>
    static byte[] Encrypt(byte[] data, string id)
    {
        byte[] key = new byte[32];
        for (int i = 0; i < 32; i++)
            key[i] = i < id.Length ? (byte)id[i] : (byte)i;
        return DataCheck.In(data, key, key[..16]);
    }

    /// <summary>A fresh launch whose data folder holds the given save file.</summary>
    static void LaunchWith(byte[] save)
    {
        TestWorld.Fresh();
        Directory.CreateDirectory(Application.persistentDataPath);
        File.WriteAllBytes(SavePath(), save);
    }

    [Fact]
    public void Boot_creates_the_profile_and_protection_skips_its_save()
    {
        PlayerData2 player = Boot();

        Assert.Equal(GameConfig.Singleton.StoryMax, player.Storys.Length);
        Assert.Equal(PlayerMotor.State.Enable, player.Motors[0].Status);
        Assert.Equal(SRMobile.Singleton.Version, player.GameVersion);
        // New profile: 1100 coins written through ProtectLib, which reads 0 and flags the error.
        Assert.True(player.IsProtectHasError);
        Assert.Equal(0, player.Coin);
        Assert.False(File.Exists(SavePath()));
        // GameMgr.Initial put the daily jobs on SRMobile.
        GameObject attach = SRMobile.Singleton.AttachObject;
        Assert.NotNull(attach.GetComponent<HeartCounter>());
        Assert.NotNull(attach.GetComponent<LocalPushManager>());
        Assert.NotNull(attach.GetComponent<DailyReward>());
    }

    [Fact]
    public void A_save_of_an_older_version_is_read_back_migrated()
    {
        LaunchWith(SaveBytes(h =>
        {
            h.Version = 28;
            h.GameVersion = "1.40";
            h.NickName = "Old rider";
            h.NoviceGuideFlag = null;
            h.HasDoneIngameNovice = false;
            h.DownloadFlags[0] = true;
        }));

        PlayerData2 player = Boot();

        Assert.False(player.first_time);
        Assert.Equal(player.ClassVersion, player.RealPlayerData.Version);
        Assert.Equal("Old rider", player.NickName);
        Assert.Equal(SRMobile.Singleton.Version, player.GameVersion);
        // Upgraded players skip the novice guide; saves before VersionCode29 re-download stages.
        Assert.Equal(18, player.NoviceGuideFlags.Length);
        Assert.All(player.NoviceGuideFlags, Assert.True);
        Assert.True(player.HasDoneIngameNovice);
        Assert.False(player.DownloadFlags[0]);
    }

    [Theory]
    [InlineData(1, 0, false)]
    [InlineData(0, 2, true)]
    public void A_new_day_resets_the_daily_missions_and_ta_flag(int daysSinceLogin, int progress, bool playedTa)
    {
        LaunchWith(SaveBytes(h =>
        {
            h.m_LastLoginTime = DateTime.Now.AddDays(-daysSinceLogin);
            h.DailyMissionProgress[0] = 2;
            h.m_IsPlayedTaToday = true;
        }));

        PlayerData2 player = Boot();

        Assert.Equal(progress, player.DailyMissionProgress[0]);
        Assert.Equal(playedTa, player.IsPlayedTaToday);
        Assert.Equal(DateTime.Now.Date, player.LastLoginTime.Date);
    }

    [Theory]
    [InlineData("short")]
    [InlineData("other device")]
    [InlineData("not a record")]
    public void A_bad_save_file_gives_a_new_profile(string kind)
    {
        byte[] save = kind == "other device" ? SaveBytes(h => h.NickName = "Copied", "0123456789abcdef0123456789abcdef")
            : kind == "not a record" ? Encrypt(System.Text.Encoding.ASCII.GetBytes("not a save"), SystemInfo.deviceUniqueIdentifier)
            : new byte[] { 1, 2, 3 };
        LaunchWith(save);
        File.WriteAllText(Application.persistentDataPath + "/old.gbin", "log");

        PlayerData2 player = Boot();

        // DataCheck.Out refused it (or protobuf did): a new profile, and the backend logs go with it.
        Assert.True(player.first_time);
        Assert.Equal(string.Empty, player.NickName);
        Assert.False(File.Exists(Application.persistentDataPath + "/old.gbin"));
    }
}
