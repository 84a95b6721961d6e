using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using obnorix;
using Xunit;

/// <summary>QA tool, settings, notifications, analytics, the scene's small scripts, share and overlays.</summary>
public class ToolTests
{
    const string QA = "GameRoot/QATool/QAToolView";
    const string Rows = QA + "/container/menuContainer/levelItemPrefab(Clone)";
    const string Menu = "GameRoot/GameView/mainMenuView";

    [Fact]
    public void QAToolSavesProgressThatTheGameShowsAndClearsIt()
    {
        var folder = HostRun.NewFolder();
        var saved = HostRun.Run("qatool", $"wait 3; call {QA} IncreasePack; call {QA} EditLevels; tap {Rows}#1/levelComplete; call {Rows}#1 CompleteLevel; "
            + $"call {Rows}/levelClues set_value 0.5; call {QA} SaveData; wait 1", folder);
        Assert.DoesNotContain("Exception", saved);
        Assert.True(new FileInfo(Path.Combine(folder, "pack_state_manor.bytes")).Length > 0);
        var game = HostRun.Run("game", $"wait 3; tap {Menu}/playButton; wait 3; show GameRoot/PackMenuView", folder);
        Assert.Contains("progressLabel (0, 0) \"7/7\"", game);
        Assert.Contains("progressLabel (0, 0) \"1/3\"", game);
        var cleared = HostRun.Run("qatool", $"wait 3; call {QA} ClearData; wait 1; call {QA} Play; show {QA}; tap {Menu}/playButton; wait 3", folder);
        Assert.DoesNotContain("Exception", cleared);
        Assert.DoesNotContain("container (0, 0)", cleared, StringComparison.OrdinalIgnoreCase);
        Assert.Contains("puzzle_id=training-1", cleared);
    }

    [Fact]
    public void SettingsMuteIsKeptAndTheRateLinkOpens()
    {
        var folder = HostRun.NewFolder();
        var first = HostRun.Run("game", $"wait 3; tap {Menu}/settingsButton; wait 1; tap GameRoot/SettingsView/musicToggle; tap GameRoot/SettingsView/sfxToggle; "
            + "tap GameRoot/SettingsView/rateGame; wait 1", folder);
        Assert.Contains("AudioSource.Stop clip", first);
        Assert.Contains("Application.OpenURL https://play.google.com/store/apps/details?id=com.example.wordgame", first);
        var second = HostRun.Run("game", $"wait 3; tap {Menu}/settingsButton; wait 1; tap {Menu}/playButton; wait 3", folder);
        Assert.DoesNotContain("AudioSource.Play", second);
        Assert.Contains("gs_puzzle_start", second);
    }

    [Fact]
    public void NotificationsAreScheduledGrantBonusCluesAndTheTokenGoesWithAChallenge()
    {
        using var server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        var body = Task.Run(() => Capture(server));
        var output = HostRun.Run("game", "call GameRoot/NotificationManager HandleNotification NOTIFICATION_3_DAYS; wait 3; "
            + $"tap {Menu}/challengeButton; wait 2; tap GameRoot/MultiplayerManager/createGameScreen/viewGameObject/actionButton; wait 3; "
            + $"tap {Menu}/playButton; wait 5; show GameRoot/ClueMeterView/cluesLabel",
            server: "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port + "/");
        Assert.Contains("SetNotification(0, 86400000, Get your bonus clues", output);
        Assert.Contains("gs_local_notification {local_notification=NOTIFICATION_3_DAYS}", output);
        Assert.Contains("cluesLabel (0, 0) \"3\"", output);
        var token = output.Substring(output.IndexOf("TokenReceived ") + 14).Split('\n')[0].Trim();
        Assert.True(body.Wait(5000));
        Assert.Contains("\"pushToken\":\"" + token + "\"", body.Result);
    }

    /// <summary>Answers requests with an error until the challenge's POST comes, and returns its body.</summary>
    static string Capture(TcpListener server)
    {
        while (true)
        {
            using var client = server.AcceptTcpClient();
            var stream = client.GetStream();
            var buffer = new byte[8192];
            var text = System.Text.Encoding.UTF8.GetString(buffer, 0, stream.Read(buffer, 0, buffer.Length));
            if (text.StartsWith("POST") && text.EndsWith("\r\n\r\n"))
                text += System.Text.Encoding.UTF8.GetString(buffer, 0, stream.Read(buffer, 0, buffer.Length));
            var reply = System.Text.Encoding.UTF8.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 14\r\nConnection: close\r\n\r\n{\"errors\":\"x\"}");
            stream.Write(reply, 0, reply.Length);
            if (text.StartsWith("POST"))
                return text;
        }
    }

    [Fact]
    public void TrackedEventsPrintWithTheirParameters()
    {
        var output = HostRun.Run("game", $"wait 3; tap {Menu}/settingsButton; wait 1; tap {Menu}/playButton; wait 3");
        Assert.Contains("FirebaseAnalytics.LogEvent gs_homescreen_btn_touch {name=SETTINGS}", output);
        Assert.Contains("FirebaseAnalytics.LogEvent gs_puzzle_start {book_id=1_training, book_index=1, puzzle_id=training-1", output);
    }

    [Fact]
    public void TheSceneSmallScriptsRunWhereTheHostPutsThem()
    {
        var output = HostRun.Run("game", "wait 3; add GameRoot Debugger; add GameRoot ClueMeterTests; add GameRoot TestClueMeter; add GameRoot SorterTest; "
            + "add GameRoot LevelMenutest; add GameRoot TextureScroll; add GameRoot DialogueView; add GameRoot SelectorView; "
            + "call GameRoot/Debugger Log hello; call GameRoot/ClueMeterTests PlayShake; call GameRoot/DialogueView Hide; wait 9; "
            + "show GameRoot/DialogueView; show GameRoot/Debugger; show GameRoot/TestClueMeter/cluesLabel");
        Assert.DoesNotContain("missing type", output);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("label (0, 0) \"\"", output);
        Assert.Contains("Animator.SetTrigger clueMeterAnimator ShowShake", output);
        Assert.Contains("cluesLabel (0, 0) \"3\"", output);
        Assert.Contains("no object at GameRoot/DialogueView", output);
    }

    [Fact]
    public void PlayerIsNotOnlineWithoutInternet()
    {
        Assert.False(IsOnline.IsPlayerOnline());
    }

    [Fact]
    public void ShareFromTheMainMenuPrintsItsTextAndLink()
    {
        var output = HostRun.Run("game", $"wait 3; tap {Menu}/shareButton; wait 1");
        // In December the daily puzzle button takes the share button's place.
        if (DateTime.Now.Month == 12)
            Assert.Contains("not active: " + Menu + "/shareButton", output);
        else
            Assert.Contains("Sharing.ShareString \"I'm playing Wordface. You should try it! \" http://playgame.example", output);
    }

    [Fact]
    public void AnAlertShowsAndRunsItsHandlerAndRateUsShowsAndCloses()
    {
        var alert = HostRun.Run("game", $"wait 3; tap {Menu}/challengeButton; wait 2; tap GameRoot/MultiplayerManager/createGameScreen/viewGameObject/actionButton; wait 20; "
            + "show GameRoot/OverlayView/warnView; tap GameRoot/OverlayView/warnView/button; wait 2; show GameRoot/OverlayView/warnView");
        Assert.Contains("message (0, 0) \"Please check your internet connection and try again\"", alert);
        Assert.Contains("buttonLabel (0, 0) \"OK\"", alert);
        var after = alert.Substring(alert.IndexOf("tap GameRoot/OverlayView/warnView/button"));
        Assert.Contains("Animator.SetTrigger menuAnimator Show", after);
        Assert.DoesNotContain("viewGameObject", after);

        var folder = HostRun.NewFolder();
        var rate = HostRun.Run("qatool", $"wait 3; call {QA} IncreasePack; call {QA} IncreasePack; call {QA} EditLevels; tap {Rows}/levelComplete; "
            + $"call {Rows} CompleteLevel; call {QA} SaveData; wait 1; call {QA} Play; tap {Menu}/playButton; wait 3; "
            + "call GameRoot/PackMenuView/menuContainer/menuItemPrefab(Clone)#2 SelectPack; wait 3; "
            + "tap GameRoot/LevelMenuView/menuContainer/levelItemPrefab(Clone)/itemButton; wait 5; tap GameRoot/OverlayView/rateView/laterButton; wait 2", folder);
        Assert.Contains("puzzle_id=express-1", rate);
        Assert.Contains("Animator.SetTrigger rateView AnimateShow", rate);
        Assert.Contains("Animator.SetTrigger rateView AnimateHide", rate);
        Assert.Contains("\"RATE_US_LATER\":1", File.ReadAllText(Path.Combine(folder, "PlayerPrefs.json")));
    }

    [Fact]
    public void InitGamePuzzleDataKeepsLoadedPacksWhenCalledAgain()
    {
        var puzzleData = new PuzzleData { gamePuzzleData = new GamePacksData() };
        puzzleData.gamePuzzleData.packIDs[0] = "a";
        puzzleData.gamePuzzleData.packIDs[1] = "b";
        puzzleData.InitGamePuzzleData();
        var loaded = new PackPuzzleData();
        puzzleData.packsPuzzle["a"] = loaded;
        puzzleData.packsState.Clear();
        puzzleData.InitGamePuzzleData();
        Assert.Same(loaded, puzzleData.packsPuzzle["a"]);
        Assert.Equal(2, puzzleData.packsState.Count);
        Assert.Throws<ArgumentException>(() => puzzleData.InitGamePuzzleData());
    }
}
