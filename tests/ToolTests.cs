/*
 * Drives the QA tool, settings, notifications, analytics, scene scripts, sharing and overlays,
 * mostly by running the host on command scripts and searching its output. One folder is passed to
 * successive runs when a later run must see what an earlier one saved. Where a server is needed, a
 * TcpListener on a free port answers by hand. The scroll, sorter and online checks run in this
 * process instead.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using obnorix.gamescene;
using UnityEngine;
using UnityEngine.UI;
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
        // In the QA tool: move to another pack, edit its levels, complete row #1, set a row's
        // levelClues value to 0.5 and save. Then complete row #2 and save again.
        var saved = HostRun.Run("qatool", $"wait 3; call {QA} IncreasePack; call {QA} EditLevels; tap {Rows}#1/levelComplete; call {Rows}#1 CompleteLevel; "
            + $"call {Rows}/levelClues set_value 0.5; call {QA} SaveData; wait 1; tap {Rows}#2/levelComplete; call {Rows}#2 CompleteLevel; "
            + $"call {QA} SaveData; wait 1", folder);
        Assert.DoesNotContain("Exception", saved);
        // The QA save must leave a non-empty pack_state_manor.bytes in the folder that the game
        // run reads next.
        Assert.True(new FileInfo(Path.Combine(folder, "pack_state_manor.bytes")).Length > 0);
        var game = HostRun.Run("game", $"wait 3; tap {Menu}/playButton; wait 3; show GameRoot/PackMenuView", folder);
        Assert.Contains("progressLabel (0, 0) \"7/7\"", game);
        // The second save of the same pack counts too.
        Assert.Contains("progressLabel (0, 0) \"3/3\"", game);
        // In the same folder, Play after ClearData starts the game, which is expected to begin at
        // training-1.
        var cleared = HostRun.Run("qatool", $"wait 3; call {QA} ClearData; wait 1; call {QA} Play; show {QA}; tap {Menu}/playButton; wait 3", folder);
        Assert.DoesNotContain("Exception", cleared);
        // OrdinalIgnoreCase also catches lines like menuContainer (0, 0), so no container of the
        // QA view may be shown after Play.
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
        // The second run reuses the folder. Nothing is expected to play, so the toggles held,
        // while gs_puzzle_start shows a puzzle was reached.
        var second = HostRun.Run("game", $"wait 3; tap {Menu}/settingsButton; wait 1; tap {Menu}/playButton; wait 3", folder);
        Assert.DoesNotContain("AudioSource.Play", second);
        Assert.Contains("gs_puzzle_start", second);
    }

    [Fact]
    public void NotificationsAreScheduledGrantBonusCluesAndTheTokenGoesWithAChallenge()
    {
        // A bare listener on a free port stands in for the game server. Capture runs on a task so
        // it can answer while the host runs.
        using var server = new TcpListener(IPAddress.Loopback, 0);
        server.Start();
        var body = Task.Run(() => Capture(server));
        var output = HostRun.Run("game", "call GameRoot/NotificationManager HandleNotification NOTIFICATION_WEEKLY; wait 3; "
            + $"tap {Menu}/challengeButton; wait 2; tap GameRoot/MultiplayerManager/createGameScreen/viewGameObject/actionButton; wait 3; "
            + $"tap {Menu}/playButton; wait 5; show GameRoot/ClueMeterView/cluesLabel",
            server: "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port + "/");
        Assert.Contains("SetNotification(0, 86400000, Get your bonus clues", output);
        // The December reminder is set on December 1-24 only, for 07:30 the next day.
        Assert.Equal(DateTime.Now.Month == 12 && DateTime.Now.Day < 25, output.Contains("SetNotification(5, ") && output.Contains("New Xmas puzzle, Play it now!"));
        Assert.Contains("gs_local_notification {local_notification=NOTIFICATION_WEEKLY}", output);
        Assert.Contains("cluesLabel (0, 0) \"3\"", output);
        // 14 is the length of "TokenReceived ", so the substring starts at the token and runs to
        // the end of that line.
        var token = output.Substring(output.IndexOf("TokenReceived ") + 14).Split('\n')[0].Trim();
        // Capture must have returned the challenge's POST within five seconds, carrying the same
        // token as pushToken.
        Assert.True(body.Wait(5000));
        Assert.Contains("\"pushToken\":\"" + token + "\"", body.Result);
    }

    /// <summary>Answers requests with an error until the challenge's POST comes, and returns its body.</summary>
    static string Capture(TcpListener server)
    {
        // Each pass takes one connection, reads one buffer of up to 8192 bytes and sends the same
        // fixed reply. Non-POST requests go on to the next connection.
        while (true)
        {
            using var client = server.AcceptTcpClient();
            var stream = client.GetStream();
            var buffer = new byte[8192];
            var text = System.Text.Encoding.UTF8.GetString(buffer, 0, stream.Read(buffer, 0, buffer.Length));
            // A first read that ends on the blank line after the headers means the body has not
            // come yet, so one more read fetches it.
            if (text.StartsWith("POST") && text.EndsWith("\r\n\r\n"))
                text += System.Text.Encoding.UTF8.GetString(buffer, 0, stream.Read(buffer, 0, buffer.Length));
            // Content-Length 14 is the byte length of {"errors":"x"}.
            var reply = System.Text.Encoding.UTF8.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 14\r\nConnection: close\r\n\r\n{\"errors\":\"x\"}");
            stream.Write(reply, 0, reply.Length);
            if (text.StartsWith("POST"))
                return text;
        }
    }

    [Fact]
    public void BonusCluesFromANotificationOnTheMainMenuWaitForTheNextLevel()
    {
        // Clues granted on the main menu are expected on the clue label, as 3, once a level is
        // open.
        var output = HostRun.Run("game", "wait 3; call GameRoot/NotificationManager HandleNotification NOTIFICATION_1_DAYS; "
            + $"tap {Menu}/playButton; wait 5; show GameRoot/ClueMeterView/cluesLabel");
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("cluesLabel (0, 0) \"3\"", output);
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
        // add puts each script on GameRoot. The calls log a line, play a shake and hide the
        // dialogue, and nine seconds pass before the shows.
        var output = HostRun.Run("game", "wait 3; add GameRoot Debugger; add GameRoot ClueMeterTests; add GameRoot TestClueMeter; add GameRoot SorterTest; "
            + "add GameRoot LevelMenutest; add GameRoot TextureScroll; add GameRoot DialogueView; add GameRoot SelectorView; "
            + "call GameRoot/Debugger Log hello; call GameRoot/ClueMeterTests PlayShake; call GameRoot/DialogueView Hide; wait 9; "
            + "show GameRoot/DialogueView; show GameRoot/Debugger; show GameRoot/TestClueMeter/cluesLabel; show GameRoot/LevelMenutest/menuContainer");
        Assert.DoesNotContain("missing type", output);
        Assert.DoesNotContain("Exception", output);
        Assert.Contains("label (0, 0) \"\"", output);
        Assert.Contains("Animator.SetTrigger clueMeterAnimator ShowShake", output);
        Assert.Contains("cluesLabel (0, 0) \"3\"", output);
        Assert.Contains("no object at GameRoot/DialogueView", output);
        // The LevelMenutest container is expected to hold clones up to #19 and none numbered #20.
        Assert.Contains("levelItemPrefab(Clone)#19 (", output);
        Assert.DoesNotContain("levelItemPrefab(Clone)#20", output);

        // What the host cannot show, read in-process: the scroll moves its image, the sorter orders its tiles
        // by cell. SelectorView's trigger messages come from physics, which nothing here runs.
        var scroll = new GameObject("scroll").AddComponent<TextureScroll>();
        scroll.rawImage = scroll.gameObject.AddComponent<RawImage>();
        var sorter = new GameObject("sorter").AddComponent<SorterTest>();
        // Each of three tiles gets a TileSorter whose only renderer is the tile's own
        // SpriteRenderer, so each order can be read from the tile.
        sorter.tiles = new GridTileView[3];
        for (int i = 0; i < 3; i++)
        {
            sorter.tiles[i] = new GameObject("tile").AddComponent<GridTileView>();
            sorter.tiles[i].gameObject.AddComponent<TileSorter>().renderers = new[] { sorter.tiles[i].gameObject.AddComponent<SpriteRenderer>() };
        }
        Engine.RunFor(0.5f);
        Assert.True(scroll.rawImage.uvRect.y > 0);
        // Expected orders rise by 11 per tile: 0, 11 and 22 for tiles 0, 1 and 2.
        Assert.Equal(new[] { 0, 11, 22 }, sorter.tiles.Select(t => t.GetComponent<SpriteRenderer>().sortingOrder));
        // These objects live in the engine that this process shares with later tests, so they are
        // destroyed and a frame is run.
        foreach (var go in sorter.tiles.Select(t => t.gameObject).Append(sorter.gameObject).Append(scroll.gameObject))
            UnityEngine.Object.Destroy(go);
        Engine.Frame();
    }

    [Fact]
    public void PlayerIsOnlineWhenAPageAnswersAndNotWhenNothingDoes()
    {
        // The request goes through a proxy on this machine: a page there, then a closed port.
        using var page = new TcpListener(IPAddress.Loopback, 0);
        page.Start();
        // Serves one connection only: it reads the request and answers with a small HTML page
        // whose Content-Length is the length of its ASCII body.
        var served = Task.Run(() =>
        {
            using var client = page.AcceptTcpClient();
            var stream = client.GetStream();
            stream.Read(new byte[8192], 0, 8192);
            var body = "<html><head><title>A page</title></head><body>" + new string('x', 80) + "</body></html>";
            var reply = System.Text.Encoding.UTF8.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n" + body);
            stream.Write(reply, 0, reply.Length);
        });
        // DefaultWebProxy is process-wide, so the old one is kept and put back in finally.
        var proxy = WebRequest.DefaultWebProxy;
        try
        {
            WebRequest.DefaultWebProxy = new WebProxy("http://127.0.0.1:" + ((IPEndPoint)page.LocalEndpoint).Port);
            Assert.True(IsOnline.IsPlayerOnline());
            // Stopping the listener closes the port, so the second check finds nothing answering.
            page.Stop();
            Assert.False(IsOnline.IsPlayerOnline());
        }
        finally
        {
            WebRequest.DefaultWebProxy = proxy;
        }
    }

    [Fact]
    public void ShareFromTheMainMenuAndTheSettingsPrintsItsTextAndLink()
    {
        const string shared = "Sharing.ShareString \"I'm playing Wordface. You should try it! \" http://playgame.example";
        var output = HostRun.Run("game", $"wait 3; tap {Menu}/shareButton; wait 1; tap {Menu}/settingsButton; wait 1; tap GameRoot/SettingsView/shareArrow; wait 1");
        // The output is cut where it shows "> tap" for the settings button, so menu holds only
        // what the main menu's share printed.
        var menu = output.Substring(0, output.IndexOf("> tap " + Menu + "/settingsButton"));
        // In December the daily puzzle button takes the share button's place; the settings' share stays.
        if (DateTime.Now.Month == 12)
            Assert.Contains("not active: " + Menu + "/shareButton", menu);
        else
            Assert.Contains(shared, menu);
        Assert.Contains(shared, output.Substring(output.IndexOf("> tap GameRoot/SettingsView/shareArrow")));
    }

    [Fact]
    public void AnAlertShowsAndRunsItsHandlerAndRateUsShowsAndCloses()
    {
        // No server is passed, so HostRun removes GAME_SERVER. The connection alert is expected 20
        // seconds after the challenge's create button.
        var alert = HostRun.Run("game", $"wait 3; tap {Menu}/challengeButton; wait 2; tap GameRoot/MultiplayerManager/createGameScreen/viewGameObject/actionButton; wait 20; "
            + "show GameRoot/OverlayView/warnView; tap GameRoot/OverlayView/warnView/button; wait 2; show GameRoot/OverlayView/warnView");
        Assert.Contains("message (0, 0) \"Please check your internet connection and try again\"", alert);
        Assert.Contains("buttonLabel (0, 0) \"OK\"", alert);
        // In the output after the OK tap, the menu animator shows again and no viewGameObject line
        // appears.
        var after = alert.Substring(alert.IndexOf("tap GameRoot/OverlayView/warnView/button"));
        Assert.Contains("Animator.SetTrigger menuAnimator Show", after);
        Assert.DoesNotContain("viewGameObject", after);

        var folder = HostRun.NewFolder();
        // In the QA tool: move two packs on, complete a level row and save. Then play, open the #2
        // pack entry and its first level, and tap the rate view's later button.
        var rate = HostRun.Run("qatool", $"wait 3; call {QA} IncreasePack; call {QA} IncreasePack; call {QA} EditLevels; tap {Rows}/levelComplete; "
            + $"call {Rows} CompleteLevel; call {QA} SaveData; wait 1; call {QA} Play; tap {Menu}/playButton; wait 3; "
            + "call GameRoot/PackMenuView/menuContainer/menuItemPrefab(Clone)#2 SelectPack; wait 3; "
            + "tap GameRoot/LevelMenuView/menuContainer/levelItemPrefab(Clone)/itemButton; wait 5; tap GameRoot/OverlayView/rateView/laterButton; wait 2", folder);
        Assert.Contains("puzzle_id=express-1", rate);
        Assert.Contains("Animator.SetTrigger rateView AnimateShow", rate);
        Assert.Contains("Animator.SetTrigger rateView AnimateHide", rate);
        // The later choice must be saved in PlayerPrefs.json as RATE_US_LATER set to 1.
        Assert.Contains("\"RATE_US_LATER\":1", File.ReadAllText(Path.Combine(folder, "PlayerPrefs.json")));
    }
}
