/*
 * Runs the dungeon without a window. Main registers BuildDungeonScene as the builder for the scene
 * named Dungeon and loads it. It then steps the engine one frame at a time, echoing new log text
 * and new gremlin hints to the console, until the dungeon reports completion or the time limit
 * passes. The builder wires the whole object graph under an inactive root and keeps the turn
 * controller and dungeon in static fields, which Main polls.
 */
using System;
using System.Collections.Generic;
using BrabeRa.CC.BehaviourTree;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The host's part: builds the scene "Dungeon" in code, as the Unity scene would hold it, loads it
/// from the build's scene list and steps frames until the dungeon is complete, printing the log
/// and the gremlin's hints as they appear.
/// </summary>
public static class Program
{
    /// <summary>
    /// Seconds of simulated Time.time after which Main stops stepping, even if the dungeon is not
    /// complete.
    /// </summary>
    const float TimeLimit = 900f;

    /// <summary>
    /// These three are null until the scene's builder has run, so Main reads them only after
    /// Engine.Step.
    /// </summary>
    static TurnController turnController;
    static Dungeon dungeon;
    static GameObject prefabs;

    public static void Main()
    {
        // The key must match the name passed to LoadScene on the next line.
        SceneManager.scenesInBuild["Dungeon"] = BuildDungeonScene;
        SceneManager.LoadScene("Dungeon");

        // Count of log characters already written, so each frame prints only the text appended
        // since.
        int printed = 0;
        // Last hint echoed; the same hint is printed again only after a different one has
        // appeared.
        string hint = "";
        do
        {
            // Each pass is one frame, and the do-while runs one frame before either exit condition
            // is checked.
            Engine.Step();
            string log = turnController.textMesh.text;
            if (log.Length > printed)
            {
                // For example, log "A\nB" with printed 1 gives "\nB", which is trimmed to "B" and
                // written as "B\n"; printed then becomes 3.
                Console.Write(log.Substring(printed).TrimStart('\n') + "\n");
                printed = log.Length;
            }
            // The hint box is the hint text's own GameObject, so its activeSelf decides whether a
            // hint counts as shown.
            if (turnController.gremlinHintBox.activeSelf && turnController.gremlinHintText.text != "" && turnController.gremlinHintText.text != hint)
            {
                hint = turnController.gremlinHintText.text;
                Console.WriteLine("  [gremlin] " + hint);
            }
        }
        while (!dungeon.dungeonComplete && Time.time < TimeLimit);

        Console.WriteLine(turnController.healthText.text);
        Console.WriteLine(turnController.goldCount.text);
    }

    static void BuildDungeonScene()
    {
        // The root stays inactive until the end. Engine.Refresh sends Awake and OnEnable only to
        // objects active in hierarchy, so no script sees fields that are still unset.
        var scene = new GameObject("Dungeon");
        scene.SetActive(false);
        // Templates sit under a second inactive parent, so they never get Awake or Start. The loot
        // template's timed self-destroy in Start therefore never fires.
        prefabs = new GameObject("Prefabs");
        prefabs.transform.SetParent(scene.transform);
        prefabs.SetActive(false);

        var gold = MakeItem<Item>("Gold", prefabs, 1);
        var bone = MakeItem<Item>("Bone", prefabs, 2);
        var gem = MakeItem<Item>("Gem", prefabs, 10);
        var dropContainer = Make<DropContainer>("Loot", prefabs);
        // Two cells, so SpawnItem returns false once currentItems reaches width * height = 2.
        dropContainer.width = 2;
        dropContainer.height = 1;

        turnController = Make<TurnController>("TurnController", scene);
        turnController.textMesh = Make<TextMeshProUGUI>("Log", scene);
        turnController.healthbar = Make<Slider>("Health Bar", scene);
        turnController.healthText = Make<TextMeshProUGUI>("Health", scene);
        turnController.goldCount = Make<TextMeshProUGUI>("Gold", scene);
        turnController.gremlinHintText = Make<TextMeshProUGUI>("Gremlin Text", scene);
        // The box is the text object itself and starts inactive, so Main prints no hint until
        // something activates it.
        turnController.gremlinHintBox = turnController.gremlinHintText.gameObject;
        turnController.gremlinHintBox.SetActive(false);
        turnController.background = Make<ScrollTexture>("Background", scene);
        turnController.background.GetComponent<SpriteRenderer>().sharedMaterial = new Material();
        turnController.knightAnimWalk = new GameObject("Knight Walk");
        turnController.knightAnimWalk.transform.SetParent(scene.transform);
        turnController.knightAnimWalk.SetActive(false);
        turnController.knightAnimCombatStance = new GameObject("Knight Combat Stance");
        turnController.knightAnimCombatStance.transform.SetParent(scene.transform);
        turnController.dropContainer = dropContainer;

        var inventory = Make<PlayerInventory>("Personal Inventory", scene);
        // 6 by 3 gives 18 cells. AddItem below places each item at a given cell without consulting
        // CanAddItem.
        inventory.width = 6;
        inventory.height = 3;
        inventory.goldPrefab = gold;
        var spear = MakeItem<Weapon>("Flame Spear", inventory.gameObject, 8);
        // Passing Flying here, with Ground always added by SetWeapon, lets the spear hit both
        // target types.
        SetWeapon(spear, 2, 6, ElementType.Fire, TargetType.Flying);
        inventory.AddItem(new Vector2(0, 0), spear);
        var potion = MakeItem<Consumable>("Health Potion", inventory.gameObject, 5);
        potion.ConsumableType = ConsumableType.Potion_Health;
        potion.StatValue = 10;
        inventory.AddItem(new Vector2(1, 0), potion);
        turnController.personalInventory = inventory;

        var hero = Make<Hero>("Hero", scene);
        hero.HeroName = "Sir Roderick";
        hero.HealthMax = 20;
        hero.Health = 20;
        hero.heroGraphic = hero.gameObject.AddComponent<SpriteRenderer>();
        hero.playerInventory = inventory;
        // The torch hangs under the hero object and sits in utilityItems, not in the inventory
        // grid.
        var torch = MakeItem<UtilityItem>("Torch", hero.gameObject, 1);
        torch.utilityItemType = UtilityItemType.Torch;
        hero.utilityItems.Add(torch);
        turnController.hero = hero;

        var equipGrid = Make<EquipGrid>("Equipment", scene);
        // Each cell is 1 by 1, so (0,0) is the only position GetCellContents accepts.
        equipGrid.weaponCell = MakeCell("Weapon", equipGrid);
        equipGrid.armorCell = MakeCell("Armor", equipGrid);
        equipGrid.ShieldCell = MakeCell("Shield", equipGrid);
        equipGrid.AccessoryCell = MakeCell("Accessory", equipGrid);
        var sword = MakeItem<Weapon>("Sword", equipGrid.weaponCell.gameObject, 5);
        // Passing Ground as hits leaves hitsTargetTypes holding Ground twice.
        SetWeapon(sword, 3, 7, ElementType.None, TargetType.Ground);
        // This must come after SetWeapon, which writes 10.
        sword.CurrentDurability = 6;
        equipGrid.weaponCell.AddItem(new Vector2(0, 0), sword);
        // AddItem bypasses EquipCell.CanAddItem, so its Equipment check is not applied here. The
        // accessory cell stays empty.
        equipGrid.ShieldCell.AddItem(new Vector2(0, 0), MakeArmor("Wooden Shield", equipGrid.ShieldCell, 1, 5));
        equipGrid.armorCell.AddItem(new Vector2(0, 0), MakeArmor("Leather Armor", equipGrid.armorCell, 1, 8));
        turnController.equipGrid = equipGrid;

        dungeon = Make<Dungeon>("Dungeon", scene);
        dungeon.DungeonName = "Crypt of Cinders";
        // The first section has a Flying bat and a Ground slime whose vulnerability is Fire.
        dungeon.DungeonSections.Add(new DungeonSection
        {
            sectionType = DungeonSectionType.Combat,
            enemies = new List<Enemy>
            {
                MakeEnemy("Cave Bat", scene, 6, TargetType.Flying, ElementType.None, bone),
                MakeEnemy("Frost Slime", scene, 8, TargetType.Ground, ElementType.Fire, gem),
            },
        });
        // Has no enemies, so its list stays the empty default.
        dungeon.DungeonSections.Add(new DungeonSection { sectionType = DungeonSectionType.Exploration, explorationType = ExplorationType.Darkness });
        dungeon.DungeonSections.Add(new DungeonSection
        {
            sectionType = DungeonSectionType.Exploration,
            explorationType = ExplorationType.Labyrinth,
            enemies = new List<Enemy> { MakeEnemy("Minotaur", scene, 10, TargetType.Ground, ElementType.None, bone) },
        });
        dungeon.DungeonSections.Add(new DungeonSection
        {
            sectionType = DungeonSectionType.Combat,
            enemies = new List<Enemy> { MakeEnemy("Crypt Lord", scene, 12, TargetType.Ground, ElementType.Ice, gem) },
        });
        turnController.dungeon = dungeon;

        // The sequence gets both shared objects. The repeater wraps it, with startOnLoad set and a
        // repeat count of one.
        var sequence = Make<NodeDungeonSequence>("Dungeon Sequence", scene);
        sequence.turnController = turnController;
        sequence.dungeon = dungeon;
        var repeater = Make<CCRepeater>("Run", scene);
        repeater.startOnLoad = true;
        repeater.repeaterType = CCRepeater.RepeaterType.NumberOfTimes;
        repeater.repeatTimes = 1;
        repeater.childNode = sequence;

        // This wakes every script under the root except the templates and the objects deactivated
        // above.
        scene.SetActive(true);
    }

    /// <summary>
    /// Creates a GameObject with the given name under parent and returns the T added to it.
    /// </summary>
    static T Make<T>(string name, GameObject parent) where T : Component
    {
        var gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent.transform);
        return gameObject.AddComponent<T>();
    }

    /// <summary>
    /// ItemName repeats the object name, and each item also gets an ItemInteractions component.
    /// </summary>
    static T MakeItem<T>(string name, GameObject parent, int value) where T : Item
    {
        var item = Make<T>(name, parent);
        item.ItemName = name;
        item.currentValue = value;
        item.gameObject.AddComponent<ItemInteractions>();
        return item;
    }

    static EquipCell MakeCell(string name, EquipGrid equipGrid)
    {
        var cell = Make<EquipCell>(name, equipGrid.gameObject);
        cell.width = 1;
        cell.height = 1;
        return cell;
    }

    /// <summary>
    /// Every piece made here has a value of 4.
    /// </summary>
    static Armor MakeArmor(string name, EquipCell cell, int armorLevel, int durability)
    {
        var armor = MakeItem<Armor>(name, cell.gameObject, 4);
        armor.armorLevel = armorLevel;
        armor.CurrentDurability = durability;
        return armor;
    }

    /// <summary>
    /// Accuracy is always 1 and durability 10, and Ground is always added before hits.
    /// </summary>
    static void SetWeapon(Weapon weapon, int damageMin, int damageMax, ElementType element, TargetType hits)
    {
        weapon.damageMin = damageMin;
        weapon.damageMax = damageMax;
        weapon.accuracy = 1;
        weapon.CurrentDurability = 10;
        weapon.elementTypes.Add(element);
        weapon.hitsTargetTypes.Add(TargetType.Ground);
        weapon.hitsTargetTypes.Add(hits);
    }

    /// <summary>
    /// All enemies share damage 1 to 5, armor 1 with durability 2, speed 1 and 3 loot gold. Only
    /// name, health, target type, vulnerability and loot item vary.
    /// </summary>
    static Enemy MakeEnemy(string name, GameObject scene, int health, TargetType targetType, ElementType vulnerability, Item loot)
    {
        var enemy = Make<Enemy>(name, scene);
        enemy.EnemyName = name;
        enemy.Health = health;
        enemy.damageMin = 1;
        enemy.damageMax = 5;
        enemy.armorLevel = 1;
        enemy.armorDurability = 2;
        enemy.speed = 1;
        enemy.targetType = targetType;
        // None gives an empty array rather than one that holds None.
        enemy.vulnerabilities = vulnerability == ElementType.None ? new ElementType[0] : new[] { vulnerability };
        enemy.weaponName = "claws";
        enemy.weaponAttackDescription = "slashes with";
        enemy.lootGold = 3;
        enemy.lootItems.Add(loot);
        // The graphic is an inactive child whose SpriteRenderer becomes enemyRenderer.
        enemy.enemyGraphic = new GameObject(name + " Graphic");
        enemy.enemyGraphic.transform.SetParent(enemy.transform);
        enemy.enemyGraphic.SetActive(false);
        enemy.enemyRenderer = enemy.enemyGraphic.AddComponent<SpriteRenderer>();
        return enemy;
    }
}
