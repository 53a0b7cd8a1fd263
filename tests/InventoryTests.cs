/*
 * Scene-level tests of the inventory game code, each run in a world that SceneTest resets. The
 * helpers add grids and items as components on new objects and place items with AddItem. Each test
 * steps the engine once after setup and then acts through Drop, Rotate, key presses or direct
 * calls. A Probe component records every copy of an object that awakens, so tests can count
 * spawned copies and read their positions. Assertions check containers, cells, parents, destroyed
 * objects and the captured log.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class InventoryTests : SceneTest
{
    /// <summary>
    /// Awakens only on active objects, so a Probe on a prefab under an Inactive holder records each
    /// spawned copy but not the prefab itself.
    /// </summary>
    class Probe : MonoBehaviour
    {
        /// <summary>
        /// Static, so it is shared by every test; the constructor clears it before each one.
        /// </summary>
        public static readonly List<GameObject> Copies = new List<GameObject>();

        void Awake()
        {
            Copies.Add(gameObject);
        }
    }

    /// <summary>
    /// xUnit builds a new instance for each test, so this clears Copies before every test.
    /// </summary>
    public InventoryTests()
    {
        Probe.Copies.Clear();
    }

    /// <summary>
    /// Sets the size fields right after AddComponent; the optional parent lets a container sit
    /// under an inactive prefab holder.
    /// </summary>
    static T Grid<T>(string name, int width, int height, GameObject parent = null) where T : InventoryGrid
    {
        var grid = Make<T>(name, parent);
        grid.width = width;
        grid.height = height;
        return grid;
    }

    /// <summary>
    /// Gives the item an ItemName equal to its object name and an ItemInteractions, which tests
    /// fetch with GetComponent to set burn, element and combination rules.
    /// </summary>
    static T NewItem<T>(string name, GameObject parent) where T : Item
    {
        var item = Make<T>(name, parent);
        item.ItemName = name;
        item.gameObject.AddComponent<ItemInteractions>();
        return item;
    }

    /// <summary>
    /// The item becomes a child of the grid's object before AddItem puts it in cell (x, y).
    /// </summary>
    static T Put<T>(InventoryGrid grid, string name, int x, int y) where T : Item
    {
        var item = NewItem<T>(name, grid.gameObject);
        grid.AddItem(new Vector2(x, y), item);
        return item;
    }

    [Fact]
    public void ItemsMoveIntoFreeCellsAndStayWhereTheTargetRefuses()
    {
        var bag = Grid<InventoryGrid>("Bag", 2, 1);
        var chest = Grid<InventoryGrid>("Chest", 2, 2);
        var weaponCell = Grid<EquipCell>("Weapon Cell", 1, 1);
        var gem = Put<Item>(bag, "Gem", 0, 0);
        var sword = Put<Weapon>(bag, "Sword", 1, 0);
        var bone = Put<Item>(chest, "Bone", 0, 0);
        Engine.Step();
        int placed = 0;
        GridCell combined = null;
        gem.OnPlace += () => placed++;
        gem.OnCombine += cell => combined = cell;

        // Cell (1, 1) of the 2×2 chest is empty, so the gem moves there and is reparented. The bag
        // keeps only the sword, and OnPlace fires once.
        gem.Drop(chest, new Vector2(1, 1));
        Assert.Same(chest, gem.container);
        Assert.Equal(new Vector2(1, 1), gem.cell);
        Assert.Same(chest.transform, gem.transform.parent);
        Assert.Same(sword, Assert.Single(bag.currentItems));
        Assert.Equal(1, placed);

        // Each of these three drops is refused: x = 2 is past the chest's width of 2, the weapon
        // cell takes only a Weapon, and (0, 0) holds the bone. The last drop still raises
        // OnCombine with the bone's cell, but the gem stays at (1, 1) and placed stays 1.
        gem.Drop(chest, new Vector2(2, 0));
        gem.Drop(weaponCell, new Vector2(0, 0));
        gem.Drop(chest, new Vector2(0, 0));
        Assert.Same(bone, Assert.Single(combined.items));
        Assert.Same(chest, gem.container);
        Assert.Equal(new Vector2(1, 1), gem.cell);
        Assert.Empty(weaponCell.currentItems);
        Assert.Equal(1, placed);

        // A Weapon is accepted by the weapon cell and becomes its equippedItem.
        sword.Drop(weaponCell, new Vector2(0, 0));
        Assert.Same(sword, weaponCell.equippedItem);
        Assert.Empty(bag.currentItems);
    }

    [Fact]
    public void ElementsBurnAndAnnihilateNeighboursAndCombinationsConvertTheTarget()
    {
        var prefabs = Inactive("Prefabs");
        var burn = Make<SpriteRenderer>("Burn", prefabs);
        // Each spawned burn copy carries AnimationDestroy and a Probe, so copies record themselves
        // and are gone after one step.
        burn.gameObject.AddComponent<Animator>().behaviours.Add(ScriptableObject.CreateInstance<AnimationDestroy>());
        burn.gameObject.AddComponent<Probe>();
        var litTorch = NewItem<Item>("Lit Torch", prefabs);
        var bag = Grid<InventoryGrid>("Bag", 4, 2);
        var pack = Grid<InventoryGrid>("Pack", 4, 1);
        // Each item gets a distinct x position, so the x of a spawned burn copy shows which item
        // burned.
        ItemInteractions Rules(InventoryGrid grid, string name, int x, int y, float position)
        {
            var rules = Put<Item>(grid, name, x, y).GetComponent<ItemInteractions>();
            rules.destructionAnimation = burn;
            rules.transform.position = new Vector3(position, 0, 0);
            return rules;
        }
        var torch = Rules(bag, "Torch", 0, 0, 1);
        var rope = Rules(bag, "Rope", 3, 0, 2);
        var shard = Rules(bag, "Frost Shard", 0, 1, 3);
        var scroll = Rules(pack, "Scroll", 0, 0, 4);
        var ember = Rules(pack, "Ember", 1, 0, 5);
        var flint = Rules(pack, "Flint", 2, 0, 6);
        torch.isFlaming = true;
        rope.isFlammable = scroll.isFlammable = true;
        shard.element = ItemInteractions.Element.Ice;
        ember.annihilates = ItemInteractions.Element.Ice;
        flint.combinations.Add(new ItemInteractions.Combination("Torch", litTorch));
        Engine.Step();

        // Trace: the scroll (x 4) lands next to the flaming torch and burns. The torch then moves
        // to (2, 0) and burns the flammable rope (x 2). The ember at (1, 1) annihilates the Ice
        // shard at (0, 1), burning the ember (x 5) and then the shard (x 3).
        scroll.GetComponent<Item>().Drop(bag, new Vector2(1, 0));
        torch.GetComponent<Item>().Drop(bag, new Vector2(2, 0));
        ember.GetComponent<Item>().Drop(bag, new Vector2(1, 1));
        var animationPositions = Probe.Copies.ConvertAll(copy => copy.transform.position.x);
        Assert.Equal(new[] { 4f, 2f, 5f, 3f }, animationPositions);
        Engine.Step();
        Assert.All(Probe.Copies, copy => Assert.True(copy == null));
        Assert.True(scroll == null && rope == null && ember == null && shard == null);
        Assert.Same(torch.GetComponent<Item>(), Assert.Single(bag.currentItems));

        // The flint matches the "Torch" combination, so both are destroyed. A Lit Torch copy takes
        // the torch's cell (2, 0) in the bag, and the pack is left empty.
        flint.GetComponent<Item>().Drop(bag, new Vector2(2, 0));
        Engine.Step();
        Assert.True(torch == null && flint == null);
        Assert.Empty(pack.currentItems);
        var result = Assert.Single(bag.currentItems);
        Assert.Equal("Lit Torch", result.name);
        Assert.Equal(new Vector2(2, 0), result.cell);
        Assert.Same(bag.transform, result.transform.parent);
    }

    [Fact]
    public void PotionPoursOnTheFirstRotationOnlyAndBurnsAndCombinesLikeAnyItem()
    {
        var prefabs = Inactive("Prefabs");
        var burn = Make<SpriteRenderer>("Burn", prefabs);
        burn.gameObject.AddComponent<Probe>();
        var elixir = NewItem<Item>("Elixir", prefabs);
        var bag = Grid<InventoryGrid>("Bag", 3, 2);
        var candle = Put<Item>(bag, "Candle", 0, 0);
        candle.GetComponent<ItemInteractions>().isFlaming = true;
        var herb = Put<Item>(bag, "Herb", 2, 0);
        PotionInteractions Potion(string name, int x)
        {
            // A potion is a Consumable with PotionInteractions and a SpriteRenderer, placed in row
            // 1 at column x with position x + 5.
            var potion = Make<Consumable>(name, bag.gameObject);
            potion.ConsumableType = ConsumableType.Potion_Health;
            bag.AddItem(new Vector2(x, 1), potion);
            potion.gameObject.AddComponent<SpriteRenderer>();
            var rules = potion.gameObject.AddComponent<PotionInteractions>();
            rules.destructionAnimation = burn;
            rules.transform.position = new Vector3(x + 5, 0, 0);
            return rules;
        }
        var pouring = Potion("Health Potion", 0);
        var oil = Potion("Oil Potion", 1);
        var tonic = Potion("Tonic", 2);
        oil.isFlammable = true;
        tonic.combinations.Add(new ItemInteractions.Combination("Herb", elixir));
        pouring.pouredSprite = new Sprite();
        pouring.pourSound = new AudioClip { name = "Glug" };
        int pours = 0;
        pouring.OnPour.AddListener(() => pours++);
        Engine.Step();

        // The oil (x 6) burns beside the candle. The tonic on the herb's cell yields an Elixir.
        // Only one burn copy appears, so the combination spawns none.
        oil.GetComponent<Item>().Drop(bag, new Vector2(1, 0));
        tonic.GetComponent<Item>().Drop(bag, new Vector2(2, 0));
        Engine.Step();
        Assert.Equal(6f, Assert.Single(Probe.Copies).transform.position.x);
        Assert.True(oil == null && tonic == null && herb == null);
        Assert.Empty(bag.GetCellContents(new Vector2(1, 0)).items);
        Assert.Equal("Elixir", Assert.Single(bag.GetCellContents(new Vector2(2, 0)).items).name);
        Assert.Same(candle, Assert.Single(bag.GetCellContents(new Vector2(0, 0)).items));

        var potion = pouring.GetComponent<Consumable>();
        var renderer = pouring.GetComponent<SpriteRenderer>();
        // The first rotation pours: OnPour fires once, the sprite becomes pouredSprite, the type
        // drops to None, and the sound is logged as played.
        potion.Rotate();
        Assert.Equal(1, pours);
        Assert.Same(pouring.pouredSprite, renderer.sprite);
        Assert.Equal(ConsumableType.None, potion.ConsumableType);
        Assert.Contains("Playing Glug", Log);

        // Clearing the sprite shows whether the second rotation pours again. It does not: the
        // sprite stays null and "Pour" is logged only once.
        renderer.sprite = null;
        potion.Rotate();
        Assert.Equal(180f, potion.transform.rotation.eulerAngles.z);
        Assert.Equal(1, pours);
        Assert.Null(renderer.sprite);
        Assert.Single(Log.Split('\n'), line => line.Trim() == "Pour");
    }

    [Fact]
    public void TrashDestroysWhatIsDroppedInRefusesKeyItemsAndGivesNothingBack()
    {
        var bag = Grid<InventoryGrid>("Bag", 2, 1);
        var trash = Make<ItemTrash>("Trash");
        var bone = Put<Item>(bag, "Bone", 0, 0);
        var key = Put<Item>(bag, "Key", 1, 0);
        key.isKeyItem = true;
        // The ring's container is set to the trash without a drop, so it models something already
        // binned. Dropping it into the bag leaves its container as the trash.
        var binned = NewItem<Item>("Ring", null);
        binned.container = trash;
        Engine.Step();

        // The bone is destroyed in the trash, and the key item is refused and stays in the bag.
        bone.Drop(trash, new Vector2(0, 0));
        key.Drop(trash, new Vector2(0, 0));
        binned.Drop(bag, new Vector2(0, 0));
        Engine.Step();
        Assert.True(bone == null);
        Assert.Same(key, Assert.Single(bag.currentItems));
        Assert.Same(bag, key.container);
        Assert.Same(trash, binned.container);
    }

    [Fact]
    public void StoreSellsAnItemOnlyForEnoughGoldAndTakesThatMuch()
    {
        var inventory = Grid<PlayerInventory>("Inventory", 3, 2);
        inventory.goldPrefab = NewItem<Item>("Gold", Inactive("Prefabs"));
        var store = Grid<StoreGrid>("Store", 2, 1);
        store.playerInventory = inventory;
        var gem = Put<Item>(store, "Gem", 0, 0);
        gem.currentValue = 3;
        inventory.AddGold(2);
        Engine.Step();

        // The gem costs 3 but only 2 gold is held, so it stays in the store and the gold is
        // unchanged.
        gem.Drop(inventory, new Vector2(2, 1));
        Assert.Same(store, gem.container);
        Assert.Equal(2, inventory.GetGoldAmount());

        inventory.AddGold(1);
        // With 3 gold the sale goes through. Afterwards the gem is the inventory's only item, so
        // all three gold items are gone.
        gem.Drop(inventory, new Vector2(2, 1));
        Engine.Step();
        Assert.Same(inventory, gem.container);
        Assert.Empty(store.currentItems);
        Assert.Same(gem, Assert.Single(inventory.currentItems));
    }

    [Fact]
    public void PlayerInventoryAddsCountsAndRemovesGoldItemsByName()
    {
        var inventory = Grid<PlayerInventory>("Inventory", 2, 2);
        inventory.goldPrefab = NewItem<Item>("Gold", Inactive("Prefabs"));
        Put<Item>(inventory, "Golden Idol", 0, 0);
        // The idol fills one of 4 cells, so the two gold items follow it at indexes 1 and 2.
        // "Golden Idol" is not counted as gold, so the count goes by exact name.
        inventory.AddGold(2);
        Assert.Equal(2, inventory.GetGoldAmount());
        var firstGold = inventory.currentItems[1];
        Assert.Equal("Gold", firstGold.name);

        inventory.RemoveGold(1);
        Engine.Step();
        Assert.True(firstGold == null);
        Assert.Equal(1, inventory.GetGoldAmount());

        // Only 2 cells are free, so 2 of the 5 gold are added, making 3. Removing 10 then removes
        // every gold item without failing and leaves the idol.
        inventory.AddGold(5);
        Assert.Equal(3, inventory.GetGoldAmount());
        inventory.RemoveGold(10);
        Assert.Equal("Golden Idol", Assert.Single(inventory.currentItems).name);
    }

    [Fact]
    public void TestSpawnDropsLootThatCanBeTakenOutBeforeItsContainerGoesAway()
    {
        var prefabs = Inactive("Prefabs");
        var spawner = Make<TestSpawn>("Spawner");
        // The container prefab lies under the inactive holder and has a lifetime of 1 second.
        spawner.dropContainer = Grid<DropContainer>("Loot", 2, 1, prefabs);
        spawner.dropContainer.lifetime = 1;
        spawner.itemPrefab = NewItem<Item>("Bone", prefabs);
        spawner.itemPrefab.gameObject.AddComponent<Probe>();
        var inventory = Grid<InventoryGrid>("Inventory", 2, 1);
        // Each J press spawns a copy of the loot container holding a Bone copy. The Probe
        // therefore records two items, each in a different container copy, neither of which is the
        // prefab.
        Input.PressKey(KeyCode.J);
        Engine.Step();
        Input.PressKey(KeyCode.J);
        Engine.Step();
        Engine.Step();

        Assert.Equal(2, Probe.Copies.Count);
        var taken = Probe.Copies[0].GetComponent<Item>();
        var left = Probe.Copies[1].GetComponent<Item>();
        var drop = Assert.IsType<DropContainer>(taken.container);
        Assert.NotSame(spawner.dropContainer, drop);
        Assert.NotSame(drop, left.container);
        Assert.Same(taken, Assert.Single(drop.currentItems));
        Assert.Equal("Bone", taken.name);

        taken.Drop(inventory, new Vector2(0, 0));
        // At 0.9 seconds the container is still there; after 0.2 more, past its 1-second lifetime,
        // it is destroyed along with the loot left inside. The bone taken into the inventory
        // survives.
        Engine.Run(0.9f);
        Assert.True(drop != null);
        Engine.Run(0.2f);
        Assert.True(drop == null && left == null);
        Assert.True(taken != null);
        Assert.Same(inventory, taken.container);
    }

    [Fact]
    public void CreditsEnterTheGameSceneAndTReloadsIt()
    {
        var resets = new List<SceneReset>();
        // Loading "Game" runs this delegate, so each load or reload adds one SceneReset to resets.
        SceneManager.scenesInBuild["Game"] = () => resets.Add(Make<SceneReset>("Reset"));
        var credits = Make<Credits>("Credits");
        credits.EnterGameScene("Game");
        Engine.Step();
        Assert.True(credits == null);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Single(resets);

        // T reloads the scene: the first SceneReset is destroyed and a second one is created.
        Input.PressKey(KeyCode.T);
        Engine.Step();
        Engine.Step();
        Assert.Equal(2, resets.Count);
        Assert.True(resets[0] == null && resets[1] != null);
    }

    [Fact]
    public void CoroutinesWaitForAnyKeyThenForTheirButton()
    {
        int stage = 0;
        IEnumerator Routine()
        {
            yield return new WaitForAnyKey();
            stage = 1;
            yield return new WaitForButton("Jump");
            stage = 2;
        }
        // Two steps with no input leave the routine waiting on WaitForAnyKey. T releases it, but J
        // alone does not satisfy WaitForButton("Jump"); only pressing the named button does.
        Make<MonoBehaviour>("Host").StartCoroutine(Routine());
        Engine.Step();
        Engine.Step();
        Assert.Equal(0, stage);
        Input.PressKey(KeyCode.T);
        Engine.Step();
        Assert.Equal(1, stage);
        Input.PressKey(KeyCode.J);
        Engine.Step();
        Assert.Equal(1, stage);
        Input.PressButton("Jump");
        Engine.Step();
        Assert.Equal(2, stage);
    }

    [Fact]
    public void ScrollTextureScrollsTheSharedOffsetWhileOnAndPutsItBackWhenDisabled()
    {
        var scroll = Make<ScrollTexture>("Background");
        var material = new Material();
        material.SetTextureOffset("_MainTex", new Vector2(0.5f, 0));
        scroll.GetComponent<SpriteRenderer>().sharedMaterial = material;
        scroll.speed = 3;
        Engine.Step();
        scroll.StartScroll();
        Engine.Run(0.5f);
        // Starting at 0.5, a speed of 3 for 0.5 seconds gives 0.5 + 3 × 0.5 = 2.0 on the shared
        // material.
        Assert.Equal(2f, material.GetTextureOffset("_MainTex").x, 3);
        scroll.StopScroll();
        Engine.Step();
        Assert.Equal(2f, material.GetTextureOffset("_MainTex").x, 3);
        // Stopping keeps the offset at 2.0, but disabling the component puts the original 0.5
        // back.
        scroll.enabled = false;
        Assert.Equal(new Vector2(0.5f, 0), material.GetTextureOffset("_MainTex"));
    }

    [Fact]
    public void UtilityItemIsDestroyedOnceItsUsesRunOut()
    {
        var torch = Make<UtilityItem>("Torch");
        torch.ItemName = "Torch";
        torch.usesRemaining = 2;
        // With 2 uses, the first use leaves the torch alive with nothing logged. The second
        // destroys it and logs a message that uses its ItemName.
        torch.OnUse();
        Engine.Step();
        Assert.True(torch != null);
        Assert.DoesNotContain("used up", Log);
        torch.OnUse();
        Engine.Step();
        Assert.True(torch == null);
        Assert.Contains("The Torch is used up.", Log);
    }
}
