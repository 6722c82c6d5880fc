/*
 * Loads the game's CSV data tables once and exposes them through a lazily created instance. Each
 * table is read from a Resources path, and the rest of the game reads rows by id and column name.
 */
using UnityEngine;

public class DMTableManager {
    public DMCSVTable CharacterLevelTable;
    public DMCSVTable MonsterLevelTable;
    public DMCSVTable HeroTable;
    public DMCSVTable StageTable;
    public DMCSVTable SpawnTable;
    public DMCSVTable MonsterTable;
    public DMCSVTable AITable;
    public DMCSVTable ItemTable;
    public DMCSVTable StoreTable;
    public DMCSVTable AchievementTable;

    static DMTableManager _instance = null;
    public static DMTableManager Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new DMTableManager();
                // Prepare runs only once, when the instance is first created.
                _instance.Prepare();
            }
            return _instance;
        }
    }

    public void Prepare()
    {
        // The character level table is the first one loaded, so a non-null value means the tables
        // are already loaded and a repeat call returns without reloading.
        if (CharacterLevelTable != null)
            return;

        CharacterLevelTable = DMCSVTable.TableFromPath("CSV/Character Level-DB");
        MonsterLevelTable = DMCSVTable.TableFromPath("CSV/Monster Level-DB");
        HeroTable = DMCSVTable.TableFromPath("CSV/Hero-DB");
        StageTable = DMCSVTable.TableFromPath("CSV/Stage-DB");
        // Only the spawn, store and achievement tables pass the two extra flags; the other tables
        // use the loader's defaults.
        SpawnTable = DMCSVTable.TableFromPath("CSV/Spawn-DB", true, false);
        MonsterTable = DMCSVTable.TableFromPath("CSV/Monster-DB");
        AITable = DMCSVTable.TableFromPath("CSV/AI-DB");
        ItemTable = DMCSVTable.TableFromPath("CSV/Item-DB");
        StoreTable = DMCSVTable.TableFromPath("CSV/Store-DB", true, false);
        AchievementTable = DMCSVTable.TableFromPath("CSV/Achievement-DB", true, false);

    }
}
