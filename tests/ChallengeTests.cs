/*
 * Drives the game end to end through HostRun.Run. Run takes a script of steps (tap, drag, touch,
 * wait, call, add, show), an optional save folder and an optional server URL, and returns
 * everything printed. The tests search that output for log lines, sent JSON and object dumps. The
 * challenge test chains three runs against its own ShopTests.Server, carrying the scores and share
 * link from one run's output into the next and reusing the owner's folder for the last. Two tests
 * instead build a component by hand and step Engine's loop directly with RunOnLoop, RunFor and
 * Frame.
 */
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using obnorix.gamescene;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>Challenge mode (J10), the message of the day (J11) and the server test harness (J19).</summary>
public class ChallengeTests : IClassFixture<ShopTests.Server>
{
    const string Mp = "GameRoot/MultiplayerManager/";
    /// <summary>
    /// Prefix that waits 15 s before the steps that follow; the scripts that start from the main
    /// menu begin with it.
    /// </summary>
    const string Menu = "wait 15; ";
    /// <summary>
    /// Shared by all tests in the class; the full challenge test uses its own fresh server instead.
    /// </summary>
    readonly ShopTests.Server server;

    public ChallengeTests(ShopTests.Server server) { this.server = server; }

    [Fact]
    public void OwnerPlaysSharesAndFriendPlaysTheLinkBothSeeTheResult()
    {
        // A fresh server: its first game is the first shipped 4x4 level (tin, clue, nut on its grid).
        using var own = new ShopTests.Server();
        // The third run passes this folder again, so it comes back as the owner who created the
        // challenge.
        var owner = HostRun.NewFolder();
        // Three drags over three, four and three points give the three words counted below
        // (wordsMade 3), and wait 125 outlasts the round.
        var played = HostRun.Run("game", Menu + "tap GameRoot/GameView/mainMenuView/challengeButton; wait 2; tap " + Mp
            + "createGameScreen/viewGameObject/actionButton; wait 8; drag -1.5 0.5 -1.5 1.5 -0.5 1.5; wait 1; "
            + "drag 1.5 0.5 0.5 -0.5 -0.5 0.5 -0.5 -0.5; wait 2; drag -0.5 1.5 -0.5 0.5 -1.5 0.5; wait 1; show " + Mp
            + "playerOneScore; wait 125", owner, own.Url);
        // The timer animator's ShowEnd and the creator-complete event show that the round ended
        // and was reported.
        Assert.Contains("timerBgAnimator ShowEnd", played);
        Assert.Contains("gs_challenge_creator_complete", played);
        Assert.Contains("\"owner\":{\"id\":", played);
        // The secret word and its detective are picked at random, so the scores are read from what was sent.
        var ownerScore = Regex.Match(played, "\"played\":true,\"result\":\\{\"score\":(\\d+),\"wordsMade\":3\\}").Groups[1].Value;
        Assert.NotEmpty(ownerScore);
        // The share link is read from the logged Sharing.ShareString call, whose empty first
        // argument is part of the match.
        var link = Regex.Match(played, "Sharing.ShareString \"\" (https://playwf.example/c/\\S+)").Groups[1].Value;
        Assert.NotEmpty(link);

        // A second run with no save folder opens the link through GetMultiplayerData, makes one
        // word with a single three-point drag and waits out the round.
        var friend = HostRun.Run("game", Menu + "call GameRoot/MultiplayerManager GetMultiplayerData " + link + "; wait 3; show " + Mp
            + "loadedGameScreen/viewGameObject/title; tap " + Mp + "loadedGameScreen/viewGameObject/actionButton; wait 8; drag -1.5 0.5 -1.5 1.5 -0.5 1.5; "
            + "wait 125; show " + Mp + "finalResultScreen", null, own.Url);
        Assert.Contains("\"Your friend found 3 words", friend);
        var friendScore = Regex.Match(friend, "\"played\":true,\"result\":\\{\"score\":(\\d+),\"wordsMade\":1\\}").Groups[1].Value;
        Assert.NotEmpty(friendScore);
        // On the final screen, side 1 is the friend who just played and side 2 is the owner, each
        // with a score and a word count.
        Assert.Contains("score1 (0, 0) \"" + friendScore + "\"", friend);
        Assert.Contains("words1 (0, 0) \"1 words\"", friend);
        Assert.Contains("score2 (0, 0) \"" + ownerScore + "\"", friend);
        Assert.Contains("words2 (0, 0) \"3 words\"", friend);

        // Back in the owner's folder, 6 s in, a push message is logged and the growl lists the
        // owner's score first, then the friend's.
        var back = HostRun.Run("game", "wait 6; show GameRoot/MultiplayerManager", owner, own.Url);
        Assert.Contains("FirebaseMessaging.MessageReceived You, Them", back);
        Assert.Contains("growl (0, 0)\n  growlPlayer1Score (0, 0) \"" + ownerScore + "\"", back);
        Assert.Contains("growlPlayer2Score (0, 0) \"" + friendScore + "\"", back);
        Assert.DoesNotContain("Exception", played + friend + back);
    }

    [Fact]
    public void TheTimerBlinkSpeedsUpOnlyInTheLastSecondsOfARound()
    {
        var go = new GameObject("MultiplayerManager");
        go.SetActive(false);
        var view = go.AddComponent<MultiplayerView>();
        view.timerBgAnimator = new GameObject("timerBgAnimator").AddComponent<Animator>();
        view.multiplayer_timer = new GameObject("multiplayer_timer").AddComponent<Text>();
        go.SetActive(true);
        // A 12-second round runs out: the blink sped up in its last ten seconds, the end is at normal speed.
        Engine.RunOnLoop(() => view.StartTimer(12));
        Engine.RunFor(8);
        Assert.True(view.timerBgAnimator.speed > 1f);
        Engine.RunFor(5);
        Assert.Equal(1f, view.timerBgAnimator.speed);
        // The next round, killed while blinking: normal speed again.
        Engine.RunOnLoop(() => view.StartTimer(12));
        Engine.RunFor(8);
        // Reset comes 4 s before the end and must restore the speed at once, with no further loop
        // time run.
        Engine.RunOnLoop(view.Reset);
        Assert.Equal(1f, view.timerBgAnimator.speed);
        Object.Destroy(go);
        Engine.Frame();
    }

    [Fact]
    public void CreatingOfflineRetriesThenPromptsConnectionError()
    {
        // No server URL is given, so every request fails to resolve its host.
        var run = HostRun.Run("game", Menu + "tap GameRoot/GameView/mainMenuView/challengeButton; wait 2; tap " + Mp
            + "createGameScreen/viewGameObject/actionButton; wait 10; show GameRoot/OverlayView/warnView/message");
        // The first try and four retries (after 0.1, 1, 2 and 4 s); each failed one but the last logs its error.
        Assert.Equal(4, Regex.Matches(run, "Cannot resolve destination host").Count);
        Assert.Contains("message (0, 0) \"Please check your internet connection and try again\"", run);
    }

    [Fact]
    public void ErrorsAnswerForAnUnknownLinkPromptsAndClearsTheChallenge()
    {
        // The shared server knows no game with this id.
        var run = HostRun.Run("game", Menu + "call GameRoot/MultiplayerManager GetMultiplayerData https://playwf.example/c/nosuchgame; wait 3; "
            + "show GameRoot/OverlayView/warnView/message; show " + Mp + "loadedGameScreen/viewGameObject/actionButton; tap GameRoot/OverlayView/warnView/button; wait 3; "
            + "show GameRoot/MultiplayerManager", null, server.Url);
        Assert.DoesNotContain("gs_challenge_acceptor_start", run);
        Assert.Contains("message (0, 0) \"Please check your internet connection and try again\"", run);
        // The show of actionButton printed nothing, since the next command follows it directly, so
        // the loaded-challenge screen was never built.
        Assert.Contains("loadedGameScreen/viewGameObject/actionButton\n> tap", run);
        // OK ends the challenge: its loading screen and the loaded-challenge screen are gone.
        var after = run.Substring(run.IndexOf("> tap"));
        Assert.DoesNotContain("viewGameObject", after);
        Assert.DoesNotContain("preloaderContainer", after);
    }

    [Fact]
    public void MessageOfTheDayShowsAfterTheConfiguredPuzzleAndOpensAChallenge()
    {
        // Each tap is a touch down and up at (3, 3) followed by a second's wait; five run in two
        // groups before the first show.
        const string tap = "touch down 3 3; touch up 3 3; wait 1; ";
        var run = HostRun.Run("game", Menu + "tap GameRoot/GameView/mainMenuView/playButton; wait 5; " + tap + tap + tap
            + "wait 2; " + tap + tap + "show GameRoot/MOTDView; drag 0 0 1 1 0 1; wait 15; show GameRoot/MOTDView; "
            + "tap GameRoot/MOTDView/viewObjectContainer/actionButton; wait 2; show GameRoot/MOTDView; show " + Mp + "createGameScreen", null, server.Url);
        Assert.Contains("https://images.game.example/img/blank.png", run);
        // After splitting on the show command, piece 0 is what came before the first show, so
        // pieces 1 to 3 are the three MOTDView dumps: before the drag, after it, and after the
        // action button is tapped.
        var shown = run.Split("> show GameRoot/MOTDView");
        Assert.DoesNotContain("backButton", shown[1]);
        Assert.Contains("viewObjectContainer", shown[2]);
        Assert.DoesNotContain("viewObjectContainer", shown[3]);
        Assert.Contains("motd_group=1, motd_tapped=1", run);
        // Tapping the action button opened the create-challenge screen with its back and action
        // buttons.
        Assert.Contains("createGameScreen (0, 0)\n  viewGameObject (0, 0)\n    backButton (0, 0)\n    actionButton (0, 0)", run);
    }

    [Fact]
    public void ServerTestHarnessCallsReachTheServerAndPrintTheGame()
    {
        using var http = new HttpClient();
        // The game is created straight over HTTP before the run, so its id is known and can be
        // passed to SendScore and LoadGame.
        var made = http.PostAsync(server.Url + "v1/g/", new StringContent("{\"userId\":\"YOUR_USER_ID\"}", Encoding.UTF8)).Result
            .Content.ReadAsStringAsync().Result;
        var id = Regex.Match(made, "\"id\":\"(\\w+)\"").Groups[1].Value;
        const string test = "GameRoot/TestServerData";
        // TestServerData is added under GameRoot at run time; LoadGame runs first with an unknown
        // id, then with the real one.
        var run = HostRun.Run("game", Menu + "add GameRoot TestServerData; call " + test + " MakeRequest; wait 1; call " + test
            + " LoadHistory; wait 1; call " + test + " SendScore " + id + " 120 15; wait 1; call " + test + " LoadGame nosuchgame; wait 1; call "
            + test + " LoadGame " + id + "; wait 1; show " + test, null, server.Url);
        Assert.Contains("\"owner\":{\"id\":\"YOUR_USER_ID\"", run);
        Assert.Contains("{\"games\":[{", run);
        Assert.Contains("Upload complete!", run);
        Assert.Contains("debug (0, 0) \"0\n" + id + "\n", run);
        Assert.Contains("YOUR_USER_ID\n120\n15\nTrue\n", run);
        Assert.DoesNotContain("Exception", run);
    }

    [Fact]
    public void ServerTestHarnessCallsOnErrorWhenARequestFails()
    {
        // No server: each request fails as an offline one does, and each tells its caller once.
        System.Environment.SetEnvironmentVariable("GAME_SERVER", null);
        var go = new UnityEngine.GameObject("TestServerData");
        var test = go.AddComponent<TestServerData>();
        int errors = 0;
        try
        {
            // Success callbacks are null; each call passes an error callback that adds to the
            // count.
            test.CreateGame(null, () => errors++);
            test.LoadGame("nosuchgame", null, () => errors++);
            test.LoadHistory(null, () => errors++);
            test.SendScore("nosuchgame", 120, 15, null, () => errors++);
            // One second of loop time lets all four requests fail; a count of exactly four means
            // each one called back once.
            UnityEngine.Engine.RunFor(1);
            Assert.Equal(4, errors);
        }
        finally
        {
            UnityEngine.Object.Destroy(go);
            UnityEngine.Engine.Frame();
        }
    }
}
