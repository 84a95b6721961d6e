/*
 * Covers the shop, video-ad clues and the daily puzzle, either by running the host as its own
 * process on a command script and searching what it prints, or by building the game in this
 * process and driving its dispatcher and loop. The Server fixture starts once for the class and
 * its Url reaches the game as GAME_SERVER.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using obnorix;
using obnorix.gamescene;
using strange.extensions.context.api;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>The shop (J8), video-ad clues (J5) and the December daily puzzle (J9).</summary>
public class ShopTests : IClassFixture<ShopTests.Server>
{
    /// <summary>
    /// This is the pack menu entry the first test selects, and the purchase it expects from that
    /// selection is book13_1.
    /// </summary>
    const string Vault = "GameRoot/PackMenuView/menuContainer/menuItemPrefab(Clone)#12";
    const string Clue = "GameRoot/ClueMeterView/clueButton";
    readonly Server server;

    public ShopTests(Server server) { this.server = server; }

    [Fact]
    public void UnpaidPackStaysLockedAndRestoreUnlocksNothing()
    {
        // Packs keyed 0 to 11 are saved complete, and none is purchased.
        var folder = Prepared(12);
        // HostRun turns each "; " into a line break and adds quit, so each step here is one host
        // command.
        var script = "wait 15; tap GameRoot/GameView/mainMenuView/playButton; wait 3; call " + Vault
            + " SelectPack; wait 3; show " + Vault + "; show GameRoot/OverlayView/warnView/message; tap GameRoot/OverlayView/warnView/button; wait 2; "
            + "tap GameRoot/PackMenuView/backButton; wait 3; tap GameRoot/GameView/mainMenuView/settingsButton; wait 2; "
            + "tap GameRoot/SettingsView/restorePurchase; wait 3; show GameRoot/OverlayView/warnView/message";
        // Given the server's Url, the host gets GAME_SERVER and is expected to reach the store,
        // which reports book13_1 unpaid.
        var online = HostRun.Run("game", script, folder, server.Url);
        Assert.Contains("UnityPurchasing.InitiatePurchase book13_1: unpaid", online);
        Assert.Contains("\"Your payment has been declined.", online);
        Assert.Contains("priceLabel (0, 0) \"GET\"", online);
        // The settings' restore button asks the store, which has nothing to restore.
        Assert.Contains("RestorePurchases started", online);
        Assert.Contains("\"Your purchases were restored. You may need to reload the game.\"", online);
        Assert.DoesNotContain("RESTORED PACK", online);
        // Offline the store is never created, so the same tap is refused before any purchase.
        var offline = HostRun.Run("game", script, folder);
        Assert.DoesNotContain("UnityPurchasing", offline);
        Assert.Contains("\"Your payment could not be completed, you have not been charged.\"", offline);
        Assert.False(SavedState(folder).purchasedPacks["vault"]);
    }

    [Fact]
    public void ATestsOwnPaidAnswerIsRefusedByTheReceiptCheck()
    {
        // The game is built in this process, so its saved state gets a fresh folder, Console is
        // captured for the log line checked below, and GAME_SERVER is set for the game code.
        // Console and GAME_SERVER are put back in finally.
        GameData.DATA_STATE_DIRECTORY = HostRun.NewFolder();
        var console = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        Environment.SetEnvironmentVariable("GAME_SERVER", server.Url);
        // One frame runs after EndLoad, before the context is read.
        Engine.BeginLoad();
        var go = new GameObject("GameRoot");
        try
        {
            var root = go.AddComponent<GameRoot>();
            Engine.EndLoad();
            Engine.Frame();
            var binder = ((GameRootContext)root.context).injectionBinder;
            var dispatcher = (IEventDispatcher)binder.GetInstance<IEventDispatcher>(ContextKeys.CONTEXT_DISPATCHER);
            var puzzleData = binder.GetInstance<PuzzleData>();
            // Dispatched on the loop, as the game's mediator does, so the fetch's ContinueWith runs there too.
            Engine.RunOnLoop(() => dispatcher.Dispatch(CommandEvents.PRELOAD_GAME_COMMAND, root));
            Engine.RunFor(15);
            // Marks every level of clocks complete, in memory only, once the preload has filled
            // the data.
            puzzleData.gamePuzzleState.completedLevelsById["clocks"] = puzzleData.gamePuzzleData.totalLevels["clocks"];

            StandardPurchasingModule.PayNextPurchaseForTest();
            Engine.RunOnLoop(() => dispatcher.Dispatch(CommandEvents.SELECT_PACK_COMMAND, new LoadPackVO(12, "vault", 0)));
            Engine.RunFor(3);

            Assert.Contains("Invalid receipt, not unlocking content", output.ToString());
            Assert.False(puzzleData.gamePuzzleState.purchasedPacks["vault"]);
        }
        finally
        {
            Console.SetOut(console);
            Environment.SetEnvironmentVariable("GAME_SERVER", null);
            UnityEngine.Object.Destroy(go);
            Engine.Frame();
        }
    }

    [Fact]
    public void VideoCluesCountTheDayAndStopAtTheCap()
    {
        // VIDEO_COUNT holds a day in the current culture's short date format, then a bar and that
        // day's count. MAX_VIDEOS_PER_DAY - 1 leaves one video for today.
        var today = DateTime.Today.ToString("d");
        var folder = Prepared(1, today + "|" + (GameData.MAX_VIDEOS_PER_DAY - 1));
        // The clue button is tapped five times, and the label is shown after the first tap and
        // after the last.
        var output = HostRun.Run("game", "wait 15; tap GameRoot/GameView/mainMenuView/playButton; wait 3; call "
            + "GameRoot/PackMenuView/menuContainer/menuItemPrefab(Clone)#1 SelectPack; wait 3; "
            + "tap GameRoot/LevelMenuView/menuContainer/levelItemPrefab(Clone)/itemButton; wait 5; tap " + Clue
            + "; wait 4; show GameRoot/ClueMeterView/cluesLabel; tap " + Clue + "; wait 2; tap " + Clue + "; wait 2; tap "
            + Clue + "; wait 2; tap " + Clue + "; wait 4; show GameRoot/ClueMeterView/cluesLabel", folder);
        // Splitting on \n can leave \r at line ends, and show lines may be indented; Trim below
        // removes both.
        var shown = output.Split('\n').Where(l => l.Contains("cluesLabel (")).ToArray();
        Assert.Equal(new[] { "cluesLabel (0, 0) \"3\"", "cluesLabel (0, 0) \"0\"" }, shown.Select(l => l.Trim()));
        // One video was left, so exactly one ad is expected, and the saved count below ends at the
        // cap.
        Assert.Single(output.Split('\n'), l => l.StartsWith("Advertisement.Show"));
        Assert.Contains("You have watched all of today's videos.", output);
        Assert.Contains("\"VIDEO_COUNT\":\"" + today + "|" + GameData.MAX_VIDEOS_PER_DAY + "\"",
            File.ReadAllText(Path.Combine(folder, "PlayerPrefs.json")));
    }

    [Fact]
    public void DailyPuzzleOfADayIsPlayedToItsEndAndPromisesTomorrow()
    {
        // The main menu lists its daily button in December only.
        var menu = HostRun.Run("game", "wait 15; show GameRoot/GameView/mainMenuView");
        Assert.Equal(DateTime.Now.Month == 12, menu.Contains("dailyPuzzleButton ("));

        // In any month, the day's puzzle as the main menu starts it, on the host's scene in this process.
        GameData.DATA_STATE_DIRECTORY = HostRun.NewFolder();
        Engine.BeginLoad();
        // Host.Scene.LoadGame is found in the built host assembly by reflection and invoked as a
        // static method with no arguments. It returns the game's root object.
        var go = (GameObject)System.Reflection.Assembly.LoadFrom(HostRun.Built("host")).GetType("Host.Scene").GetMethod("LoadGame").Invoke(null, null);
        Engine.EndLoad();
        try
        {
            Engine.RunFor(15);
            var binder = ((GameRootContext)go.GetComponent<GameRoot>().context).injectionBinder;
            var dispatcher = (IEventDispatcher)binder.GetInstance<IEventDispatcher>(ContextKeys.CONTEXT_DISPATCHER);
            var game = go.GetComponentInChildren<GameView>();
            // The argument 4 is expected to open the puzzle labelled Puzzle 5.
            Engine.RunOnLoop(() => dispatcher.Dispatch(TransitionEvents.JUMP_TO_DAILY_PUZZLE_FROM_MAIN_MENU, 4));
            Engine.RunFor(5);
            Assert.Equal("DECEMBER MYSTERIES", game.packTitle.text);
            Assert.Equal("Puzzle 5", game.levelNumber.text);

            var level = binder.GetInstance<PuzzleData>().levelPuzzle;
            var tiles = binder.GetInstance<GridData>().gridTiles;
            // Each target word is traced over its tiles: Began on the first index, Moved over the
            // rest one frame apiece, Ended on the last, and then two seconds pass before the next
            // word.
            foreach (var word in level.targetWordsPositions)
            {
                for (int i = 0; i < word.indexes.Length; i++)
                {
                    Input.SetPointer(i == 0 ? TouchPhase.Began : TouchPhase.Moved, tiles[word.indexes[i]].transform.position);
                    Engine.Frame();
                }
                Input.SetPointer(TouchPhase.Ended, tiles[word.indexes[word.indexes.Length - 1]].transform.position);
                Engine.RunFor(2);
            }
            // Twenty more seconds pass after the last word before the notification prompt is
            // expected to be open.
            Engine.RunFor(20);
            var prompt = go.GetComponentInChildren<OverlayView>().notificationView;
            Assert.True(prompt.viewGameObject.activeSelf);
            Assert.Equal("We'll have a new puzzle tomorrow", prompt.title.text);
            Engine.RunOnLoop(() => prompt.button1.Press());
            Engine.RunFor(2);
            Assert.False(prompt.viewGameObject.activeSelf);
        }
        finally
        {
            UnityEngine.Object.Destroy(go);
            Engine.Frame();
        }
    }

    /// <summary>A player's folder with the first packs complete, past the tutorials, with the day's video count.</summary>
    static string Prepared(int packsDone, string videoCount = "")
    {
        var folder = HostRun.NewFolder();
        var data = ProtoLoader.deserializeProtoObject<GamePacksData>(Encryption.Decrypt(File.ReadAllBytes(
            Path.Combine(HostRun.Root, "001_obnorix", "StreamingAssets", "data", "abcpacks.bytes"))));
        var state = new GamePacksState();
        foreach (var pack in data.packIDs)
        {
            // A pack counts as complete only when its key lies in [0, packsDone). Prepared(1)
            // fills key 0 only, leaving other packs and any negative key at 0 levels.
            state.completedLevelsById[pack.Value] = pack.Key >= 0 && pack.Key < packsDone ? data.totalLevels[pack.Value] : 0;
            state.purchasedPacks[pack.Value] = false;
        }
        File.WriteAllBytes(Path.Combine(folder, "abcpackstate.bytes"), Encryption.Encrypt(ProtoLoader.serializeProtoObject(state)));
        // PLAYED_FIRST_PUZZLE and SHOW_VIDEO_TUTORIAL are set to 1, and VIDEO_COUNT is stored as
        // given.
        File.WriteAllText(Path.Combine(folder, "PlayerPrefs.json"),
            "{\"ints\":{\"PLAYED_FIRST_PUZZLE\":1,\"SHOW_VIDEO_TUTORIAL\":1},\"floats\":{},\"strings\":{\"VIDEO_COUNT\":\"" + videoCount + "\"}}");
        return folder;
    }

    static GamePacksState SavedState(string folder)
    {
        return ProtoLoader.deserializeProtoObject<GamePacksState>(Encryption.Decrypt(File.ReadAllBytes(Path.Combine(folder, "abcpackstate.bytes"))));
    }

    /// <summary>The game server stand-in, on a free port for this class's tests.</summary>
    public sealed class Server : IDisposable
    {
        readonly Process process;
        public readonly string Url;

        public Server()
        {
            // Port 0 lets the system choose a free port. The listener stops at once so the server
            // process can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Url = "http://127.0.0.1:" + port + "/";
            process = Process.Start(new ProcessStartInfo("dotnet", "\"" + HostRun.Built(Path.Combine("stubs", "server")) + "\" " + port)
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            });
            // Both output streams are queued line by line, to go into the error if the server
            // never answers.
            var output = new System.Collections.Concurrent.ConcurrentQueue<string>();
            process.ErrorDataReceived += (s, e) => output.Enqueue(e.Data);
            process.OutputDataReceived += (s, e) => output.Enqueue(e.Data);
            process.BeginErrorReadLine();
            process.BeginOutputReadLine();
            using var client = new HttpClient();
            // Polls the config endpoint up to 600 times, 100 ms apart (about a minute), and stops
            // early if the process exits. The first answer returns.
            for (int i = 0; i < 600 && !process.HasExited; i++)
            {
                try
                {
                    client.GetStringAsync(Url + "config").Wait();
                    return;
                }
                catch (AggregateException)
                {
                    System.Threading.Thread.Sleep(100);
                }
            }
            process.WaitForExit(1000);
            throw new InvalidOperationException("the server stand-in did not start:\n" + string.Join("\n", output));
        }

        public void Dispose()
        {
            process.Kill(true);
            process.Dispose();
        }
    }
}
