// The prefab templates of the start: one for every path the scripts load, with the components,
// tags and bone animation clips they read. Art stays blank.
using UnityEngine;
using UnityEngine.UI;

static class Prefabs
{
    public const int NumberOfPlayers = 28;
    public const int NumberOfMonsters = 29;

    public static void RegisterAll()
    {
        foreach (string effect in new[] { "Hit", "Critical" })
            Engine.Prefab("Effects/" + effect, go => Build.Bones(go, 0, "Action"));
        Engine.Prefab("Effects/Fever", go => {
            Build.Bones(go, 0, "Action");
            go.AddComponent<OneShot>();
        });
        Engine.Prefab("Effects/Cursor", go => Build.Bones(go, 1, "Action"));
        Engine.Prefab("Effects/Popping Gold", go => go.AddComponent<DMPoppingGold>());
        foreach (string color in new[] { "Green", "Red", "White", "Yellow" })
            Engine.Prefab("Numbers/Number" + color, number);
        foreach (string title in new[] { "Main", "Hand", "Clear", "GameOver", "SwipeToMove" })
            Engine.Prefab("Titles/" + title, go => go.tag = "Title");
        foreach (string title in new[] { "Start", "Boss", "NiceJob" })
            Engine.Prefab("Titles/" + title, go => {
                go.tag = "Title";
                go.AddComponent<OneShot>();
            });

        DMCSVTable items = DMTableManager.Instance.ItemTable;
        foreach (int id in items.GetGrid().Keys)
            Engine.Prefab(items.ValueForKey(id, "prefab"), go => {
                go.tag = "Item";
                Build.Bones(go, 1, "Stay", "Get");
            });
        Engine.Prefab("Items/Fairy", fairy);

        DMCSVTable monsters = DMTableManager.Instance.MonsterTable;
        foreach (int id in monsters.GetGrid().Keys)
        {
            string path = monsters.ValueForKey(id, "prefab");
            if (!path.StartsWith("Monsters/")) continue;
            Engine.Prefab(path, go => monster(go, id));
            // The sandbox loads the first variant of each numbered monster.
            if (id <= NumberOfMonsters) Engine.Prefab(path + "_0", go => monster(go, id));
        }

        for (int i = 1; i <= NumberOfPlayers; i++)
            Engine.Prefab("Players/Player_" + i.ToString("00"), go => Build.Bones(go, 3, "Stay", "Run", "Speed Up", "Attack", "Be Hit", "Die"));

        Engine.Prefab("UI/Bar", bar);
    }

    static void number(GameObject go)
    {
        Build.Bones(go, 0, "Action", "Place_0", "Place_1", "Place_2", "Place_3", "Place_4");
        go.AddComponent<DMNumber>();
        go.AddComponent<OneShot>();
    }

    /// <summary>
    /// Stage monsters are tagged Respawn, so each stage loads its own; the pigs stay pooled.
    /// </summary>
    static void monster(GameObject go, int id)
    {
        if (id != DMResourceManager.PigMonsterID) go.tag = "Respawn";
        Build.Bones(go, 2, "Stay", "Run", "Be Hit", "Die", "Fire", "Tumbling", "Hide");
    }

    /// <summary>
    /// The fairy flies on its own speed across every lane and leaves at the left edge.
    /// </summary>
    static void fairy(GameObject go)
    {
        go.tag = "Fairy";
        Build.Bones(go, 1, "Stay", "Open");
        go.AddComponent<DMFairy>();
        DMAIRunning running = go.AddComponent<DMAIRunning>();
        running.StartDistance = 100f;
        running.EndDistance = -100f;
        running.AffectingAfterHit = true;
        go.AddComponent<DMAIWave>().AffectingAfterHit = true;
        go.AddComponent<DMScroller>().ScrollRatio = 0f;
    }

    static void bar(GameObject go)
    {
        DMBar bar = go.AddComponent<DMBar>();
        bar.Canvas = go.AddComponent<Canvas>();
        bar.InnerBar = Build.Image("Inner Bar", go.transform).transform;
    }
}
