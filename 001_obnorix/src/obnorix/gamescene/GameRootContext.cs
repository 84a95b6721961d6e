/*
 * Configures the game scene's StrangeIoC context. mapBindings registers the shared model and
 * service singletons, maps each command event to either one command or an ordered chain of
 * commands, and pairs each view type with the mediator the framework builds for it. Once the
 * context launches, START runs StartUpCommand. Later flows, such as preloading, level loading and
 * multiplayer setup, begin when the matching CommandEvents value is dispatched. Several chains
 * reuse the same command types, so those commands share state only through the injected
 * singletons.
 */
using System;
using UnityEngine;

using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.promise.api;
using Convert = System.Convert;

namespace obnorix.gamescene
{
    /// <summary>
    /// Because it subclasses MVCSContext, the framework calls mapBindings during startup, before
    /// ContextEvent.START is dispatched.
    /// </summary>
    public class GameRootContext:MVCSContext
    {
        /// <summary>
        /// The MonoBehaviour is the context view that the scene's views attach to. The flags
        /// overload lets the caller change the default startup, for example to map or launch
        /// manually.
        /// </summary>
        public GameRootContext(MonoBehaviour view) : base(view) {}
        public GameRootContext(MonoBehaviour	view, ContextStartupFlags flags) : base(view, flags) {}

        /// <summary>
        /// Commands and mediators are created on demand later and resolve their injections against
        /// these maps. A type left unbound here makes injection fail only when it is first needed.
        /// </summary>
        protected override void mapBindings() {

            //MODELS
            injectionBinder.Bind<MultiplayerService>().To<MultiplayerService>().ToSingleton();
            // ToSingleton creates one instance on first request and then hands that same instance
            // to every command and mediator that injects the type.
            injectionBinder.Bind<ShopService>().To<ShopService>().ToSingleton();
            injectionBinder.Bind<MOTDService>().To<MOTDService>().ToSingleton();
            // CrossContext makes these three data singletons visible to other contexts joined to
            // this one, so they all share one instance. The services, GridData and MultiplayerData
            // stay local to this context.
            injectionBinder.Bind<DictionaryData>().To<DictionaryData>().ToSingleton().CrossContext();
            injectionBinder.Bind<GameData>().To<GameData>().ToSingleton().CrossContext();
            injectionBinder.Bind<PuzzleData>().To<PuzzleData>().ToSingleton().CrossContext();
            injectionBinder.Bind<GridData>().To<GridData>().ToSingleton();
            injectionBinder.Bind<MultiplayerData>().To<MultiplayerData>().ToSingleton();

            //COMMANDS
            commandBinder.Bind(ContextEvent.START).To<StartUpCommand>().Once();
            // InSequence starts each command only after the previous one finishes, even an
            // asynchronous one that retains itself. ShowMainMenuCommand therefore runs last, after
            // every loading step. If a step fails, the later ones do not run.
            commandBinder.Bind(CommandEvents.PRELOAD_GAME_COMMAND).InSequence()
                                                            .To<LoadDictionaryCommand>()
                                                            .To<LoadPuzzleDataCommand>()
															.To<FetchRemoteConfigDataCommand>()
                                                             .To<CreateShopCommand>()
                                                             .To<LoadMOTDCommand>()
                                                             .To<ShowMainMenuCommand>();

            // Runs the first three steps of LOAD_LEVEL_COMMAND but stops after
            // GetRevealedTilesCommand, without StartLevelCommand.
            commandBinder.Bind(CommandEvents.LOAD_LEVEL_ANIMATED_COMMAND).InSequence()
                                                          .To<LoadLevelCommand>()
                                                          .To<GetSecretWordCommand>()
                                                          .To<GetRevealedTilesCommand>();

            commandBinder.Bind(CommandEvents.LOAD_LEVEL_COMMAND).InSequence()
                .To<LoadLevelCommand>()
                .To<GetSecretWordCommand>()
                .To<GetRevealedTilesCommand>()
                .To<StartLevelCommand>();

            // GetRevealedTilesCommand runs again for each new secret word, so its result is
            // current before ShowNextSecretWordCommand runs.
            commandBinder.Bind(CommandEvents.GET_NEXT_SECRET_WORD_COMMAND).InSequence()
                                                           .To<GetNextSecretWordCommand>()
                                                           .To<GetRevealedTilesCommand>()
                                                           .To<ShowNextSecretWordCommand>();

            commandBinder.Bind(CommandEvents.LOAD_NEXT_LEVEL_COMMAND)
                                                           .To<LoadNextLevelCommand>();

            // LoadSelectedPackCommand must come first, so that LoadLevelCommand works from the
            // pack it has just selected.
            commandBinder.Bind(CommandEvents.LOAD_FIRST_PUZZLE_COMMAND).InSequence()
                                                            .To<LoadSelectedPackCommand>()
                                                            .To<LoadLevelCommand>()
                                                            .To<GetSecretWordCommand>()
                                                            .To<GetRevealedTilesCommand>()
                                                            .To<StartFirstPuzzleCommand>();

            // Runs the same five commands, in the same order, as LOAD_FIRST_PUZZLE_COMMAND; only
            // the triggering event differs.
            commandBinder.Bind(CommandEvents.LOAD_DAILY_PUZZLE_COMMAND).InSequence()
															.To<LoadSelectedPackCommand>()
															.To<LoadLevelCommand>()
															.To<GetSecretWordCommand>()
															.To<GetRevealedTilesCommand>()
                                                            .To<StartFirstPuzzleCommand>();

            commandBinder.Bind(CommandEvents.SELECT_PACK_COMMAND).InSequence()
                                                           .To<LoadSelectedPackCommand>()
                                                           .To<LoadLevelMenuCommand>();

            // Unlike START, these single-command bindings are not marked Once, so their command
            // runs on every dispatch of the event.
            commandBinder.Bind(CommandEvents.SUBMIT_WORD_COMMAND).To<SubmitWordCommand>();
            commandBinder.Bind(CommandEvents.USE_CLUE_COMMAND).To<UseClueCommand>();
			commandBinder.Bind(CommandEvents.UPDATE_PLAYER_STATE_COMMAND).To<UpdatePlayerStateCommand>();

			commandBinder.Bind(CommandEvents.CLEAR_PLAYER_STATE_COMMAND).To<ClearPlayerStateCommand> ();
			commandBinder.Bind(CommandEvents.GET_EXTRA_CLUE_COMMAND).To<GetClueCommand>();
			commandBinder.Bind(CommandEvents.LOAD_VIDEO_AD_COMMAND).To<LoadVideoAdCommand>();
            commandBinder.Bind(CommandEvents.END_LEVEL_COMMAND).To<EndLevelCommand>();
			commandBinder.Bind(CommandEvents.INIT_THIRD_PARTIES_COMMAND).To<ThirdPartyInitCommand>();
			commandBinder.Bind(CommandEvents.SHOW_DETECTIVE_COMMAND).To<ShowDetectiveCommand>();
			commandBinder.Bind(CommandEvents.UPDATE_VIDEO_COUNT_COMMAND).To<UpdateVideoCountCommand>();
			commandBinder.Bind(CommandEvents.END_MULTIPLAYER_GAME_COMMAND).To<EndMultiplayerGameCommand>();
            // CreateShopCommand and LoadMOTDCommand are also steps of the preload chain. These
            // bindings let either one run on its own after startup.
            commandBinder.Bind(CommandEvents.CREATE_SHOP_COMMAND).To<CreateShopCommand>();
            commandBinder.Bind(CommandEvents.SHOW_SHOP_ITEM_COMMAND).To<ShowShopItemCommand>();
            commandBinder.Bind(CommandEvents.RESTORE_PURCHASES_COMMAND).To<RestorePurchasesCommand>();
            commandBinder.Bind(CommandEvents.RUN_MULTIPLAYER_TEST_COMMAND).To<RunMultiplayerTestCommand>();
            commandBinder.Bind(CommandEvents.LOAD_MOTD_COMMAND).To<LoadMOTDCommand>();
            // Both loading and creating a multiplayer game end with GetSecretWordCommand but do
            // not start play. StartLevelCommand runs only when
            // START_LOADED_MULTIPLAYER_GAME_COMMAND is dispatched separately.
            commandBinder.Bind(CommandEvents.LOAD_MULTIPLAYER_GAME_COMMAND).InSequence()
                .To<LoadMultiplayerGameCommand>()
                .To<GetSecretWordCommand>();
            commandBinder.Bind(CommandEvents.FAKE_PURCHASE_PACK_COMMAND).To<FakePurchasePackCommand>();
            commandBinder.Bind(CommandEvents.START_LOADED_MULTIPLAYER_GAME_COMMAND).InSequence()
                .To<StartLevelCommand>();
            commandBinder.Bind(CommandEvents.CREATE_MULTIPLAYER_GAME_COMMAND).InSequence()
                .To<CreateMultiplayerGameCommand>()
                .To<GetSecretWordCommand>();

            commandBinder.Bind(CommandEvents.GET_SECRET_WORD_COMMAND).To<GetSecretWordCommand>();
            commandBinder.Bind(CommandEvents.LOAD_NEXT_PACK_COMMAND).InSequence()
                .To<LoadNewPackLevelCommand>();

            //MEDIATION
            mediationBinder.Bind<GameView>().To<GameViewMediator>();
            // When a view of a bound type registers with the context, the framework creates the
            // paired mediator and injects it. Each view type here has exactly one mediator.
            mediationBinder.Bind<SoundsManagerView>().To<SoundMediator>();
            mediationBinder.Bind<ClueGridView>().To<ClueGridMediator>();
            mediationBinder.Bind<ClueMeterView>().To<ClueMeterMediator>();
            mediationBinder.Bind<TopBarView>().To<TopBarMediator>();
            // WordCountPopupView is paired with EndLevelStatusMediator, so this mediator's name
            // does not match its view's.
            mediationBinder.Bind<WordCountPopupView>().To<EndLevelStatusMediator>();
            mediationBinder.Bind<GridView>().To<GridMediator>();
            mediationBinder.Bind<LevelMenuView>().To<LevelMenuMediator>();
            mediationBinder.Bind<PackMenuView>().To<PackMenuMediator>();
            mediationBinder.Bind<OverlayView>().To<OverlayMediator>();
            mediationBinder.Bind<TutorialView>().To<TutorialMediator>();
            mediationBinder.Bind<WordListView>().To<WordListMediator>();
            mediationBinder.Bind<AnalyticsManagerView>().To<AnalyticsMediator>();
            mediationBinder.Bind<PurchasesView>().To<PurchasesMediator>();
            mediationBinder.Bind<SettingsView>().To<SettingsMediator>();
            mediationBinder.Bind<MultiplayerView>().To<MultiplayerMediator>();
            mediationBinder.Bind<NotificationManager>().To<NotificationsMediator>();
            mediationBinder.Bind<MOTDView>().To<MOTDMediator>();
        }
    }
}
