// The start's "show": prints the screen as a person sees it, the UI first, then the run.
using System;
using System.Collections.Generic;
using SmoothMoves;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

static class Show
{
    /// <summary>
    /// This removes "(Clone)" anywhere in the name, so an instance prints under its template's
    /// name.
    /// </summary>
    static string clean(string name) { return name.Replace("(Clone)", ""); }

    /// <summary>
    /// A lane to two decimals, without a minus sign on zero.
    /// </summary>
    static float lane(float location) { return (float)Math.Round(location, 2) + 0f; }

    static string screen(Transform transform)
    {
        Vector3 point = Camera.main.WorldToScreenPoint(transform.position);
        // The screen position is rounded to whole pixels.
        return string.Format("screen ({0:0}, {1:0})", point.x, point.y);
    }

    static string clip(Component thing)
    {
        BoneAnimation bones = thing.GetComponentInChildren<BoneAnimation>();
        // This takes the first BoneAnimation on the object or its children, and prints "-" when
        // there is none or no clip is playing.
        return bones ? bones.PlayingClip ?? "-" : "-";
    }

    static void line(string label, List<string> values)
    {
        if (values.Count > 0) Console.WriteLine(label + ": " + string.Join(", ", values));
    }

    /// <summary>
    /// An object counts as hidden when any disabled Canvas lies on it or on one of its ancestors.
    /// </summary>
    static bool hiddenByCanvas(Transform transform)
    {
        for (; transform != null; transform = transform.parent)
        {
            Canvas canvas = transform.GetComponent<Canvas>();
            if (canvas && !canvas.enabled) return true;
        }
        return false;
    }

    public static void Print()
    {
        Console.WriteLine("== screen at " + Time.time.ToString("0.00") + " s ==");
        DMUIController ui = Object.FindObjectOfType<DMUIController>();
        // Game state, gold, stage and hero are printed only when a DMUIController exists.
        if (ui)
        {
            DMGameManager game = DMGameManager.Instance;
            Console.WriteLine("state: " + ui.State);
            Console.WriteLine(string.Format("gold {0} | stage {1} (max {2}) | hero {3} {4}", game.Gold, game.Stage, game.MaxStage, game.Hero,
                DMTableManager.Instance.HeroTable.ValueForKey(game.Hero, "name")));
            SpriteRenderer title = ui.MainTitle.GetComponent<SpriteRenderer>();
            // The title art is printed only while the main title is not shrunk to nothing (x scale
            // above 0.01) and has a sprite.
            if (ui.MainTitle.transform.localScale.x > 0.01f && title.sprite) Console.WriteLine("title art: " + title.sprite.name);
        }
        GameObject sound = GameObject.Find("Sound Pool");
        AudioSource music = sound ? sound.GetComponent<AudioSource>() : null;
        // The music line shows the volume while the clip plays, and "(paused)" otherwise.
        if (music && music.clip) Console.WriteLine("music: " + music.clip.name + (music.isPlaying ? " at volume " + music.volume : " (paused)"));
        DMMainController main = Object.FindObjectOfType<DMMainController>();
        if (main && main.backgroundImages[0].sprite)
            Console.WriteLine("background: " + main.backgroundImages[0].sprite.name + ", " + main.middleImages[0].sprite.name);

        List<string> names = new List<string>();
        // This collects every active object tagged "Title", with "(Clone)" removed.
        foreach (GameObject title in GameObject.FindGameObjectsWithTag("Title")) names.Add(clean(title.name));
        line("titles", names);

        foreach (Text text in Object.FindObjectsOfType<Text>())
            if (!string.IsNullOrEmpty(text.text)) Console.WriteLine("  " + text.name + ": " + text.text);
        foreach (Image image in Object.FindObjectsOfType<Image>())
        {
            // The black and white screens, and images under a disabled canvas, are skipped. For
            // bars, a fillAmount of 0.456 prints "46%".
            if (image.name.EndsWith("Screen") || hiddenByCanvas(image.transform)) continue;
            string shown = "  [" + image.name + "]" + (image.sprite ? " " + image.sprite.name : "");
            if (image.name.EndsWith("bar")) shown += " " + Mathf.RoundToInt(image.fillAmount * 100f) + "%";
            Console.WriteLine(shown);
        }
        names.Clear();
        // Every button is listed, with "(disabled)" after the name when it is not interactable.
        foreach (Button button in Object.FindObjectsOfType<Button>())
            names.Add(button.name + (button.interactable ? "" : " (disabled)"));
        line("buttons", names);
        line("gui", GUI.LastPass);

        printRun();
    }

    static void printRun()
    {
        DMPlayer player = DMPlayer.Instance;
        if (player && player.gameObject.activeInHierarchy)
        {
            string clip = "";
            // The clip printed is that of the last child whose name starts with "Player_", and it
            // stays empty when there is none.
            foreach (Transform child in player.transform)
                if (child.name.StartsWith("Player_")) clip = child.GetComponent<BoneAnimation>().PlayingClip;
            Console.WriteLine(string.Format("hero: lane {0:0.00} HP {1:0}/{2:0} {3}{4}", lane(player.Location), player.HP, player.MaxHP,
                clip, DMStage.Instance.IsStar ? " star" : ""));
        }
        DMStage stage = DMStage.Instance;
        // The run line is printed only while the stage is playing.
        if (stage && stage.IsPlaying)
            Console.WriteLine(string.Format("distance {0:0.0} of {1:0.0} | speed {2:0.0} | kills left {3} | fever {4:0.0}/{5:0}",
                DMAccelerator.Distance, stage.ClearDistance, DMAccelerator.Speed, stage.KillCount, stage.FeverPoint, stage.FeverPointNext));
        foreach (DMMonster monster in Object.FindObjectsOfType<DMMonster>())
            Console.WriteLine(string.Format("{0} {1}: lane {2:0.00} x {3:0.00} HP {4:0}/{5:0} {6} {7}", monster is DMBoss ? "boss" : monster.IsPig ? "pig" : "monster",
                monster.Identifier, lane(monster.Location), monster.transform.position.x, monster.HP, monster.MaxHP, clip(monster), screen(monster.transform)));
        foreach (DMItem item in Object.FindObjectsOfType<DMItem>())
            Console.WriteLine(string.Format("item {0}: lane {1:0.00} x {2:0.00} {3} {4}", item.Behaviour, lane(item.Location), item.transform.position.x, clip(item), screen(item.transform)));
        foreach (DMFairy fairy in Object.FindObjectsOfType<DMFairy>())
            Console.WriteLine(string.Format("fairy: x {0:0.00} y {1:0.00} taps left {2} {3}", fairy.transform.position.x, fairy.transform.position.y, fairy.NumberOfHits, screen(fairy.transform)));

        List<string> shown = new List<string>();
        foreach (DMNumber number in Object.FindObjectsOfType<DMNumber>()) shown.Add(clean(number.name).Replace("Number", "") + " " + number.Value);
        line("numbers", shown);
        shown = new List<string>();
        foreach (BoneAnimation bones in Object.FindObjectsOfType<BoneAnimation>())
        {
            string name = clean(bones.name);
            // Hit, Critical and Fever effects are only counted by name. Any other bone animation
            // prints its own line only when it sits at the root with exactly one MonoBehaviour, as
            // a prefab built from Build.Bones alone would.
            if (name == "Hit" || name == "Critical" || name == "Fever") shown.Add(name);
            else if (bones.transform.parent == null && bones.GetComponents<MonoBehaviour>().Length == 1)
                Console.WriteLine(string.Format("{0}: {1} {2} at {3}", name, bones.PlayingClip ?? "-", bones.meshColor, bones.transform.position));
        }
        line("effects", shown);
        // The character line appears only in scenes that hold a Character, such as input-recorder.
        if (Character.Instance) Console.WriteLine("character: " + Character.Instance.transform.position);
    }
}
