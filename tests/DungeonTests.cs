/*
 * Plays scripted dungeon runs through a behaviour tree driven by the turn controller and checks
 * the narration log, health and gold texts, item state and the hint box. Build wires a fresh
 * controller, hero, inventory, equipment cells and dungeon under a repeater that starts on load,
 * and the other helpers add items, weapons, armor, potions, enemies and sections before the first
 * engine step. RunUntil steps the engine until a condition holds and records each change of the
 * hint box into hintTrace. The static drops list, cleared in Build, gathers each loot container as
 * it wakes. Tests seed Unity's random generator so that rolls repeat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BrabeRa.CC;
using BrabeRa.CC.BehaviourTree;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Random = UnityEngine.Random;

public class DungeonTests : SceneTest
{
    /// <summary>
    /// Rebuilt by Build for each test; gives access to the texts, the dungeon, the hero and the
    /// equipment.
    /// </summary>
    TurnController turnController;
    CCRepeater repeater;
    Item gem;
    /// <summary>
    /// Sequence of hint-box states seen by RunUntil: the box text in brackets while shown, a dash
    /// while hidden, with a repeat of the last state skipped.
    /// </summary>
    string hintTrace = "";
    /// <summary>
    /// Static because the nested DropWatcher component has no reference to the test instance; Build
    /// clears it so counts start from zero.
    /// </summary>
    static readonly List<DropContainer> drops = new List<DropContainer>();

    // Collects the copies of the DropContainer prefab as they wake.
    class DropWatcher : MonoBehaviour
    {
        /// <summary>
        /// Records the DropContainer on its own object when that object wakes.
        /// </summary>
        void Awake()
        {
            drops.Add(GetComponent<DropContainer>());
        }
    }

    Hero Hero => turnController.hero;

    string Text => turnController.textMesh.text;

    [Fact]
    public void DungeonRun_StartFillsTheTextsAndSectionsRunInOrderToTheEnd()
    {
        Build(0.1f);
        // Health 15 of 20 reads 0.75 on the bar; after the Rat's 3 damage it reads 12 and 0.6.
        Hero.Health = 15;
        Hero.Gold = 2;
        // Under the hero, the map joins the hero's utility items, which the labyrinth section
        // uses.
        AddItem<UtilityItem>("Map", Hero.gameObject).utilityItemType = UtilityItemType.Map;
        MakeWeapon("Sword", turnController.equipGrid.weaponCell, 1, ElementType.None);
        // A null exploration type makes this a combat section with a Rat of 2 health and 3 damage.
        AddSection(null, MakeEnemy("Rat", 2, 3));
        AddSection(ExplorationType.Labyrinth);

        Engine.Step();
        Assert.StartsWith("Sir Roderick sets out toward the Crypt of Cinders.\n-- starting a dungeon sequence --", Text);
        Assert.Equal("Health: 15/20", turnController.healthText.text);
        Assert.Equal(0.75f, turnController.healthbar.value);
        Assert.Equal("Gold: 2", turnController.goldCount.text);

        RunUntil(() => turnController.dungeon.dungeonComplete);
        // Each milestone must be found, and its positions must already be in ascending order, so
        // sections ran in the order they were added.
        int[] order = new[] { "encounters a Rat", "Rat defeated!", "Section complete!", "winding labyrinth", "You produce a map", "You've finished the dungeon!" }.Select(line => Text.IndexOf(line)).ToArray();
        Assert.DoesNotContain(-1, order);
        Assert.Equal(order.OrderBy(index => index), order);
        Assert.EndsWith("\nYou've finished the dungeon!", Text);
        Assert.Equal(2, Regex.Matches(Text, "-- starting a dungeon sequence --").Count);
        Assert.Equal("Health: 12/20", turnController.healthText.text);
        Assert.Equal(0.6f, turnController.healthbar.value);
        // Starting gold 2 plus the Rat's 3 gold loot gives 5.
        Assert.Equal("Gold: 5", turnController.goldCount.text);
        Assert.Equal(CCNode.Status.Success, repeater.status);
    }

    [Fact]
    public void Combat_WeaponEquippedFromInventoryDoublesOnVulnerabilityBreaksArmorWearsAndLoots()
    {
        Build(0.1f);
        // Degrade chance 1, so the spear wears on its hits in this test.
        turnController.weaponDegradeChance = 1;
        // The spear starts in the inventory, not equipped, so the first round reports no weapon
        // and the slime keeps its 6 health.
        Weapon spear = MakeWeapon("Flame Spear", turnController.personalInventory, 3, ElementType.Fire);
        spear.CurrentDurability = 2;
        Enemy slime = MakeEnemy("Frost Slime", 6, 0, TargetType.Ground, ElementType.Fire);
        slime.armorLevel = 2;
        slime.armorDurability = 1;
        AddSection(null, slime);

        RunUntil(() => Text.Contains("You do not have a weapon equipped!"));
        Assert.DoesNotContain("attacks", Text);
        Assert.Equal(6, slime.Health);

        // Dropping the spear on the weapon cell at grid position 0,0 equips it.
        spear.Drop(turnController.equipGrid.weaponCell, new Vector2(0, 0));
        Assert.Same(spear, turnController.equipGrid.weaponCell.equippedItem);
        // The spear's 3 damage is boosted by the slime's Fire vulnerability, and armor of
        // durability 1 breaks on this hit.
        RunUntil(() => Text.Contains("Your attack breaks the Frost Slime's armor!"));
        Assert.Contains("Sir Roderick attacks Frost Slime with his Flame Spear.", Text);
        Assert.Contains("The Frost Slime is vulnerable to Fire and takes additional damage!", Text);
        Assert.Contains("- Frost Slime takes 6 points of damage!", Text);
        Assert.Contains("Your Flame Spear suffers 1 point of durability damage.", Text);
        Assert.Equal(1, slime.Health);

        // Durability 2 losing a point per hit breaks the spear on the second hit; the kill pays 3
        // gold and spawns one loot copy holding the Gem.
        RunUntil(() => turnController.dungeon.dungeonComplete);
        Assert.Contains("Your Flame Spear has broken!", Text);
        Assert.Equal(0, spear.CurrentDurability);
        Assert.Contains("Frost Slime defeated!\n3 gold added to inventory!", Text);
        Assert.Equal(3, Hero.Gold);
        Assert.Equal("Gold: 3", turnController.goldCount.text);
        // Unity's overloaded == reports a destroyed object as null.
        Assert.True(slime == null);
        DropContainer drop = Assert.Single(drops);
        Assert.NotSame(turnController.dropContainer, drop);
        Assert.Equal("Gem", Assert.Single(drop.currentItems).name);
    }

    [Fact]
    public void Combat_EnemyHitsThroughShieldThenArmorAndPotionsSaveTheHeroUntilHeDies()
    {
        Build(4);
        Hero.Health = 5;
        EquipGrid equipGrid = turnController.equipGrid;
        // Shield level 1 with durability 1 and armor level 2 with durability 3 take the Goblin's
        // blows before they break.
        Armor shield = MakeArmor("Wooden Shield", equipGrid.ShieldCell, 1, 1);
        Armor armor = MakeArmor("Leather Armor", equipGrid.armorCell, 2, 3);
        AddItem<Consumable>("Bread", turnController.personalInventory.gameObject);
        Consumable firstPotion = MakePotion();
        Consumable secondPotion = MakePotion();
        // Damage taken, 1 + 2 + three hits of 4 = 15, equals the starting 5 health plus two
        // potions of 5, so health ends at 0.
        AddSection(null, MakeEnemy("Goblin", 9, 4));

        RunUntil(() => Log.Contains("YOU DIED"));
        Assert.Contains("You do not have a weapon equipped!", Text);
        Assert.Contains("Your Wooden Shield has broken!", Text);
        Assert.Contains("Your Leather Armor suffers 2 point of durability damage.", Text);
        Assert.Contains("- Sir Roderick takes 1 points of damage!", Text);
        Assert.Contains("Your Leather Armor has broken!", Text);
        Assert.Contains("- Sir Roderick takes 2 points of damage!", Text);
        Assert.Equal(3, Regex.Matches(Text, "takes 4 points").Count);
        Assert.Equal(0, shield.CurrentDurability);
        Assert.True(armor.CurrentDurability <= 0);
        // Both potions are used up and destroyed, while the Bread stays as the only item in the
        // inventory.
        Assert.True(firstPotion == null && secondPotion == null);
        Assert.Single(turnController.personalInventory.currentItems);
        Assert.Equal(0, Hero.Health);
        Assert.Equal("Health: 0/20", turnController.healthText.text);
        // The first break hint has fixed wording; the later break, near-death and potion hints may
        // use any of several phrasings.
        Assert.Contains("[Heads up: one of your equipment items just broke! Replace it ASAP!]", hintTrace);
        Assert.Matches(@"\[(Another piece|Look out|Your gear broke again)", hintTrace);
        Assert.Contains("[Hey! Be careful!  You almost died just now!]", hintTrace);
        Assert.Matches(@"\[(Just in time|Consider yourself|You're still alive|Potion used)", hintTrace);
    }

    [Fact]
    public void Exploration_TorchAndMapClearTheWayElseFallsInDarknessAndAnArmoredFightInTheLabyrinth()
    {
        Build(0.1f);
        // Seed 6: the darkness without a torch rolls three falls in a row.
        Random.InitState(6);
        AddItem<UtilityItem>("Torch", Hero.gameObject).utilityItemType = UtilityItemType.Torch;
        AddItem<UtilityItem>("Map", Hero.gameObject).utilityItemType = UtilityItemType.Map;
        MakeWeapon("Sword", turnController.equipGrid.weaponCell, 5, ElementType.None);
        Enemy minotaur = MakeEnemy("Minotaur", 5, 0);
        // Both armor level and armor durability are 6.
        minotaur.armorLevel = minotaur.armorDurability = 6;
        AddSection(ExplorationType.Darkness);
        AddSection(ExplorationType.Darkness);
        AddSection(ExplorationType.Labyrinth);
        AddSection(ExplorationType.Labyrinth, minotaur);
        // The background's shared material; its texture offset shows whether the background
        // scrolls.
        Material material = turnController.background.GetComponent<SpriteRenderer>().sharedMaterial;

        RunUntil(() => Text.Contains("near total darkness"));
        Engine.Run(0.2f);
        // While exploring, the walking knight is shown, the combat stance is hidden, and the
        // offset has moved.
        Assert.True(turnController.knightAnimWalk.activeSelf && !turnController.knightAnimCombatStance.activeSelf);
        Assert.True(material.GetTextureOffset("_MainTex").x > 0);

        RunUntil(() => turnController.dungeon.dungeonComplete);
        // The first darkness uses the torch; the second finds none, so the seeded rolls give three
        // falls before a light source is found.
        Assert.Contains("You produce a torch from your inventory, and set it alight.", Text);
        Assert.Single(Regex.Matches(Text, "didn't bring a torch!"));
        MatchCollection falls = Regex.Matches(Text, @"You take (\d) points of damage\.");
        Assert.Equal(3, falls.Count);
        Assert.Contains("\nLuckily, you stumble upon a light source", Text);
        // Health ends at 20 minus the sum of the three fall damages parsed from the log.
        Assert.Equal(20 - falls.Sum(fall => int.Parse(fall.Groups[1].Value)), Hero.Health);
        Assert.Contains("Your map is used up.", Text);
        Assert.Contains("didn't bring a map!", Text);
        Assert.Contains("While lost in the labyrinth, you encounter an enemy!\nSir Roderick encounters a Minotaur", Text);
        Assert.Equal(2, Regex.Matches(Text, "Minotaur takes 5 points").Count);
        Assert.EndsWith("Minotaur defeated!\n3 gold added to inventory!\nSection complete!\nYou've finished the dungeon!", Text);
        // Index 3 is the second labyrinth, whose one failed attempt without a map led to the
        // Minotaur encounter.
        Assert.Equal(1, turnController.dungeon.DungeonSections[3].failedExplorationCount);
        // Both the torch and the map are used up.
        Assert.Empty(Hero.utilityItems);
        Assert.True(minotaur == null);
        // After the last fight the combat stance shows and the offset stays fixed over another 0.2
        // seconds.
        Assert.True(!turnController.knightAnimWalk.activeSelf && turnController.knightAnimCombatStance.activeSelf);
        float offset = material.GetTextureOffset("_MainTex").x;
        Engine.Run(0.2f);
        Assert.Equal(offset, material.GetTextureOffset("_MainTex").x);
    }

    [Fact]
    public void Hints_BetterWeaponOncePerEnemyNameAndLootHintOnlyWhenNoHintShows()
    {
        Build(4);
        turnController.weaponDegradeChance = -1;
        MakeWeapon("Sword", turnController.equipGrid.weaponCell, 5, ElementType.None);
        // The Flame Spear hits flying targets and deals Fire, so it beats the Sword against the
        // Cave Bat and the Frost Slime but not against the Rat.
        MakeWeapon("Flame Spear", turnController.personalInventory, 5, ElementType.Fire, TargetType.Flying);
        AddSection(null, MakeEnemy("Cave Bat", 1, 0, TargetType.Flying), MakeEnemy("Frost Slime", 1, 0, TargetType.Ground, ElementType.Fire), MakeEnemy("Cave Bat", 1, 0, TargetType.Flying), MakeEnemy("Rat", 1, 0));

        // Also waits for the hint box to close, so the trace ends with a dash.
        RunUntil(() => turnController.dungeon.dungeonComplete && !turnController.gremlinHintActive);
        // The second Cave Bat adds no entry because that name was already hinted about.
        Assert.Equal(new[] { "Cave Bat", "Frost Slime" }, turnController.enemiesHintedAbout);
        Assert.Contains("--- checked and found no better weapon ---", Log);
        Assert.Equal(2, Regex.Matches(hintTrace, @"\[Hey! Listen!\]\[You have a better weapon in your inventory for this enemy!\]").Count);
        // The trace holds one loot hint, the giggle hint and one shown box with empty text.
        Assert.Single(Regex.Matches(hintTrace, @"\[Look! That monster dropped a loot item!"));
        Assert.Contains("[(hehehe!)]-", hintTrace);
        Assert.Single(Regex.Matches(hintTrace, @"-\[\]-"));
        Assert.EndsWith("-", hintTrace);
        Assert.Equal(4, drops.Count);
        Assert.Equal(6, Regex.Matches(Text, "slashes with its claws").Count);
    }

    void Build(float timeStep)
    {
        // Clears the static drops and reseeds, so each test starts from the same random state.
        drops.Clear();
        Random.InitState(1);
        // The gem, the gold item and the loot container under this object are the templates that
        // copies are made from.
        GameObject prefabs = Inactive("Prefabs");
        gem = AddItem<Item>("Gem", prefabs);
        DropContainer dropContainer = Make<DropContainer>("Loot", prefabs);
        dropContainer.gameObject.AddComponent<DropWatcher>();
        dropContainer.width = 2;
        dropContainer.height = 1;

        turnController = Make<TurnController>("TurnController");
        turnController.timeStep = timeStep;
        turnController.dropContainer = dropContainer;
        turnController.textMesh = Make<TextMeshProUGUI>("Log");
        turnController.healthText = Make<TextMeshProUGUI>("Health");
        turnController.goldCount = Make<TextMeshProUGUI>("Gold");
        turnController.healthbar = Make<Slider>("Health Bar");
        turnController.gremlinHintText = Make<TextMeshProUGUI>("Gremlin");
        // The hint text's own object is the hint box, so RunUntil reads visibility and text from
        // the same object; it starts hidden.
        turnController.gremlinHintBox = turnController.gremlinHintText.gameObject;
        turnController.gremlinHintBox.SetActive(false);
        turnController.background = Make<ScrollTexture>("Background");
        turnController.background.GetComponent<SpriteRenderer>().sharedMaterial = new Material();
        // Walk animation starts inactive and the combat stance active; exploration swaps them.
        turnController.knightAnimWalk = Inactive("Knight Walk");
        turnController.knightAnimCombatStance = new GameObject("Knight Combat Stance");

        PlayerInventory inventory = Make<PlayerInventory>("Personal Inventory");
        inventory.width = 6;
        inventory.height = 3;
        inventory.goldPrefab = AddItem<Item>("Gold", prefabs);
        turnController.personalInventory = inventory;
        Hero hero = Make<Hero>("Hero");
        hero.HeroName = "Sir Roderick";
        hero.HealthMax = 20;
        hero.Health = 20;
        hero.heroGraphic = hero.gameObject.AddComponent<SpriteRenderer>();
        hero.playerInventory = inventory;
        turnController.hero = hero;

        EquipGrid equipGrid = Make<EquipGrid>("Equipment");
        EquipCell[] cells = new[] { "Weapon", "Armor", "Shield", "Accessory" }.Select(name => Make<EquipCell>(name, equipGrid.gameObject)).ToArray();
        // Every equipment cell is a 1 by 1 grid.
        Array.ForEach(cells, cell => cell.width = cell.height = 1);
        (equipGrid.weaponCell, equipGrid.armorCell, equipGrid.ShieldCell, equipGrid.AccessoryCell) = (cells[0], cells[1], cells[2], cells[3]);
        turnController.equipGrid = equipGrid;

        turnController.dungeon = Make<Dungeon>("Dungeon");
        turnController.dungeon.DungeonName = "Crypt of Cinders";
        NodeDungeonSequence sequence = Make<NodeDungeonSequence>("Dungeon Sequence");
        sequence.turnController = turnController;
        sequence.dungeon = turnController.dungeon;
        // The repeater runs the dungeon sequence once and starts on load, so the first engine step
        // begins the run; its status is Success once the run completes.
        repeater = Make<CCRepeater>("Run");
        repeater.startOnLoad = true;
        repeater.repeaterType = CCRepeater.RepeaterType.NumberOfTimes;
        repeater.repeatTimes = 1;
        repeater.childNode = sequence;
    }

    void RunUntil(Func<bool> condition)
    {
        // Stops at 120 seconds of game time so a stalled run fails the assertion below instead of
        // looping for ever.
        while (!condition() && Time.time < 120)
        {
            Engine.Step();
            string state = turnController.gremlinHintBox.activeSelf ? "[" + turnController.gremlinHintText.text + "]" : "-";
            // Appends the state only if the trace does not already end with it, so a hint shown
            // over many steps is recorded once.
            hintTrace += hintTrace.EndsWith(state) ? "" : state;
        }
        Assert.True(condition());
    }

    void AddSection(ExplorationType? exploration, params Enemy[] enemies)
    {
        // A null exploration gives a combat section; otherwise an exploration section, which still
        // carries any given enemies, as the Minotaur labyrinth shows.
        DungeonSectionType type = exploration == null ? DungeonSectionType.Combat : DungeonSectionType.Exploration;
        turnController.dungeon.DungeonSections.Add(new DungeonSection { sectionType = type, explorationType = exploration ?? default, enemies = enemies.ToList() });
    }

    /// <summary>
    /// Names the item and adds it to the parent's inventory grid if the parent has one; a utility
    /// item placed on the hero also joins the hero's utilityItems.
    /// </summary>
    static T AddItem<T>(string name, GameObject parent) where T : Item
    {
        T item = Make<T>(name, parent);
        item.ItemName = name;
        item.gameObject.AddComponent<ItemInteractions>();
        parent.GetComponent<InventoryGrid>()?.AddItems(item);
        if (item is UtilityItem utilityItem && parent.GetComponent<Hero>() is Hero hero)
        {
            hero.utilityItems.Add(utilityItem);
        }
        return item;
    }

    static Weapon MakeWeapon(string name, InventoryGrid grid, int damage, ElementType element, TargetType hits = TargetType.Ground)
    {
        Weapon weapon = AddItem<Weapon>(name, grid.gameObject);
        // Fixed damage with min equal to max, durability 10, and Ground among its target types
        // besides the given one.
        weapon.damageMin = weapon.damageMax = damage;
        weapon.CurrentDurability = 10;
        weapon.elementTypes.Add(element);
        weapon.hitsTargetTypes.AddRange(new[] { TargetType.Ground, hits });
        return weapon;
    }

    static Armor MakeArmor(string name, EquipCell cell, int armorLevel, int durability)
    {
        Armor armor = AddItem<Armor>(name, cell.gameObject);
        armor.armorLevel = armorLevel;
        armor.CurrentDurability = durability;
        return armor;
    }

    Consumable MakePotion()
    {
        Consumable potion = AddItem<Consumable>("Health Potion", turnController.personalInventory.gameObject);
        potion.ConsumableType = ConsumableType.Potion_Health;
        potion.StatValue = 5;
        return potion;
    }

    /// <summary>
    /// Every enemy has fixed damage, claws that "slashes with", 3 gold and the gem prefab as loot,
    /// so Build must have set gem first.
    /// </summary>
    Enemy MakeEnemy(string name, int health, int damage, TargetType targetType = TargetType.Ground, params ElementType[] vulnerabilities)
    {
        Enemy enemy = Make<Enemy>(name);
        enemy.EnemyName = name;
        enemy.Health = health;
        enemy.damageMin = enemy.damageMax = damage;
        enemy.targetType = targetType;
        enemy.vulnerabilities = vulnerabilities;
        enemy.weaponName = "claws";
        enemy.weaponAttackDescription = "slashes with";
        enemy.lootGold = 3;
        enemy.lootItems.Add(gem);
        enemy.enemyRenderer = enemy.gameObject.AddComponent<SpriteRenderer>();
        return enemy;
    }
}
