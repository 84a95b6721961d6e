/*
 * Initializes DOTween with recycling off by default, safe mode on and only errors logged, then
 * starts the Facebook SDK.
 */
using Facebook.Unity;

namespace obnorix.gamescene
{
    using DG.Tweening;
    using strange.extensions.command.impl;

    public class ThirdPartyInitCommand : EventCommand
    {
        [Inject] public GameData gameData { get; set; }

        public override void Execute()
        {
            DOTween.Init(false, true, LogBehaviour.ErrorsOnly);

            // Initialze the Facebook Unity SDK
            FB.Init();
        }
    }
}
