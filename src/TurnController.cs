/*
 * Runs a text-driven dungeon crawl as a chain of Unity coroutines and writes every event into one
 * scrolling TextMeshPro log. DungeonSequence walks the dungeon's sections in order. A combat
 * section repeats CombatSequence, whose NextTurn has the hero attack and then every enemy attack,
 * until the enemy list is empty. An exploration section repeats NextExplorationAction until a
 * torch, a map, luck or a forced fight marks it complete. Progress is shared through flags on the
 * Dungeon and DungeonSection objects, so each coroutine is yielded to before the next one checks
 * those flags. Equipped gear is read from the equip grid on every attack, and gremlin hint and
 * blink coroutines run alongside the fight without being waited on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Color = UnityEngine.Color;

public class TurnController : MonoBehaviour
{
    [SerializeField] public TextMeshProUGUI textMesh;
    /// <summary>
    /// Base delay in seconds between log lines. Most waits use it whole or halved, so it sets the
    /// pace of the whole sequence.
    /// </summary>
    [SerializeField] public float timeStep = 1.0f;

    /// <summary>
    /// Each string is placed as-is inside a TextMeshPro color tag, so it has to be a value that tag
    /// accepts, such as a hex color.
    /// </summary>
    [Header("Applies to TextMeshPro Rich Text Colors")]
    [SerializeField] public string textColorHero = "#5085ff";
    [SerializeField] public string textColorEnemy = "#c70006";
    [SerializeField] public string textColorSuccess = "#04cc1c";
    [SerializeField] public string textColorFail = "#c70006";
    [SerializeField] public string textColorWarning = "#ff00ff";

    /// <summary>
    /// Chance from 0 to 1 that an attack costs the weapon a point of durability. CheckWeaponDegrade
    /// passes when a roll in [0, 1] is at or below it.
    /// </summary>
    [SerializeField] public float weaponDegradeChance = 0.75f;
    /// <summary>
    /// Enemy names the better-weapon hint has already been shown for. The list is keyed by name, so
    /// one hint covers every enemy that shares that name.
    /// </summary>
    [SerializeField] public List<string> enemiesHintedAbout = new List<string>();

    [SerializeField] public Hero hero;
    [SerializeField] public Dungeon dungeon;
    /// <summary>
    /// Section being played. It is re-read from dungeon.currentDungeonSection at the start of each
    /// section and of each combat sequence.
    /// </summary>
    [SerializeField] private DungeonSection currentSection;
    [SerializeField] List<Enemy> turnEnemies;

    /// <summary>
    /// Per-turn flags. NextTurn skips whichever side has already acted and clears both flags once
    /// both are set, which starts the next round.
    /// </summary>
    [SerializeField] bool heroHasActed = false;
    [SerializeField] bool allEnemiesHaveActed = false;

    [SerializeField] public Slider healthbar;
    [SerializeField] public TextMeshProUGUI healthText;
    [SerializeField] public TextMeshProUGUI goldCount;

    [SerializeField] public EquipGrid equipGrid;
    [SerializeField] public InventoryGrid personalInventory;
    
    [SerializeField] public Weapon previousWeapon;
    [SerializeField] public ScrollTexture background;

    [SerializeField] public GameObject gremlinHintBox;
    [SerializeField] public TextMeshProUGUI gremlinHintText;
    /// <summary>
    /// True while a GremlinHint coroutine is showing lines. Only GremlinHintLoot checks it before
    /// starting its own hint.
    /// </summary>
    [SerializeField] public bool gremlinHintActive = false;
    /// <summary>
    /// Once one of these is set, the matching hint drops its full introduction. Potion and
    /// durability hints then show one random short line, and the loot hint shows no lines at all.
    /// </summary>
    [SerializeField] public bool gremlinHasHintedPotion = false;
    [SerializeField] public bool gremlinHasHintedDurability = false;
    [SerializeField] public bool gremlinHasHintedLoot = false;

    [SerializeField] public DropContainer dropContainer;

    [SerializeField] public GameObject knightAnimCombatStance;
    [SerializeField] public GameObject knightAnimWalk;

    /// <summary>
    /// One line of the gremlin helper's dialogue, with the number of seconds it stays on screen
    /// before the next line replaces it.
    /// </summary>
    public struct GremlinHintLine
    {
        public string hint;
        public float duration;

        public GremlinHintLine(string hintString, float durationFloat)
        {
            hint = hintString;
            duration = durationFloat;
        }
    }

    /// <summary>
    /// Subscribes the UI refreshers to the hero's health and gold events, then calls each once so
    /// the labels show the starting values before any event fires.
    /// </summary>
    void Start()
    {
        textMesh.text = $"{hero.HeroName} sets out toward the {dungeon.DungeonName}.";
        hero.OnHealthUpdate += UpdateHealthText;
        hero.OnGoldUpdate += UpdateGoldText;
        UpdateHealthText();
        UpdateGoldText();
    }

    /// <summary>
    /// Writes the numeric health label and sets the slider to health divided by maximum health as
    /// floats, so 15 of 20 gives 0.75.
    /// </summary>
    void UpdateHealthText()
    {
        healthText.text = $"Health: {hero.Health.ToString()}/{hero.HealthMax.ToString()}";
        Debug.Log("Health: " + (hero.Health / hero.HealthMax));
        healthbar.value = (float) hero.Health / (float) hero.HealthMax;
    }

    void UpdateGoldText()
    {
        goldCount.text = $"Gold: {hero.Gold.ToString()}";
    }

    /// <summary>
    /// Outer loop over the dungeon. Each pass runs the current section until its sectionComplete
    /// flag is set, then advances currentDungeonSection by one.
    /// </summary>
    public IEnumerator DungeonSequence()
    {
        while(dungeon.dungeonComplete == false)
        {
            DisplayText("-- starting a dungeon sequence --");
            // DungeonSectionSequence is re-entered while the section is incomplete, so a section
            // that needs several passes keeps its progress in its own fields.
            while(dungeon.DungeonSections[dungeon.currentDungeonSection].sectionComplete == false)
            {
                yield return StartCoroutine(DungeonSectionSequence());
            }
            NextSection();
            // With three sections, finishing index 1 gives 2, and 2 + 1 > 3 is false, so play
            // continues. Finishing index 2 gives 3, and 3 + 1 > 3 ends the loop.
            if(dungeon.currentDungeonSection + 1 > dungeon.DungeonSections.Count)
            {
                dungeon.dungeonComplete = true;
            }
        }
        DisplayText($"You've finished the dungeon!");
    }

    /// <summary>
    /// Plays one section according to its type. Combat sections place the enemy graphics and then
    /// loop CombatSequence. Exploration sections switch the knight to walking and scroll the
    /// background until NextExplorationAction completes the section.
    /// </summary>
    public IEnumerator DungeonSectionSequence()
    {
        DisplayText("starting a dungeon section sequence");
        currentSection = dungeon.DungeonSections[dungeon.currentDungeonSection];

        if(currentSection.sectionType == DungeonSectionType.Combat)
        {
            if(currentSection.sectionBegun == false)
            {
                // Names only the first enemy, so the section needs at least one enemy, and a group
                // still reads as a single encounter.
                DisplayText($"{hero.HeroName} encounters a {currentSection.enemies[0].EnemyName}");
                float posX = 0f;
                float posY = 0f;
                // Staggers the enemy graphics. Each one shifts 0.5 further along x and 0.15
                // further down in y and z than the one before, so the third enemy moves by (1.0,
                // -0.3, -0.3).
                foreach(Enemy enemy in currentSection.enemies)
                {
                    // Gives each enemy the shared section list, which is the same list HeroAction
                    // removes defeated enemies from.
                    enemy.sectionList = currentSection.enemies;
                    if(enemy.enemyGraphic != null)
                    {
                        enemy.enemyGraphic.SetActive(true);
                        enemy.enemyGraphic.transform.position = new Vector3(enemy.enemyGraphic.transform.position.x + posX, enemy.enemyGraphic.transform.position.y + posY, enemy.enemyGraphic.transform.position.z + posY);
                    }
                    posX += 0.5f;
                    posY -= 0.15f;
                }
            }
            while(currentSection.sectionComplete == false)
            {
                yield return StartCoroutine(CombatSequence());
            }
        }
        else if (currentSection.sectionType == DungeonSectionType.Exploration)
        {
            Debug.LogWarning("-- next section is an exploration --");
            background.StartScroll();
            knightAnimWalk.SetActive(true);
            knightAnimCombatStance.SetActive(false);
            while(currentSection.sectionComplete == false)
            {
                yield return StartCoroutine(NextExplorationAction());
            }
            // The walk visuals are reset only after the section is complete, so they stay active
            // across every exploration pass.
            background.StopScroll();
            knightAnimWalk.SetActive(false);
            knightAnimCombatStance.SetActive(true);
        }
        
        // Marks the whole dungeon complete when the current index is at or past the section count.
        if(dungeon.DungeonSections.Count > dungeon.currentDungeonSection)
        {
        }
        else
        {
            dungeon.dungeonComplete = true;
        }
    }

    /// <summary>
    /// Repeats NextTurn, pausing timeStep after each, until the section's enemy list is empty. Only
    /// then does it set sectionComplete, so it returns only once the fight is over.
    /// </summary>
    public IEnumerator CombatSequence()
    {
        // Re-read here so that a fight started from a labyrinth pass uses the same section as the
        // caller.
        currentSection = dungeon.DungeonSections[dungeon.currentDungeonSection];
        while(currentSection.sectionComplete == false)
        {
            if(currentSection.enemies.Count > 0)
            {
                yield return StartCoroutine(NextTurn());
                yield return new WaitForSeconds(timeStep);
            }
            else
            {
                currentSection.sectionComplete = true;
                DisplayText($"Section complete!");
                yield return new WaitForSeconds(timeStep);
            }
        }
        yield return null;
    }

    public void NextSection()
    {
        dungeon.currentDungeonSection++;
    }

    /// <summary>
    /// Runs one pass of an exploration section, and the caller repeats it until sectionComplete is
    /// set. sectionBegun and failedExplorationCount on the section carry state between passes.
    /// </summary>
    public IEnumerator NextExplorationAction()
    {
        DisplayText("You continue along, exploring...");
        if(currentSection.explorationType == ExplorationType.Darkness)
        {
            DisplayText("The path ahead is near total darkness...");
            yield return new WaitForSeconds(timeStep);

            bool hasTorch = false;
            UtilityItem torch = null;
            // The loop has no break, so when several torches are carried, the last one in the list
            // is the one used up.
            foreach(UtilityItem utilityItem in hero.utilityItems)
            {
                if(utilityItem.utilityItemType == UtilityItemType.Torch)
                {
                    hasTorch = true;
                    torch = utilityItem;
                }
            }

            if(hasTorch)
            {
                DisplayText("You produce a torch from your inventory, and set it alight.");
                yield return new WaitForSeconds(timeStep);
                DisplayText("The path before you reveals itself, and you quickly continue on.");
                // Removes the torch from the hero's list directly, without calling its OnUse.
                hero.utilityItems.Remove(torch);
                currentSection.sectionComplete = true;
                yield return new WaitForSeconds(timeStep);
            }
            else
            {
                // The no-torch introduction prints only on the first pass, because sectionBegun
                // stays set for later passes.
                if (currentSection.sectionBegun == false)
                {
                    DisplayText("You rummage through your inventory, but realize you didn't bring a torch!");
                    yield return new WaitForSeconds(timeStep);
                    DisplayText("Cursing your choices, you wander ahead into the darkness, looking for the path...");
                    yield return new WaitForSeconds(timeStep);
                    currentSection.sectionBegun = true;
                }

                // After three failed steps the next pass always succeeds. Before that, each pass
                // has a one in three chance to end the section, so a torchless darkness section
                // takes at most four passes.
                if(currentSection.failedExplorationCount >= 3)
                {
                    DisplayText($"Luckily, you stumble upon a light source and continue ahead safely.");
                    yield return new WaitForSeconds(timeStep);
                    currentSection.sectionComplete = true;
                }
                else if(Random.Range(0f, 1f) < 0.33f)
                {
                    DisplayText($"<color={textColorSuccess}>Luckily, you stumble upon a light source and continue ahead safely.</color>");
                    yield return new WaitForSeconds(timeStep);
                    currentSection.sectionComplete = true;
                }
                else
                {
                    // Integer Random.Range excludes the upper bound, so a fall deals 0 to 3
                    // damage. The damage is subtracted only after both messages are shown.
                    int damage = Random.Range(0, 4);
                    DisplayText($"<color={textColorFail}>In the darkness, you lose your footing and fall hard.</color>");
                    yield return new WaitForSeconds(timeStep/2);
                    DisplayText($"<color={textColorFail}>You take {damage} points of damage.</color>");
                    yield return new WaitForSeconds(timeStep);
                    hero.Health -= damage;
                    currentSection.failedExplorationCount += 1;
                }

            }
        }

        // This is a separate if rather than else if, but a section holds a single explorationType,
        // so only one of the two blocks runs per pass.
        if(currentSection.explorationType == ExplorationType.Labyrinth)
        {
            DisplayText("The path ahead is a winding labyrinth and you quickly lose your way...");
            yield return new WaitForSeconds(timeStep);

            bool hasMap = false;
            UtilityItem map = null;
            // As with the torch, when several maps are carried, the last one in the list is used
            // up.
            foreach(UtilityItem utilityItem in hero.utilityItems)
            {
                if(utilityItem.utilityItemType == UtilityItemType.Map)
                {
                    hasMap = true;
                    map = utilityItem;
                }
            }

            if(hasMap)
            {
                DisplayText($"<color={textColorSuccess}>You produce a map from your inventory, and orient yourself.</color>");
                yield return new WaitForSeconds(timeStep);
                DisplayText($"<color={textColorSuccess}>The map reveals the path through the labyrinth, and you continue along the safest route.</color>");
                DisplayText($"Your map is used up.");
                hero.utilityItems.Remove(map);
                currentSection.sectionComplete = true;
            }
            else
            {
                if (currentSection.sectionBegun == false)
                {
                    DisplayText($"<color={textColorFail}>You rummage through your inventory, but realize you didn't bring a map!</color>");
                    yield return new WaitForSeconds(timeStep);
                    DisplayText($"<color={textColorFail}>Cursing your choices, you wander ahead into the maze, looking for the path...</color>");
                    yield return new WaitForSeconds(timeStep);
                    currentSection.sectionBegun = true;
                }

                if (currentSection.failedExplorationCount >= 1)
                {
                    DisplayText($"<color={textColorSuccess}>Luckily, you find your way through the maze and continue ahead safely.</color>");
                    yield return new WaitForSeconds(timeStep);
                    currentSection.sectionComplete = true;
                }
                else
                {
                    // Fights the section's own enemy list, so a labyrinth section needs at least
                    // one enemy when no map is carried.
                    DisplayText($"While lost in the labyrinth, you encounter an enemy!");
                    DisplayText($"{hero.HeroName} encounters a {currentSection.enemies[0].EnemyName}");
                    // Same staggering as combat sections, but only along x, at 0.5 per enemy.
                    float posX = 0f;
                    foreach (Enemy enemy in currentSection.enemies)
                    {
                        enemy.sectionList = currentSection.enemies;
                        if (enemy.enemyGraphic != null)
                        {
                            enemy.enemyGraphic.SetActive(true);
                            enemy.enemyGraphic.transform.position = new Vector3(enemy.enemyGraphic.transform.position.x + posX, enemy.enemyGraphic.transform.position.y, enemy.enemyGraphic.transform.position.z);
                        }
                        posX += 0.5f;
                    }
                    // CombatSequence returns only once the section's enemies are gone and
                    // sectionComplete is set, so this fight ends the labyrinth section.
                    yield return StartCoroutine(CombatSequence());
                    currentSection.failedExplorationCount += 1;
                }


            }
        }
    }

    /// <summary>
    /// Plays one round: the hero acts, then all enemies act. Each side is skipped if its flag shows
    /// it already acted, and both flags reset together once both sides have acted.
    /// </summary>
    public IEnumerator NextTurn()
    {
        // An empty enemy list also ends the section here, which covers a NextTurn call made after
        // the last enemy fell.
        if (currentSection.enemies.Count <= 0)
        {
            currentSection.sectionComplete = true;
            DisplayText("Section is complete!");
        }
        else
        {
            if (heroHasActed == false)
            {
                yield return StartCoroutine(HeroAction());
            }
            if (allEnemiesHaveActed == false)
            {
                yield return StartCoroutine(EnemyAction());
            }
            if (heroHasActed == true && allEnemiesHaveActed == true)
            {
                heroHasActed = false;
                allEnemiesHaveActed = false;
            }
        }
    }

    /// <summary>
    /// Shows each line for its own duration after a half-second blank pause, then hides the box,
    /// with gremlinHintActive true for the whole run. Callers start it without yielding, so combat
    /// goes on while the lines play.
    /// </summary>
    public IEnumerator GremlinHint(List<GremlinHintLine> hints)
    {
        gremlinHintActive = true;
        gremlinHintBox.SetActive(true);
        gremlinHintText.text = string.Empty;
        yield return new WaitForSeconds(0.5f);
        foreach (GremlinHintLine hint in hints)
        {
            gremlinHintText.text = hint.hint;
            yield return new WaitForSeconds(hint.duration);
        }
        gremlinHintBox.SetActive(false);
        gremlinHintActive = false;
    }

    /// <summary>
    /// Attacks the first enemy in the section with the equipped weapon. The steps run in order:
    /// hint check, damage roll, vulnerability doubling, weapon wear, enemy armor, then death and
    /// loot. Without a weapon the hero loses the turn with a warning.
    /// </summary>
    public IEnumerator HeroAction()
    {
        Weapon equippedWeapon = equipGrid.weaponCell.equippedItem as Weapon;
        Armor equippedArmor = equipGrid.armorCell.equippedItem as Armor;
        Armor equippedShield = equipGrid.ShieldCell.equippedItem as Armor;
        Armor equippedAccessory = equipGrid.AccessoryCell.equippedItem as Armor;

        if(equippedWeapon != null)
        {
            if(currentSection.enemies.Count > 0)
            {
                Enemy target = currentSection.enemies[0];
                string targetName = target.EnemyName;

                // CheckBestWeapon reads the equipped weapon's lists, which the null check above
                // guarantees are available.
                Weapon bestWeapon = CheckBestWeapon(target);

                if(bestWeapon != equippedWeapon)
                {
                    // Hints once per enemy name. The name is recorded as soon as the hint starts,
                    // even if another hint is already on screen.
                    if (enemiesHintedAbout.Contains(target.EnemyName) == false)
                    {
                        List<GremlinHintLine> hints = new List<GremlinHintLine>();
                        hints.Add(new GremlinHintLine("Hey! Listen!", 2f));
                        hints.Add(new GremlinHintLine("You have a better weapon in your inventory for this enemy!", 4f));
                        hints.Add(new GremlinHintLine("Try your other weapons to discover its vulnerabilities!", 4f));
                        StartCoroutine(GremlinHint(hints));
                        enemiesHintedAbout.Add(target.EnemyName);
                    }
                }
                else
                {
                    Debug.Log("--- checked and found no better weapon ---");
                }

                // Starts the hero's blink without waiting, so it overlaps the half-step pause
                // below.
                StartCoroutine(ActionBlink(hero.heroGraphic));
                DisplayText($"<color={textColorHero}>{hero.HeroName} attacks {target.EnemyName} with his {equippedWeapon.ItemName}.</color>");

                bool extraVulnDamage = false;
                // Integer Random.Range excludes the maximum, so a weapon with damageMin 2 and
                // damageMax 5 rolls 2, 3 or 4.
                int damageDealt = Random.Range(equippedWeapon.damageMin, equippedWeapon.damageMax);
                ElementType vuln = CheckEnemyVuln(target);
                // A vulnerability the weapon matches doubles the roll before enemy armor is
                // applied, so a roll of 3 becomes 6.
                if (vuln != ElementType.None)
                {
                    extraVulnDamage = true;
                    damageDealt *= 2;
                }

                yield return new WaitForSeconds(timeStep/2);
                if (extraVulnDamage)
                {
                    DisplayText($"<color={textColorSuccess}>The {target.EnemyName} is vulnerable to {vuln.ToString()} and takes additional damage!</color>");
                }
                DisplayText($"<color={textColorHero}>- {target.EnemyName} takes {damageDealt} points of damage!</color>");

                // The durability check reads the value before the decrement, so a weapon at 1 is
                // reported broken as it drops to 0.
                if(CheckWeaponDegrade())
                {
                    if(equippedWeapon.CurrentDurability == 1)
                    {
                        DisplayText($"<color={textColorWarning}>Your {equippedWeapon.ItemName} has broken!</color>");
                        GremlinHintDurability();
                    }
                    else
                    {
                        DisplayText($"Your {equippedWeapon.ItemName} suffers 1 point of durability damage.");
                    }

                    equippedWeapon.CurrentDurability -= 1;
                }

                Debug.LogWarning(equippedWeapon.ItemName);

                // Armor subtracts armorLevel from the damage and from its own durability: 6 damage
                // against level 2 with durability 5 deals 4 and leaves durability 3. When the
                // level exceeds the remaining durability, only the durability is taken off and the
                // level drops to 0. With level 4 and durability 3, damage 6 becomes 3.
                if (target.armorDurability > 0)
                {
                    damageDealt -= target.armorLevel;
                    if(target.armorLevel > target.armorDurability)
                    {
                        DisplayText($"Your attack breaks the {target.EnemyName}'s armor!");
                        damageDealt += target.armorLevel - target.armorDurability;
                        target.armorLevel = 0;
                    }
                    else
                    {
                        target.armorDurability -= target.armorLevel;
                    }
                    if(damageDealt < 0)
                    {
                        damageDealt = 0;
                    }
                }

                // A hit that would leave less than 1 health kills the enemy. Its health is not
                // reduced, because the enemy object is destroyed below.
                if(target.Health - damageDealt < 1)
                {
                    target.dead = true;
                }

                if (target.dead)
                {
                    DisplayText($"{target.EnemyName} defeated!");
                    yield return new WaitForSeconds(timeStep/2);
                    DisplayText($"{target.lootGold} gold added to inventory!");
                    hero.Gold += target.lootGold;
                    // Removing the enemy from the shared section list is what lets CombatSequence
                    // see an empty list and end the section.
                    currentSection.enemies.Remove(target);

                    // Picks one loot item uniformly from the enemy's list and spawns it in a new
                    // instance of the drop container prefab.
                    Item lootItem = target.lootItems[Random.Range(0, target.lootItems.Count)];
                    InventoryItem lootInventoryItem = lootItem.GetComponent<InventoryItem>();
                    DropContainer dc = Instantiate(dropContainer);
                    dc.SpawnItem(lootInventoryItem);

                    GremlinHintLoot();

                    Destroy(target.gameObject);
                }
                else
                {
                    target.Health -= damageDealt;
                }
            
                heroHasActed = true;
            }
        }
        else
        {
            DisplayText($"<color={textColorWarning}>-- Be warned: You do not have a weapon equipped!</color> --");
            heroHasActed = true;
        }
        yield return null;
    }

    /// <summary>
    /// Every living enemy in the current section attacks in list order. Each hit passes through the
    /// shield and then the armor before reaching the hero's health, and a health potion is spent
    /// automatically if health falls below 1.
    /// </summary>
    public IEnumerator EnemyAction()
    {
        Weapon equippedWeapon = equipGrid.weaponCell.equippedItem as Weapon;
        Armor equippedArmor = equipGrid.armorCell.equippedItem as Armor;
        Armor equippedShield = equipGrid.ShieldCell.equippedItem as Armor;
        Armor equippedAccessory = equipGrid.AccessoryCell.equippedItem as Armor;

        foreach (Enemy enemy in dungeon.DungeonSections[dungeon.currentDungeonSection].enemies)
        {
            if(enemy.dead == false)
            {
                // Starts the blink without waiting, so it overlaps the half-step pause that
                // follows.
                StartCoroutine(ActionBlink(enemy.enemyRenderer));

                DisplayText($"<color={textColorEnemy}>{enemy.EnemyName} {enemy.weaponAttackDescription} its {enemy.weaponName}.</color>");
                yield return new WaitForSeconds(timeStep/2);
                int damageDealt = Random.Range(enemy.damageMin, enemy.damageMax);

                Debug.Log("Raw damage: " + damageDealt);
                int durabilityDamage = 0;

                // Shield step: a hit at least as large as armorLevel is reduced by armorLevel and
                // costs that much durability, while a smaller hit is fully absorbed and costs its
                // own size. With armorLevel 2, a 5 becomes 3 and the shield loses 2, while a 1
                // becomes 0 and the shield loses 1.
                if(equippedShield != null)
                {
                    Debug.Log("Wearing Shield");
                    // A shield at 0 durability blocks nothing and is skipped without the
                    // missing-shield warning.
                    if(equippedShield.CurrentDurability > 0)
                    {
                        Debug.Log("Shield has durability");
                        if(damageDealt >= equippedShield.armorLevel)
                        {
                            Debug.Log("More damage than armor level");
                            damageDealt -= equippedShield.armorLevel;
                            Debug.Log("Shield reduced damage to " + damageDealt + " based on AL " + equippedShield.armorLevel);
                            if(damageDealt < 0)
                            {
                                damageDealt = 0;
                            }
                            durabilityDamage = equippedShield.armorLevel;
                            Debug.Log("Shield durability damage is now " + durabilityDamage);
                        }
                        else
                        {
                            durabilityDamage = damageDealt;
                            damageDealt = 0;
                            Debug.Log("Armor absorbed it all: Durability Damage is now: " + durabilityDamage);
                            Debug.Log("damageDealt is now: " + damageDealt);
                        }
                        Debug.LogWarning("Before applying things: ----------------------");
                        Debug.LogWarning("Shield durability damage: " + durabilityDamage);
                        Debug.LogWarning("Damage remaining:" + damageDealt);
                        Debug.LogWarning("Shield durability remaining: " + equippedShield.CurrentDurability);
                        // Durability is clamped at 0 here: a shield with 1 left that takes 2 is
                        // set to 0 and reported broken.
                        if(durabilityDamage >= equippedShield.CurrentDurability)
                        {
                            DisplayText($"<color={textColorWarning}>-- Be warned: Your {equippedShield.ItemName} has broken!</color>");
                            GremlinHintDurability();
                            durabilityDamage -= equippedShield.CurrentDurability;
                            equippedShield.CurrentDurability = 0;
                        }
                        else
                        {
                            DisplayText($"Your {equippedShield.ItemName} suffers {durabilityDamage} point of durability damage.");
                            equippedShield.CurrentDurability -= durabilityDamage;
                        } 
                    }
                }
                else
                {
                    DisplayText($"<color={textColorWarning}>-- Be warned: You do not have a shield equipped! --</color>");
                }

                // Armor applies the same rules to whatever damage the shield let through. It
                // reassigns durabilityDamage, so the shield's figure does not carry over.
                if(equippedArmor != null)
                {
                    Debug.Log("Wearing Armor");
                    if(equippedArmor.CurrentDurability > 0)
                    {
                        Debug.Log("Has durability");
                        if(damageDealt >= equippedArmor.armorLevel)
                        {
                            Debug.Log("More damage than armor level");
                            damageDealt -= equippedArmor.armorLevel;
                            Debug.Log("Reduced damage to " + damageDealt + " based on AL " + equippedArmor.armorLevel);
                            if(damageDealt < 0)
                            {
                                damageDealt = 0;
                            }
                            durabilityDamage = equippedArmor.armorLevel;
                            Debug.Log("Durability damage is now " + durabilityDamage);
                        }
                        else
                        {
                            durabilityDamage = damageDealt;
                            damageDealt = 0;
                            Debug.Log("Armor absorbed it all: Durability Damage is now: " + durabilityDamage);
                            Debug.Log("damageDealt is now: " + damageDealt);
                        }
                        Debug.LogWarning("Before applying things: ----------------------");
                        Debug.LogWarning("Durability damage: " + durabilityDamage);
                        Debug.LogWarning("Damage dealt:" + damageDealt);
                        Debug.LogWarning("Durability remaining: " + equippedArmor.CurrentDurability);
                        if(durabilityDamage >= equippedArmor.CurrentDurability)
                        {
                            DisplayText($"<color={textColorWarning}>-- Be warned: Your {equippedArmor.ItemName} has broken!</color>");
                            GremlinHintDurability();
                            equippedArmor.CurrentDurability -= durabilityDamage;
                        }
                        else
                        {
                            DisplayText($"Your {equippedArmor.ItemName} suffers {durabilityDamage} point of durability damage.");
                            equippedArmor.CurrentDurability -= durabilityDamage;                            
                        } 
                    }
                }
                else
                {
                    DisplayText($"<color={textColorWarning}>-- Be warned: You do not have any armor equipped! --</color>");
                }


                DisplayText($"<color={textColorEnemy}>- {hero.HeroName} takes {damageDealt} points of damage!</color>");
                hero.Health -= damageDealt;

                // Health below 1 spends the first health potion found in the personal inventory,
                // in slot order, and adds its StatValue, so at -2 health a 10-point potion leaves
                // 8.
                if(hero.Health < 1)
                {
                    Consumable usePotion = null;
                    foreach(Item item in personalInventory.currentItems)
                    {
                        if(item is Consumable)
                        {
                            Consumable consumable = (Consumable) item;
                            if(consumable.ConsumableType == ConsumableType.Potion_Health)
                            {
                                usePotion = consumable;
                                break;
                            }
                        }
                    }
                    if(usePotion != null)
                    {
                        hero.Health += usePotion.StatValue;
                        usePotion.DestroyItem();
                        GremlinHintPotion();
                    }
                    else
                    {
                        Debug.LogError("YOU DIED");
                    }
                }
            }
        }
        // Set only after every enemy has acted. NextTurn waits for this whole coroutine before
        // resetting the round.
        allEnemiesHaveActed = true;
        yield return null;
    }

    /// <summary>
    /// The first call shows a three-line explanation, and later calls show one random line out of
    /// four. The flag is set after the hint starts, so only the first call gets the introduction.
    /// </summary>
    public void GremlinHintPotion()
    {
        List<GremlinHintLine> hints = new List<GremlinHintLine>();
        if(gremlinHasHintedPotion == false)
        {
            hints.Add(new GremlinHintLine("Hey! Be careful!  You almost died just now!", 2f));
            hints.Add(new GremlinHintLine("I'll use your health potions whenever that happens...", 3f));
            hints.Add(new GremlinHintLine("But remember to keep those stocked, or you're toast!", 4f));
        }
        else
        {
            List<string> messages = new List<string>();
            messages.Add("Just in time! I've used one of your potions to save you!");
            messages.Add("Consider yourself saved. And one potion lighter.");
            messages.Add("You're still alive. You're welcome. One potion gone!");
            messages.Add("Potion used! Maybe it's time to stock up on better gear...?");

            string randomMessage = messages[Random.Range(0, messages.Count)];
            hints.Add(new GremlinHintLine(randomMessage, 3f));
        }

        StartCoroutine(GremlinHint(hints));
        gremlinHasHintedPotion = true;
    }

    /// <summary>
    /// Called whenever a weapon, shield or armor piece breaks. The first call explains durability
    /// in three lines, and later calls pick one of three short lines.
    /// </summary>
    public void GremlinHintDurability()
    {
        List<GremlinHintLine> hints = new List<GremlinHintLine>();
        if(gremlinHasHintedDurability == false)
        {
            hints.Add(new GremlinHintLine("Heads up: one of your equipment items just broke! Replace it ASAP!", 4f));
            hints.Add(new GremlinHintLine("Weapons start to break as you use them against enemies...", 3f));
            hints.Add(new GremlinHintLine("And shields and armor break as they absorb enemy damage!", 4f));
        }
        else
        {
            List<string> messages = new List<string>();
            messages.Add("Another piece of your gear broke!");
            messages.Add("Look out! Broken gear alert!");
            messages.Add("Your gear broke again! Maybe you need stronger gear... you mean... METAL GEAR?!");

            string randomMessage = messages[Random.Range(0, messages.Count)];
            hints.Add(new GremlinHintLine(randomMessage, 3f));
        }

        StartCoroutine(GremlinHint(hints));
        gremlinHasHintedDurability = true;
    }

    /// <summary>
    /// Skipped entirely while another hint is on screen. After the first loot hint the list is
    /// empty, so later calls show only an empty box for the half-second pause.
    /// </summary>
    public void GremlinHintLoot()
    {
        if(gremlinHintActive == false)
        {
            List<GremlinHintLine> hints = new List<GremlinHintLine>();
            if(gremlinHasHintedLoot == false)
            {
                hints.Add(new GremlinHintLine("Look! That monster dropped a loot item! Grab it before it's gone!", 4f));
                hints.Add(new GremlinHintLine("You can trash your other items if you're... running out of space!", 4f));
                hints.Add(new GremlinHintLine("(hehehe!)", 1f));
                
            }
            StartCoroutine(GremlinHint(hints));
            gremlinHasHintedLoot = true;
        }
    }

    /// <summary>
    /// Chooses the weapon the hint compares against. For flying enemies it returns the equipped
    /// weapon if it hits flying targets, otherwise the first inventory weapon that does. Failing
    /// that, vulnerabilities are checked in the enemy's order, and for each one the equipped weapon
    /// wins over inventory weapons. With no match at all, the equipped weapon is returned.
    /// </summary>
    public Weapon CheckBestWeapon(Enemy enemy)
    {
        Weapon equippedWeapon = equipGrid.weaponCell.equippedItem as Weapon;
        Weapon bestWeapon = equippedWeapon;

        if (enemy.targetType == TargetType.Flying)
        {
            if (bestWeapon.hitsTargetTypes.Contains(TargetType.Flying))
            {
                return bestWeapon;
            }
            foreach (Item item in personalInventory.currentItems)
            {
                if (item is Weapon)
                {
                    Weapon inventoryWeapon = (Weapon) item;
                    if (inventoryWeapon.hitsTargetTypes.Contains(TargetType.Flying))
                    {
                        return inventoryWeapon;
                    }
                }
            }
        }

        if (enemy.vulnerabilities.Length > 0)
        {
            foreach (ElementType vuln in enemy.vulnerabilities)
            {
                if (bestWeapon.elementTypes.Contains(vuln))
                {
                    return bestWeapon;
                }
                foreach (Item item in personalInventory.currentItems)
                {
                    if (item is Weapon)
                    {
                        Weapon inventoryWeapon = (Weapon) item;
                        if (inventoryWeapon.elementTypes.Contains(vuln))
                        {
                            return inventoryWeapon;
                        }
                    }
                }
            }
        }

        return bestWeapon;
    }

    /// <summary>
    /// Returns the first of the enemy's vulnerabilities, in the enemy's order, that the equipped
    /// weapon carries, or None when there is no match.
    /// </summary>
    public ElementType CheckEnemyVuln(Enemy enemy)
    {
        Weapon equippedWeapon = equipGrid.weaponCell.equippedItem as Weapon;

        foreach (ElementType vuln in enemy.vulnerabilities)
        {
            if (equippedWeapon.elementTypes.Contains(vuln))
            {
                return vuln;
            }
        }

        return ElementType.None;
    }

    /// <summary>
    /// A hit when a roll in [0, 1] is at or below accuracy, so accuracy 0.8 hits about 80% of the
    /// time.
    /// </summary>
    public bool CheckAccuracyHit(Weapon weapon)
    {
        float randomRoll = Random.Range(0f, 1f);
        if(randomRoll <= weapon.accuracy)
        {
            return true;
        }
        return false;
    }

    public bool CheckWeaponDegrade()
    {
        float randomRoll = Random.Range(0f, 1f);
        if(randomRoll <= weaponDegradeChance)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Returns the highest speed among the enemies, or 0 for an empty list or when no speed is
    /// above 0.
    /// </summary>
    public float CheckEnemySpeedOrder(List<Enemy> enemies)
    {
        float fastestSpeed = 0f;
        foreach(Enemy enemy in enemies)
        {
            if(enemy.speed > fastestSpeed)
            {
                fastestSpeed = enemy.speed;
            }
        }
        return fastestSpeed;
    }

    /// <summary>
    /// Appends to the log with a leading newline. Nothing in this class clears the text, so the log
    /// grows for the whole run after the Start message.
    /// </summary>
    public void DisplayText(string nextLine)
    {
        textMesh.text += "\n";
        textMesh.text += nextLine;
    }

    public void EquipWeapon(Weapon weapon)
    {
        Debug.LogError("This function is deprecated, should not be finding this.");
    }

    /// <summary>
    /// Fades the sprite toward grey and back twice over 0.375 seconds. PingPong of t times 4 rises
    /// and falls between 0 and 1 twice, so at t = 0.125 the color is halfway to grey. The original
    /// color is set after the loop, because the last frame inside it usually leaves the sprite
    /// partly grey.
    /// </summary>
    public IEnumerator ActionBlink(SpriteRenderer spriteRenderer)
    {
        float duration = 0.375f;
        int flashTimes = 2;
        Color flashColor = Color.grey;

        var startTime = Time.time;
        var endTime = startTime + duration;
        var startColor = spriteRenderer.color;

        while (Time.time < endTime)
        {
            // Produces a value between 0 and 1
            // relative to the start time and end time.
            float t = Mathf.InverseLerp(startTime, endTime, Time.time);

            Color lerpedColor = Color.Lerp(startColor, flashColor, Mathf.PingPong(t * (flashTimes * 2), 1));

            spriteRenderer.color = lerpedColor;
            yield return null;
        }

        spriteRenderer.color = startColor;
    }
}
