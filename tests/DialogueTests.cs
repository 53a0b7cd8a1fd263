/*
 * Drives the dialogue system through scripted scenes and checks what the display, flags, log and
 * character hooks show at each step. Small helpers build sets inside one container and characters
 * whose enter, exit, start and stop hooks append to a shared list. A further helper builds a
 * processor wired to a display, which starts its starting set on load. Each test then advances the
 * engine step by step, with Continue pressing the jump button between lines, and compares text,
 * reply buttons and the recorded hook order with expected values. The last test checks that game
 * events and flags reach listeners only while their holder is active.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using BrabeRa.Dialogue;
using BrabeRa.EventFlags;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

public class DialogueTests : SceneTest
{
    /// <summary>
    /// Builds one line in scene "s"; actions packs several name[argument] tokens into one string,
    /// as in flag[met]debugMessage[checkpoint]replies[2].
    /// </summary>
    static DialogueLine Line(string setID, string actions, string character, string text)
    {
        return new DialogueLine { sceneID = "s", setID = setID, actions = actions, character = character, text = text };
    }

    /// <summary>
    /// The uniqueID is "s-" plus setID. The set is linked back to the container and registered in
    /// its collection, so goto[foe] in another set of the same container can reach it.
    /// </summary>
    static DialogueSet Set(DialogueContainer container, string setID, params DialogueLine[] lines)
    {
        var set = ScriptableObject.CreateInstance<DialogueSet>();
        set.uniqueID = "s-" + setID;
        set.sceneID = "s";
        set.setID = setID;
        set.dialogueContainer = container;
        set.lines.AddRange(lines);
        container.collection.Add(set);
        return set;
    }

    /// <summary>
    /// The display name is the upper-cased name, so the name box shows HERO for hero. Each of the
    /// four UnityEvents appends "name enter", "name exit", "name start" or "name stop" to the
    /// shared list, from which the first test reads the order of the processor's calls.
    /// </summary>
    static CharacterID Character(string name, List<string> events, DialogueDisplay display)
    {
        var character = ScriptableObject.CreateInstance<CharacterID>();
        character.name = name;
        character.displayName = name.ToUpper();
        var hooks = new DialogueDisplay.CharacterEvent { character = character, EnterEvent = new UnityEvent(), ExitEvent = new UnityEvent(), StartTalkingEvent = new UnityEvent(), StopTalkingEvent = new UnityEvent() };
        hooks.EnterEvent.AddListener(() => events.Add(name + " enter"));
        hooks.ExitEvent.AddListener(() => events.Add(name + " exit"));
        hooks.StartTalkingEvent.AddListener(() => events.Add(name + " start"));
        hooks.StopTalkingEvent.AddListener(() => events.Add(name + " stop"));
        display.characterEvents.Add(hooks);
        return character;
    }

    /// <summary>
    /// The button made under the inactive prefabs object is the template for reply buttons and
    /// carries the Text label they show. The character and flag collections start empty.
    /// startOnLoad lets the starting set begin on the first engine step without a StartDialogueSet
    /// call.
    /// </summary>
    static DialogueProcessorBasic Processor(DialogueSet start)
    {
        var display = Make<DialogueDisplay>("display");
        display.dialogueBox = new GameObject("box");
        display.textObject = Make<Text>("text");
        display.nameObject = Make<Text>("name");
        var button = Make<Button>("button", Inactive("prefabs"));
        Make<Text>("label", button.gameObject);
        display.buttonPrefab = button;
        display.buttonPanel = new GameObject("panel").transform;
        var processor = Make<DialogueProcessorBasic>("processor");
        processor.textDisplayer = display;
        processor.characterCollection = ScriptableObject.CreateInstance<CharacterCollection>();
        processor.flagCollection = ScriptableObject.CreateInstance<FlagCollection>();
        processor.startingDialogue = start;
        processor.startOnLoad = true;
        return processor;
    }

    /// <summary>
    /// Presses jump, then steps twice before the caller reads the display; the tests expect the
    /// next line to be shown by then.
    /// </summary>
    static void Continue()
    {
        Input.PressButton("Jump");
        Engine.Step();
        Engine.Step();
    }

    [Fact]
    public void DialogueShowsSpeakersRepliesAndCharacterEvents()
    {
        var container = ScriptableObject.CreateInstance<DialogueContainer>();
        var intro = Set(container, "intro",
            Line("intro", "enter[hero]", "hero", "Hello"),
            Line("", "flag[met]debugMessage[checkpoint]replies[2]", "guard", "Who are you?"),
            Line("", "goto[foe]", "", "A foe"),
            Line("", "goto[friend]", "", "A friend"));
        Set(container, "foe", Line("foe", "", "guard", "Begone"));
        Set(container, "friend", Line("friend", "emote[happy]animation[wave]exit[guard]", "hero", "Welcome"));
        var processor = Processor(intro);
        var display = processor.textDisplayer;
        var events = new List<string>();
        var hero = Character("hero", events, display);
        var guard = Character("guard", events, display);
        processor.characterCollection.collection.AddRange(new[] { hero, guard });
        // Runs the serialization callback by hand, because the list is filled in code; lines name
        // their speakers as hero and guard, and the processor resolves those names through this
        // collection.
        processor.characterCollection.OnAfterDeserialize();
        // Two portraits: the first line shows index 0, and emote[happy] on the Welcome line
        // switches to index 1.
        hero.portraits.AddRange(new[] { new Sprite(), new Sprite() });
        hero.animator = Make<Animator>("heroBody");

        Engine.Step();
        Assert.True(display.dialogueBox.activeSelf);
        Assert.Equal("HERO", display.nameObject.text);
        Assert.Equal("Hello", display.textObject.text);
        Assert.Same(hero.portraits[0], hero.GetPortrait());

        // The second line sets flag met and logs checkpoint. replies[2] turns the next two lines
        // into buttons labelled A foe and A friend instead of showing them as text.
        Continue();
        Assert.Equal("GUARD", display.nameObject.text);
        Assert.Equal("Who are you?", display.textObject.text);
        Assert.True(processor.flagCollection.GetFlag("met"));
        Assert.Contains("checkpoint", Log);
        var panel = display.buttonPanel;
        Assert.True(panel.gameObject.activeSelf);
        Assert.Equal(new[] { "A foe", "A friend" }, Enumerable.Range(0, panel.childCount).Select(i => panel.GetChild(i).GetComponentInChildren<Text>().text));

        // Clicking the second button follows goto[friend]; after three steps the panel has lost
        // its buttons, is hidden and the friend set's line is shown.
        panel.GetChild(1).GetComponent<Button>().onClick.Invoke();
        Engine.Step();
        Engine.Step();
        Engine.Step();
        Assert.Equal(0, panel.childCount);
        Assert.False(panel.gameObject.activeSelf);
        Assert.Equal("Welcome", display.textObject.text);
        Assert.Same(hero.portraits[1], hero.GetPortrait());
        // animation[wave] on the same line sets the wave bool on the hero's animator.
        Assert.True(hero.animator.GetBool("wave"));

        // Continuing past the friend set's only line ends the dialogue, so the box hides and the
        // end is logged.
        Continue();
        Assert.False(display.dialogueBox.activeSelf);
        Assert.Contains("Done with dialogue", Log);
        // Trace: enter[hero] opens, talk hooks switch between hero and guard as speakers change,
        // exit[guard] fires on the Welcome line, and ending the dialogue fires hero exit and then
        // guard exit once more.
        Assert.Equal("hero enter,hero start,hero stop,guard start,hero start,guard stop,guard exit,hero exit,guard exit", string.Join(",", events));
    }

    [Fact]
    public void DialogueFlowActionsPauseShuffleAndEnqueue()
    {
        // Fixed seed, so random[] produces the same order on every run.
        Random.InitState(2);
        var container = ScriptableObject.CreateInstance<DialogueContainer>();
        var main = Set(container, "main",
            Line("main", "flag[met]unflag[met]if[met|secret]bogus[x]", "", ""),
            Line("", "pause[1]", "", "First"),
            Line("", "flag[met]if[met|secret]", "", ""),
            Line("", "", "", "Never"));
        Set(container, "secret",
            Line("secret", "random[]", "", "1"),
            Line("", "", "", "2"),
            Line("", "", "", "3"),
            Line("", "", "", "4"));
        var extra = Set(container, "extra", Line("", "goto[nowhere]", "", "5"), Line("", "", "", "Lost"));
        var processor = Processor(main);
        var display = processor.textDisplayer;

        // Line one sets and then clears met, so if[met|secret] does not jump; bogus is logged as
        // unknown and the text stays empty until past the one second of pause[1].
        Engine.Run(0.5f);
        Assert.Equal("", display.textObject.text);
        Assert.Contains("Action bogus not found", Log);
        // The First line has no character, so the name box is empty.
        Engine.Run(0.6f);
        Assert.Equal("First", display.textObject.text);
        Assert.Equal("", display.nameObject.text);

        // A second start while a set runs only logs a warning.
        processor.StartDialogueSet(main);
        Assert.Contains("Warning: Trying to start a dialogue while a dialogue is already running!", Log);

        // EndWaiting releases First; the next line sets met, so if[met|secret] jumps to the secret
        // set and Never is not shown.
        display.EndWaiting();
        Engine.Step();
        Engine.Step();
        // random[] on the secret set's first line shuffles the lines after it.
        Assert.Equal("1", display.textObject.text);
        // The enqueued set runs once secret ends; its goto[nowhere] finds no set and logs so, and
        // one more Continue after 5 closes the box.
        processor.EnqueueDialogue(extra);
        var shown = new List<string>();
        for (int i = 0; i < 4; i++)
        {
            Continue();
            shown.Add(display.textObject.text);
        }
        Assert.Equal("5", shown[3]);
        // Sorted, the first three must equal 2, 3, 4, while their shown order must differ, which
        // proves the shuffle took place.
        Assert.Equal(new[] { "2", "3", "4" }, shown.Take(3).OrderBy(text => text));
        Assert.NotEqual(new[] { "2", "3", "4" }, shown.Take(3));
        Assert.Contains("Dialogue set nowhere not found!", Log);

        Continue();
        Assert.False(display.dialogueBox.activeSelf);
    }

    [Fact]
    public void SpeakerLinksVariationsSpawnsAndAnimates()
    {
        var body = Make<Animator>("body", Inactive("prefabs"));
        var variation = ScriptableObject.CreateInstance<SpeakerVariation>();
        var speaker = ScriptableObject.CreateInstance<Speaker>();
        speaker.name = "knight";
        speaker.variations.Add(variation);
        // OnEnable is non-public, so reflection calls it; it links the variation back to the
        // speaker.
        typeof(Speaker).GetMethod("OnEnable", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(speaker, null);
        Assert.Same(speaker, variation.speaker);

        var spawnPoint = new GameObject("spawn").transform;
        spawnPoint.position = new Vector3(1, 2, 3);
        // Without a prefab nothing spawns and the speaker's name is logged.
        Assert.Null(speaker.SpawnCharacter(spawnPoint));
        Assert.Contains("knight prefab not assigned!", Log);

        speaker.characterPrefab = body.gameObject;
        // The clone takes the spawn point's position and is active even though its prefab lies
        // under the inactive prefabs object.
        var spawned = speaker.SpawnCharacter(spawnPoint);
        Assert.Equal("body(Clone)", spawned.name);
        Assert.Equal(spawnPoint.position, spawned.transform.position);
        Assert.True(spawned.activeInHierarchy);
        // The bool is set on the spawned copy's Animator only, not on the prefab's.
        speaker.TriggerAnimation("bow");
        Assert.True(spawned.GetComponent<Animator>().GetBool("bow"));
        Assert.False(body.GetBool("bow"));

        var character = ScriptableObject.CreateInstance<CharacterID>();
        // A CharacterID returns itself as its ID and spawns its own separate copy of the same
        // prefab.
        Assert.Same(character, character.GetCharacterID());
        character.characterPrefab = body.gameObject;
        var spawnedCharacter = character.SpawnCharacter(spawnPoint);
        Assert.NotSame(spawned, spawnedCharacter);
        Assert.Equal(spawnPoint.position, spawnedCharacter.transform.position);
        Assert.NotNull(spawnedCharacter.GetComponent<Animator>());
    }

    [Fact]
    public void GameEventsAndFlagsReachEnabledListeners()
    {
        var gameEvent = ScriptableObject.CreateInstance<GameEvent>();
        var flag = ScriptableObject.CreateInstance<Flag>();
        flag.name = "door";
        // Listeners sit under an inactive holder and are activated only after their event and
        // responses are assigned.
        var holder = Inactive("listeners");
        var listener = Make<GameEventListener>("listener", holder);
        listener.Event = gameEvent;
        var flagListener = Make<FlagEventListener>("flagListener", holder);
        flagListener.Event = flag;
        var heard = new List<string>();
        listener.Response.AddListener(() => heard.Add("event"));
        flagListener.FlagBecomesTrue.AddListener(() => heard.Add("true"));
        flagListener.FlagBecomesFalse.AddListener(() => heard.Add("false"));
        holder.SetActive(true);

        // Expected trace: Raise gives event, true then false give true and false, and
        // SetFlag("door") through the collection reaches the same Flag asset and gives true again.
        gameEvent.Raise();
        flag.Value = true;
        flag.Value = false;
        var flags = ScriptableObject.CreateInstance<FlagCollection>();
        flags.collection.Add(flag);
        flags.OnAfterDeserialize();
        flags.SetFlag("door", true);
        Assert.Equal("event,true,false,true", string.Join(",", heard));
        Assert.True(flags.GetFlag("door"));
        // An unknown name reads as false; after SetFlag it reads true, yet the list still holds
        // only door.
        Assert.False(flags.GetFlag("window"));
        flags.SetFlag("window", true);
        Assert.True(flags.GetFlag("window"));
        Assert.Single(flags.collection);

        // With the holder inactive, neither the raise nor the change of door back to false reaches
        // the listeners, so the count stays at four.
        holder.SetActive(false);
        gameEvent.Raise();
        flag.Value = false;
        Assert.Equal(4, heard.Count);
    }
}
