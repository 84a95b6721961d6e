using System.Collections.Generic;
using strange.extensions.command.impl;
using strange.extensions.context.impl;
using strange.extensions.injector.impl;
using strange.extensions.mediation.impl;
using UnityEngine;
using Xunit;

/// <summary>The StrangeIoC rules the contexts, commands and mediators of the game rely on.</summary>
public class FrameworkTests
{
    static readonly List<string> log = new List<string>();

    public class Shared { }
    public class Local { }

    class Hold : EventCommand
    {
        public static Hold last;

        public override void Execute()
        {
            log.Add("hold");
            last = this;
            Retain();
        }
    }

    class Next : EventCommand
    {
        [Inject("greeting")] public string greeting { get; set; }

        public override void Execute()
        {
            log.Add(greeting + " " + evt.data);
        }
    }

    class ParentContext : MVCSContext
    {
        public ParentContext(MonoBehaviour view) : base(view) { }

        protected override void mapBindings()
        {
            injectionBinder.Bind<Shared>().ToSingleton().CrossContext();
            injectionBinder.Bind<Local>().ToSingleton();
            injectionBinder.Bind<string>().ToValue("hello").ToName("greeting");
            commandBinder.Bind("seq").To<Hold>().To<Next>().InSequence();
            commandBinder.Bind("fail").To<Hold>().To<Next>().InSequence();
            commandBinder.Bind("once").To<Next>().Once();
        }
    }

    class ChildContext : MVCSContext
    {
        public ChildContext(MonoBehaviour view) : base(view) { }

        protected override void mapBindings()
        {
            mediationBinder.Bind<TestView>().To<TestMediator>();
        }
    }

    class ParentRoot : ContextView
    {
        public MVCSContext game;

        void Awake() { context = game = new ParentContext(this); }
    }

    class ChildRoot : ContextView
    {
        public MVCSContext game;

        void Awake() { context = game = new ChildContext(this); }
    }

    class TestView : View { }

    class TestMediator : Mediator
    {
        [Inject] public TestView view { get; set; }
        [Inject] public Shared shared { get; set; }

        public override void OnRegister() { log.Add("register " + view.name); }

        public override void OnRemove() { log.Add("remove " + view.name); }
    }

    [Fact]
    public void ASequenceWaitsForEachReleaseStopsOnAFailureAndOnceRunsOnce()
    {
        log.Clear();
        var root = new GameObject("parent").AddComponent<ParentRoot>();
        var dispatcher = root.game.dispatcher;
        dispatcher.Dispatch("seq", "a");
        Assert.Equal(new[] { "hold" }, log);
        Hold.last.Release();
        Hold.last.Release();
        Assert.Equal(new[] { "hold", "hello a" }, log);

        log.Clear();
        dispatcher.Dispatch("fail", "b");
        Hold.last.Fail();
        Hold.last.Release();
        dispatcher.Dispatch("once", "c");
        dispatcher.Dispatch("once", "d");
        Assert.Equal(new[] { "hold", "hello c" }, log);
        Object.Destroy(root.gameObject);
        Engine.Frame();
    }

    [Fact]
    public void AChildContextSharesCrossContextBindingsAndMediatesItsViews()
    {
        log.Clear();
        var parent = new GameObject("parent").AddComponent<ParentRoot>();
        var childObject = new GameObject("child");
        childObject.transform.SetParent(parent.transform);
        var child = childObject.AddComponent<ChildRoot>();
        Assert.Same(parent.game.injectionBinder.GetInstance<Shared>(), child.game.injectionBinder.GetInstance<Shared>());
        Assert.Throws<InjectionException>(() => child.game.injectionBinder.GetInstance<Local>());

        var viewObject = new GameObject("view");
        viewObject.transform.SetParent(childObject.transform);
        viewObject.AddComponent<TestView>();
        var mediator = viewObject.GetComponent<TestMediator>();
        Assert.Same(parent.game.injectionBinder.GetInstance<Shared>(), mediator.shared);
        Assert.Equal(new[] { "register view" }, log);
        Object.Destroy(viewObject);
        Engine.Frame();
        Assert.Equal(new[] { "register view", "remove view" }, log);
        Object.Destroy(parent.gameObject);
        Engine.Frame();
    }
}
