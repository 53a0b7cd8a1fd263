/*
 * Tests the behaviour tree nodes and the state machine states by building them in code as
 * components on new GameObjects, stepping the engine stub, and then checking the lines written to
 * Log and the status each node reports. The static helpers below wire the trees. Each tree is
 * started through Root, which wraps a node in a CCRepeater set to start on load. Key and button
 * input goes through the Input stub, whose presses take effect only in a later frame, so the tests
 * step after each press. Expected log lines are exact and in order, so a change to any logged
 * message, or to the order in which nodes run, breaks these tests.
 */
using System.Collections.Generic;
using System.Linq;
using BrabeRa.CC;
using BrabeRa.CC.BehaviourTree;
using BrabeRa.CC.Examples;
using BrabeRa.CC.StateMachine;
using BrabeRa.CC.UtilityNodes;
using BrabeRa.EventFlags;
using TMPro;
using UnityEngine;
using Xunit;
using Status = BrabeRa.CC.CCNode.Status;
using RepeaterType = BrabeRa.CC.BehaviourTree.CCRepeater.RepeaterType;

public class CCTests : SceneTest
{
    string[] Lines()
    {
        // Empty entries are dropped, so the newline after the last message adds no blank line.
        return Log.Split('\n', System.StringSplitOptions.RemoveEmptyEntries);
    }

    int Count(string line)
    {
        // Counts only exact matches of a whole line, so a message that merely contains the text is
        // not counted.
        return Lines().Count(logged => logged == line);
    }

    static void Steps(int frames)
    {
        for (; frames > 0; frames--)
        {
            Engine.Step();
        }
    }

    static void PressAndStep(KeyCode key)
    {
        // PressKey only queues the key, which goes down in one later frame and is gone after it;
        // two steps make sure that frame has passed before the test checks.
        Input.PressKey(key);
        Steps(2);
    }

    /// <summary>
    /// By default the child is repeated once, so the root's status is the child's. startOnLoad
    /// makes the repeater start by itself; a test that wants an idle tree turns it off afterwards.
    /// </summary>
    static CCRepeater Root(CCNode child, RepeaterType type = RepeaterType.NumberOfTimes, int times = 1)
    {
        var repeater = child.gameObject.AddComponent<CCRepeater>();
        repeater.childNode = child;
        repeater.repeaterType = type;
        repeater.repeatTimes = times;
        repeater.startOnLoad = true;
        return repeater;
    }

    static CCNode Message(GameObject owner, string message)
    {
        var node = owner.AddComponent<CCNodeDebugMessage>();
        node.message = message;
        return node;
    }

    static CCNode TestFlag(GameObject owner, Flag flag)
    {
        var node = owner.AddComponent<CCNodeTestFlag>();
        node.flag = flag;
        return node;
    }

    static CCNode WaitForKey(GameObject owner, KeyCode key)
    {
        var node = owner.AddComponent<CCNodeWaitForKeyInput>();
        node.keyCode = key;
        return node;
    }

    static CCSequence Sequence(GameObject owner, params CCNode[] children)
    {
        var sequence = owner.AddComponent<CCSequence>();
        sequence.childNodes = new List<CCNode>(children);
        return sequence;
    }

    static T Decorate<T>(GameObject owner, CCNode child) where T : CCDecorator
    {
        var decorator = owner.AddComponent<T>();
        decorator.childNode = child;
        return decorator;
    }

    static ExampleCCStateWalk1 Walker(string name)
    {
        // The walk targets its own body's transform, so the walker already stands at its target
        // unless a test gives it another one.
        var body = Make<Rigidbody>(name);
        var walk = body.gameObject.AddComponent<ExampleCCStateWalk1>();
        walk.target = body.transform;
        return walk;
    }

    [Fact]
    public void SequenceRunsChildrenInOrderAndStopsAtTheFirstFailure()
    {
        var tree = new GameObject("Tree");
        var unset = ScriptableObject.CreateInstance<Flag>();
        var sequence = Sequence(tree, Message(tree, "one"), Message(tree, "two"), TestFlag(tree, unset), Message(tree, "never"));
        var root = Root(sequence);
        var letters = new[] { Message(tree, "a"), Message(tree, "b"), Message(tree, "c") };
        var shuffled = Sequence(tree, letters);
        shuffled.sequenceOrder = CCSequence.SequenceOrder.Random;
        Root(shuffled);
        // Seeding before the first step fixes the shuffle: with seed 3 the letters run a, c, b.
        Random.InitState(3);

        Engine.Step();

        Assert.Equal(new[] { "one", "two", "a", "c", "b" }, Lines());
        // TestFlag on a flag that was never set fails, so the sequence stops there and "never" is
        // not logged. The repeater, run once, passes that Failure up.
        Assert.Equal(Status.Failure, sequence.status);
        Assert.Equal(Status.Failure, root.status);
        // The random order leaves childNodes as built, a, b, c.
        Assert.Equal(letters, shuffled.childNodes);
        Assert.Equal(Status.Success, shuffled.status);
    }

    [Fact]
    public void SelectorAndDecoratorsTurnChildResultsAround()
    {
        var tree = new GameObject("Tree");
        var far = new GameObject("Far").transform;
        // Tree sits at the origin, so Far is 5 away (a 3-4-5 triangle), beyond 4.9, and the
        // proximity test fails.
        far.position = new Vector3(3, 4, 0);
        var proximity = tree.AddComponent<CCNodeTestProximity>();
        proximity.object1 = tree.transform;
        proximity.object2 = far;
        proximity.distance = 4.9f;
        var unset = TestFlag(tree, ScriptableObject.CreateInstance<Flag>());
        // The same failing flag node sits under both decorators. The inverter turns its Failure
        // into Success, and the succeeder reports Success whatever the child returned.
        var inverter = Decorate<CCInverter>(tree, unset);
        var succeeder = Decorate<CCSucceeder>(tree, unset);
        var selector = tree.AddComponent<CCSelector>();
        // The selector tries children until one succeeds: proximity fails, then the inverted
        // message logs and fails, then "picked" succeeds, so "skipped" never runs.
        selector.childNodes = new List<CCNode> { proximity, Decorate<CCInverter>(tree, Message(tree, "inverted")), Message(tree, "picked"), Message(tree, "skipped") };
        var root = Root(Sequence(tree, inverter, succeeder, selector));
        // A selector with no children has nothing that can succeed, so it fails.
        var emptyRoot = Root(tree.AddComponent<CCSelector>());

        Steps(2);

        Assert.Equal(new[] { "inverted", "picked" }, Lines());
        Assert.Equal(Status.Failure, proximity.status);
        Assert.Equal(Status.Success, inverter.status);
        Assert.Equal(Status.Success, succeeder.status);
        Assert.Equal(Status.Success, root.status);
        Assert.Equal(Status.Failure, emptyRoot.status);
    }

    [Fact]
    public void RepeatersRunTheirChildByMode()
    {
        var tree = new GameObject("Tree");
        var flag = ScriptableObject.CreateInstance<Flag>();
        flag.Value = true;
        // NumberOfTimes with 3 runs the message three times within the first step.
        var counted = Root(Message(tree, "tick"), RepeaterType.NumberOfTimes, 3);
        // Each J press lets this sequence pass once, and while the flag is true it succeeds and
        // repeats. At the third press the flag is false, so TestFlag fails and the repeater stops
        // with Failure, leaving "pass" logged three times.
        var untilFailure = Root(Sequence(tree, WaitForKey(tree, KeyCode.J), Message(tree, "pass"), TestFlag(tree, flag)), RepeaterType.UntilFailure);
        // Always restarts after each pass, so it logs once per J press and afterwards is back in
        // the key wait, reported as Paused.
        var always = Root(Sequence(tree, WaitForKey(tree, KeyCode.J), Message(tree, "again")), RepeaterType.Always);
        // startOnLoad is turned off after Root set it, so this tree never starts.
        Root(Message(tree, "idle")).startOnLoad = false;

        Engine.Step();
        Assert.Equal(3, Count("tick"));
        Assert.Equal(Status.Success, counted.status);

        PressAndStep(KeyCode.J);
        PressAndStep(KeyCode.J);
        flag.Value = false;
        PressAndStep(KeyCode.J);

        Assert.Equal(3, Count("pass"));
        Assert.Equal(Status.Failure, untilFailure.status);
        Assert.Equal(3, Count("again"));
        Assert.Equal(Status.Paused, always.status);
        Assert.Equal(0, Count("idle"));
    }

    [Fact]
    public void CompositeTakesChildrenFromCompositObjectsGameObject()
    {
        var steps = new GameObject("Steps");
        var first = Message(steps, "first");
        Message(steps, "second");
        var holder = Inactive("Holder");
        var sequence = Make<CCSequence>("Sequence", holder);
        // Children come from the GameObject of compositObject. Both messages on Steps therefore
        // run in the order they were added, and the inspector list, whose message is on Other, is
        // not used.
        sequence.compositObject = first;
        sequence.childNodes = new List<CCNode> { Message(new GameObject("Other"), "inspector") };
        // compositObject and childNodes are both set while Holder is inactive, before the
        // sequence's GameObject becomes active.
        holder.SetActive(true);
        Root(sequence);

        Engine.Step();

        Assert.Equal(new[] { "first", "second" }, Lines());
    }

    [Fact]
    public void StateMachineRunsSwitchedAndStackedStatesUntilTheStackIsEmpty()
    {
        var door = Walker("Door");
        var well = Walker("Well");
        var wait = Make<ExampleCCStateWait1>("Wait");
        wait.waitDuration = 0.5f;
        wait.nextState1 = door;
        wait.nextState2 = well;
        var switcher = Make<ExampleCCStateSwitch>("Switch");
        switcher.nextState = wait;
        var machine = Make<CCStateMachine>("Machine");
        machine.initialState = switcher;

        Engine.Step();
        // The machine has already been running with the switcher since the first step, so this
        // call only logs the warning seen in the expected lines, and Door is not started here.
        machine.StartFSM(door);
        // Wait1 waits 0.5 seconds before the walks. Each walker already stands at its target, so
        // each walk logs its start and then its arrival.
        Engine.Run(2);

        Assert.Equal(new[] { "A start", "Warning: Attempting to start a state machine that's already running.", "A end", "Waiting for 0.5 Seconds", "Walking to Door", "Arrived at Door", "Walking to Well", "Arrived at Well", "Walking to Door", "Arrived at Door" }, Lines());
        Assert.Equal(Status.Success, machine.status);
        Assert.Empty(machine.stateStack);
    }

    [Fact]
    public void WaitForStateMachineStartsItOnTheGivenStateAndWaits()
    {
        // This second machine, with no initial state and not kept from starting, gives the warning
        // that is the first expected line.
        Make<CCStateMachine>("Empty");
        var machine = Make<CCStateMachine>("Machine");
        // Kept from starting itself, so it runs only when the wait node starts it on the Gate
        // walker.
        machine.startOnLoad = false;
        var tree = new GameObject("Tree");
        var waitForMachine = tree.AddComponent<CCNodeWaitForStateMachine>();
        waitForMachine.stateMachine = machine;
        waitForMachine.initialState = Walker("Gate");
        var root = Root(Sequence(tree, waitForMachine, Message(tree, "machine done")));

        Steps(3);

        Assert.Equal(new[] { "Warning: Attempting to start a state machine with no states.", "Walking to Gate", "Arrived at Gate", "machine done" }, Lines());
        Assert.Equal(Status.Success, root.status);
    }

    [Fact]
    public void UtilityNodesDoTheirPartInASequence()
    {
        var tree = new GameObject("Tree");
        var raised = ScriptableObject.CreateInstance<GameEvent>();
        // Event and Response are set while Holder is inactive, before the listener's GameObject
        // becomes active.
        var listener = Make<GameEventListener>("Listener", Inactive("Holder"));
        listener.Event = raised;
        listener.Response.AddListener(() => Debug.Log("event raised"));
        listener.transform.parent.gameObject.SetActive(true);
        var onNode = tree.AddComponent<CCNodeEvent>();
        onNode.OnNode.AddListener(() => Debug.Log("node event"));
        var raise = tree.AddComponent<CCNodeRaiseGameEvent>();
        raise.gameEvent = raised;
        var flag = ScriptableObject.CreateInstance<Flag>();
        var setFlag = tree.AddComponent<CCNodeSetFlag>();
        setFlag.flag = flag;
        setFlag.setValue = true;
        var near = tree.AddComponent<CCNodeTestProximity>();
        near.object1 = tree.transform;
        // Near is a new GameObject at the origin, like Tree, so the two are at distance 0.
        near.object2 = new GameObject("Near").transform;
        var wait = tree.AddComponent<CCNodeWaitForSeconds>();
        wait.delay = 0.5f;
        var example = tree.AddComponent<ExampleCCNode1>();
        var root = Root(Sequence(tree, Message(tree, "hello"), onNode, raise, setFlag, TestFlag(tree, flag), near, wait, example, WaitForKey(tree, KeyCode.T), Message(tree, "done")));

        // The flag and proximity nodes log nothing, so only the message and the two events appear.
        // The 0.5 second wait has not ended, so example is still Inactive.
        Engine.Run(0.4f);
        Assert.Equal(new[] { "hello", "node event", "event raised" }, Lines());
        Assert.True(flag.Value);
        Assert.Equal(Status.Inactive, example.status);

        // 0.6 seconds have now passed, beyond the 0.5 second wait, so example has started and
        // stays Running until the test sets its nodeStatus.
        Engine.Run(0.2f);
        Assert.Equal(Status.Running, example.nodeStatus);
        Assert.Equal(Status.Running, example.status);
        example.nodeStatus = Status.Success;
        // After example succeeds, the sequence waits for T, so "done" is still missing.
        Steps(3);
        Assert.DoesNotContain("done", Lines());
        PressAndStep(KeyCode.T);

        Assert.Equal("done", Lines().Last());
        Assert.Equal(Status.Success, root.status);
    }

    [Fact]
    public void DisplayTextTypesOutFasterWhileContinueIsHeld()
    {
        var display = Make<CCNodeDisplayText>("Display");
        var label = Make<TextMeshProUGUI>("Label", display.gameObject);
        display.text = "Hello world";
        display.TextBeginning.AddListener(() => Debug.Log("begin"));
        display.TextCompleted.AddListener(() => Debug.Log("complete"));
        var root = Root(display);

        Steps(3);
        // The label holds the whole text at once, while maxVisibleCharacters shows how much of
        // "Hello world" (11 characters) is revealed: 4 after three steps.
        Assert.Equal("Hello world", label.text);
        Assert.Equal(4, label.maxVisibleCharacters);

        // Holding Jump makes GetButton true but never puts Jump down. It speeds the reveal, to all
        // 11 characters in two steps, without completing the text.
        Input.HoldButton("Jump", true);
        Steps(2);
        Assert.Equal(11, label.maxVisibleCharacters);

        Input.HoldButton("Jump", false);
        Steps(5);
        Assert.Equal(new[] { "begin" }, Lines());
        // PressButton puts Jump down for one frame, and only that completes the text after the
        // five idle steps.
        Input.PressButton("Jump");
        Engine.Step();

        Assert.Equal(new[] { "begin", "complete" }, Lines());
        Assert.Equal(Status.Success, root.status);
    }

    [Fact]
    public void WalkStateWalksToTargetThenJumpsAndLands()
    {
        var target = new GameObject("Target").transform;
        // The walker starts at the origin, 0.3 away along x.
        target.position = new Vector3(0.3f, 0, 0);
        var walk = Walker("Walker");
        walk.target = target;
        var body = walk.GetComponent<Rigidbody>();
        walk.jumpState = body.gameObject.AddComponent<ExampleCCStateJump1>();
        var machine = body.gameObject.AddComponent<CCStateMachine>();
        machine.initialState = walk;

        Steps(20);
        // After 20 steps the walker has reached x 0.3, to 4 decimal places, and is high in its
        // jump.
        Assert.Equal(0.3f, body.position.x, 4);
        Assert.True(body.position.y > 0.9f);

        Steps(20);
        // Twenty more steps bring it back to the ground, with y between 0 and 0.1.
        Assert.InRange(body.position.y, 0f, 0.1f);
        Assert.Equal(new[] { "Walking to Target", "Jump", "Arrived at Target" }, Lines());
        Assert.Equal(Status.Success, machine.status);
    }
}
